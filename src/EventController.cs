/*
 * Singleton event bus keyed by CommandType. RegisterEvent takes a RegisterItem from ClassManager,
 * stamps it with a command, a fresh id, the registering class name and the time, and appends it to
 * that command's list. BroadCastEvents passes its params array to every callback on that list. The
 * Cancle methods remove items and give them back through ClassManager.ReleaseScript. The id
 * returned at registration is the only handle CancleOneEvent accepts. One counter serves all
 * commands, so ids never repeat across commands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RegisterItem : BaseClass
{
    /// <summary> 命令 </summary>
    public CommandType command;
    /// <summary>
    /// 唯一标识
    /// </summary>
    public long registerId;

    /// <summary>
    /// 是哪个类使用
    /// </summary>
    public string registerName;

    /// <summary>
    /// 注册时间
    /// </summary>
    public float registerTime;
    /// <summary>
    /// Called by BroadCastEvents with the broadcast's params array as its argument.
    /// </summary>
    public EventCallBack callBack;

    /// <summary>
    /// registerId is not reset here; RegisterEvent overwrites it when the item is handed out again.
    /// </summary>
    public override void Release()
    {
        base.Release();
        command = CommandType.none;
        registerName = "";
        registerTime = 0;
        callBack = null;
    }
}

public class EventController : MonoSingleton<EventController>
{
    private Dictionary<CommandType, List<RegisterItem>> registerEvents = new Dictionary<CommandType, List<RegisterItem>>();
    /// <summary>
    /// Post-incremented by GetGuid, so ids run 0, 1, 2 and so on for the life of the singleton.
    /// </summary>
    private long guid = 0;

    public long GetGuid()
    {
        return guid++;
    }

    /// <summary>
    /// 添加接收命令组       返回注册标识
    /// </summary>
    /// <param name="commondType">命令</param>
    /// <param name="back">返回方法</param>
    public long RegisterEvent(CommandType commondType, Type classType, EventCallBack back)
    {
        List<RegisterItem> list = null;
        // The list for a command is created on its first registration and kept afterwards, even
        // once it is emptied.
        if (!registerEvents.TryGetValue(commondType, out list))
        {
            list = new List<RegisterItem>();
            registerEvents.Add(commondType, list);
        }
        // Items come from ClassManager instead of new, pairing with the ReleaseScript calls in the
        // cancel methods.
        RegisterItem item = Singleton<ClassManager>.Instance.CreateScript<RegisterItem>();
        item.command = commondType;
        item.registerId = GetGuid();
        // Only the short type name is stored, so classes with the same name in different
        // namespaces are reported as one name.
        item.registerName = classType.Name;
        item.registerTime = Time.realtimeSinceStartup;
        item.callBack = back;
        list.Add(item);
        return item.registerId;
    }

    /// <summary>
    /// 广播事件
    /// </summary>
    /// <param name="commondType">命令</param>
    /// <param name="paramaters">参数</param>
    public void BroadCastEvents(CommandType commondType, params object[] paramaters)
    {
        List<RegisterItem> list = null;
        // A command whose list was emptied by CancleAllEvent is treated the same as one never
        // registered: the event is logged and nothing is called.
        if (!registerEvents.TryGetValue(commondType, out list) || list == null || list.Count <= 0)
        {
            Debug.Log("没有监听回调： " + commondType.ToString());
            return;
        }
        // A copy is walked, so a listener that cancels a registration during the broadcast costs no
        // other listener its call; one cancelled before its turn is skipped.
        RegisterItem[] items = list.ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            // The live list is consulted for each item. With listeners A, B and C, if A cancels C
            // then C is skipped, while B still runs.
            if (list.Contains(items[i]))
                items[i].callBack(paramaters);
        }
    }

    /// <summary>
    /// 注销事件
    /// </summary>
    /// <param name="commondType">命令</param>
    /// <param name="registerId">注册标识</param>
    public bool CancleOneEvent(CommandType commondType, long registerId)
    {
        List<RegisterItem> list = null;
        if (!registerEvents.TryGetValue(commondType, out list) || list == null)
        {
            Debug.Log("没有监听回调： " + commondType.ToString());
            return false;
        }
        // The search stops at the first match; ids are unique, so at most one item can match.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            RegisterItem item = list[i];
            if (item.registerId == registerId)
            {
                list.Remove(item);
                // The item is released only after it leaves the list, so a later broadcast never
                // reaches a released item.
                Singleton<ClassManager>.Instance.ReleaseScript<RegisterItem>(item);
                return true;
            }
        }
        Debug.Log("未找到要移除的registerId : " + commondType.ToString() + "  " + registerId);
        return false;
    }
    /// <summary>
    /// 注销单个命令里所有注册事件
    /// </summary>
    /// <param name="commondType">命令</param>
    public bool CancleAllEvent(CommandType commondType)
    {
        List<RegisterItem> list = null;
        if (!registerEvents.TryGetValue(commondType, out list) || list == null)
        {
            Debug.Log("没有监听回调： " + commondType.ToString());
            return false;
        }
        for (int i = list.Count - 1; i >= 0; i--)
        {
            RegisterItem item = list[i];
            list.Remove(item);
            Singleton<ClassManager>.Instance.ReleaseScript<RegisterItem>(item);
        }
        // The key stays in the dictionary with an empty list, so a later RegisterEvent for this
        // command reuses it.
        list.Clear();
        return true;
    }
    /// <summary>
    /// 注销所有命令的
    /// </summary>
    public void CancleAllCommond()
    {
        // Enumerating Keys is valid here because CancleAllEvent only changes the lists, never the
        // dictionary; the dictionary is cleared after the loop.
        foreach (var item in registerEvents.Keys)
        {
            CancleAllEvent(item);
        }
        registerEvents.Clear();
    }

    /// <summary>
    /// 获取单个命令内注册的类名
    /// </summary>
    /// <param name="commondType"></param>
    /// <returns></returns>
    public List<string> GetAllRegisterClassNameInCommond(CommandType commondType)
    {
        List<string> registerNames = new List<string>();
        List<RegisterItem> list = null;
        if (!registerEvents.TryGetValue(commondType, out list) || list == null)
        {
            Debug.Log("没有监听回调： " + commondType.ToString());
            return registerNames;
        }
        for (int i = 0; i < list.Count; i++)
        {
            RegisterItem item = list[i];
            // Duplicate names are dropped, and the result keeps the order of each class's first
            // registration.
            if(!registerNames.Contains(item.registerName))
                registerNames.Add(item.registerName);
        }
        return registerNames;
    }
}
