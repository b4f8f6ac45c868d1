/*
 * Static helpers that start or stop the ParticleSystem on a transform and on its direct children.
 * The loop reaches only direct children; deeper systems are affected only through Play's and
 * Stop's default handling of child systems.
 */
using UnityEngine;

/// <summary>
/// 粒子播放控制
/// </summary>
public class ParticleController
{
    /// <summary>
    /// 播放自身及子物体上的粒子
    /// </summary>
    /// <param name="parent"></param>
    public static void PlayParticle(Transform parent)
    {
        ParticleSystem particle = parent.GetComponent<ParticleSystem>();
        // GetComponent returns null when there is no system, so transforms without one are allowed
        // and skipped.
        if (particle != null)
        {
            particle.Play();
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            ParticleSystem child = parent.GetChild(i).GetComponent<ParticleSystem>();
            if (child != null)
            {
                child.Play();
            }
        }
    }

    /// <summary>
    /// 停止自身及子物体上的粒子
    /// </summary>
    /// <param name="parent"></param>
    public static void StopParticle(Transform parent)
    {
        // Same traversal as PlayParticle, so a Stop after a Play reaches the same systems.
        ParticleSystem particle = parent.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Stop();
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            ParticleSystem child = parent.GetChild(i).GetComponent<ParticleSystem>();
            if (child != null)
            {
                child.Stop();
            }
        }
    }
}
