/*
 * Opens, closes and destroys windows by UIType and forwards messages to the open ones. uiItemList
 * maps each UIType to a prefab name. The first ShowWindow of a type creates the Window,
 * instantiates its prefab under uiTransform, runs OnAwake and caches it in windowDic, and later
 * shows reuse that instance. Only windows in activeWindowDic get OnUpdate and messages.
 * CloseWindow keeps the cached instance, while DestroyWindow also drops it.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIManager : MonoSingleton<UIManager> {
    [Header("需要用到的ui列表")]
    public List<UIItem> uiItemList = new List<UIItem>();

    [Header("正在使用的ui存放节点")]
    public Transform uiTransform;
    [Header("暂时不用的ui存放节点")]
    public Transform uiPoolTransform;
    /// <summary>
    /// Every window created so far, open or closed. An entry stays until DestroyWindow removes it.
    /// </summary>
    private Dictionary<UIType, Window> windowDic = new Dictionary<UIType, Window>();
    /// <summary>
    /// The currently shown subset of windowDic, holding each type at most once.
    /// </summary>
    private Dictionary<UIType, Window> activeWindowDic = new Dictionary<UIType, Window>();

    /// <summary>
    /// 加载窗口
    /// </summary>
    public void ShowWindow<T>(UIType uiType, params object[] items) where T : Window, new()//泛型约束，传入的泛型必须是能够new出来的东西
    {
        Window window = null;
        // An already open window only moves to the front. OnShow isn't called again, so the new
        // items are ignored.
        if (activeWindowDic.ContainsKey(uiType))
        {
            SetWindowToTop(activeWindowDic[uiType]);
            return;
        }
        UIItem? item = FindUIItem(uiType);
        // A type missing from uiItemList is not shown, and FindUIItem has already logged it.
        if (!item.HasValue)
        {
            return;
        }
        if (!windowDic.TryGetValue(uiType, out window))
        {
            // A cached window is reused whatever T is, so T must match the type first shown for
            // this uiType.
            window = new T();
            GameObject uiObject = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.uiLoadPath + item.Value.uiName + ".prefab", uiTransform, false);
            window.content = uiObject.transform;
            window.OnAwake();
            windowDic.Add(uiType, window);//缓存
        }
        activeWindowDic.Add(uiType, window);
        window.OnShow(items);
    }

    public void Update()//更新活跃的窗口的每帧调用的内容
    {
        // An OnUpdate that opens or closes a window would change this dictionary mid-enumeration,
        // which Dictionary rejects with an exception.
        foreach (Window item in activeWindowDic.Values)
        {
            item.OnUpdate();
        }
    }

    public void CloseWindow(UIType uiType)
    {
        Window window = null;
        if (!activeWindowDic.TryGetValue(uiType, out window))
        {
            return;
        }

        window.OnClose();
        activeWindowDic.Remove(uiType);
    }

    public void DestroyWindow(UIType uiType, bool isDestroyInstantiate = false,bool isUnLoadPrefab=false)
    {
        Window window = null;
        if (!windowDic.TryGetValue(uiType, out window))
        {
            return;
        }
        #region window关闭
        // Closing first means activeWindowDic never keeps a released window. This does nothing if
        // the window isn't open.
        CloseWindow(uiType);
        #endregion

        #region 释放内部已实例的预制体资源
        window.OnDestroy(isDestroyInstantiate, isUnLoadPrefab);
        #endregion

        windowDic.Remove(uiType);
    }

    /// <summary>
    /// 向已打开的窗口发送消息
    /// </summary>
    /// <param name="uiType"></param>
    /// <param name="eventId"></param>
    /// <param name="callBack"></param>
    public void SendMessage(UIType uiType, int eventId, SendUIMessageCallBack callBack = null, params object[] items)
    {
        Window window = null;
        // Messages to closed or never-opened windows are dropped without notice.
        if (!activeWindowDic.TryGetValue(uiType, out window))
        {
            return;
        }
        window.SendMessage(eventId, callBack, items);
    }

    /// <summary>
    /// 修改窗口的渲染层级
    /// </summary>
    /// <param name="window"></param>
    private void SetWindowToTop(Window window)
    {
        // The last sibling is drawn last, so the window renders above its siblings.
        window.content.SetAsLastSibling();
    }

    /// <summary>
    /// 查找窗口
    /// </summary>
    private UIItem? FindUIItem(UIType uiType)
    {
        List<UIItem> itemList = uiItemList;
        UIItem? item = null;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].type == uiType)
            {
                // The first matching entry wins, and later duplicates only log an error.
                if (!item.HasValue)
                {
                    item = itemList[i];
                }
                else
                {
                    Debug.LogError("配置表中有重复的Type设置： " + uiType.ToString() + " 请检查UI上得配置信息!");
                }
            }
        }

        if (!item.HasValue)
        {
            Debug.LogError("待查找的UI为空，请检查UI上得配置信息： " + uiType.ToString());
        }

        return item;
    }
}
