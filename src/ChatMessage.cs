/*
 * Inspector-edited dialogue data: groups keyed by id, each an ordered list of lines with talk
 * type, text, an optional two-choice selection with daoxiang1 and daoxiang2 values, an optional
 * sprite and an isStartWash flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单条对话
/// </summary>
[Serializable]
public class ChatItem
{
    public int index;
    public TalkType talkType;
    public string talkMessage;
    public bool isSelectXuan;
    public string xuan1;
    public string xuan2;
    public int daoxiang1;
    public int daoxiang2;
    public bool isSprite;
    public Sprite sprite;
    public bool isStartWash;
}

/// <summary>
/// 对话组
/// </summary>
[Serializable]
public class ChatGroup
{
    public int id;
    public List<ChatItem> items;
}

public class ChatMessage : MonoBehaviour
{
    public List<ChatGroup> items;
}
