/*
 * Component that keeps, through Init, the particle effect path for the object it sits on.
 */
using UnityEngine;

/// <summary>
/// 用于处理与鞋子的粒子碰撞
/// </summary>
public class MonoCollider : MonoBehaviour
{
    //粒子特效路径
    private string particlePath;
    public void Init(string particlePath)
    {
        this.particlePath = particlePath;
    }

    private void OnParticleCollision(GameObject other)
    {

    }
}
