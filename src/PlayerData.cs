/*
 * Serializable data derived from SerializeBase, so Localization can save it; the constructor sets
 * count, name and the cout list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData:SerializeBase
{
    public int count=1;
    public string name="dfe";
    public List<string> cout;
    public PlayerData(int count, string name, List<string> cout)
    {
        this.count = count;
        this.name = name;
        this.cout = cout;
    }
}
