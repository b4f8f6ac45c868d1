/*
 * Singleton that saves one SerializeBase to persistentDataPath/saveFileName with binary
 * serialization through StreamManager, and reads that same file back as T.
 */
using UnityEngine;

/// <summary>
/// 用于保存本地数据
/// </summary>
public class Localization : MonoSingleton<Localization>
{
    [Header("本地存档文件名")]
    public string saveFileName = "save.dat";
    /// <summary>
    /// 保存本地数据
    /// </summary>
    /// <param name="data"></param>
    public void SaveLocalization(SerializeBase data)
    {
        // The file is recreated each time, so a save fully replaces the previous one.
        StreamManager.WriteBinary(Application.persistentDataPath + "/" + saveFileName, data);
    }
    /// <summary>
    /// 读取本地数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetLocalization<T>()where T:class
    {
        // Throws if no save exists yet, or if the stored object is not a T.
        return StreamManager.ReadTextAssetToClass<T>(Application.persistentDataPath + "/" + saveFileName);
    }
}
