/*
 * Tracks one instantiated clone: its asset CRC, the clone, its instance ID used as the key in
 * ObjectManager, the ResourceItem it came from and its pool state.
 */
using UnityEngine;

/// <summary>
/// 场景中对象，对资源对象的对应
/// </summary>
public class ResourceObj : BaseClass
{
    // 路径
    public ulong m_AssetPathCrc;
    // 克隆对象
    public GameObject m_Clone;
    // 实例化唯一标识，用来寻找资源
    public int m_Guid;
    // 资源引用
    public ResourceItem m_Item;
    // 是否活动
    public bool m_Active;

    //释放
    public override void Release()
    {
        // Release sets m_Clear back to true, its initializer value, so a recycled instance matches
        // a new one.
        base.Release();
        m_AssetPathCrc = 0;
        m_Clone = null;
        m_Guid = 0;
        m_Clear = true;
        m_Item = null;
        m_Active = false;
    }
    // 是否场景切换时销毁
    public bool m_Clear = true;

}
