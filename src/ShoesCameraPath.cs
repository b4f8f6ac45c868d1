/*
 * Inspector-edited camera path data. Each shoe part has a root euler, a distance and an optional
 * move to endRootEuler at a speed, with an isNi flag. Each pendant has a root euler, position and
 * distance. Start and end show paths give start and end angles, distances and timings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 鞋子部位镜头路径
/// </summary>
[Serializable]
public class ShoesPartPath
{
    public ShoesPart part;
    public Vector3 rootEuler;
    public float distance;
    public bool isYun;
    public Vector3 endRootEuler;
    public float speed;
    public bool isNi;
}

/// <summary>
/// 挂件镜头路径
/// </summary>
[Serializable]
public class ShoesPendantPath
{
    public int pendantId;
    public Vector3 rootEuler;
    public float distance;
    public Vector3 rootPos;
}

/// <summary>
/// 开始展示路径
/// </summary>
[Serializable]
public class StartShowPath
{
    public Vector3 startEuler;
    public Vector3 endEuler;
    public float startDistance;
    public float endDistance;
}

/// <summary>
/// 结束展示路径
/// </summary>
[Serializable]
public class EndShowPath
{
    public float rootY;
    public float duringTimer;
    public float speed;
    public float distance;
}

public class ShoesCameraPath : MonoBehaviour
{
    public List<ShoesPartPath> partPaths;
    public List<ShoesPendantPath> pendantPaths;
    public EndShowPath endShowPath;
    public StartShowPath startShowPath;
}
