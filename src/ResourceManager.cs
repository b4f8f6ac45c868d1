/*
 * Loads assets out of asset bundles by the CRC of their path and keeps one reference-counted
 * ResourceItem per asset in resourceItemsDic. Each load, synchronous or async, adds references,
 * and each ReleaseResource removes one. At zero an item is either parked in cacheResourceItemMap,
 * where it stays loaded and the next load can revive it, or destroyed, which also gives its bundle
 * reference back to AssetBundleManager. Async requests are merged per CRC, queued by priority and
 * served one at a time by the coroutine that Init starts. WashOut bounds the parked set by
 * evicting from its back before each new item is cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//资源管理类
public class ResourceManager : MonoSingleton<ResourceManager>
{
    //异步加载最大卡停时间
    [Header("异步加载最大卡停时间（毫秒）")]
    public float maxLoadRestime = 200000;

    /// <summary>
    /// Upper bound for zero-reference items parked in cacheResourceItemMap; WashOut enforces it
    /// before each new item is cached.
    /// </summary>
    [Header("最大缓存个数")]
    public int maxCacheCount = 500;

    //缓存所有资源
    //由于同resources下的资源有重名的可能 使用assetbundle的路径的Crc来做string的MD5
    private Dictionary<ulong, ResourceItem> resourceItemsDic = new Dictionary<ulong, ResourceItem>();

    //需要加载的资源
    private CMapList<ResourceItem> cacheResourceItemMap = new CMapList<ResourceItem>();

    //加载完成的资源（正在加载中）
    private Dictionary<ulong, AsyncLoadResParam> asyncLoadItemDic = new Dictionary<ulong, AsyncLoadResParam>();

    //异步加载资源所需要的列表
    private List<AsyncLoadResParam>[] aysncLoadResList = new List<AsyncLoadResParam>[(byte)LoadResPriority.end];

    //获取当前缓存个数
    public int GetResourceDicCount()
    {
        // Counts every registered item, whether it still holds references or is parked.
        return resourceItemsDic.Count;
    }

    public int GetPoolMapCount()
    {
        // Counts only parked items, the ones whose reference count reached zero without being
        // destroyed.
        return cacheResourceItemMap.Size();
    }

    public void Init()
    {
        // Creates one queue per LoadResPriority value below end; LoadResourceAsync indexes these
        // lists, so Init has to run before any async request.
        for (int i = 0; i < (byte)LoadResPriority.end; i++)
        {
            aysncLoadResList[i] = new List<AsyncLoadResParam>();
        }
        // A single coroutine serves every async request for the lifetime of this component.
        StartCoroutine(AsyncLoadResParam());
    }

    public ResourceItem GetResourceItem(ulong assetPathCrc)
    {
        ResourceItem item = null;
        // Unlike GetCacheResourceItem, this lookup leaves the reference count and last-use time
        // alone; it gives null when the CRC is not registered.
        resourceItemsDic.TryGetValue(assetPathCrc, out item);
        return item;
    }
    //////////////////////////////////////////资源查找接口//////////////////////////////////////////

    #region 资源查找与加载接口
    /**********************
     * 				资源加载函数（外部调用接口）			*
     **********************/
    //同步资源加载
    public T LoadResource<T>(string path, bool autoClear = true) where T : UnityEngine.Object
    {
        //根据资源路径转为32位的ulong的值，取得该路径该str的哈希值。
        //使用哈希值能取得该str在resourceitemsdic上的确定位置，能迅速找到内存中已经有的该资源，直接使用
        ulong assetPathCrc = Crc32Cls.GetCRC32Str(path);

        //第一次缓存资源
        ResourceItem resItem = GetCacheResourceItem(assetPathCrc);
        // A hit has already added one reference in GetCacheResourceItem, so the caller owes a
        // matching ReleaseResource; the cast gives null if the cached object is not a T.
        if (resItem != null)
        {
            //在注册了资源池的情况下，这里不是新创建了一块内存，而是取得该已创建内存的引用，json内部数据类型是引用类型，是对该资源的引用
            //这里要求资源类型必须是object及其衍生类型
            return resItem.m_Obj as T;
        }



        //从内存中没有找到该资源的缓存，开始从本地加载资源.//缓存计数+1
        resItem = Singleton<ClassManager>.Instance.CreateScript<ResourceItem>();
        //从当前加载项中查找它的依赖资源并加载出来，返回该配置文件
        //在图集合并的情况下，这里传入的已经是整理过的assetbundle路径


        T resObj = null;
        //获取真正的资源目标的obj
        AssetBaseItem ass = null;
        if (resObj == null)
        {

            // Always taken, since resObj starts null; the bundle obtained here is given back
            // through ReleaseAsset when the item is destroyed or the load fails.
            ass = MonoSingleton<AssetBundleManager>.Instance.LoadResourceAssetBundle(assetPathCrc);
            resObj = ass.m_AssetBundle.LoadAsset<T>(ass.m_AssetName);     //这里要求assetname必须与resitem中名字相同，只能传入同名资源
        }

        //将缓存到内存中的资源缓存进字典
        CacheResourceItem(resItem, assetPathCrc, resObj, ass, autoClear);
        // If LoadAsset gives null, CacheResourceItem stores nothing, the item and the bundle
        // references go back, and null is returned.
        if (resObj == null)
        {
            Singleton<ClassManager>.Instance.ReleaseScript(resItem);
            MonoSingleton<AssetBundleManager>.Instance.ReleaseAsset(assetPathCrc);
        }
        return resObj;
    }
    //创建对象池(创建后为空，创建后先releaseresource再加载资源)
    /// <summary>
    /// 同put 将资源加载进入缓存到对象池中
    /// 对象池中的资源不会被卸载内存，不会触发no reference
    /// 可以随时卸载资源
    /// 对象池输入其他键可加载同步资源
    /// </summary>
    /// <param name="assetPath"></param>
    /// <returns></returns>
    public ResourceItem LoadResourceToObjectPool(string assetPath)
    {
        //根据资源路径转为32位的ulong的值，取得该路径该str的哈希值。
        //使用哈希值能取得该str在resourceitemsdic上的确定位置，能迅速找到内存中已经有的该资源，直接使用
        ulong assetPathCrc = Crc32Cls.GetCRC32Str(assetPath);

        //第一次缓存资源
        ResourceItem resItem = GetCacheResourceItem(assetPathCrc);
        //该资源已经被缓存到内存中，refcount+1，可以直接返回新的引用
        if (resItem != null)
        {
            // Returns the item itself, not its object; the caller reads m_Obj and later releases
            // it by CRC or by object like any other load.
            return resItem;
        }

#region 不能将该话放到结束，会挂，
        //从内存中没有找到该资源的缓存，开始从本地加载资源.//缓存计数+1
        resItem = Singleton<ClassManager>.Instance.CreateScript<ResourceItem>();
#endregion

        //从当前加载项中查找它的依赖资源并加载出来，返回该配置文件
        //在图集合并的情况下，这里传入的已经是整理过的assetbundle路径


        UnityEngine.Object resObj = null;//获取真正的资源目标的obj
        AssetBaseItem ass = null;
        if (resObj == null)
        {

            ass = MonoSingleton<AssetBundleManager>.Instance.LoadResourceAssetBundle(assetPathCrc);
            resObj = ass.m_AssetBundle.LoadAsset<UnityEngine.Object>(ass.m_AssetName);     //这里要求assetname必须与resitem中名字相同，只能传入同名资源
        }


        //将缓存到内存中的资源缓存进字典
        CacheResourceItem(resItem, assetPathCrc, resObj, ass, false);
        // With autoClear false this item is skipped by ClearAllResource. If LoadAsset gave null,
        // CacheResourceItem stored nothing, so the returned item is not registered in
        // resourceItemsDic.
        return resItem;
    }
    //预加载
    public void PreLoad(string path, bool isSprite = false, bool autoClear = true)
    {
        //根据资源路径转为32位的ulong的值，取得该路径该str的哈希值。
        //使用哈希值能取得该str在resourceitemsdic上的确定位置，能迅速找到内存中已经有的该资源，直接使用
        ulong assetPathCrc = Crc32Cls.GetCRC32Str(path);

        //第一次缓存资源
        ResourceItem resItem = GetCacheResourceItem(assetPathCrc, 0);
        //该资源已经被缓存到内存中，refcount+1，可以直接返回新的引用
        if (resItem != null)
        {
            // GetCacheResourceItem was called with addCount 0, so an existing item only gets its
            // last-use time refreshed, and a parked one stays parked.
            return;
        }

#region 不能将该话放到结束，会挂，
        //从内存中没有找到该资源的缓存，开始从本地加载资源.//缓存计数+1
        resItem = Singleton<ClassManager>.Instance.CreateScript<ResourceItem>();
#endregion

        //从当前加载项中查找它的依赖资源并加载出来，返回该配置文件
        //在图集合并的情况下，这里传入的已经是整理过的assetbundle路径


        UnityEngine.Object resObj = null;//获取真正的资源目标的obj
        AssetBaseItem ass = null;
        if (resObj == null)
        {

            ass = MonoSingleton<AssetBundleManager>.Instance.LoadResourceAssetBundle(assetPathCrc);
            // Asks for Sprite explicitly, since a request for Object under the same name can
            // return the texture rather than its sprite.
            if (isSprite)
            {
                resObj = ass.m_AssetBundle.LoadAsset<Sprite>(ass.m_AssetName);     //这里要求assetname必须与resitem中名字相同，只能传入同名资源
            }
            else
            {
                resObj = ass.m_AssetBundle.LoadAsset<UnityEngine.Object>(ass.m_AssetName);     //这里要求assetname必须与resitem中名字相同，只能传入同名资源
            }
        }


        //将缓存到内存中的资源缓存进字典
        CacheResourceItem(resItem, assetPathCrc, resObj, ass, autoClear);
        // The load above gave the item one reference. Releasing it without destroying drops the
        // count to zero and parks the item in cacheResourceItemMap, so the asset stays loaded with
        // no owner until a later load revives it or WashOut evicts it.
        ReleaseResource(assetPathCrc, false);
    }
    #endregion      //该区域基本完成

    #region 异步加载相关方法

    /// <summary>
    /// 异计加载资源
    /// </summary>
    /// <param name="path"></param>
    /// <param name="dealFinish"></param>
    /// <param name="priority"></param>
    /// <param name="isSprite"></param>
    /// <param name="autoClear"></param>
    /// <param name="items"></param>
    public void LoadResourceAsync(string path, OnAsyncObjFinish dealFinish, LoadResPriority priority, bool isSprite = false, bool autoClear = true, params object[] items)
    {
        ulong assetPathCrc = Crc32Cls.GetCRC32Str(path);
        //第一次检索到已经完成的资源,如果没有直接异步加载
        ResourceItem resItem = GetCacheResourceItem(assetPathCrc);
        if (resItem != null)
        {
            if (dealFinish != null)
            {
                // A cached hit calls back synchronously, before LoadResourceAsync returns. The
                // reference added by GetCacheResourceItem belongs to the caller even when
                // dealFinish is null.
                dealFinish(path, resItem.m_Obj, items);
            }
            return;
        }

        //一次缓存的资源仍需要异步加载，但未加载，仍处于加载过程中
        //此处防止该资源被连续异步加载
        AsyncLoadResParam itemLoadPar = null;
        // A CRC that is already pending reuses its request, so the first caller's priority, sprite
        // flag and autoClear apply to everyone; later callers only add callbacks.
        if (!asyncLoadItemDic.TryGetValue(assetPathCrc, out itemLoadPar))//如果能查找到
        {
            //该资源未异步加载
            itemLoadPar = Singleton<ClassManager>.Instance.CreateScript<AsyncLoadResParam>();
            itemLoadPar.m_Crc = assetPathCrc;
            itemLoadPar.m_Path = path;
            itemLoadPar.m_Priority = priority;
            itemLoadPar.m_Sprite = isSprite;
            itemLoadPar.m_AutoClear = autoClear;


            //先添加异步加载项具有的多个回调
            asyncLoadItemDic.Add(assetPathCrc, itemLoadPar);
            // Queued at the tail of its priority list; the coroutine takes from index 0, so
            // requests of one priority are served in arrival order.
            aysncLoadResList[(int)priority].Add(itemLoadPar);
        }
        //如果资源加载的回调过程存在，则添加这个回调
        if (dealFinish != null)
        {
            // Only callers with a callback are counted. The coroutine adds one reference per
            // callback, so a request made with a null dealFinish holds no reference once the asset
            // is loaded.
            AsyncCallBack callBack = Singleton<ClassManager>.Instance.CreateScript<AsyncCallBack>();
            callBack.m_DealObjFinish = dealFinish;
            callBack.m_ParasArray = items;
            itemLoadPar.m_CallBackList.Add(callBack);
        }


    }

    /// <summary>
    /// 异步加载资源的主体
    /// </summary>
    /// <returns></returns>
    public IEnumerator AsyncLoadResParam()
    {
        //上一次yield的时间
        long lastYiledTime = System.DateTime.Now.Ticks;
        //让首次优先级的东西一个个过，如果加载队列为空，就检查第2优先级的
        while (true)
        {
            // Set when the time budget forced a yield during this pass; it is checked after the
            // for loop.
            bool haveYield = false;
            for (int i = 0; i < (int)LoadResPriority.end; i++)
            {
                //此处检测异步加载中是否拥有资源
                if (aysncLoadResList[(int)LoadResPriority.first].Count > 0)
                {
                    // Each iteration re-checks the two top queues and jumps to them, so the first
                    // queue and then the second are drained before any later priority is served;
                    // one request is handled per iteration.
                    i = (int)LoadResPriority.first;
                }
                else if (aysncLoadResList[(int)LoadResPriority.second].Count > 0)
                {
                    i = (int)LoadResPriority.second;
                }
                List<AsyncLoadResParam> itemLoadList = aysncLoadResList[i];
                //如果优先级为首位的请求加载队列不为空、开始弹出并执行加载过程
                if (itemLoadList.Count > 0)
                {
                    AsyncLoadResParam itemLoadPar = itemLoadList[0];
                    itemLoadList.RemoveAt(0);

                    UnityEngine.Object obj = null;
                    // The bundle comes back from this call directly; only the asset inside it is
                    // loaded asynchronously.
                    AssetBaseItem baseItem = MonoSingleton<AssetBundleManager>.Instance.LoadResourceAssetBundle(itemLoadPar.m_Crc);
                    if (obj == null && baseItem != null)
                    {
                        //依赖加载完毕后，当前加载项开始异步获取资源
                        AssetBundleRequest resRequest = null;
                        if (itemLoadPar.m_Sprite)
                        {
                            resRequest = baseItem.m_AssetBundle.LoadAssetAsync<Sprite>(baseItem.m_AssetName);
                        }
                        else
                        {
                            resRequest = baseItem.m_AssetBundle.LoadAssetAsync<UnityEngine.Object>(baseItem.m_AssetName);
                        }
                        // Suspends until Unity finishes the request. Meanwhile LoadResourceAsync
                        // can still add callbacks to itemLoadPar, and the reference count below
                        // uses the final list.
                        yield return resRequest;
                        if (resRequest.isDone)
                        {
                            obj = resRequest.asset;
                        }
                    }
                    if (obj == null)
                    {
                        // Processing goes on after this error: unless an item is already
                        // registered, nothing is cached, and every callback below receives null.
                        Debug.LogError("无法获取到异步加载数据 " + itemLoadPar.m_Path);
                    }

                    // The reference count grows by the callbacks collected so far. For example,
                    // three callers give 3 more references and need three releases. An item that a
                    // synchronous load cached meanwhile takes them itself.
                    ResourceItem item = GetCacheResourceItem(itemLoadPar.m_Crc, itemLoadPar.m_CallBackList.Count);
                    if (item == null)
                    {
                        item = Singleton<ClassManager>.Instance.CreateScript<ResourceItem>();
                        CacheResourceItem(item, itemLoadPar.m_Crc, obj, baseItem, itemLoadPar.m_AutoClear, itemLoadPar.m_CallBackList.Count);
                    }
                    // With no callback nothing holds the resource, so it is parked where it can be
                    // evicted or released.
                    if (item.m_Obj != null && item.m_RefCount <= 0)
                    {
                        DestroyResource(item, false);
                    }

                    // Callbacks run in registration order and get the freshly loaded object plus
                    // their own parameters; each AsyncCallBack goes back to ClassManager
                    // afterwards.
                    for (int j = 0; j < itemLoadPar.m_CallBackList.Count; j++)
                    {
                        AsyncCallBack callBack = itemLoadPar.m_CallBackList[j];
                        if (callBack.m_DealObjFinish != null)
                        {
                            callBack.m_DealObjFinish(itemLoadPar.m_Path, obj, callBack.m_ParasArray);
                        }
                        Singleton<ClassManager>.Instance.ReleaseScript(callBack);
                    }
                    // Only after the callbacks does the CRC stop counting as pending; a later
                    // LoadResourceAsync then finds the item in the cache instead.
                    asyncLoadItemDic.Remove(itemLoadPar.m_Crc);
                    Singleton<ClassManager>.Instance.ReleaseScript(itemLoadPar);

                    //由于这里会出现加载一个确实超时了，但是会在下个yield点继续工作，如果下个yield点耗时很长，则会无限卡死，无法主动截断
                    if (DateTime.Now.Ticks - lastYiledTime > maxLoadRestime)
                    {
                        yield return null;
                        lastYiledTime = DateTime.Now.Ticks;
                        haveYield = true;
                    }
                    obj = null;
                    baseItem = null;
                }
            }
            // After a forced yield the next pass starts at once while still within budget.
            // Otherwise, including when all queues were empty, the coroutine restarts its timer
            // and waits one frame.
            if (haveYield && DateTime.Now.Ticks - lastYiledTime <= maxLoadRestime)
            {
                continue;
            }
            else
            {
                lastYiledTime = DateTime.Now.Ticks;
                yield return null;
            }
        }
    }
    #endregion

    #region 资源释放接口
    /**********************
     * 				资源释放函数（外部调用接口）			*
     **********************/
    /// <summary>
    /// assetbundle在unity中的实际体现出来的格式是UnityEngine.Object所及其派生类
    /// </summary>
    /// <param name="obj"></param>  外部自身存储的资源对象
    /// <param name="isDestroy">是否删除</param>
    /// <returns></returns>
    public bool ReleaseResource(UnityEngine.Object obj, bool isDestroy = true)
    {
        if (obj == null)
        {
            return false;
        }
        // Finds the item by instance ID with a linear scan over every registered item, so the cost
        // grows with the cache size.
        int guid = obj.GetInstanceID();
        ResourceItem resItem = null;
        foreach (ResourceItem item in resourceItemsDic.Values)
        {
            if (item.m_Guid == guid)
            {
                resItem = item;
                break;
            }
        }
        if (resItem == null)
        {
            Debug.LogError("您所需释放的资源不在缓存字典中，该资源可能已经卸载完毕或者并非由资源池生成:" + obj.name);
            return false;
        }
        return ReleaseResource(resItem.m_AssetPathCrc, isDestroy);
    }
    /// <summary>
    /// 取消资源的加载
    /// </summary>
    /// <param name="m_AssetPathCrc"></param>
    /// <param name="isDestroy"></param>
    /// <returns></returns>
    public bool ReleaseResource(ulong m_AssetPathCrc, bool isDestroy)
    {
        ResourceItem item = null;
        //若未查找到资源，返回
        if (!resourceItemsDic.TryGetValue(m_AssetPathCrc, out item))
        {
            Debug.LogError("无法找到对应的Item " + m_AssetPathCrc);
            return false;
        }
        // A count already at zero means the item is parked; refusing here keeps a repeated release
        // from pushing the count below zero.
        if (item.m_RefCount <= 0)
        {
            Debug.LogError("该资源已经没有引用可以使释放，检查是否重复释放:" + item.m_Obj.name);
            return false;
        }
        //递减该资源被加载的总次数
        item.m_RefCount--;
        //卸载该资源
        DestroyResource(item, isDestroy);
        return true;
    }
    /// <summary>
    /// 卸载该资源
    /// </summary>
    /// <param name="item"></param> 
    /// <param name="isDestroy"></param> 
    /// <returns></returns>
    bool DestroyResource(ResourceItem item, bool isDestroy)
    {
        //若引用个数大于零则直接返回，等待资源池定时清除。
        if (item.m_RefCount > 0)
        {
            return false;
        }

        if (!isDestroy)
        {
            Debug.Log(item.m_Obj.name + "放入到资源池中");
            // Parked items stay in resourceItemsDic with their object loaded, so
            // GetCacheResourceItem can revive them; items enter at the head and WashOut takes from
            // the back.
            cacheResourceItemMap.InsertToHead(item, item.m_Obj.name);  //这里应该放进对象池
            return false;
        }
        //减少该资源当前assetbundle的引用次数（实例化资源方法）
        MonoSingleton<AssetBundleManager>.Instance.ReleaseAsset(item.m_AssetPathCrc);
        cacheResourceItemMap.Remove(item);
        resourceItemsDic.Remove(item.m_AssetPathCrc);
        Singleton<ClassManager>.Instance.ReleaseScript(item);
        return true;
    }
    /// <summary>
    /// 终止单个正在加载的异步资源
    /// </summary>
    /// <param name="assetPathCrc"></param>
    /// <returns></returns>
    public bool StopAsyncLoadResource(ulong assetPathCrc)
    {
        AsyncLoadResParam itemLoadPar = null;
        if (!asyncLoadItemDic.TryGetValue(assetPathCrc, out itemLoadPar))
        {
            Debug.Log(assetPathCrc + " 不在异步加载列表中");
            return false;
        }
        //已经开始加载的情况
        if (!aysncLoadResList[(int)itemLoadPar.m_Priority].Contains(itemLoadPar))
        {
            // The coroutine takes a request off its queue as soon as it starts it, so absence from
            // the queue means the load is under way and can no longer be cancelled.
            Debug.Log(itemLoadPar.m_Path + " 已经开始加载，无法停止");
            return false;
        }
        //还未开始加载情况
        asyncLoadItemDic.Remove(assetPathCrc);
        aysncLoadResList[(int)itemLoadPar.m_Priority].Remove(itemLoadPar);
        //释放回调函数
        for (int i = 0; i < itemLoadPar.m_CallBackList.Count; i++)
        {
            AsyncCallBack callBack = itemLoadPar.m_CallBackList[i];
            // Cancelled callbacks are recycled without being called; no references were ever
            // counted for them.
            Singleton<ClassManager>.Instance.ReleaseScript(callBack);
        }
        //释放出内部对象
        Singleton<ClassManager>.Instance.ReleaseScript(itemLoadPar);
        return true;
    }
    #endregion

    #region 缓存相关方法
    /// <summary>
    /// 取得缓存较长的Item
    /// </summary>
    /// <param name="assetPathCrc"></param>
    /// <param name="addCount"></param>
    /// <returns></returns>
    ResourceItem GetCacheResourceItem(ulong assetPathCrc, int addCount = 1)
    {
        ResourceItem item = null;
        //如果缓存字典中含有该资源，则增加他的唯一引用，使引用对象产生多个
        if (resourceItemsDic.TryGetValue(assetPathCrc, out item))
        {
            // addCount is 1 for ordinary loads, 0 for PreLoad, and the callback count when an
            // async load completes.
            item.m_RefCount += addCount;
            item.m_LastUseTime = UnityEngine.Time.realtimeSinceStartup;
            if (item.m_RefCount > 0)
            {
                //如果他的缓存一旦大于0了，则他就不再是没有引用的对象了，立即从对象池里面清除
                cacheResourceItemMap.Remove(item);
            }
        }
        // Null on a miss, in which case nothing has changed.
        return item;
    }
    /// <summary>
    /// 将该项缓存到容器当中
    /// </summary>
    /// <param name="item"></param>
    /// <param name="assetPathCrc"></param>
    /// <param name="obj"></param>
    /// <param name="assetBaseItem"></param>
    /// <param name="addCount"></param>
    /// <param name="autoClear"></param>
    void CacheResourceItem(ResourceItem item, ulong assetPathCrc, UnityEngine.Object obj, AssetBaseItem assetBaseItem, bool autoClear, int addCount = 1)
    {
        if (item == null)
        {
            return;
        }
        // Without an object nothing is registered; the caller keeps the fresh item and has to
        // return it itself, as LoadResource does.
        if (obj == null)
        {
            return;
        }
        // Eviction happens before registering, so a full pool loses entries from its back even
        // though the new item is not parked.
        WashOut();

        item.m_AssetPathCrc = assetPathCrc;
        // Adds to whatever count the item already has; for a new async item with three callbacks
        // this sets the count to 3 at once.
        item.m_RefCount += addCount;
        // The instance ID is what ReleaseResource(Object), GetRefCount and ClearResource match on.
        item.m_Guid = obj.GetInstanceID();
        item.m_Obj = obj;
        item.m_LastUseTime = UnityEngine.Time.realtimeSinceStartup;
        item.m_assetItem = assetBaseItem;
        item.m_AutoClear = autoClear;
        // An existing entry for the same CRC is overwritten instead of added twice, which
        // Dictionary.Add would reject with an exception.
        if (resourceItemsDic.ContainsKey(assetPathCrc))
        {
            resourceItemsDic[assetPathCrc] = item;
        }
        else
        {
            resourceItemsDic.Add(assetPathCrc, item);
        }

    }
    /// <summary>
    /// 检测缓存满了没有
    /// </summary>
    //若满了，将末尾移除
    void WashOut()
    {
        // Example: with maxCacheCount 500 and 500 parked items, one item is destroyed from the
        // back, leaving 499; below 500 nothing happens.
        while (cacheResourceItemMap.Size() >= maxCacheCount)
        {
            ResourceItem item = cacheResourceItemMap.GetBack();
            DestroyResource(item, true);
        }
    }
    #endregion

    #region 编辑器使用检测
    /// <summary>
    ///  查看资源引用次数
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public int GetRefCount(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            // Returns -1 for null and for objects that are not found, so callers can tell them
            // from a real count of 0.
            return -1;
        }
        int guid = obj.GetInstanceID();
        ResourceItem resItem = null;
        foreach (ResourceItem item in resourceItemsDic.Values)
        {
            if (item.m_Guid == guid)
            {
                resItem = item;
                break;
            }
        }
        if (resItem == null)
        {
            Debug.LogError("您所需释放的资源不在缓存字典中，该资源可能已经卸载完毕或者并非由资源池生成:" + obj.name);
            return -1;
        }
        return resItem.m_RefCount;
    }
    /// <summary>
    /// 缩紧资源引用次数
    /// </summary>
    /// <param name="obj"></param>
    public void ClearResource(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return;
        }
        int guid = obj.GetInstanceID();
        ResourceItem resItem = null;
        foreach (ResourceItem item in resourceItemsDic.Values)
        {
            if (item.m_Guid == guid)
            {
                resItem = item;
                break;
            }
        }
        if (resItem == null)
        {
            Debug.LogError(obj.name + "已经被清空过了");
            return;
        }
        // Forces the count to zero, so the item is destroyed and its bundle reference given back
        // even if other holders have not released it.
        resItem.m_RefCount = 0;
        DestroyResource(resItem, true);
    }
    public void ClearAllResource()
    {
        // Items are gathered first because DestroyResource removes them from resourceItemsDic,
        // which cannot change while its Values are being enumerated.
        List<ResourceItem> tempList = new List<ResourceItem>();
        foreach (var item in resourceItemsDic.Values)
        {
            // Only items loaded with autoClear set are cleared; those from
            // LoadResourceToObjectPool, and async loads made with autoClear false, remain.
            if (item.m_AutoClear)
            {
                tempList.Add(item);
            }
        }
        for (int i = 0; i < tempList.Count; i++)
        {
            ResourceItem item = tempList[i];
            item.m_RefCount = 0;
            DestroyResource(item, true);
        }
        tempList.Clear();
    }
    #endregion
}
