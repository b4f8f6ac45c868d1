/*
 * Inspector list pairing each shoe part with the tint texture used for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 部位着色贴图
/// </summary>
[Serializable]
public class ColorTint
{
    public ShoesPart part;
    public Texture tintTexture;
}

public class ShoesPartTint : MonoBehaviour
{
    public List<ColorTint> tints;
}
