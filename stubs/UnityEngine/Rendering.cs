// Stand-in for Unity's camera, rendering parts, particles and physics: nothing is drawn, the parts hold their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }


    public class Texture : Object { }
    public class Texture2D : Texture
    {
    }
    // A blank placeholder for the game's art.
    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here has a fixed 100 by 100 rect, whereas a Unity sprite's rect comes from
        /// its texture.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
        public void SetTexture(string property, Texture value) => textures[property] = value;
    }

    public class Renderer : Component
    {
        Material m_Material;
        // Like Unity, the first use of material gives this renderer its own copy.
        public Material material
        {
            // The first get makes a new, blank Material rather than copying a shared one, since
            // this stub keeps no shared material.
            get => m_Material ?? (m_Material = new Material());
            set => m_Material = value;
        }
    }
    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [SerializeField] bool m_IsPlaying;
        public Color startColor = Color.white;
        public bool isPlaying => m_IsPlaying;
        public void Play(bool withChildren = true) => Set(true, withChildren);
        public void Stop(bool withChildren = true) => Set(false, withChildren);
        void Set(bool playing, bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.m_IsPlaying = playing;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float x = l.x / (z * TanHalf * Aspect), y = l.y / (z * TanHalf);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float x = (screen.x / Screen.width * 2 - 1) * screen.z * TanHalf * Aspect;
            float y = (screen.y / Screen.height * 2 - 1) * screen.z * TanHalf;
            return transform.position + transform.rotation * new Vector3(x, y, screen.z);
        }
    }

    public abstract class Collider : Behaviour
    {
        internal abstract bool Hit(Ray ray, out float distance);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool Hit(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size / 2, max = center + size / 2;
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return near > 0;
        }
    }

    public static class Physics
    {
        // The nearest hit among the live, active colliders.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || !c.Hit(ray, out float d) || d > best) continue;
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return found;
        }
    }
}
