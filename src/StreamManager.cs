/*
 * Static serialization helpers. WriteXml writes any SerializeBase with XmlSerializer as UTF-8.
 * WriteBinary writes it with BinaryFormatter, and the two ReadTextAssetToClass overloads read
 * BinaryFormatter data back from a TextAsset's bytes or from a file. The binary writer and readers
 * form the pair: read with the same type that was written.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 数据流缓存
/// </summary>
public class StreamManager
{


    /// <summary>
    ///  写入xml
    /// </summary>
    /// <param name="xmlPath"></param>
    public static void WriteXml(string xmlPath, SerializeBase serialize)
    {
        // The old file is removed before the new one is created, so no bytes from a longer earlier
        // file remain.
        FileManager.DeleteFile(xmlPath);
        FileStream fs = new FileStream(xmlPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
        // The runtime type is used, so fields of the derived class are written, not just those of
        // SerializeBase.
        System.Type type = serialize.GetType();
        var serializer = new XmlSerializer(type);
        serializer.Serialize(sw, serialize);
        // Closing the writer first flushes its buffered text into the stream before the file is
        // closed.
        sw.Close();
        fs.Close();
    }

    /// <summary>
    /// 写入二进制文件
    /// </summary>
    /// <param name="binaryPath"></param>
    /// <param name="serialize"></param>
    public static void WriteBinary(string binaryPath, SerializeBase serialize)
    {
        // FileMode.Create overwrites any existing file at the path.
        FileStream fs = new FileStream(binaryPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Serialize(fs, serialize);
        fs.Close();
    }

    /// <summary>
    /// 将byte数组转化为类
    /// </summary>
    /// <param name="asset"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T ReadTextAssetToClass<T>(TextAsset asset) where T : class
    {
        MemoryStream stream = new MemoryStream(asset.bytes);//创建内存流，流中数据指向字节数据
        BinaryFormatter formatter = new BinaryFormatter();//创建序列化格式
        // asset.bytes must hold BinaryFormatter output, as WriteBinary produces; a stored type
        // that is not T makes the cast throw.
        T data = (T)formatter.Deserialize(stream);//反序列化
        stream.Close();
        return data;
    }

    /// <summary>
    /// 读取指定路径的二进制文件为类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="binaryPath"></param>
    /// <returns></returns>
    public static T ReadTextAssetToClass<T>(string binaryPath) where T : class
    {
        // The file is closed even when Deserialize throws.
        using (FileStream fs = File.Open(binaryPath, FileMode.Open))
        {
            BinaryFormatter bf = new BinaryFormatter();
            T data = (T)bf.Deserialize(fs);
            return data;
        }
    }

}
