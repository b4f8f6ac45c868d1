/*
 * Data types for asset bundle bookkeeping. AssetBundleConfig is the XML-serialized table, where
 * each ABBase maps an asset path and its CRC to its bundle name, asset name and the bundle names
 * it depends on. AssetBundleItem is the runtime record for one loaded bundle with a reference
 * count, and Release returns it to an empty state. AssetBaseItem is the runtime per-asset record,
 * carrying the same fields taken from an ABBase entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 配置表头
/// </summary>
[System.Serializable]
public class AssetBundleConfig:SerializeBase
{
    /// <summary>
    /// With XmlElement on a list, XmlSerializer writes each ABBase as a repeated ABList element
    /// directly under the root, with no wrapping list element.
    /// </summary>
    [System.Xml.Serialization.XmlElement("ABList")]
    public List<ABBase> ABList { get; set; }
}

/// <summary>
/// eg:/E_Chair_Text/P_shizi/t/t1.jpg
/// </summary>
[System.Serializable]
public class ABBase
{
    /// <summary>
    /// 文件路径    eg: /E_Chair_Text/P_shizi/t/t1.jpg
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("Path")]
    public string Path { set; get; }

    /// <summary>
    /// Path转成的crc 32位
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("Crc")]
    public ulong Crc { set; get; }

    /// <summary>
    /// AssetName所在ab包名  eg:E_Chair_Text/P_shizi/t.ab
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("ABName")]
    public string ABName { get; set; }

    /// <summary>
    /// 首字母大写名称    eg: t1
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("AssetName")]
    public string AssetName { set; get; }


    /// <summary>
    /// 资源所具体依赖的其它AB包名     eg: ...E_S_bridge_03csb/E_S_bridge_03csb (顾虑自身ab资源) ,...ABEq2001/Mats/._DEFAULT_MATERIAL_SPACE (忽略Unity放到依赖中的资源列表)
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("ABDependce")]
    public List<string> ABDependce { get; set; }//此Asset依赖的AB包名
    
}

/// <summary>
/// AB包资源的信息类
/// </summary>
public class AssetBundleItem : BaseClass
{
    /// <summary>
    /// crc
    /// </summary>
    public ulong m_ABNameCrc;
    /// <summary>
    /// AB资源
    /// </summary>
    public AssetBundle m_AssetBundle;
    /// <summary>
    /// 被外部引用的次数 正常情况下需要大于0
    /// </summary>
    public int m_RefCount;

    /// <summary>
    /// Clears the bundle, CRC and count after the base release, so a reused instance never carries
    /// a stale bundle or a leftover reference count.
    /// </summary>
    public override void Release()
    {
        base.Release();
        this.m_ABNameCrc = 0;
        this.m_AssetBundle = null;
        this.m_RefCount = 0;
    }
}

/// <summary>
/// AssetBundle中所存储的Asset资源信息类
/// </summary>
public class AssetBaseItem
{
    /// <summary>
    /// m_Path转化crc
    /// </summary>
    public ulong m_AssetPathCrc;
    /// <summary>
    /// 资源首字母大写名称
    /// </summary>
    public string m_AssetName;
    /// <summary>
    /// AB 包名字
    /// </summary>
    public string m_ABName;
    /// <summary>
    /// 依赖的AB包名
    /// </summary>
    public List<string> m_Dependce;
    /// <summary>
    /// 依赖的AB包
    /// </summary>
    public AssetBundle m_AssetBundle;
}
