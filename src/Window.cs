/*
 * Base class for UIManager's windows. UIManager sets content to the window's instantiated root
 * before OnAwake. OnShow moves content under uiTransform and OnClose moves it back under
 * uiPoolTransform, so overrides must call the base. Events added through RegisterEvent are tracked
 * per CommandType and cancelled together on close.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class Window {
    /// <summary>
    /// Holds EventController ids grouped by command type, so ClearEvents can cancel each one.
    /// </summary>
    public Dictionary<CommandType, List<long>> uiEvents = new Dictionary<CommandType, List<long>>();

    public Transform content;

    public virtual void OnAwake()
    {
    }

    public virtual void OnShow(params object[] items)
    {
        // With worldPositionStays false, content keeps its local layout values.
        content.SetParent(MonoSingleton<UIManager>.Instance.uiTransform, false);
    }

    public virtual void SendMessage(int eventId, SendUIMessageCallBack callBack, params object[] items)
    {

    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnClose()
    {
        content.SetParent(MonoSingleton<UIManager>.Instance.uiPoolTransform, false);
        ClearEvents();//关闭的时候清空事件
    }

    public virtual void OnDestroy(bool isDestroyInstantiate = false, bool isUnLoadPrefab = false)
    {
        MonoSingleton<ObjectManager>.Instance.ReleaseObject(content.gameObject,true,true);
    }

    protected void RegisterEvent(CommandType type, Type t, EventCallBack back)//添加事件
    {
        List<long> eventIds = null;
        if (!uiEvents.TryGetValue(type, out eventIds))
        {
            eventIds = new List<long>();
            uiEvents.Add(type, eventIds);
        }

        long eventId = MonoSingleton<EventController>.Instance.RegisterEvent(type, t, back);
        eventIds.Add(eventId);
    }

    protected void ClearEvents()
    {
        foreach (CommandType type in uiEvents.Keys)
        {
            List<long> eventIds = uiEvents[type];
            for (int i = 0; i < eventIds.Count; i++)
            {
                MonoSingleton<EventController>.Instance.CancleOneEvent(type, eventIds[i]);
            }
            // Emptying each list and then the dictionary leaves no stale ids for the next show.
            eventIds.Clear();
        }

        uiEvents.Clear();
    }
}
