/*
 * Inspector list of phone contacts, each with id, icon, character name and a message condition
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 手机联系人信息
/// </summary>
[Serializable]
public class PhoneItem
{
    public int id;
    public Sprite icon;
    public string characterName;
    public string messageCondition;
}

public class PhoneMessage : MonoBehaviour
{
    public List<PhoneItem> items;
}
