/*
 * Pooled record of one loaded asset, holding its path CRC, the loaded Object, a reference count,
 * the last use time and the config entry it came from.
 */
using UnityEngine;

/// <summary>
/// 资源在内存中的存储（矿泉水瓶）
/// </summary>
public class ResourceItem : BaseClass
{
    // 路径Crc
    public ulong m_AssetPathCrc;
    // 引用个数（什么时候释放这个资源：什么时候引用计数为0，被使用的时候引用计数加1，不使用也就是缓存到对象池的时候减1）
    public int m_RefCount;
    // 实例化物体的唯一标识（存储到对象池）
    public int m_Guid;
    // 资源
    public Object m_Obj;
    // 最后使用时候的时间（长期没用的可以清理掉）
    public float m_LastUseTime;    
    // 配置表中保存的资源信息
    public AssetBaseItem m_assetItem;
    // 是否自动清理（真机的手动回收）
    public bool m_AutoClear;

    public override void Release()
    {
        // Release clears the Object and config references, so a pooled instance holds neither.
        base.Release();
        m_AssetPathCrc = 0;
        m_RefCount = 0;
        m_Guid = 0;
        m_Obj = null;
        m_LastUseTime = 0;
        m_assetItem = null;
    }
}
