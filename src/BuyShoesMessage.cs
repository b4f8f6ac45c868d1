/*
 * Inspector list of shoes for sale; each entry holds id, name, price, sprite, prefab path and an
 * onlyShow flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鞋子购买信息
/// </summary>
[Serializable]
public class ShoesMessage
{
    public int id;
    public string shoesName;
    public int money;
    public Sprite sprite;
    public string prefabPath;
    public bool onlyShow;
}

public class BuyShoesMessage : MonoBehaviour
{
    public List<ShoesMessage> shoesList;
}
