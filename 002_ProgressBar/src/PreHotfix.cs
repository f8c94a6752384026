/*
 * Loads asset bundles out of a patch archive on background tasks, then instantiates a prefab from
 * one of them. Start reads the data path. GetAllDependencies finds the patch zip, reads its
 * manifest bundle and lists the dependencies of mAssetBundleName. LoadAssetBundles then starts one
 * task per bundle, and each task rereads the archive and registers its bundle through the main
 * thread. When every task has finished, LoadPrefable instantiates PrefablesManager. Worker tasks
 * hand their Unity calls to Task.RunInMainThread. A coroutine runs independently of this chain: it
 * waits five seconds, runs the code and resource steps, then unloads every bundle the manager
 * holds.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using U3D.Threading.Tasks;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PreHotfix : MonoBehaviour
{
    #region Inspector
    [Tooltip("动态库名,没dll后缀")]
    [SerializeField]
    private string mDllName = "GameCode";    
    [Tooltip("热更新场景预制体")]
    [SerializeField]
    private string mAssetBundleName = "hotfixpfmgr-pf";
    #endregion

    #region Filed

    private const char mSplit = '&';
    /// <summary>
    /// Shared by the main-thread callbacks of the load tasks, LoadPrefable and LoadAssetBundle. Its
    /// Add throws for a name that is already registered.
    /// </summary>
    private SimpleAssetBundleManager mBundleManager = new SimpleAssetBundleManager();

    #endregion

    #region Public
    /// <summary>
    /// Advances through the stream and returns the first file entry whose name ends with endString,
    /// or null. The stream is left at that entry's data, so a ZipInputStream wrapped around it can
    /// read a nested archive.
    /// </summary>
    private ZipEntry FindZip(ZipInputStream input,string endString)
    {        
        for (ZipEntry entry = input.GetNextEntry(); entry != null; entry = input.GetNextEntry())
        {
            if (entry.IsFile && entry.Name.EndsWith(endString))
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Wraps input as a further archive and returns the bytes of its first file entry ending with
    /// endString, or null if there is none. The buffer is sized from entry.Size.
    /// </summary>
    private byte[] GetData(Stream input,string endString)
    {
        using (ZipInputStream zipInput = new ZipInputStream(input))
        {
            for (ZipEntry entry = zipInput.GetNextEntry(); entry != null; entry = zipInput.GetNextEntry())
            {
                if (entry.IsFile && entry.Name.EndsWith(endString))
                {
                    byte[] buffer = new byte[entry.Size];
                    StreamUtils.ReadFully(zipInput, buffer);
                    return buffer;
                }
            }
        }
        return null;
    }

    private List<string> GetAllDependencies(string path)
    {
        string assetPath = path;
        // A path ending in .zip or .apk is itself the archive that holds _patch.zip. Any other
        // path is treated as a directory searched for a file named _patch.zip. Example: a path
        // ending in base.apk takes the archive branch.
        bool isAndroid = path.EndsWith(".zip") || path.EndsWith(".apk");
        if (!isAndroid)
        {
            string[] files = Directory.GetFiles(path, "_patch.zip");
            // Zero or several matches are logged and return null, which Start's continuation
            // treats as the signal to stop.
            if (files.Length != 1)
            {
                Task.RunInMainThread(() => { Debug.LogError("GADE 找不到zip包"); return; });
                return null;
            }
            assetPath = files[0];
        }
        List<string> bundles = new List<string>();
        using (ZipInputStream input = new ZipInputStream(File.OpenRead(assetPath)))
        {
            if (isAndroid)
            {
                ZipEntry entry = FindZip(input, "_patch.zip");
                if (entry == null)
                {
                    Task.RunInMainThread(() => { Debug.LogError("加载zip包失败"); return; });
                    return null;
                }                
            }
            // The manifest must be loaded on the main thread. Wait blocks this worker until the
            // callback has filled bundles, so the returned list is complete.
            byte[] manifestBuff = GetData(input, "Android");
            Task.RunInMainThread(() =>
            {
                AssetBundle bundle = AssetBundle.LoadFromMemory(manifestBuff);
                AssetBundleManifest manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                // Dependencies come first and the target bundle last. Example: dependencies a and
                // b give [a, b, hotfixpfmgr-pf].
                bundles.AddRange(manifest.GetAllDependencies(mAssetBundleName));
                bundles.Add(mAssetBundleName);
                // Once the names are copied, Unload(true) frees the manifest bundle together with
                // the manifest object loaded from it.
                bundle.Unload(true);
                return;
            }).Wait();
        }
        return bundles;
    }

    /// <summary>
    /// Expects the bundle to be registered already; Start calls this only after every load task has
    /// finished.
    /// </summary>
    private void LoadPrefable(string assetBundleName, string assetName)
    {
        var asset = mBundleManager.GetAssetBundle(assetBundleName);
        GameObject go = asset.LoadAsset<GameObject>(assetName);
        Instantiate(go);
    }

    /// <summary>
    /// Each task opens its own file stream, so tasks never share a read position. abName is
    /// declared inside the loop, so each lambda captures its own name.
    /// </summary>
    private List<Task> LoadAssetBundles(string zipPath,List<string> bundleNames)
    {
        List<Task> tasks = new List<Task>();
        int num = bundleNames.Count;
        for (int i = 0;i < num; i++)
        {
            string abName = bundleNames[i];
            Task task = Task.Run(() => {
                using (ZipInputStream input = new ZipInputStream(File.OpenRead(zipPath)))
                {
                    // Positions the outer stream on the nested patch zip before GetData reads from
                    // it.
                    ZipEntry entry = FindZip(input, "_patch.zip");                    
                    byte[] buff = GetData(input, abName);
                    // The worker waits for the bundle to be registered, so its task in the list ends
                    // only then.
                    Task.RunInMainThread(() =>
                    {
                        AssetBundle ab = AssetBundle.LoadFromMemory(buff);
                        mBundleManager.Add(abName, ab);
                    }).Wait();
                }                
            });
            tasks.Add(task);
        }
        return tasks;
    }

    // Use this for initialization
    private void Start()
    {
        Stopwatch timer = Stopwatch.StartNew();
        Debug.Log("开始加载预制体");
        string filePath = Application.dataPath.Replace("jar://", string.Empty);

        Task<List<string>> t = Task<List<string>>.Run(() =>
        {
            return GetAllDependencies(filePath);
        });
        t.ContinueWith((Task<List<string>> task) => {

            // A null result means the lookup failed and has already been logged.
            if(task.Result == null)
            {
                return;
            }            
            List<Task> loadTasks = LoadAssetBundles(filePath, task.Result);

            // Runs on the Unity main thread once every bundle task has completed.
            Task.WhenAll(loadTasks).ContinueInMainThreadWith((Task tt)=> {
                LoadPrefable(mAssetBundleName, "PrefablesManager");
                timer.Stop();
                Debug.Log("结束加载预制体,使用时间:" + timer.ElapsedMilliseconds);
            });            
        });
        // Starts at once, without waiting for the task chain above.
        StartCoroutine(LoadProcess());
    }

    /// <summary>
    /// Runs the steps in sequence after a five-second delay. UnloadAll uses Unload(false), which
    /// drops the bundle handles but keeps objects already loaded from them.
    /// </summary>
    private IEnumerator LoadProcess()
    {
        yield return new WaitForSeconds(5);
        yield return StartCoroutine(LoadCodeProcess());
        yield return StartCoroutine(LoadResourceProcess());
        mBundleManager.UnloadAll();
    }

    private IEnumerator LoadCodeProcess()
    {
        if (IsLoadDll(mDllName))
        {
            yield break;
        }
    }

    /// <summary>
    /// Matches on a name prefix. Example: "GameCode" also matches an assembly whose full name
    /// begins with "GameCodeExtra".
    /// </summary>
    private bool IsLoadDll(string name)
    {
        Assembly[] list = AppDomain.CurrentDomain.GetAssemblies();
        for (int i = 0, max = list.Length; i < max; ++i)
        {
            if (list[i].FullName.StartsWith(name))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses a cached bundle, or loads it from file asynchronously and caches it. An empty assetName
    /// stops after the bundle load. Otherwise result gets either Ret or Err, depending on whether
    /// the asset was found.
    /// </summary>
    private IEnumerator LoadAssetBundle(string bundleName, string assetName, ResultHelper result)
    {
        string error = string.Empty;
        {
            AssetBundle bundle = mBundleManager.GetAssetBundle(bundleName);
            if (bundle == null)
            {
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(bundleName);
                yield return request;

                if (request.assetBundle == null)
                {
                    error = "LAB 加载AB错误:" + bundleName;
                    result.Err = error;
                    yield break;
                }
                bundle = request.assetBundle;
                mBundleManager.Add(bundleName, bundle);
            }

            if (string.IsNullOrEmpty(assetName))
            {
                yield break;
            }
            var aRequest = bundle.LoadAssetAsync(assetName);
            yield return aRequest;
            if (aRequest.asset == null)
            {
                error = "LAB 加载AB:" + bundleName + ",无资源:" + assetName;
            }
            else
            {
                result.Ret = aRequest.asset;
                yield break;
            }
        }
        result.Err = error;
    }

    private IEnumerator LoadResourceProcess()
    {
        string[] bundles = new string[]
        {
            "skybox-space&Skybox",
            "interactive-ui&",
            "hotfixpfmgr-pf&PrefablesManager",
        };

        Debug.LogError(Application.streamingAssetsPath);
        Debug.LogError(Application.dataPath);
        yield return null;

        // The worker scans the data-path archive for an entry ending in _patch.zip and, if it
        // finds one, reads every entry of that nested archive whose name ends in skybox-space.
        Task<object>.Run(() =>
        {
            using (ZipInputStream input = new ZipInputStream(File.OpenRead(Application.dataPath)))
            {
                bool isOk = false;
                for (ZipEntry entry = input.GetNextEntry(); entry != null; entry = input.GetNextEntry())
                {
                    if (entry.IsFile && entry.Name.EndsWith("_patch.zip"))
                    {
                        isOk = true;
                        break;
                    }
                }

                if (isOk)
                {
                    using (ZipInputStream zipInput = new ZipInputStream(input))
                    {
                        ZipEntry entry = zipInput.GetNextEntry();
                        for (; entry != null; entry = zipInput.GetNextEntry())
                        {
                            if (entry.IsFile && entry.Name.EndsWith("skybox-space"))
                            {
                                byte[] buffer = new byte[entry.Size];
                                StreamUtils.ReadFully(zipInput, buffer);
                            }
                        }
                    }
                }
            }
            return null;
        }).ContinueWith((Task<object> t) =>
        {
            if(t.Result != null)
            {
                Task.RunInMainThread(()=> { Debug.LogError("LRP 加载文件失败"); return; });
                return;
            }
            string head = t.Result as string;
            head += ".zip";

            using (ZipInputStream input = new ZipInputStream(File.OpenRead(Application.dataPath)))
            {
                bool isOk = false;
                for (ZipEntry entry = input.GetNextEntry(); entry != null; entry = input.GetNextEntry())
                {
                    if (entry.IsFile && System.IO.Path.GetFileName(entry.Name).Equals(head))
                    {
                        isOk = true;
                        break;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Builds the path from the install or streaming location, loads through LoadAssetBundle, then
    /// either logs Err or instantiates Ret. The cast throws if the asset is not a GameObject.
    /// </summary>
    private IEnumerator LoadAB(bool isInstall, string bundleName, string assetName)
    {
        PathHelper pHelper = new PathHelper();
        if (isInstall)
        {
            pHelper.Reset(bundleName).Install().Persistent();
        }
        else
        {
            pHelper.Reset(bundleName).Streaming();
        }

        ResultHelper retHelper = new ResultHelper();
        yield return StartCoroutine(LoadAssetBundle(pHelper.Path, assetName, retHelper));

        if (retHelper.IsError)
        {
            Debug.LogError(retHelper.Err);
            yield break;
        }

        if (retHelper.Ret != null)
        {
            Instantiate((GameObject)retHelper.Ret);
        }
    }
    #endregion
}

/// <summary>
/// Carries a coroutine's outcome back to its caller, because an IEnumerator cannot return a value.
/// IsError is true when Err is non-empty.
/// </summary>
internal class ResultHelper
{
    public UnityEngine.Object Ret;
    public string Err;
    public bool IsError { get { return !string.IsNullOrEmpty(Err); } }
}

/// <summary>
/// Maps bundle names to loaded bundles. GetAssetBundle returns null for an unknown name.
/// </summary>
internal class SimpleAssetBundleManager
{
    private Dictionary<string, AssetBundle> mLoaded = new Dictionary<string, AssetBundle>();

    public void UnloadAll()
    {
        List<string> keys = new List<string>(mLoaded.Keys);
        for (int i = 0, max = keys.Count; i < max; ++i)
        {
            mLoaded[keys[i]].Unload(false);
        }
        // Clearing after the unloads lets the same names be added again later.
        mLoaded.Clear();
    }

    public AssetBundle GetAssetBundle(string name)
    {
        AssetBundle value;
        if (!mLoaded.TryGetValue(name, out value))
        {
            return null;
        }
        return value;
    }

    public void Add(string name, AssetBundle bundle)
    {
        mLoaded.Add(name, bundle);
    }
}
