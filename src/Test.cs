/*
 * Defines an empty MonoBehaviour whose Start method does nothing.
 */
using UnityEngine;
using PaintIn3D;
using DG.Tweening;
using Random = UnityEngine.Random;
public class Test : MonoBehaviour
{
    public void Start()
    {
    }
}
