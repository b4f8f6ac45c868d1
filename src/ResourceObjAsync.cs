/*
 * Pending async instantiation request that ObjectManager holds until OnLoadFinish or
 * StopLoadObjectAsync; m_LoadId is -1 while unused and otherwise a positive ID from GetMLoadId.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 用于异步加载的对象
/// </summary>
public class ResourceObjAsync : BaseClass
{
    // 路径
    public ulong m_AssetPathCrc;
    // 是否场景切换清除
    public bool m_Clear = true;
    // 创建时候的参数
    public List<object> m_Param = new List<object>();
    // 父物体
    public Transform m_ParentTransform;
    // 完成加载后回调
    public OnAsyncGameObjectFinish m_Finish;
    // 该异步加载的Id
    public long m_LoadId = -1;

    public override void Release()
    {
        base.Release();
        m_AssetPathCrc = 0;
        m_ParentTransform = null;
        m_Finish = null;
        // Clearing m_Param and m_Finish lets the recycled instance drop the caller's objects and
        // the delegate.
        m_Param.Clear();
        m_Clear = true;
        m_LoadId = -1;
    }
}
