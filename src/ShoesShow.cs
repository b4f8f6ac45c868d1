/*
 * Lists the end-show camera paths, each with a speed and look target, that Shoes reads.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

[Serializable]
public class ShoesEndPath
{
	public CinemachineSmoothPath path;

	public float speed;

	public Transform lookPoint;
}

public class ShoesShow : MonoBehaviour
{
	public List<ShoesEndPath> paths;
}
