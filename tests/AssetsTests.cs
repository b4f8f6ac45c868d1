using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The resource layer on bundles built from the shipped prefabs, called as the game calls it.
public class AssetsTests
{
    const string UI = "Assets/MyController/AssetBundle/UI/LoadingUI.prefab";
    // Two more config entries registered by hand: the config file itself (in abconfig, depending on
    // ui) and a second path naming the same LoadingUI asset.
    const string Cfg = "Assets/ABData/AssetbundleConfig.bytes", Alias = "LoadingUI";
    AssetBundleManager abm;
    ResourceManager rm;
    ObjectManager om;

    public AssetsTests()
    {
        Host.Start(); // builds the bundles once, as the Player does
        Engine.Reset();
        GameTest.ClearLog();
        GameObject go = new GameObject("GameStart");
        abm = go.AddComponent<AssetBundleManager>();
        rm = go.AddComponent<ResourceManager>();
        om = go.AddComponent<ObjectManager>();
        om.objectPoolTransform = Child(go, "Pool");
        om.defaultTransform = Child(go, "Default");
        abm.Init();
        rm.Init();
        Register(Cfg, "abconfig", "AssetbundleConfig.bytes", "ui");
        Register(Alias, "ui", "LoadingUI");
    }

    static Transform Child(GameObject parent, string name)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent.transform);
        return t;
    }

    void Register(string path, string ab, string asset, params string[] deps) =>
        abm.assetsDic[Crc(path)] = new AssetBaseItem { m_AssetPathCrc = Crc(path), m_ABName = ab, m_AssetName = asset, m_Dependce = new List<string>(deps) };

    static ulong Crc(string s) => Crc32Cls.GetCRC32Str(s);
    int BundleRefs(string ab) => abm.assetBundleDic.TryGetValue(Crc(ab), out AssetBundleItem i) ? i.m_RefCount : 0;

    [Fact]
    public void BuildWritesBundlesAndConfig()
    {
        AssetBaseItem item = abm.FindAssetItem(Crc(UI));
        Assert.Equal("ui", item.m_ABName);
        Assert.Equal("LoadingUI.prefab", item.m_AssetName);
        Assert.Empty(item.m_Dependce);
        // An unknown path is logged and gives null.
        Assert.Null(abm.LoadResourceAssetBundle(Crc("Assets/None.prefab")));
        Assert.True(GameTest.Logged("不存在该资源文件"));
    }

    [Fact]
    public void BundlesAreCountedPerAssetAndDependency()
    {
        GameObject prefab = rm.LoadResource<GameObject>(UI);
        Assert.Equal(1, BundleRefs("ui"));
        TextAsset cfg = rm.LoadResource<TextAsset>(Cfg);
        Assert.NotEmpty(cfg.bytes);
        Assert.Equal(2, BundleRefs("ui"));
        Assert.Equal(1, BundleRefs("abconfig"));
        Assert.True(rm.ReleaseResource(cfg));
        Assert.False(abm.assetBundleDic.ContainsKey(Crc("abconfig")));
        Assert.Equal(1, BundleRefs("ui"));
        Assert.True(rm.ReleaseResource(prefab));
        Assert.Empty(abm.assetBundleDic);
        // Unload(true) destroyed the asset; a new load opens the bundle again.
        Assert.True(prefab == null);
        Assert.NotNull(rm.LoadResource<GameObject>(UI));
        Assert.Equal(1, BundleRefs("ui"));
    }

    [Fact]
    public void LoadResourceCountsReferencesAndParksAtZero()
    {
        GameObject a = rm.LoadResource<GameObject>(UI), b = rm.LoadResource<GameObject>(UI);
        Assert.Same(a, b);
        Assert.Equal(2, rm.GetRefCount(a));
        Assert.True(rm.ReleaseResource(a, false));
        Assert.True(rm.ReleaseResource(a, false));
        Assert.Equal(0, rm.GetRefCount(a));
        Assert.Equal(1, rm.GetPoolMapCount());
        // A second release at zero is refused.
        Assert.False(rm.ReleaseResource(a, false));
        Assert.True(GameTest.Logged("检查是否重复释放"));
        // A parked item is revived by the next load.
        Assert.Same(a, rm.LoadResource<GameObject>(UI));
        Assert.Equal(0, rm.GetPoolMapCount());
        Assert.Equal(1, rm.GetRefCount(a));
        Assert.Equal(-1, rm.GetRefCount(null));
        Assert.Equal(-1, rm.GetRefCount(new GameObject()));
    }

    [Fact]
    public void ObjectPoolItemsPreloadsAndClearing()
    {
        ResourceItem item = rm.LoadResourceToObjectPool(UI);
        Assert.Equal(1, item.m_RefCount);
        Assert.False(item.m_AutoClear);
        rm.PreLoad(Cfg);
        rm.PreLoad(Cfg);
        Assert.Equal(0, rm.GetResourceItem(Crc(Cfg)).m_RefCount);
        Assert.Equal(1, rm.GetPoolMapCount());
        // ClearAllResource drops auto-clear items only, whatever their count.
        rm.ClearAllResource();
        Assert.Null(rm.GetResourceItem(Crc(Cfg)));
        Assert.Same(item, rm.GetResourceItem(Crc(UI)));
        // ClearResource forces the count to zero and unloads.
        rm.ClearResource(item.m_Obj);
        Assert.Equal(0, rm.GetResourceDicCount());
        Assert.Empty(abm.assetBundleDic);
    }

    [Fact]
    public void CacheEvictsOldestParkedItemPastMaxCacheCount()
    {
        rm.PreLoad(UI);
        rm.PreLoad(Cfg);
        // Using and releasing UI again moves it to the head, so Cfg is now the oldest.
        rm.ReleaseResource(rm.LoadResource<GameObject>(UI), false);
        rm.maxCacheCount = 2;
        GameObject alias = rm.LoadResource<GameObject>(Alias);
        Assert.Null(rm.GetResourceItem(Crc(Cfg)));
        Assert.Same(rm.GetResourceItem(Crc(UI)).m_Obj, alias);
        Assert.Equal(1, rm.GetPoolMapCount());
        Assert.False(abm.assetBundleDic.ContainsKey(Crc("abconfig")));
    }

    [Fact]
    public void LoadResourceAsyncQueuesByPriorityAndSharesLoads()
    {
        List<string> order = new List<string>();
        List<Object> objs = new List<Object>();
        OnAsyncObjFinish done = (path, obj, items) => { order.Add((string)items[0]); objs.Add(obj); };
        rm.LoadResourceAsync(Cfg, done, LoadResPriority.RES_SLOW, false, true, "cfg");
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_HIGHT, false, true, "ui1");
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_SLOW, false, true, "ui2");
        GameTest.Step(1);
        Assert.Empty(order);
        GameTest.Step(3);
        Assert.Equal(new[] { "ui1", "ui2", "cfg" }, order);
        Assert.Same(objs[0], objs[1]);
        Assert.Equal(2, rm.GetRefCount(objs[0]));
        // A cached resource answers at once.
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_SLOW, false, true, "ui3");
        Assert.Equal("ui3", order[3]);
        Assert.Equal(3, rm.GetRefCount(objs[0]));
        // Only a load that has not started can be stopped.
        rm.ClearAllResource();
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_HIGHT, false, true, "stopped");
        Assert.True(rm.StopAsyncLoadResource(Crc(UI)));
        Assert.False(rm.StopAsyncLoadResource(Crc(UI)));
        GameTest.Step(3);
        Assert.Equal(4, order.Count);
        Assert.Equal(0, rm.GetResourceDicCount());
        // A path that no bundle holds calls back with null, and the queue goes on.
        rm.LoadResourceAsync("Assets/None.prefab", done, LoadResPriority.RES_HIGHT, false, true, "none");
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_SLOW, false, true, "after");
        GameTest.Step(3);
        Assert.Equal(new[] { "none", "after" }, order.GetRange(4, 2));
        Assert.Null(objs[4]);
        Assert.NotNull(objs[5]);
        Assert.True(GameTest.Logged("无法获取到异步加载数据"));
        // A synchronous load while the request waits shares one item with it.
        rm.ClearAllResource();
        rm.LoadResourceAsync(UI, done, LoadResPriority.RES_HIGHT, false, true, "async");
        GameTest.Step(1);
        GameObject sync = rm.LoadResource<GameObject>(UI);
        GameTest.Step(2);
        Assert.Equal(2, rm.GetRefCount(sync));
        Assert.True(rm.ReleaseResource(sync) && rm.ReleaseResource(sync));
        Assert.Empty(abm.assetBundleDic);
    }

    [Fact]
    public void InstantiateAndReleaseObjects()
    {
        GameObject go = om.InstantiateObject(UI);
        Assert.Equal("LoadingUI(Clone)", go.name);
        Assert.Same(om.defaultTransform, go.transform.parent);
        Assert.Equal(1, om.GetObjectPrefabRefCount(UI, true));
        // Released to the cache: kept under the pool node, its resource still referenced.
        Assert.True(om.ReleaseObject(go));
        Assert.Same(om.objectPoolTransform, go.transform.parent);
        Assert.Equal(0, om.GetObjectPrefabRefCount(UI, true));
        Assert.Equal(1, om.GetObjectPrefabRefCount(UI, false));
        Assert.False(om.ReleaseObject(go));
        Assert.True(GameTest.Logged("该资源已经被释放过了"));
        // The cached clone is handed out again.
        Transform parent = Child(om.gameObject, "Parent");
        Assert.Same(go, om.InstantiateObject(UI, parent));
        Assert.Same(parent, go.transform.parent);
        // Destroyed: the clone goes, the resource is parked, or unloaded with isUnLoadPrefab.
        Assert.True(om.ReleaseObject(go, true));
        GameTest.Step(1);
        Assert.True(go == null);
        Assert.Equal(1, rm.GetPoolMapCount());
        om.ReleaseObject(om.InstantiateObject(UI), true, true);
        Assert.Equal(0, rm.GetResourceDicCount());
        Assert.Empty(abm.assetBundleDic);
        // A load after a release that unloaded its asset counts on the bundle again.
        const string Num = "Assets/MyController/AssetBundle/UIPrefab/Num.prefab", Talk = "Assets/MyController/AssetBundle/UIPrefab/TalkMe.prefab";
        GameObject talk = om.InstantiateObject(Talk);
        om.ReleaseObject(om.InstantiateObject(Num), true, true);
        om.InstantiateObject(Num);
        Assert.Equal(2, BundleRefs("uiprefab"));
        om.ReleaseObject(talk, true, true);
        Assert.Equal("Num(Clone)", om.InstantiateObject(Num).name);
    }

    [Fact]
    public void PreLoadFillsTheObjectCache()
    {
        om.PreLoad(UI, 2);
        Assert.Equal(2, om.GetObjectPrefabRefCount(UI, false));
        Assert.Equal(0, om.GetObjectPrefabRefCount(UI, true));
        Assert.Equal(2, rm.GetResourceItem(Crc(UI)).m_RefCount);
        om.InstantiateObject(UI);
        Assert.Equal(1, om.GetObjectPrefabRefCount(UI, false));
    }

    [Fact]
    public void InstantiateAsyncAndStop()
    {
        List<GameObject> got = new List<GameObject>();
        OnAsyncGameObjectFinish done = (path, obj, items) => { got.Add(obj); Assert.Equal("p", items[0]); };
        long id = om.InstantiateAsync(UI, done, null, true, LoadResPriority.RES_HIGHT, "p");
        Assert.True(id > 0);
        Assert.True(om.StopLoadObjectAsync(id));
        Assert.False(om.StopLoadObjectAsync(id));
        GameTest.Step(3);
        Assert.Empty(got);
        id = om.InstantiateAsync(UI, done, null, true, LoadResPriority.RES_HIGHT, "p");
        GameTest.Step(1);
        // Already loading: it cannot be stopped and completes.
        Assert.False(om.StopLoadObjectAsync(id));
        GameTest.Step(1);
        Assert.Single(got);
        Assert.Equal("LoadingUI(Clone)", got[0].name);
        Assert.Same(om.defaultTransform, got[0].transform.parent);
        // From the cache the callback runs at once and the id is 0.
        om.ReleaseObject(got[0]);
        Assert.Equal(0, om.InstantiateAsync(UI, done, null, true, LoadResPriority.RES_HIGHT, "p"));
        Assert.Same(got[0], got[1]);
        // With no callback the clone is still made and the load is done.
        om.InstantiateAsync("Assets/MyController/AssetBundle/UIPrefab/Num.prefab", null);
        GameTest.Step(3);
        Assert.Empty(om.resObjAsyncDic);
        Assert.NotNull(om.defaultTransform.Find("Num(Clone)"));
    }

    [Fact]
    public void ClearAllObjectAndClearAll()
    {
        GameObject a = om.InstantiateObject(UI), kept = om.InstantiateObject(UI, null, false);
        om.ReleaseObject(om.InstantiateObject(UI));
        // By default only objects cleared by scene jumps go back to the cache.
        om.ClearAllObject(UI);
        Assert.Equal(1, om.GetObjectPrefabRefCount(UI, true));
        Assert.Equal(2, om.GetObjectPrefabRefCount(UI, false));
        om.ClearAll();
        GameTest.Step(1);
        Assert.True(a == null);
        Assert.False(kept == null);
        Assert.Equal(0, om.GetObjectPrefabRefCount(UI, false));
        Assert.Equal(1, rm.GetResourceItem(Crc(UI)).m_RefCount);
        om.ClearAll(false);
        GameTest.Step(1);
        Assert.True(kept == null);
        Assert.Equal(0, rm.GetResourceDicCount());
    }
}
