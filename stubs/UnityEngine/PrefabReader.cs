// Stand-in for Unity's prefab serialisation: reads the project's plain-XML prefab format into a prefab asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class PrefabReader
    {
        static Dictionary<string, Type> types = new Dictionary<string, Type>();
        // Path references, resolved from the root once the whole tree is built.
        static List<Action<GameObject>> links;

        public static GameObject Load(string filePath)
        {
            using (FileStream fs = File.OpenRead(filePath)) return Read(fs);
        }

        // A prefab asset: not live, so no lifecycle calls.
        internal static GameObject Read(Stream stream)
        {
            bool was = Engine.creatingAsset;
            Engine.creatingAsset = true;
            links = new List<Action<GameObject>>();
            try
            {
                GameObject root = ReadObject(XElement.Load(stream), null);
                foreach (Action<GameObject> link in links) link(root);
                return root;
            }
            finally { Engine.creatingAsset = was; }
        }

        // Sets one member as a prefab attribute does (the Player's `add`); paths are taken from the object's root.
        public static void Set(Component target, string member, string value)
        {
            links = new List<Action<GameObject>>();
            Assign(Member(target, member, out Action<object> set), value, set);
            foreach (Action<GameObject> link in links) link(target.transform.root.gameObject);
        }

        static GameObject ReadObject(XElement e, Transform parent)
        {
            GameObject go = new GameObject((string)e.Attribute("name") ?? "GameObject");
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (XElement c in e.Elements())
            {
                string n = c.Name.LocalName;
                if (n == "GameObject") { ReadObject(c, go.transform); continue; }
                if (n == "RectTransform" && !(go.transform is RectTransform)) go.SetTransform(new RectTransform());
                Fill(n == "Transform" || n == "RectTransform" ? go.transform : go.AddComponent(FindType(n)), c);
            }
            if (e.Attribute("tag") != null) go.tag = (string)e.Attribute("tag");
            if ((string)e.Attribute("active") == "false") go.m_Active = false;
            return go;
        }

        static HashSet<string> seen = new HashSet<string>();
        static void LoadReferences(Assembly assembly)
        {
            foreach (AssemblyName r in assembly.GetReferencedAssemblies())
                if (seen.Add(r.Name))
                    try { LoadReferences(Assembly.Load(r)); } catch (IOException) { }
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type t))
            {
                // As Unity loads every script assembly, the assemblies that the loaded ones reference are loaded first.
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().ToArray()) LoadReferences(a);
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .FirstOrDefault(x => x.Name == name && !x.IsAbstract && typeof(Component).IsAssignableFrom(x));
                types[name] = t ?? throw new Exception("Prefab: no component class " + name);
            }
            return t;
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        // Attributes set members; child elements set [Serializable] class members or lists/arrays of <item>.
        static void Fill(object target, XElement e)
        {
            foreach (XAttribute a in e.Attributes())
                Assign(Member(target, a.Name.LocalName, out Action<object> set), a.Value, set);
            foreach (XElement c in e.Elements())
            {
                Type t = Member(target, c.Name.LocalName, out Action<object> set);
                if (!t.IsArray && !typeof(IList).IsAssignableFrom(t)) { set(Make(t, c)); continue; }
                XElement[] items = c.Elements().ToArray();
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = t.IsArray ? Array.CreateInstance(et, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                {
                    if (!t.IsArray) list.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
                    int k = i;
                    string value = (string)items[i].Attribute("value");
                    if (value != null) Assign(et, value, v => list[k] = v);
                    else list[k] = Make(et, items[i]);
                }
                set(list);
            }
        }

        static object Make(Type t, XElement e)
        {
            object o = Activator.CreateInstance(t, true);
            Fill(o, e);
            return o;
        }

        // A serialised field (public or [SerializeField]) or else a public settable property.
        static Type Member(object target, string name, out Action<object> set)
        {
            FieldInfo f = Engine.SerializedFields(target.GetType()).FirstOrDefault(x => x.Name == name);
            if (f != null) { set = v => f.SetValue(target, v); return f.FieldType; }
            PropertyInfo p = target.GetType().GetProperties().FirstOrDefault(x => x.Name == name && x.CanWrite)
                ?? throw new Exception("Prefab: " + target.GetType().Name + " has no member " + name);
            set = v => p.SetValue(target, v);
            return p.PropertyType;
        }

        static void Assign(Type t, string s, Action<object> set)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) links.Add(root => set(Find(root, s, t)));
            else set(Parse(t, s));
        }

        static object Find(GameObject root, string path, Type t)
        {
            // References are paths under the prefab root, with "." meaning the root itself; a path
            // that matches nothing logs an error and leaves null. Unity prefabs instead point at
            // their objects directly.
            Transform tr = path == "." ? root.transform : root.transform.Find(path);
            if (tr == null) { Debug.LogError("Prefab " + root.name + ": no object at " + path); return null; }
            if (t == typeof(GameObject)) return tr.gameObject;
            return t.IsInstanceOfType(tr) ? tr : tr.GetComponent(t);
        }

        internal static object Parse(Type t, string s)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t))
            {
                // An asset member gets a new, empty object that carries only the written name, and
                // a bare Texture is made as a Texture2D; Unity's prefabs reference the actual
                // asset.
                Object o = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t);
                o.name = s;
                return o;
            }
            // Vector2/3/4, Quaternion, Color: comma-separated components; colour alpha defaults to 1.
            object v = Activator.CreateInstance(t);
            string names = t == typeof(Color) ? "rgba" : "xyzw";
            if (t == typeof(Color)) t.GetField("a").SetValue(v, 1f);
            string[] parts = s.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                FieldInfo f = t.GetField(names[i].ToString());
                f.SetValue(v, Convert.ChangeType(parts[i].Trim(), f.FieldType, CultureInfo.InvariantCulture));
            }
            return v;
        }
    }
}
