// Stand-in of Unity's AssetBundleManager sample (namespace AssetBundles) in the form part 002 calls
// (Hotfix.cs, Startup.cs). Bundles are fetched with WWW from the source URL + "Android/" + bundle
// name (http, file:// or a plain folder path); Initialize loads the manifest bundle "Android" and
// its AssetBundleManifest, and a bundle's dependencies (from the manifest) are loaded with it. The
// operations are IEnumerators that coroutines yield; each step of them polls its downloads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
        public abstract bool IsDone();
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundle, asset;
        readonly Type type;
        UnityEngine.Object loaded;
        bool done;

        internal AssetBundleLoadAssetOperation(string bundle, string asset, Type type)
        {
            this.bundle = bundle; this.asset = asset; this.type = type;
        }

        public override bool IsDone()
        {
            if (done) return true;
            if (!AssetBundleManager.Poll(bundle, out AssetBundle ab, out string error)) return false;
            done = true;
            if (ab != null) loaded = ab.LoadAsset(asset, type);
            if (loaded == null) Debug.LogError("There is no asset with name \"" + asset + "\" in " + bundle + (error != null ? ": " + error : ""));
            Loaded(loaded);
            return true;
        }

        protected virtual void Loaded(UnityEngine.Object obj) { }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperation
    {
        internal AssetBundleLoadManifestOperation(string bundle) : base(bundle, "AssetBundleManifest", typeof(AssetBundleManifest)) { }
        protected override void Loaded(UnityEngine.Object obj) { AssetBundleManager.AssetBundleManifestObject = obj as AssetBundleManifest; }
    }

    public class AssetBundleLoadOperationLevel : AssetBundleLoadOperation
    {
        readonly string bundle, level;
        readonly bool additive, manualActive;
        AsyncOperation request;
        bool failed;

        internal AssetBundleLoadOperationLevel(string bundle, string level, bool additive, bool manualActive)
        {
            this.bundle = bundle; this.level = level; this.additive = additive; this.manualActive = manualActive;
        }

        /// <summary>With manual activation the operation is done once the scene is ready (0.9);
        /// this lets it activate.</summary>
        public void ActiveScene()
        {
            if (request != null) request.allowSceneActivation = true;
        }

        public override bool IsDone()
        {
            if (failed) return true;
            if (request == null)
            {
                if (!AssetBundleManager.Poll(bundle, out AssetBundle ab, out string error)) return false;
                if (ab != null) request = SceneManager.LoadSceneAsync(level, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
                if (request == null)
                {
                    Debug.LogError("Failed to load level " + level + " from " + bundle + (error != null ? ": " + error : ""));
                    return failed = true;
                }
                if (manualActive) request.allowSceneActivation = false;
            }
            return request.isDone || (!request.allowSceneActivation && request.progress >= 0.9f);
        }
    }

    public static class AssetBundleManager
    {
        class Loading { public WWW www; public AssetBundle bundle; public string error; }

        static readonly Dictionary<string, Loading> bundles = new Dictionary<string, Loading>();
        /// <summary>
        /// The platform folder is fixed to "Android" here, for both the source URL and the manifest
        /// bundle, whereas the Unity sample picks it from the platform it runs on.
        /// </summary>
        const string Platform = "Android";

        /// <summary>
        /// Unlike the Unity sample, where the manager is a MonoBehaviour whose Update finishes
        /// downloads and advances operations each frame, this static class does that work only
        /// inside Poll. A finished download becomes an AssetBundle only when an operation's IsDone
        /// or GetLoadedAssetBundle is called.
        /// </summary>
        static AssetBundleManager() { Host.ResetHooks += () => { bundles.Clear(); BaseDownloadingURL = null; AssetBundleManifestObject = null; }; }

        public static string BaseDownloadingURL { get; set; }
        public static AssetBundleManifest AssetBundleManifestObject { get; internal set; }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            BaseDownloadingURL = absolutePath + (absolutePath.EndsWith("/") ? "" : "/") + Platform + "/";
        }

        public static AssetBundleLoadManifestOperation Initialize()
        {
            Start(Platform, false);
            return new AssetBundleLoadManifestOperation(Platform);
        }

        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            Start(assetBundleName, true);
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive) =>
            LoadLevelAsync(assetBundleName, levelName, isAdditive, false);

        /// <summary>With isManualActive the scene waits at 0.9 for ActiveScene().</summary>
        public static AssetBundleLoadOperationLevel LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive, bool isManualActive)
        {
            Start(assetBundleName, true);
            return new AssetBundleLoadOperationLevel(assetBundleName, levelName, isAdditive, isManualActive);
        }

        /// <summary>The bundle once it and its dependencies are loaded; null, with the error, if one failed
        /// (and null when nothing asked for it).</summary>
        public static AssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            error = null;
            if (!bundles.ContainsKey(assetBundleName)) return null;
            Poll(assetBundleName, out AssetBundle bundle, out error);
            return bundle;
        }

        static void Start(string name, bool withDependencies)
        {
            if (withDependencies)
            {
                if (AssetBundleManifestObject == null) Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                else foreach (string dep in AssetBundleManifestObject.GetAllDependencies(name)) Start(dep, false);
            }
            if (bundles.ContainsKey(name)) return;
            var l = new Loading();
            bundles[name] = l;
            if (BaseDownloadingURL == null) l.error = "no source URL set (SetSourceAssetBundleURL)";
            else l.www = new WWW(BaseDownloadingURL + name);
        }

        /// <summary>False while the bundle or a dependency is still downloading.</summary>
        internal static bool Poll(string name, out AssetBundle bundle, out string error)
        {
            bundle = null;
            string[] deps = AssetBundleManifestObject != null && name != Platform ? AssetBundleManifestObject.GetAllDependencies(name) : new string[0];
            error = null;
            foreach (string n in deps.Concat(new[] { name }))
            {
                if (!bundles.TryGetValue(n, out Loading l)) { Start(n, false); return false; }
                if (l.www != null)
                {
                    if (!l.www.isDone) return false;
                    if (!string.IsNullOrEmpty(l.www.error)) l.error = l.www.error;
                    else if ((l.bundle = AssetBundle.LoadFromMemory(l.www.bytes)) == null) l.error = n + " is not a valid asset bundle";
                    l.www.Dispose();
                    l.www = null;
                }
                if (l.error != null) error = error ?? n + ": " + l.error;
                else if (n == name) bundle = l.bundle;
            }
            if (error != null) bundle = null;
            return true;
        }
    }
}
