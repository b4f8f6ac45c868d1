/*
 * Runs the phone chat stage: Enter opens the phone window, and coded messages open a conversation,
 * record which of its lines were used, or move on to the wash stage. Used line indices are kept
 * per conversation id for the life of this object, so a reopened conversation gets its earlier
 * list. Exit closes the chat and phone windows.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChatProduce : BaseProduce
{
    private PhoneMessage phoneMessage;
    private ChatMessage chatMessage;

    /// <summary>
    /// Maps a conversation id to the line indices already used; StartTalk creates entries, and
    /// nothing here removes them.
    /// </summary>
    private Dictionary<int, List<int>> alreadyUseTalkDic = new Dictionary<int, List<int>>();

    public ChatProduce(ProduceType type) : base(type)
    {
        phoneMessage = MonoSingleton<ProduceController>.Instance.GetComponentInChildren<PhoneMessage>();
        chatMessage = MonoSingleton<ProduceController>.Instance.GetComponentInChildren<ChatMessage>();
    }

    public override void Enter(params object[] items)
    {
        base.Enter(items);
        MonoSingleton<UIManager>.Instance.ShowWindow<PhoneUI>(UIType.phone, phoneMessage);
    }

    //1 开始聊天
    //2 添加参与过的对话
    //3 交鞋子 隐藏聊天界面 转入清洗流程 
    public override void SendMessage(int code, Action action, params object[] items)
    {
        base.SendMessage(code, action, items);
        if (code == (int)ChatProduceMessage.sendClickMessage)
        {
            StartTalk((int)items[0]);
        }
        else if (code == 2)
        {
            AddUseTalkMessage((int)items[0], (int)items[1]);
        }
        else if (code == 3)
        {
            // Switching stage calls this object's Exit, which closes its windows.
            MonoSingleton<ProduceController>.Instance.SetProduce(ProduceType.wash);
        }
    }

    public void StartTalk(int id)
    {
        ChatGroup group = null;
        // Linear search in which the first group with a matching id wins.
        for (int i = 0; i < chatMessage.items.Count; i++)
        {
            if (chatMessage.items[i].id == id)
            {
                group = chatMessage.items[i];
                break;
            }
        }
        if (group == null)
        {
            Debug.LogError("未找到对应的对话信息 " + id);
            return;
        }

        List<int> list = null;
        if (!alreadyUseTalkDic.TryGetValue(id, out list))
        {
            list = new List<int>();
            //默认第一句话已经在用了
            list.Add(1);
            alreadyUseTalkDic.Add(id, list);
        }

        // The window receives the same list instance that AddUseTalkMessage later appends to.
        MonoSingleton<UIManager>.Instance.ShowWindow<ChatUI>(UIType.chat, id, group, list);
    }

    /// <summary>
    /// Records lines only for conversations already opened by StartTalk, and skips duplicates, so
    /// each index appears once.
    /// </summary>
    public void AddUseTalkMessage(int id, int currentIndex)
    {
        List<int> list = null;
        if (!alreadyUseTalkDic.TryGetValue(id, out list))
        {
            Debug.LogError("找不到对应的对话信息 " + id);
            return;
        }
        if (list.Contains(currentIndex))
            return;
        list.Add(currentIndex);
    }

    public override void Exit()
    {
        base.Exit();
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.chat);
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.phone);
    }
}
