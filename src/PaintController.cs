/*
 * Owns the PaintIn3D tools used on the shoe: a paint sphere, a single decal, and a particle rig
 * whose child decals are indexed by group. CreatePaint must run first. Every other method except
 * SetParticleObject checks for its object and does nothing, or returns white, when called early.
 * SetParticleObject puts a particle prefab under the rig and moves the group decals beneath its
 * hit-particle component, so those decals travel with that emitter.
 */
using UnityEngine;
using System.Collections.Generic;
using PaintIn3D;

public class PaintController : MonoSingleton<PaintController>
{
    P3dPaintSphere paintSphere;

    P3dPaintDecal paintDecal;

    GameObject paintParticle;

    GameObject paintParent;

    GameObject particleObject;

    /// <summary>
    /// Keyed by P3dGroup so that callers' int group ids can be cast and looked up; it is filled
    /// only in CreatePaint.
    /// </summary>
    Dictionary<P3dGroup, P3dPaintDecal> particlePaints = new Dictionary<P3dGroup, P3dPaintDecal>();

    public void CreatePaint()
    {
        GameObject objSphere = MonoSingleton<ObjectManager>.instance.InstantiateObject($"{Constr.shoesPath}PaintColor.prefab", transform, true);
        paintSphere = objSphere.GetComponent<P3dPaintSphere>();

        GameObject obj = MonoSingleton<ObjectManager>.instance.InstantiateObject($"{Constr.shoesPath}PaintDecal.prefab", transform, true);
        paintDecal = obj.GetComponent<P3dPaintDecal>();

        paintParticle = MonoSingleton<ObjectManager>.instance.InstantiateObject($"{Constr.shoesPath}ParticlePaint.prefab", transform, true);
        paintParent = paintParticle.transform.Find("Paint").gameObject;
        for (int i = 0; i < paintParent.transform.childCount; i++)
        {
            P3dPaintDecal decal = paintParent.transform.GetChild(i).GetComponent<P3dPaintDecal>();
            // A duplicate group is logged and skipped; the first decal of a group keeps it and the
            // remaining children are still registered.
            if (particlePaints.ContainsKey(decal.Group))
            {
                Debug.LogError("加入了重复Group的Paint");
                continue;
            }
            particlePaints.Add(decal.Group, decal);
        }
    }

    public void SetPaintActive(bool sphereActive, bool decalActive, bool particleActive)
    {
        // The particle flag below toggles the common parent of all group decals at once, not the
        // emitter.
        if (paintSphere == null || paintDecal == null)
            return;

        paintSphere.gameObject.SetActive(sphereActive);
        paintDecal.gameObject.SetActive(decalActive);
        paintParent.SetActive(particleActive);
    }

    public void SetPaintsParticleMode(int group, P3dBlendMode blendMode)
    {
        if (paintParent == null)
            return;

        P3dPaintDecal decal = null;
        // The int is cast to P3dGroup for the lookup; a group with no decal is logged and left
        // alone.
        if (particlePaints.TryGetValue((P3dGroup)group, out decal))
        {
            decal.BlendMode = blendMode;
            return;
        }
        Debug.LogError($"未找到相应的Group{group}");
    }

    public void SetParticleColor(int group, Color color)
    {
        if (paintParent == null)
            return;

        P3dPaintDecal decal = null;
        // Same lookup as SetPaintsParticleMode, but it changes the decal colour instead of its
        // blend mode.
        if (particlePaints.TryGetValue((P3dGroup)group, out decal))
        {
            decal.Color = color;
            return;
        }
        Debug.LogError($"未找到相应的Group{group}");
    }

    public void SetParticleObject(string path)
    {
        if (particleObject != null)
        {
            // The previous emitter is released before the new one takes its place, so only one is
            // tracked.
            MonoSingleton<ObjectManager>.instance.ReleaseObject(particleObject, false, false);
        }
        particleObject = MonoSingleton<ObjectManager>.instance.InstantiateObject(path, null, true);
        // Reparenting with worldPositionStays false puts the emitter in the rig's local frame, and
        // zeroing localPosition afterwards sets it on the rig's origin.
        particleObject.transform.SetParent(paintParticle.transform, false);
        P3dHitParticles hit = particleObject.GetComponentInChildren<P3dHitParticles>();
        // The new prefab must contain a P3dHitParticles component, because the group decals are
        // reparented to it.
        paintParent.transform.SetParent(hit.transform, false);
        particleObject.transform.localPosition = Vector3.zero;
    }

    public void SetParticlePos(Vector3 pos)
    {
        if (particleObject == null)
            return;

        particleObject.transform.position = pos;
    }

    public void SetParticleEuler(Vector3 euler)
    {
        if (particleObject == null)
            return;

        particleObject.transform.eulerAngles = euler;
    }

    public void SetParticleActive(bool isPlay)
    {
        if (particleObject == null)
            return;

        // Needs a ParticleSystem on the root of the particle prefab, not on a child.
        if (isPlay)
            particleObject.transform.GetComponent<ParticleSystem>().Play();
        else
            particleObject.transform.GetComponent<ParticleSystem>().Stop();
    }

    public void SetPaintDecalMode(P3dBlendMode blendMode)
    {
        if (paintDecal == null)
            return;

        paintDecal.BlendMode = blendMode;
    }

    public void SetPaintsSphereMode(P3dBlendMode blendMode)
    {
        if (paintSphere == null)
            return;

        paintSphere.BlendMode = blendMode;
    }

    public void SetPaintSphereScale(Vector3 scale)
    {
        if (paintSphere == null)
            return;

        paintSphere.Scale = scale;
    }

    public void SetSphereColor(Color color)
    {
        if (paintSphere == null)
            return;

        paintSphere.Color = color;
    }

    public Color GetSphereColor()
    {
        // White is returned before CreatePaint has created the sphere.
        if (paintSphere == null)
            return Color.white;

        return paintSphere.Color;
    }
}
