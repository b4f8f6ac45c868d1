// Stand-in for Paint in 3D (PaintIn3D): paintable textures as small grids of RGBA cells, painted from the touched screen point, and channel counters over them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PaintIn3D
{
    [Serializable]
    public struct P3dGroup : IEquatable<P3dGroup>
    {
        [SerializeField] private int index;

        public P3dGroup(int index) { this.index = index; }
        public static implicit operator int(P3dGroup group) => group.index;
        public static implicit operator P3dGroup(int index) => new P3dGroup(index);
        public bool Equals(P3dGroup other) => index == other.index;
        public override bool Equals(object obj) => obj is P3dGroup g && g.index == index;
        public override int GetHashCode() => index;
        public override string ToString() => index.ToString();
    }

    // Channels are not used: every channel is painted; the custom texture names the region painted.
    [Serializable]
    public struct P3dBlendMode
    {
        [SerializeField] private int index; // 0 alpha blend, 1 subtractive soft, 2 replace custom
        [SerializeField] private Color color;
        [SerializeField] private Texture texture;

        internal Texture Texture => texture;
        public static P3dBlendMode AlphaBlend(Vector4 channels) => new P3dBlendMode();
        public static P3dBlendMode SubtractiveSoft(Vector4 channels) => new P3dBlendMode { index = 1 };
        public static P3dBlendMode ReplaceCustom(Color color, Texture texture, Vector4 channels) => new P3dBlendMode { index = 2, color = color, texture = texture };

        public Color Apply(Color c, Color p)
        {
            if (index == 1) return new Color(Mathf.Max(0, c.r - p.r), Mathf.Max(0, c.g - p.g), Mathf.Max(0, c.b - p.b), Mathf.Max(0, c.a - p.a));
            if (index == 2) return color;
            return new Color(Mathf.Lerp(c.r, p.r, p.a), Mathf.Lerp(c.g, p.g, p.a), Mathf.Lerp(c.b, p.b, p.a), Mathf.Min(1, c.a + p.a));
        }
    }

    // Masks: one grid per region, keyed by a texture's name ("" = unmasked); paint lands in LocalMaskTexture's region,
    // else the blend mode texture's, else ""; a counter reads its MaskTexture's region, else ""; Clear() clears all.
    public class P3dPaintableTexture : MonoBehaviour
    {
        internal const int Size = 32;
        internal static readonly List<P3dPaintableTexture> live = new List<P3dPaintableTexture>();
        [SerializeField] private int group;
        [SerializeField] private Texture localMaskTexture;
        [SerializeField] private Color color;
        private readonly Dictionary<string, Color[]> regions = new Dictionary<string, Color[]>();

        public P3dGroup Group { get => group; set => group = value; }
        public Texture LocalMaskTexture { get => localMaskTexture; set => localMaskTexture = value; }

        internal Color[] Region(Texture mask)
        {
            string key = mask != null ? mask.name : "";
            if (!regions.TryGetValue(key, out Color[] cells))
            {
                regions[key] = cells = new Color[Size * Size];
                for (int i = 0; i < cells.Length; i++) cells[i] = color;
            }
            return cells;
        }

        public void Clear() { regions.Clear(); }

        void OnEnable() { live.Add(this); }
        void OnDisable() { live.Remove(this); }
    }

    public class P3dChannelCounter : MonoBehaviour
    {
        [SerializeField] private Texture maskTexture;

        public Texture MaskTexture { get => maskTexture; set => maskTexture = value; }
        public float RatioR => Ratio(0);
        public float RatioA => Ratio(3);

        // Fraction of the mask region's cells whose channel is at least 0.5.
        float Ratio(int channel)
        {
            P3dPaintableTexture t = GetComponentInParent<P3dPaintableTexture>();
            if (t == null) return 0;
            Color[] cells = t.Region(maskTexture);
            int n = 0;
            foreach (Color c in cells)
                if ((channel == 0 ? c.r : c.a) >= 0.5f) n++;
            return (float)n / cells.Length;
        }
    }

    // Common part of the sphere and decal painters.
    public abstract class P3dPainter : MonoBehaviour
    {
        [SerializeField] protected int group;
        [SerializeField] protected P3dBlendMode blendMode;
        [SerializeField] protected Color color = new Color(1, 1, 1, 1);
        [SerializeField] protected Vector3 scale = new Vector3(1, 1, 1);

        public P3dGroup Group { get => group; set => group = value; }
        public P3dBlendMode BlendMode { get => blendMode; set => blendMode = value; }
        public Color Color { get => color; set => color = value; }
        public Vector3 Scale { get => scale; set => scale = value; }

        protected virtual bool CanPaint => true;

        // The touch maps straight onto the grid; the brush radius is about 9 to 10 cells for scales 1 to 10.
        protected void Update()
        {
            if (Input.touchCount == 0 || !CanPaint) return;
            Vector2 p = Input.GetTouch(0).position;
            float x = p.x / Screen.width * P3dPaintableTexture.Size, y = p.y / Screen.height * P3dPaintableTexture.Size;
            float r = 8.9f + scale.x * 0.1f;
            foreach (P3dPaintableTexture t in P3dPaintableTexture.live)
            {
                if (t == null || t.Group != group || !t.gameObject.activeInHierarchy) continue;
                Color[] cells = t.Region(t.LocalMaskTexture != null ? t.LocalMaskTexture : blendMode.Texture);
                for (int j = 0; j < P3dPaintableTexture.Size; j++)
                    for (int i = 0; i < P3dPaintableTexture.Size; i++)
                    {
                        float dx = i + 0.5f - x, dy = j + 0.5f - y;
                        if (dx * dx + dy * dy <= r * r) cells[j * P3dPaintableTexture.Size + i] = blendMode.Apply(cells[j * P3dPaintableTexture.Size + i], color);
                    }
            }
        }
    }

    public class P3dPaintSphere : P3dPainter { }

    // Paints only under an active P3dHitParticles whose ParticleSystem is playing.
    public class P3dPaintDecal : P3dPainter
    {
        protected override bool CanPaint
        {
            get
            {
                P3dHitParticles hit = GetComponentInParent<P3dHitParticles>();
                if (hit == null || !hit.enabled) return false;
                ParticleSystem ps = hit.GetComponentInParent<ParticleSystem>();
                return ps != null && ps.isPlaying;
            }
        }
    }

    public class P3dHitParticles : MonoBehaviour { }
}
