// Stand-in for Unity's asset side: TextAsset, AssetBundle (a zip of asset files) and UnityEditor.BuildPipeline.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [SerializeField] byte[] m_Bytes;
        internal TextAsset(byte[] data) { m_Bytes = data; }
        public byte[] bytes => m_Bytes;
    }

    public class AssetBundle : Object
    {
        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            // A missing file gives null silently here, while Unity also logs an error; a bundle
            // that is already loaded can be loaded again here, whereas Unity returns null for it.
            if (!File.Exists(path)) return null;
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            using (ZipArchive zip = ZipFile.OpenRead(path))
                foreach (ZipArchiveEntry e in zip.Entries)
                    using (MemoryStream ms = new MemoryStream())
                    {
                        e.Open().CopyTo(ms);
                        bundle.files[e.FullName] = ms.ToArray();
                    }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        // By full asset path, file name, or file name without extension; one Object per asset and type kind.
        public Object LoadAsset(string name, Type type)
        {
            string path = files.Keys.FirstOrDefault(k => Match(k, name));
            if (path == null) return null;
            bool art = typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type);
            string key = art ? path + ":" + type.Name : path;
            if (!loaded.TryGetValue(key, out Object obj))
            {
                if (art)
                {
                    // Sprites and textures come back as new empty objects named after the file,
                    // with none of the stored image data that Unity would load.
                    obj = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type);
                    obj.name = Path.GetFileNameWithoutExtension(path);
                }
                else if (path.EndsWith(".prefab")) obj = PrefabReader.Read(new MemoryStream(files[path]));
                else obj = new TextAsset(files[path]) { name = Path.GetFileNameWithoutExtension(path) };
                loaded[key] = obj;
            }
            return type.IsInstanceOfType(obj) ? obj : null;
        }

        static bool Match(string path, string name) =>
            string.Equals(path, name, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(Path.GetFileName(path), name, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(Path.GetFileNameWithoutExtension(path), name, StringComparison.OrdinalIgnoreCase);

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object =>
            new AssetBundleRequest { asset = LoadAsset(name, typeof(T)), frame = Time.frameCount };

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            files.Clear();
            DestroyImmediate(this);
        }
    }

    // Done on the frame after the request.
    public class AssetBundleRequest : AsyncOperation
    {
        internal int frame;
        public Object asset { get; internal set; }
        public override bool isDone => Time.frameCount > frame;
    }
}

namespace UnityEditor
{
    public enum BuildAssetBundleOptions { None }
    public enum BuildTarget { Android }

    public struct AssetBundleBuild
    {
        public string assetBundleName;
        public string[] assetNames;
    }

    public static class BuildPipeline
    {
        // One zip per build; its entries are the asset files under their asset paths (Assets/...).
        public static void BuildAssetBundles(string outputPath, AssetBundleBuild[] builds, BuildAssetBundleOptions options, BuildTarget target)
        {
            string root = Path.GetDirectoryName(Application.dataPath);
            Directory.CreateDirectory(outputPath);
            foreach (AssetBundleBuild build in builds)
            {
                string file = Path.Combine(outputPath, build.assetBundleName.ToLowerInvariant());
                File.Delete(file);
                using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
                    foreach (string asset in build.assetNames)
                        zip.CreateEntryFromFile(Path.Combine(root, asset), asset);
            }
        }
    }
}
