/*
 * Inspector data for laser textures: each entry has an id, a P3dChannelCounter, a texture and the
 * nextId it links to, alongside one colour texture.
 */
using System;
using System.Collections.Generic;
using PaintIn3D;
using UnityEngine;

/// <summary>
/// 镭射贴图信息
/// </summary>
[Serializable]
public class ShoesLaser
{
    public int id;
    public P3dChannelCounter counter;
    public Texture shoesTex;
    public int nextId;
}

public class ShoesMono : MonoBehaviour
{
    public List<ShoesLaser> laserTexs;
    public Texture colorTex;
}
