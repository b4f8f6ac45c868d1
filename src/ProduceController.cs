/*
 * Keeps one instance per stage type and tracks the running one: SetProduce exits the current stage
 * and enters the new one with the given arguments, and per-frame Update and LaterUpdate forward to
 * it. SendMessage delivers a code only when the named type is the running stage; otherwise it logs
 * and drops it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ProduceController : MonoSingleton<ProduceController>
{
    Dictionary<ProduceType, BaseProduce> produceDic = new Dictionary<ProduceType, BaseProduce>();

    private BaseProduce currentProduce;

    public void Init()
    {
        // Init must run once before SetProduce; a second call throws on the duplicate keys.
        produceDic.Add(ProduceType.main, new MainProduce(ProduceType.main));
        produceDic.Add(ProduceType.chat, new ChatProduce(ProduceType.chat));
        produceDic.Add(ProduceType.buy, new BuyShoesProduce(ProduceType.buy));
        produceDic.Add(ProduceType.wash, new WashProduce(ProduceType.wash));
    }

    public bool SetProduce(ProduceType type, params object[] items)
    {
        BaseProduce produce = null;
        // An unknown type leaves the running stage untouched and returns false.
        if (!produceDic.TryGetValue(type, out produce))
            return false;
        // Exit runs before Enter, and selecting the running type again exits and re-enters the
        // same instance.
        currentProduce?.Exit();
        currentProduce = produce;
        produce.Enter(items);
        return true;
    }

    public void Update()
    {
        currentProduce?.Update();
    }

    public void LaterUpdate()
    {
        currentProduce?.LaterUpdate();
    }

    public ProduceType GetCurrentProduceType()
    {
        // Throws if no stage has been set yet.
        return currentProduce.type;
    }

    public void SendMessage(ProduceType type, int code, Action action = null, params object[] items)
    {
        if (currentProduce == null)
        {
            Debug.Log("没有正在运行的流程");
            return;
        }
        BaseProduce produce = null;
        if (!produceDic.TryGetValue(type, out produce))
        {
            Debug.LogError("未找到相应的流程 " + type);
            return;
        }
        if (currentProduce != produce)
        {
            Debug.LogError("该流程不是当前运行的流程 " + type);
            return;
        }
        produce.SendMessage(code, action, items);
    }
}
