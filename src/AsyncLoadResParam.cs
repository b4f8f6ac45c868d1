/*
 * Pooled records for asynchronous resource loads. An AsyncLoadResParam holds an asset's CRC, path,
 * priority and flags together with a list of AsyncCallBack entries, and each entry pairs a finish
 * delegate with its own arguments.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 异步加载资源的任务
/// </summary>
public class AsyncLoadResParam : BaseClass
{
    // 加载进去的优先级
    public LoadResPriority m_Priority = LoadResPriority.RES_SLOW;
    // 自动清理
    public bool m_AutoClear = true;
    // 加载CrcPath
    public ulong m_Crc;
    // 路径（不含Asset）
    public string m_Path;
    public bool m_Sprite;
    // 回调集合
    public List<AsyncCallBack> m_CallBackList = new List<AsyncCallBack>();
    public override void Release()
    {
        // Each field returns to its initializer value, so a recycled instance behaves like a new
        // one, and clearing the list drops the held delegates.
        base.Release();
        m_Crc = 0;
        m_Path = "";
        m_Priority = LoadResPriority.RES_SLOW;
        m_Sprite = false;
        m_AutoClear = true;
        m_CallBackList.Clear();
    }
}


/// <summary>
/// 用于异步加载的回调以及对应的参数
/// </summary>
public class AsyncCallBack : BaseClass
{
    // 加载完成后的回调
    public OnAsyncObjFinish m_DealObjFinish;
    // 处理加载完成后回调的参数（入参）
    public object[] m_ParasArray;
    public override void Release()
    {
        base.Release();
        m_DealObjFinish = null;
        m_ParasArray = null;
    }
}
