/*
 * Maps asset path CRCs to bundle metadata read from a config bundle, then loads and unloads Unity
 * AssetBundles with per-bundle reference counts. Init, through LoadConfig, must run first, because
 * assetsDic is filled only there and every lookup reads it. LoadResourceAssetBundle loads an
 * asset's own bundle and each dependency through LoadAssetBundle, which shares one pooled
 * AssetBundleItem per bundle name CRC in assetBundleDic. ReleaseAsset walks the same names through
 * UnLoadAssetBundle, which unloads a bundle once its count falls to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
    [Header("是否从AB包加载资源")]
    public bool isLoadFromAssetBundle = false;

    public void Init()
    {
        LoadConfig();
    }


    // 存储资源信息
    public Dictionary<ulong, AssetBaseItem> assetsDic = new Dictionary<ulong, AssetBaseItem>();
    // 存储资源包信息
    public Dictionary<ulong, AssetBundleItem> assetBundleDic = new Dictionary<ulong, AssetBundleItem>();
    // 读取资源配置表
    // 每个Asset 都有依赖信息
    // ab包里所有的资源，对应的哪些资源，数据打包过程中生成的
    // 构建一个映射表
    public void LoadConfig()
    {
        string path = "abconfig";
        // The config is itself a bundle named abconfig in the same output folder as the other
        // bundles, and the table inside it is the TextAsset named AssetbundleConfig.
        AssetBundle bundle = AssetBundle.LoadFromFile(Constr.outPutPath + "/" + path);
        TextAsset bytes = bundle.LoadAsset<TextAsset>("AssetbundleConfig");
        if(bytes == null)
        {
            Debug.LogError("加载ab包配置表失败！！");
            return;

        }
        AssetBundleConfig o = StreamManager.ReadTextAssetToClass<AssetBundleConfig>(bytes);

        for (int i = 0; i < o.ABList.Count; i++)
        {
            // 得到每个资源的信息
            ABBase abBase = o.ABList[i];
            // Each config entry becomes one AssetBaseItem keyed by its path CRC; no bundle is
            // opened here, and m_AssetBundle stays unset until LoadResourceAssetBundle runs.
            AssetBaseItem assetsitem = new AssetBaseItem();
            assetsitem.m_AssetPathCrc = abBase.Crc;
            assetsitem.m_ABName = abBase.ABName;
            assetsitem.m_AssetName = abBase.AssetName;
            assetsitem.m_Dependce = abBase.ABDependce;

            // 保存起来，字典
            if (assetsDic.ContainsKey(abBase.Crc))
            {
                // On a CRC collision the first entry read is kept and later ones are only logged,
                // so the later asset cannot be looked up.
                Debug.LogError("重复的Crc :" + abBase.AssetName);
            }
            else
            {
                assetsDic.Add(abBase.Crc, assetsitem);
            }
        }
    }
    // 加载资源包(资源包中存放的是资源和资源之间的信息)
    public AssetBaseItem LoadResourceAssetBundle(ulong assetPathCrc)
    {
        AssetBaseItem item = null;
        // An unknown CRC logs and returns null, so callers must check the result.
        if (!assetsDic.TryGetValue(assetPathCrc, out item))
        {
            Debug.LogError("不存在该资源文件 " + assetPathCrc);
            return item;
        }
        // A non-null m_AssetBundle marks the asset as already loaded, so this path returns it
        // without touching any bundle's reference count; counts are added only on the first load
        // after LoadConfig or after ReleaseAsset.
        if (item.m_AssetBundle != null)
        {
            return item;
        }
        item.m_AssetBundle = LoadAssetBundle(item.m_ABName);
        // Dependencies are loaded only to add their references, and the returned bundles are
        // discarded. Example: asset A in bundle x depending on y gives x=1 and y=1; loading asset
        // B that lives in y then makes y=2, so y stays open until both are released.
        for (int i = 0; i < item.m_Dependce.Count; i++)
        {
            LoadAssetBundle(item.m_Dependce[i]);
        }
        return item;
    }

    // 加载ab包
    // 包括通过资源的名字加载依赖
    AssetBundle LoadAssetBundle(string abName)
    {
        AssetBundleItem assetBundleItem = null;
        AssetBundle ab = null;
        // Bundles are keyed by the CRC of their name, the same key UnLoadAssetBundle computes.
        ulong crc = Crc32Cls.GetCRC32Str(abName);
        // 如果没有存储资源包，
        if (!assetBundleDic.TryGetValue(crc, out assetBundleItem))
        {
            // The first request opens the file and stores a pooled AssetBundleItem with count 1; a
            // failed open stores nothing and returns null.
            ab = AssetBundle.LoadFromFile(Constr.outPutPath + "/" + abName);
            if (ab != null)
            {
                assetBundleItem = Singleton<ClassManager>.Instance.CreateScript<AssetBundleItem>();
                assetBundleItem.m_ABNameCrc = crc;
                assetBundleItem.m_AssetBundle = ab;
                assetBundleItem.m_RefCount++;
                assetBundleDic.Add(crc, assetBundleItem);
            }
            else
            {
                Debug.LogError("ab包加载失败(未添加)：" + abName);
            }
        }
        else if (assetBundleItem.m_AssetBundle == null)
        {
            // An entry without a bundle yields null and its count is left unchanged.
            Debug.LogError("ab包加载失败(已添加)" + abName);
        }
        else
        {
            // Later requests reuse the open bundle and add one reference.
            assetBundleItem.m_RefCount++;
            ab = assetBundleItem.m_AssetBundle;
        }
        return ab;
    }


    
    //释放资源
    public void ReleaseAsset(ulong assetPathCrc)
    {
        AssetBaseItem item = null;
        if (!assetsDic.TryGetValue(assetPathCrc, out item))
        {
            Debug.Log("待释放的ResourceItem为空" + assetPathCrc);
            return;
        }
        if (item.m_Dependce != null && item.m_Dependce.Count > 0)
        {
            for (int i = 0; i < item.m_Dependce.Count; i++)
            {
                // Dependencies are decremented first, then the asset's own bundle, matching the
                // increments made by LoadResourceAssetBundle.
                UnLoadAssetBundle(item.m_Dependce[i]);
            }
        }
        UnLoadAssetBundle(item.m_ABName);
        // Clearing the handle makes the next LoadResourceAssetBundle for this asset reopen and
        // recount its bundles.
        item.m_AssetBundle = null;

    }
    // 释放资源包
    void UnLoadAssetBundle(string abName)
    {
        ulong crc = Crc32Cls.GetCRC32Str(abName);
        AssetBundleItem assetBundleItem = null;
        if (assetBundleDic.TryGetValue(crc, out assetBundleItem))
        {
            assetBundleItem.m_RefCount--;
            // Unload(true) also destroys the objects loaded from the bundle; the item goes back to
            // the ClassManager pool and its entry is removed, so a later load opens the file
            // again.
            if (assetBundleItem.m_RefCount <= 0 && assetBundleItem.m_AssetBundle != null)
            {
                assetBundleItem.m_AssetBundle.Unload(true);
                Singleton<ClassManager>.Instance.ReleaseScript<AssetBundleItem>(assetBundleItem);
                assetBundleDic.Remove(crc);
            }
        }
        else
        {
            // Names never loaded, or already unloaded, are only logged.
            Debug.Log("无需卸载，没有该ab包的存储信息 " + abName);
        }
    }
    // 用crc，得到对应的资源信息
    public AssetBaseItem FindAssetItem(ulong crc)
    {
        AssetBaseItem item = null;
        // TryGetValue leaves item null for an unknown CRC, so this returns null instead of
        // throwing.
        assetsDic.TryGetValue(crc, out item);
        return item;
    }
}
