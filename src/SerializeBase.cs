using System;

/// <summary>
/// 可序列化数据的基类（xml与二进制）
/// </summary>
[Serializable]
public class SerializeBase
{
}
