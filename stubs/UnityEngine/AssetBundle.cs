// Stand-in of Unity's AssetBundle and AssetBundleManifest. A bundle is a zip of the bundle's
// assets (System.IO.Compression), one entry an asset; an asset's name is its entry's file name
// without extension (or the whole entry path):
//   <name>.unity          text: the name of a scene builder the host registered with
//                         Host.RegisterScene(name, build, bundleOnly: true); loading the bundle
//                         makes that scene loadable, Unload makes it unavailable again
//   <name>.prefab         text: the path of a prefab the host registered with Host.RegisterPrefab
//   <name>.png/.jpg       a Texture2D (or a Sprite when asked)
//   AssetBundleManifest   text, one line a bundle: `bundleName:hash:dep1,dep2` (the manifest
//                         bundle that Unity names after the platform holds it)
//   anything else         a TextAsset
// Bytes that are no zip give a null bundle and an error line, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly List<string> scenes = new List<string>();

        public static AssetBundle LoadFromMemory(byte[] binary) => Open(binary, "Memory");

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(File.ReadAllBytes(path), Path.GetFileName(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Finish();
            return request;
        }

        static AssetBundle Open(byte[] binary, string name)
        {
            var bundle = new AssetBundle { name = name };
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        {
                            var ms = new MemoryStream();
                            s.CopyTo(ms);
                            bundle.entries[e.FullName] = ms.ToArray();
                        }
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle '" + name + "'.");
                return null;
            }
            foreach (var e in bundle.entries.Where(e => e.Key.EndsWith(".unity", StringComparison.OrdinalIgnoreCase)))
            {
                string scene = Encoding.UTF8.GetString(e.Value).Trim();
                bundle.scenes.Add(scene);
                Host.AvailableFromBundle(scene, true);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) return null;
            string key = entries.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(Path.GetFileName(k), name, StringComparison.OrdinalIgnoreCase));
            if (key == null) return null;
            byte[] data = entries[key];
            string ext = Path.GetExtension(key).ToLowerInvariant();
            Object asset;
            if (Path.GetFileName(key) == "AssetBundleManifest") asset = new AssetBundleManifest(Encoding.UTF8.GetString(data)) { name = "AssetBundleManifest" };
            else if (ext == ".prefab") asset = Host.LoadResource(Encoding.UTF8.GetString(data).Trim(), typeof(GameObject));
            else if (ext == ".unity") return null;
            else asset = Host.AssetFromBytes(Path.GetFileNameWithoutExtension(key), ext, data, type);
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name, type) };
            request.Finish();
            return request;
        }

        /// <summary>Its scenes stop being loadable; assets already loaded from it stay usable.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            foreach (string scene in scenes) Host.AvailableFromBundle(scene, false);
            destroyed = true;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(':');
                if (parts[0].Length == 0) continue;
                deps[parts[0]] = parts.Length > 2 ? parts[2].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            }
        }

        /// <summary>Every bundle the bundle needs, directly or not; a bundle comes after those it needs.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            Collect(assetBundleName, all, new HashSet<string> { assetBundleName });
            return all.ToArray();
        }

        void Collect(string name, List<string> all, HashSet<string> seen)
        {
            if (!deps.TryGetValue(name, out string[] direct)) return;
            foreach (string d in direct)
                if (seen.Add(d)) { Collect(d, all, seen); all.Add(d); }
        }
    }
}
