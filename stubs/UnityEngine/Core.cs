// Stand-in for the Unity engine's core: objects, components, transforms, the lifecycle, coroutines, time, input, scenes and the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        static int nextId;
        int id = System.Threading.Interlocked.Increment(ref nextId);
        string m_Name;
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => Engine.Clone(original);
        public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // A non-root object is ignored silently here, while Unity logs a warning for it.
            if (go != null && go.transform.parent == null) go.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool m_Active = true, live, keep;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            if (!Engine.creatingAsset) { live = true; Engine.objects.Add(this); }
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        internal void SetTransform(Transform t)
        {
            Transform old = transform;
            t.gameObject = this;
            components[0] = t;
            t.CopyFrom(old);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Refresh(this, false);
            return c;
        }
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, whereas Unity's GetComponentInParent skips
            // inactive objects by default.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, onEnabledState, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal virtual bool isEnabled => true;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(gameObject, false); }
        }
        internal override bool isEnabled => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// The routine starts even on an inactive object: its first step runs at once, and it is
        /// dropped at the next Step. Unity refuses to start a coroutine on an inactive object and
        /// logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this };
            co.routine = routine;
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal bool done;
        internal int lastFrame = -1;
    }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal virtual void Tick() { }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal List<Transform> children = new List<Transform>();

        internal virtual void CopyFrom(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition; m_LocalRotation = t.m_LocalRotation; m_LocalScale = t.m_LocalScale;
            m_Parent = t.m_Parent; children = t.children;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(t)] = this;
            foreach (Transform c in children) c.m_Parent = this;
        }

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if (p != null) p.children.Add(this);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public void SetAsLastSibling() { if (m_Parent != null) { m_Parent.children.Remove(this); m_Parent.children.Add(this); } }
        /// <summary>
        /// A root object reports 0 here, whereas Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.children.IndexOf(this);
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = (Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition));
            return new Vector3(Div(local.x, m_LocalScale.x), Div(local.y, m_LocalScale.y), Div(local.z, m_LocalScale.z));
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        /// <summary>
        /// anchoredPosition is simply localPosition here, with no anchors or pivot; Unity measures
        /// it from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }

    // The host's handle on the engine: frames, reset, and the state that Unity keeps inside.
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static bool creatingAsset;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<AsyncOperation> operations = new List<AsyncOperation>();
        public static bool quitRequested;
        public static event Action<string> onLog;
        internal static void Log(string line) { Console.WriteLine(line); onLog?.Invoke(line); }

        public static void Step()
        {
            Time.frameCount++;
            Time.time += FrameTime;
            Input.BeginFrame();
            List<Component> list = Live();
            foreach (Component c in list)
                if (Runnable(c) && !c.started) { c.started = true; Call(c, "Start"); }
            // Only Start, Update and LateUpdate run each frame; FixedUpdate and Unity's other
            // per-frame messages are never called here.
            foreach (Component c in list) if (Runnable(c) && c.started) Call(c, "Update");
            foreach (AsyncOperation op in operations.ToArray()) op.Tick();
            operations.RemoveAll(o => o.isDone);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame != Time.frameCount) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Component c in list) if (Runnable(c) && c.started) Call(c, "LateUpdate");
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            operations.Clear();
            Input.SetTouches();
            quitRequested = false;
        }

        static List<Component> Live() => objects.SelectMany(g => g.components).ToList();
        static bool Runnable(Component c) => !c.destroyed && c.awoken && c.isEnabled && c.gameObject.activeInHierarchy;

        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static void Call(Component c, string name)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(Component) && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void CallAll(string name)
        {
            foreach (Component c in Live()) if (c.awoken) Call(c, name);
        }

        // Runs Awake, OnEnable and OnDisable where a change of activity asks for them.
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (go == null || !go.live) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                if (!go.activeInHierarchy)
                {
                    if (c.onEnabledState) { c.onEnabledState = false; Call(c, "OnDisable"); }
                    continue;
                }
                if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
                bool want = c.isEnabled && go.activeInHierarchy && !c.destroyed;
                if (want && !c.onEnabledState) { c.onEnabledState = true; Call(c, "OnEnable"); }
                else if (!want && c.onEnabledState) { c.onEnabledState = false; Call(c, "OnDisable"); }
            }
            if (children) foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.wait != null)
                {
                    if (!IsDone(co.wait)) return;
                    co.wait = null;
                }
                bool moved;
                try { moved = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!moved) { co.done = true; return; }
                co.wait = co.routine.Current;
                return;
            }
        }
        static bool IsDone(object wait)
        {
            switch (wait)
            {
                case AsyncOperation op: return op.isDone;
                // Anything other than an AsyncOperation resumes on the next frame, so yielding a
                // Coroutine or an IEnumerator does not wait for it to finish, as it would in
                // Unity.
                default: return true;
            }
        }

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
            copy.name = source.name + "(Clone)";
            Refresh(copy);
            return original is Component oc ? (Object)map[oc] : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, m_Active = source.m_Active };
            map[source] = go;
            foreach (Component c in source.components)
            {
                Component cc;
                if (c is Transform)
                {
                    if (c is RectTransform) go.SetTransform(new RectTransform());
                    cc = go.transform;
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.gameObject = go;
                    go.components.Add(cc);
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(type))
                if (TryCopy(f.GetValue(from), f.FieldType, map, out object value)) f.SetValue(to, value);
        }

        static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string) return true;
            if (type.IsValueType) { if (!type.IsPrimitive && !type.IsEnum && type.IsDefined(typeof(SerializableAttribute), false)) CopyFields(value, value, type, map); return true; }
            if (value is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) { TryCopy(array.GetValue(i), type.GetElementType(), map, out object e); copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) { TryCopy(item, type.GetGenericArguments()[0], map, out object e); list.Add(e); }
                result = list;
                return true;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false) || value is Delegate) return false;
            result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, value.GetType(), map);
            return true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                go.transform.SetParentRaw(null);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            if (obj is Component comp)
            {
                // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
                // and logs an error.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp.onEnabledState) { comp.onEnabledState = false; Call(comp, "OnDisable"); }
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        // Ends the live root objects that DontDestroyOnLoad does not keep.
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) Object.Destroy(go);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is always the fixed frame time that Step advances by, whereas Unity measures each
        /// real frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        /// <summary>
        /// Equals the simulated time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Log("[Error] " + message);
        public static void LogException(Exception e) => Engine.Log("[Exception] " + e);
        // Gizmo lines are drawn by no one here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        static string m_DataPath, m_PersistentDataPath;
        /// <summary>
        /// The path is found by walking up from the working or base directory to a folder holding
        /// Assets/MyController, whereas Unity supplies the project's data path directly.
        /// </summary>
        public static string dataPath => m_DataPath ?? (m_DataPath = FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets"));
        static string FindAssets(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "MyController"))) return Path.Combine(d.FullName, "Assets").Replace('\\', '/');
            return null;
        }
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath
        {
            get
            {
                if (m_PersistentDataPath == null)
                    m_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ShoeShop").Replace('\\', '/');
                Directory.CreateDirectory(m_PersistentDataPath);
                return m_PersistentDataPath;
            }
            // Unity's persistentDataPath is read-only; here the host may set it.
            set => m_PersistentDataPath = value;
        }
        public static void Quit()
        {
            // Components get OnApplicationQuit at once, but nothing stops the frames and only
            // quitRequested is set, whereas a Unity player closes.
            Engine.CallAll("OnApplicationQuit");
            Engine.quitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here whatever the display, whereas Unity reports the
        /// real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }
    public enum KeyCode
    {
        None, Space, Return, Escape, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static Touch[] m_Touches = new Touch[0];
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Vector3 lastPosition;
        // Host side: the touches that hold from the next frame on, and a key down for the next frame.
        public static void SetTouches(params Touch[] touches) { m_Touches = touches; if (touches.Length > 0) lastPosition = touches[0].position; }
        public static void PressKey(KeyCode key) => pending.Add(key);
        internal static void BeginFrame() { down = pending; pending = new HashSet<KeyCode>(); }

        public static int touchCount => m_Touches.Length;
        public static Touch GetTouch(int index) => m_Touches[index];
        public static Vector3 mousePosition => touchCount > 0 ? (Vector3)m_Touches[0].position : lastPosition;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public static class SceneManager
    {
        /// <summary>
        /// No scene content is loaded and sceneName is ignored: this only queues the current
        /// non-kept root objects for destruction, whereas Unity replaces them with the named scene.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.UnloadScene();
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            SceneLoad op = new SceneLoad { mode = mode };
            Engine.operations.Add(op);
            return op;
        }

        // A load takes a few frames; it holds at 0.9 until allowSceneActivation, then the scene changes.
        class SceneLoad : AsyncOperation
        {
            internal LoadSceneMode mode;
            internal override void Tick()
            {
                progress = Mathf.Min(0.9f, progress + 0.15f);
                if (progress < 0.9f || !allowSceneActivation) return;
                // Additive loads add and remove nothing here, and Single loads only destroy the
                // current roots, as LoadScene does.
                if (mode == LoadSceneMode.Single) Engine.UnloadScene();
                progress = 1;
                isDone = true;
            }
        }
    }
}
