/*
 * Instantiates prefabs whose assets come from ResourceManager and recycles the clones. Every live
 * clone is tracked as a ResourceObj in resobjDic_Using under its instance ID. Releasing a clone
 * either parks it under objectPoolTransform in resObjDic_noUse, listed by asset path CRC so later
 * instantiation calls can hand it out again, or destroys it and releases the asset. Async requests
 * wait in resObjAsyncDic under a load ID that goes to ResourceManager and comes back in
 * OnLoadFinish, and the ClearAll methods sweep both dictionaries by CRC.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象管理器，用于物体的实例化和回收，加载循序的管理
/// </summary>
public class ObjectManager : MonoSingleton<ObjectManager>
{
    // 缓存池
    public Dictionary<ulong, List<ResourceObj>> resObjDic_noUse = new Dictionary<ulong, List<ResourceObj>>();
    // 正在使用的资源对象
    public Dictionary<int, ResourceObj> resobjDic_Using = new Dictionary<int, ResourceObj>();
    // 正在加载的资源对象，存放大量同时加载物体，加载顺序的管理
    public Dictionary<long, ResourceObjAsync> resObjAsyncDic = new Dictionary<long, ResourceObjAsync>();
    // 对象池节点
    [Header("对象池节点")]
    public Transform objectPoolTransform;
    // 默认的节点
    [Header("默认显示的节点")]
    public Transform defaultTransform;
    // 对象池得到一个唯一加载Id
    public int GetMLoadId()
    {
        // Returns the smallest ID, counting from 1, that no pending async load holds, so IDs are
        // reused once a load finishes or is stopped; with 1, 2 and 4 pending it returns 3. It
        // never returns 0, the value InstantiateAsync returns for a pooled hit.
        int LoadId = 1;
        while(true)
        {
            if(!resObjAsyncDic.ContainsKey(LoadId))
            {
                break;
            }
            LoadId++;
        }
        return LoadId;
    }

    #region 同步加载资源

    /// <summary>
    /// 进入场景时调用最好，去预加载资源，减少进入场景是物体加载的延迟
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="count">预加载个数</param>
    /// <param name="isClearByJumpScene">是否场景切换时卸载</param>
    public void PreLoad(string assetPath,int count = 1,bool isClearByJumpScene = true)
    {
        // All clones are created before any is released; releasing each one at once would let the
        // next call reuse that same clone. With count 3, three distinct clones end up in
        // resObjDic_noUse, and count 0 does nothing.
        List<GameObject> gameObjects = new List<GameObject>();
        for (int i = 0; i < count; i ++)
        {
            gameObjects.Add(InstantiateObject(assetPath, null, isClearByJumpScene));
        }
        for(int i = 0; i < gameObjects.Count;i ++)
        {
            ReleaseObject(gameObjects[i]);
        }
        gameObjects.Clear();
    }   
    /// <summary>
    /// 实例化对象
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="parentTransform">父节点</param>
    /// <param name="isClearByJumpScene">是否场景切换时销毁</param>
    /// <returns></returns>
    public GameObject InstantiateObject(string assetPath,Transform parentTransform = null,bool isClearByJumpScene = true)
    { 
        ulong crc = Crc32Cls.GetCRC32Str(assetPath);
        ResourceObj resObj = GetResObjFromPool(crc);
        // On a pool miss this builds a fresh ResourceObj, loads the asset through ResourceManager
        // and makes a new clone, whose instance ID becomes its tracking key.
        if (resObj == null)
        {
            resObj = Singleton<ClassManager>.Instance.CreateScript<ResourceObj>();
            resObj.m_AssetPathCrc = crc;
            resObj.m_Item = MonoSingleton<ResourceManager>.Instance.LoadResourceToObjectPool(assetPath);
            resObj.m_Active = true;
            resObj.m_Clone = Object.Instantiate(resObj.m_Item.m_Obj) as GameObject;
            resObj.m_Guid = resObj.m_Clone.GetInstanceID();
        }
        // The clear flag is set on both paths, so a reused clone takes the caller's value, not its
        // previous one.
        resObj.m_Clear = isClearByJumpScene;
        
        if(parentTransform != null)
        {
            // SetParent with false keeps the clone's local position, rotation and scale; a null
            // parent puts the clone under defaultTransform.
            resObj.m_Clone.transform.SetParent(parentTransform, false);
        }
        else
        {
            resObj.m_Clone.transform.SetParent(defaultTransform, false);
        }
        // 放入正在使用的字典
        if(resobjDic_Using.ContainsKey(resObj.m_Guid))
        {
            Debug.LogError("重复的ResourceObj添加，请检查：" + assetPath);
        }
        else
        {
            resobjDic_Using.Add(resObj.m_Guid, resObj);
        }
        return resObj.m_Clone;
    }
    /// <summary>
    /// 释放对象
    /// </summary>
    public bool ReleaseObject(GameObject obj, bool isDestroyInstantiate = false, bool isUnLoadPrefab = false)
    {
        // Returns false for null and for objects not in resobjDic_Using, which covers clones
        // already released and objects not created here.
        if (obj == null)
        {
            return false;
        }
        // 获取实例化唯一标识
        int guid = obj.GetInstanceID();
        // 获取对象资源
        ResourceObj resourceObj = null;
        if (!resobjDic_Using.TryGetValue(guid, out resourceObj))
        {
            Debug.LogError("该资源已经被释放过了 " + obj.name);
            return false;
        }
        // With the default arguments the clone is parked in the pool for reuse, not destroyed.
        DestroyObject(resourceObj, isDestroyInstantiate, isUnLoadPrefab);
        return true;
    }


    #endregion

    #region 异步加载资源
    /// <summary>
    /// 异步加载资源
    /// </summary>
    /// <param name="assetPath">资源路径</param>
    /// <param name="onFinish">完成后加载的回调</param>
    /// <param name="parentTrasnform">父节点</param>
    /// <param name="isClearByJumpScene">是否自动释放</param>
    /// <param name="loadResPrioity">异步加载优先级</param>
    /// <param name="items">参数</param>
    /// <returns></returns>
    public long InstantiateAsync(string assetPath,OnAsyncGameObjectFinish onFinish,
        Transform parentTrasnform = null,bool isClearByJumpScene = true, LoadResPriority loadResPrioity = LoadResPriority.RES_HIGHT, params object[] items)
    {
        // 获取crc
        ulong crc = Crc32Cls.GetCRC32Str(assetPath);
        // 是否存在原本池中
        ResourceObj resourceObj = GetResObjFromPool(crc);
        // A pooled clone is handed back synchronously: the callback runs before this method
        // returns, and 0 is returned because there is no load ID to stop.
        if (resourceObj != null)
        {
            resourceObj.m_Clear = isClearByJumpScene;
            // Without a parent the reused clone is not moved and stays under objectPoolTransform,
            // unlike InstantiateObject, which falls back to defaultTransform.
            if(parentTrasnform != null)
            {
                resourceObj.m_Clone.transform.SetParent(parentTrasnform, false);
            }
            // 放入正在使用的字典
            if (!resobjDic_Using.ContainsKey(resourceObj.m_Guid))
            {
                resobjDic_Using.Add(resourceObj.m_Guid, resourceObj);
            }
            if(onFinish != null)
            {
                onFinish(assetPath, resourceObj.m_Clone, items);
            }
            // 使用池中的情况，直接返回一个0
            return 0;
        }
        ResourceObjAsync asyncRes = Singleton<ClassManager>.Instance.CreateScript<ResourceObjAsync>();
        asyncRes.m_AssetPathCrc = crc;
        asyncRes.m_Clear = isClearByJumpScene;
        asyncRes.m_Finish = onFinish;
        asyncRes.m_LoadId = GetMLoadId();
        asyncRes.m_ParentTransform = parentTrasnform;
        // Extra parameters are copied into the pooled request and rebuilt as an array for the
        // caller's callback in OnLoadFinish.
        for(int i = 0; i < items.Length; i ++)
        {
            asyncRes.m_Param.Add(items[i]);
        }
        // The request is registered before the load starts, so its ID can already be found when
        // OnLoadFinish runs.
        resObjAsyncDic.Add(asyncRes.m_LoadId, asyncRes);
        // 异步加载资源
        MonoSingleton<ResourceManager>.Instance.LoadResourceAsync(assetPath, OnLoadFinish, loadResPrioity, false, true, asyncRes.m_LoadId);
        return asyncRes.m_LoadId;
    }
    /// <summary>
    /// 异步加载资源的回调
    /// </summary>
    /// <param name="assetPath"></param>
    /// <param name="obj"></param>
    /// <param name="items"></param>
    public void OnLoadFinish(string assetPath, Object obj, params object[] items)
    {
        // The first extra parameter must be the boxed long load ID set by InstantiateAsync;
        // without it nothing is instantiated.
        if (items.Length < 1)
        {
            Debug.LogError("对象池加载回调错误，参数缺失: " + assetPath);
            return;
        }
        long guid = (long)items[0];
        ResourceObjAsync resourceObjAsync = null;
        // 回调的时候根据Id获取加载的对象，说明Id是该资源的反向索引
        if(!resObjAsyncDic.TryGetValue(guid, out resourceObjAsync))
        {
            Debug.Log("对象池中的加载以取消: " + guid + " " + assetPath);
            return;
        }
        // 尝试取得资源
        ResourceItem resourceItem = MonoSingleton<ResourceManager>.Instance.GetResourceItem(resourceObjAsync.m_AssetPathCrc);
        // The ResourceItem is looked up by the request's CRC and becomes the clone's m_Item, whose
        // m_Obj DestroyObject later passes to ReleaseResource.
        if(resourceItem == null)
        {
            Debug.LogError("资源池中不存在该对象的资源引用: " + obj.name);
            return;
        }
        // 实例化对象
        ResourceObj resourceObj = Singleton<ClassManager>.Instance.CreateScript<ResourceObj>();
        resourceObj.m_AssetPathCrc = resourceObjAsync.m_AssetPathCrc;
        resourceObj.m_Clear = resourceObjAsync.m_Clear;
        resourceObj.m_Active = true;
        resourceObj.m_Item = resourceItem;
        // The clone is made from the obj argument delivered by the load, not from the
        // ResourceItem.
        resourceObj.m_Clone = Object.Instantiate(obj) as GameObject;
        // 唯一标识
        resourceObj.m_Guid = resourceObj.m_Clone.GetInstanceID();
        // 放入父类
        if (resourceObjAsync.m_ParentTransform != null)
        {
            resourceObj.m_Clone.transform.SetParent(resourceObjAsync.m_ParentTransform, false);
        }
        else
        {
            resourceObj.m_Clone.transform.SetParent(defaultTransform, false);
        }
        // 放入正在使用的字典
        if (resobjDic_Using.ContainsKey(resourceObj.m_Guid))
        {
            Debug.LogError("重复的ResourceObj添加，请检查：" + assetPath);
        }
        else
        {
            resobjDic_Using.Add(resourceObj.m_Guid, resourceObj);
        }
        // 异步加载回调入参
        object[] param = new object[resourceObjAsync.m_Param.Count];
        for(int i = 0; i < resourceObjAsync.m_Param.Count; i ++)
        {
            param[i] = resourceObjAsync.m_Param[i];
        }
        // 清理正在进行异步加载资源加载列表
        // 异步加载完成回调
        resourceObjAsync.m_Finish?.Invoke(assetPath, resourceObj.m_Clone, param);
        // Removal and recycling come after the callback, so while it runs the ID is still pending
        // and GetMLoadId will not hand it out.
        resObjAsyncDic.Remove(guid);
        Singleton<ClassManager>.Instance.ReleaseScript<ResourceObjAsync>(resourceObjAsync);
    }
    /// <summary>
    /// 尝试中断异步加载任务
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public bool StopLoadObjectAsync(long guid)
    {
        ResourceObjAsync resAsync = null;
        if(!resObjAsyncDic.TryGetValue(guid, out resAsync))
        {
            Debug.Log("不存在正在异步加载的资源 " + guid);
            return false;
        }
        // The request is dropped only if ResourceManager reports that the load stopped; otherwise
        // it stays registered and OnLoadFinish will still instantiate the clone.
        bool isSucess = MonoSingleton<ResourceManager>.Instance.StopAsyncLoadResource(resAsync.m_AssetPathCrc);
        if (isSucess)
        {
            resObjAsyncDic.Remove(guid);
            Singleton<ClassManager>.Instance.ReleaseScript<ResourceObjAsync>(resAsync);
        }
        return isSucess;
    }




    #endregion
    /// <summary>
    /// 取得对应对象池中的对象，实际上返回的是一个ResourceObj
    /// </summary>
    /// <param name="assetPathCrc"></param>
    /// <returns></returns>
    ResourceObj GetResObjFromPool(ulong assetPathCrc,bool isOnlyGetClearByScene = false)
    {
        List<ResourceObj> list = null;
        if(!resObjDic_noUse.TryGetValue(assetPathCrc, out list))
        {
            return null;
        }
        if (list == null || list.Count <= 0)
        {
            return null;
        }
        ResourceObj resObj = null;
        // 从上到下遍历
        for (int i = list.Count - 1; i >= 0; i --)
        {
            resObj = list[i];
            if(resObj.m_Clone == null)
            {
                Debug.LogError("获取的ResObj的实例化为null " + resObj.m_Item.m_assetItem.m_ABName);
            }
            else if(resobjDic_Using.ContainsKey(resObj.m_Guid))
            {
                Debug.LogError("获取的ResObj的正在使用中，obj存放存在问题 " + resObj.m_Item.m_assetItem.m_ABName);

            }
            else if(!isOnlyGetClearByScene || resObj.m_Clear)
            {
                // 从缓存池移除，进入到使用池中
                resObj.m_Active = true;
                // The object leaves the pool list here but is not added to resobjDic_Using; each
                // caller does that itself.
                list.RemoveAt(i);
                return resObj;
            }
        }
        return null;
    }
    #region 缓存池管理

    /// <summary>
    /// 释放和减少引用操作
    /// 根据设置判定是否删除克隆对象
    /// </summary>
    /// <param name="resObj"></param>
    /// <param name="isDestroy"></param>
    /// <param name="isUnLoadPrefab"></param>
    void DestroyObject(ResourceObj resObj,bool isDestroy, bool isUnLoadPrefab)
    {
        // Pooling path: the clone is listed under its CRC, moved under objectPoolTransform and
        // removed from the in-use map. Only the m_Active flag changes, and SetActive is not called
        // on the GameObject.
        if(!isDestroy)
        {
            // 获取crc
            ulong assetPath = resObj.m_AssetPathCrc;
            // 根据crc唯一标识
            List<ResourceObj> list = null;
            if(!resObjDic_noUse.TryGetValue(assetPath, out list))
            {
                list = new List<ResourceObj>();
                resObjDic_noUse.Add(assetPath, list);
            }
            list.Add(resObj);
            resObj.m_Active = false; 
            resObj.m_Clone.transform.SetParent(objectPoolTransform, false);

            resobjDic_Using.Remove(resObj.m_Guid);
        }
        else
        {
            // 清理克隆出来的对象
            Object.Destroy(resObj.m_Clone);
            // Destroy path: ReleaseResource reads resObj.m_Item before ReleaseScript runs Release,
            // which nulls m_Item, so this order must be kept.
            resobjDic_Using.Remove(resObj.m_Guid);
            // 资源释放
            MonoSingleton<ResourceManager>.Instance.ReleaseResource(resObj.m_Item.m_Obj, isUnLoadPrefab);
            // 回收ResObj,对象池机制
            Singleton<ClassManager>.Instance.ReleaseScript<ResourceObj>(resObj);
        }
    }
    /// <summary>
    /// 获取场景预制体数量
    /// </summary>
    /// <param name="assetPath"></param>
    /// <param name="isActive">默认为false</param>
    /// <returns></returns>
    public int GetObjectPrefabRefCount(string assetPath,bool isActive) 
    {
        int result = 0;
        ulong crc = Crc32Cls.GetCRC32Str(assetPath);
        // With isActive, the in-use clones of this path are counted by scanning every live object;
        // otherwise the length of its pool list is returned, which can include entries whose clone
        // is gone.
        if(isActive)
        {
            foreach(ResourceObj resObj in resobjDic_Using.Values)
            {
                if(resObj.m_AssetPathCrc == crc)
                {
                    result++;
                }
            }
        }
        else
        {
            List<ResourceObj> list = null;
            if(resObjDic_noUse.TryGetValue(crc, out list))
            {
                result = list.Count;
            }
        }
        return result;
    }
    /// <summary>
    /// 清理该类型的Asset
    /// </summary>
    public void ClearAllObject(string assetPath,bool isOnlyInclueSetClear = true,bool isInclueCacheObject = false,bool isDestroy = false,bool isUnLoadPrefab = false)
    {
        // Both overloads key on the CRC of the path, as InstantiateObject does.
        ulong crc = Crc32Cls.GetCRC32Str(assetPath);
        ClearAllObject(crc, isOnlyInclueSetClear,isInclueCacheObject,isDestroy, isUnLoadPrefab);
    }
    void ClearAllObject(ulong assetCrc, bool isOnlyInclueSetClear = true, bool isInclueCacheObject = false, bool isDestroy = false, bool isUnLoadPrefab = false)
    {
        // 存放要被清理的组
        List<ResourceObj> tempList = new List<ResourceObj>();
        // 取得缓存池中缓存的物体
        if(isInclueCacheObject)
        {
            List<ResourceObj> cacheList = null;
            if(resObjDic_noUse.TryGetValue(assetCrc, out cacheList))
            {
                // g fixes the count before the loop because GetResObjFromPool shrinks the list.
                // Cached clones are moved into resobjDic_Using so the next loop handles them like
                // live ones, and with isDestroy false they return to the pool. Once the filter
                // leaves none, later iterations get null and do nothing.
                for (int g = cacheList.Count, i = 0; i < g; i ++)
                {
                    // 取得对象
                    ResourceObj resObj = GetResObjFromPool(assetCrc, isOnlyInclueSetClear);
                    if(resObj != null)
                    {
                        // 放入正在使用的字典
                        if (resobjDic_Using.ContainsKey(resObj.m_Guid))
                        {
                            Debug.LogError("重复的ResourceObj添加，请检查：" + resObj.m_AssetPathCrc);
                        }
                        else
                        {
                            resobjDic_Using.Add(resObj.m_Guid, resObj);
                        }
                    }
                }
            }
        }
        // 取得正在使用的物体
        // 添加元素是在遍历完之后做的
        foreach (ResourceObj resObj in resobjDic_Using.Values)
        {
            if(resObj.m_AssetPathCrc == assetCrc)
            {
                // With isOnlyInclueSetClear only clones flagged m_Clear are taken, such as those
                // instantiated with isClearByJumpScene true.
                if(isOnlyInclueSetClear)
                {
                    if(resObj.m_Clear)
                    {
                        tempList.Add(resObj);
                    }
                }
                else
                {
                    tempList.Add(resObj);
                }
            }
        }
        // DestroyObject removes entries from resobjDic_Using, and changing a Dictionary inside the
        // foreach above would throw, so it runs over the collected list instead.
        for (int g = tempList.Count, i = 0; i < g; i++)
        {
            ResourceObj resObj = tempList[i];
            DestroyObject(resObj, isDestroy, isUnLoadPrefab);
        }
        tempList.Clear();
    }
    /// <summary>
    /// 清理所有对象 加载过的所有prefab,包括使用的和不使用的
    /// </summary>
    public void ClearAll(bool isOnlyInclueSetClear = true,bool isInclueCacheObject = true,bool isDestroy = true, bool isUnLoadPrefab = true)
    {
        // 取得缓存池中的物体
        List<ulong> tempList = new List<ulong>();
        if (isInclueCacheObject)
        {
            // CRCs are copied into a list first because ClearAllObject changes both dictionaries;
            // cache keys come first, then each in-use CRC not already present.
            foreach (ulong resCrc in resObjDic_noUse.Keys)
            {
                tempList.Add(resCrc);
            }
        }
        // 取得正在使用的物体
        foreach (ResourceObj resobj in resobjDic_Using.Values)
        {
            // 不存在的话添加
            if (!tempList.Contains(resobj.m_AssetPathCrc))
            {
                tempList.Add(resobj.m_AssetPathCrc);
            }
        }
        // Unlike the single-path overload, the defaults here include cached objects, destroy the
        // clones and unload the prefabs.
        for (int g = tempList.Count, i = 0; i < g; i++)
        {
            ulong crc = tempList[i];
            ClearAllObject(crc, isOnlyInclueSetClear, isInclueCacheObject, isDestroy, isUnLoadPrefab);
        }
        // 清理List
        tempList.Clear();
    }
    #endregion
}
