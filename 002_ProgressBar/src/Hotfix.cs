/*
 * Drives a startup update sequence as a chain of coroutines that share mState: each step sets the
 * state that decides whether the next step runs. Bundled patch content is first unpacked from
 * StreamingAssets into the persistent folder when it is missing or older than the installed
 * package. A remote UpdateConfig is then fetched and compared with the local one. Local files are
 * hashed against its file list, so stale files are deleted and changed ones downloaded and
 * MD5-verified. The startup scene is then loaded from the persistent bundles, and every step
 * reports progress through one registered callback.
 */
using AssetBundles;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 热更新流程控制
/// 流程:解压，检测更新信息，检测本地文件，下载更新，加载场景
/// </summary>
public class Hotfix : MonoBehaviour
{
    /// <summary>
    /// Each step writes the state for the next step, and HotFixProcess only runs a later step when
    /// the state matches it. Error stops the chain before the scene loads.
    /// </summary>
    private enum StateDef
    {
        Ready,
        UnZip,
        DownloadManifest,//加载清单，
        ReadyCheckLocalFiles,
        CheckLocalFiles,
        LoadStatupScene,
        Error
    };

    private delegate void ProgressDelegate(int progress);

    /// <summary>
    /// Each value is the progress percentage where its stage begins. Steps add small increments so
    /// each stage ends near the next value, and the last stage ends at 100.
    /// </summary>
    private enum ProgressDef
    {
        PreInstall,
        Install=10,
        UpdateManifest=40,
        CheckLocalFiles=50,
        LoadScene=90
    }


    //开发模式下表示采用局域网
    //发布模式则采用外网服务器
    [SerializeField]
    private UpdateModeDef mUpdateMode= UpdateModeDef.Development;//更新模式
    /// <summary>
    /// Chooses which server address from the local UpdateConfig is used when LocalBundleServer.txt
    /// gave none: AndroidRelease for Release, AndroidInner otherwise.
    /// </summary>
    enum UpdateModeDef
    {
        Development,
        Release
    }


    /// <summary>
    /// Shared between the steps: PreInstallProcess always sets it, and HotFixProcess reads it after
    /// each step to decide what runs next.
    /// </summary>
    private StateDef mState = StateDef.Ready;//当前处在的状态
    private ProgressDelegate mSetProgressCallBack = null;//更新进度的回调
    private int mProgress = 0;//当前的进度

    //场景信息，热
    [SerializeField]
    private string mStartLevelBundleName = "startup-scene";//初始化场景所在的bundle包名称
    [SerializeField]
    private string mStartLevelAssetName = "Startup";//初始化场景的名字


    private string mUpdateServer = string.Empty;//异常退出后更新服务器可以存到本地

    //add event
    void AddProgressListener(ProgressDelegate dele)
    {
        mSetProgressCallBack = dele;
    }
    /// <summary>
    /// Stores the absolute value and forwards it to the single listener, if any, so the loading UI
    /// shows exactly what is stored here.
    /// </summary>
    void SetProgress(int num)
    {
        mProgress = num;
        if (mSetProgressCallBack != null)
        {
            mSetProgressCallBack(mProgress);
        }
    }

    /// <summary>
    /// Relative form of SetProgress. For example, at 40 a call with 5 reports 45.
    /// </summary>
    void AddProgerss(int add)
    {
        int p = mProgress + add;
        SetProgress(p);
    }

    #region Common Frame
    public void Awake()
    {
        UnityEngine.Debug.Log("开始正常热更新流程");
        // Throws if no LoadingCtrl exists in the scene, because the result is used without a null
        // check.
        AddProgressListener(FindObjectOfType<LoadingCtrl>().SetProgress);
        StartCoroutine(HotFixProcess());
    }

    /// <summary>
    /// Restarts the whole chain from Ready. It can be used after an Error state, since no step
    /// retries on its own.
    /// </summary>
    public void OnHotFix()
    {
        StartCoroutine(HotFixProcess());
    }

    IEnumerator HotFixProcess()
    {
        mState = StateDef.Ready;

        //读取上次拷贝的更新内容与本地对比
        yield return StartCoroutine(PreInstallProcess());

        //UnZip利用zip文件判断是否为热更新
        if (mState == StateDef.UnZip)
        {
            yield return StartCoroutine(InstallProcess());
        }

        // The callback may run twice: first with the local config, then with the downloaded one,
        // so the remote config wins when both parse. The result is only used when the state
        // reaches ReadyCheckLocalFiles.
        UpdateConfig updateConfig = null;
        yield return StartCoroutine(UpdateManifestProcess((O)=>updateConfig=O));
        
        if (mState == StateDef.ReadyCheckLocalFiles)
        {
            yield return StartCoroutine(CheckLocalfilesProcess(updateConfig));
        }

        if(mState == StateDef.LoadStatupScene)
        {
            yield return StartCoroutine(LoadStartupScene(Application.persistentDataPath + "/AssetBundles/"));
        }
    }

    IEnumerator PreInstallProcess()
    {
        SetProgress((int)ProgressDef.PreInstall);
    
        //检视PersistentDataPath目录下面是否有更新
        string localConfigPath = CommonHelper.CombinePath(UnZipPath, "UpdateConfig.txt");
        FileInfo lConfigFile = new FileInfo(localConfigPath);
        if (!lConfigFile.Exists)
        {
            Log("LFCP 解压路径路径里没有更新配置,可能第一次安装");
            mState = StateDef.UnZip;
            yield break;
        }

		try
        {
            //加载更新里面的配置
            UpdateConfig localConfig;
            using (StreamReader reader = lConfigFile.OpenText())
            {
                localConfig = JsonMapper.ToObject<UpdateConfig>(reader);
            }
            //解决自动版本更新问题，按时间判定
            if (localConfig != null)
            {
                // The time of the UpdateConfig.txt entry inside the installed package is compared
                // with the local copy's last write time. A newer install therefore replaces what
                // an older install unpacked.
                DateTime packageTime = GetPackageUpdateConfigTime();
                if (packageTime < lConfigFile.LastWriteTime)
                {
                    mState = StateDef.DownloadManifest;
                    yield break;
                }
            }
        }
		catch (Exception e)
        {
            LogError("LFCP 加载更新配置出错:"+e.Message);
        }

     
        // Also reached after an exception, so an unreadable local config leads to a fresh unpack.
        mState = StateDef.UnZip;
    }

    //读内置更新cfg时间
    DateTime GetPackageUpdateConfigTime()
    {
        // Reads Application.dataPath as a zip archive and returns the timestamp of the first entry
        // whose file name is UpdateConfig.txt.
        using (ZipInputStream s = new ZipInputStream(File.OpenRead(Application.dataPath)))
        {
            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                if (theEntry.IsFile && Path.GetFileName(theEntry.Name).Equals("UpdateConfig.txt"))
                {
                    return theEntry.DateTime;
                }
            }
        }
        LogError("GPUCT  安装包内没有更新文件");
        // A fixed early fallback date. With it, any existing local config counts as newer, and
        // PreInstallProcess skips the unpack.
        return new DateTime(2000, 1, 1);
    }

    IEnumerator InstallProcess()
    {
        // Counts the points added in this stage so the extraction callback can spread the rest of
        // the stage's 30 points. It is 25 by the time extraction starts.
        int sumProgress = 0;
        SetProgress((int)ProgressDef.Install);

        //if directory not exit,create it
        if (!Directory.Exists(UnZipPath))
        {
            DirectoryInfo dInfo = Directory.CreateDirectory(UnZipPath);
        }
        //1p
        sumProgress++;
        AddProgerss(1);

        yield return null;

        //4p
        sumProgress += 4;
        AddProgerss(4);

        //载入更新配置
        var configReq = new ResultHelper<WWW>();
        string uPath = CommonHelper.CombinePath(StreamingAssetsPath, "UpdateConfig.txt");
        yield return StartCoroutine(Download<WWW>(uPath, configReq));

        //Update Process
        sumProgress += 5;
        AddProgerss(5);

        // Every failure in this stage moves on to DownloadManifest, so the remote check still runs
        // without the bundled patch.
        if (!string.IsNullOrEmpty(configReq.Error))
        {
            LogError("UZP 更新配置加载失败:" + configReq.Error);
            mState = StateDef.DownloadManifest;
            if (configReq.Result != null)
            {
                configReq.Result.Dispose();
            }
            yield break;
        }

        string configText = configReq.Result.text;
        configReq.Result.Dispose();
        var fileReq = new ResultHelper<UpdateConfig>();
        if (!ToJsonObj<UpdateConfig>(configText, fileReq))
        {
            LogError("UZP 更新配置解析失败:" + fileReq.Error);
            mState = StateDef.DownloadManifest;
            yield break;
        }
        //生成更新配置,确保出错时有退出条件
        UpdateConfig config = fileReq.Result;
        // The config is saved before the zip is fetched, so later runs find a local config even if
        // this unpack stops part way.
        File.WriteAllText(CommonHelper.CombinePath(UnZipPath, "UpdateConfig.txt"), configText);

        yield return null;
        sumProgress += 5;
        AddProgerss(5);

        //载入bundlezip
        var zipReq = new ResultHelper<WWW>();
        // The bundled archive is named after the config's Version field, as Version followed by
        // _patch.zip.
        string zipPath = CommonHelper.CombinePath(StreamingAssetsPath, config.Version + "_patch.zip");
        yield return StartCoroutine(Download<WWW>(zipPath, zipReq));
        if (!string.IsNullOrEmpty(zipReq.Error))
        {
            LogError("UZP 加载Bundle包失败:" + zipReq.Error);
            mState = StateDef.DownloadManifest;
            yield break;
        }

        sumProgress += 10;
        AddProgerss(10);
        // Counts all entries in the archive, and this count is the divisor for the per-file
        // progress below.
        long fileCount = GetZipFileCount(zipReq.Result.bytes);
        {
            FastZipEvents events = new FastZipEvents();
            long complete = 0;

            // The closure reads sumProgress, which is 25 here. For example, with 10 entries and 4
            // completed, floor(5*4/10)=2 and the progress is 10+25+2=37. It reaches 40 once all
            // entries are done.
            events.CompletedFile = delegate (object sender, ScanEventArgs e)
            {
                complete++;
                Log("unzip file:" + e.Name + " " + (float)complete / fileCount + "\n");
                float p = 30 - sumProgress;
                int add = Mathf.FloorToInt(p * complete / fileCount);
                SetProgress((int)ProgressDef.Install + sumProgress + add);
            };
            events.FileFailure = delegate (object sender, ScanFailureEventArgs e)
            {
                Log("upzip falize:" + e.Exception.Message);
            };

            FastZip fastZip = new FastZip(events);
            MemoryStream ms = new MemoryStream(zipReq.Result.bytes);
            // Every entry overwrites any file already at its path under UnZipPath.
            fastZip.ExtractZip(ms, UnZipPath, FastZip.Overwrite.Always, null, string.Empty, null, false, true);
            ms.Close();
            zipReq.Result.Dispose();
        }

        mState = StateDef.DownloadManifest;
    }


    /// <summary>
    /// Reports a connection whenever Unity's reachability is anything other than NotReachable.
    /// </summary>
    public static bool IsNetConnect
    {
        get
        {
            return !(Application.internetReachability == NetworkReachability.NotReachable);
        }
    }

    //Update line every time
    // Must First Load From Persistent Data Path ,Because of Read Only StreamingAssets Path
    IEnumerator UpdateManifestProcess(Action<UpdateConfig> callback)
    {
        // Covers 40 to 50: 5 points after reading the server address and 5 after reading the local
        // config.
        SetProgress((int)ProgressDef.UpdateManifest);

        //获取下载服务器 0
        yield return StartCoroutine(ReadLocalUpdateServer());
        // mUpdateServer may still be empty here if LocalBundleServer.txt could not be read. The
        // local config below can then fill it.
        AddProgerss(5);

        string localConfigText = string.Empty;
        
        {           
            //Compare manifest 
            string oPath = CommonHelper.CombinePath(UnZipPath, "UpdateConfig.txt");
            if (File.Exists(oPath))
            {
                localConfigText = File.ReadAllText(oPath);
                var oJsonReq = new ResultHelper<UpdateConfig>();
                if (!ToJsonObj<UpdateConfig>(localConfigText, oJsonReq))
                {
                    LogError("加载本地更新配置失败:" + oJsonReq.Error);
                }
                else
                {
                    UpdateConfig config = oJsonReq.Result;
                    callback(config);
                    // The address from LocalBundleServer.txt takes priority, and the config value
                    // is only used when none was read.
                    if (string.IsNullOrEmpty(mUpdateServer))
                    {
                        mUpdateServer = mUpdateMode == UpdateModeDef.Release ? config.AndroidRelease : config.AndroidInner;
                    }
                }
            }
        }

        AddProgerss(5);

        {
            string nConfigStr = string.Empty;
            var nConfigReq = new ResultHelper<WWW>();
            // The remote config is expected at the server address plus /Android/UpdateConfig.txt.
            string nConfigPath = CommonHelper.CombinePath(mUpdateServer+"/Android", "UpdateConfig.txt");
            yield return StartCoroutine(Download<WWW>(nConfigPath, nConfigReq));
            if (!string.IsNullOrEmpty(nConfigReq.Error))
            {
                LogError("下载更新配置失败:" + nConfigReq.Error);
                // Download and parse failures skip the file check and go straight to loading the
                // scene with whatever is already on disk.
                mState = StateDef.LoadStatupScene;
                yield break;
            }
            nConfigStr = nConfigReq.Result.text;
            nConfigReq.Result.Dispose();

            var nJsonReq = new ResultHelper<UpdateConfig>();
            if (!ToJsonObj<UpdateConfig>(nConfigStr, nJsonReq))
            {
                LogError("下载更新配置失败:" + nJsonReq.Error);
                mState = StateDef.LoadStatupScene;
                yield break;
            }
            UpdateConfig config = nJsonReq.Result;
            callback(config);

            //解析上一次的更新配置
            if (!string.IsNullOrEmpty(localConfigText))
            {
                // Compared as raw text, so any difference, even whitespace, causes the file to be
                // rewritten. Both branches still go on to the file check.
                if (localConfigText.Equals(nConfigStr))
                {
                    mState = StateDef.ReadyCheckLocalFiles;
                    yield break;
                }
            }

            File.WriteAllText(CommonHelper.CombinePath(UnZipPath, "UpdateConfig.txt"), nConfigStr);
        }


        mState = StateDef.ReadyCheckLocalFiles;
    }

    //60-90
    IEnumerator CheckLocalfilesProcess(UpdateConfig config)
    {
        // Covers 50 to 90: 15 points for scanning, comparing and cleaning, and the remaining 25
        // are spread over the downloads.
        int sumProgress = 0;
        SetProgress((int)ProgressDef.CheckLocalFiles);


        //search local file,15
        //检视本地所有文件
        Dictionary<string, string> lFileHash = new Dictionary<string, string>();
        yield return StartCoroutine(SumLocalHashProcess(UnZipPath, lFileHash));

        //10
        sumProgress += 5;
        AddProgerss(5);

        //检测清理---- 除名单中的都删
        //汇总待更新文件1
        //校验文件3
        List<string> removeList = new List<string>(lFileHash.Keys);
        // Maps relative path to expected hash for files that are missing locally or whose hash
        // differs. removeList keeps only local files the config does not name.
        Dictionary<string, string> updateList = new Dictionary<string, string>();

        // Config keys must be relative paths with forward slashes, and hashes must be uppercase
        // hex without dashes. That is the form SumLocalHashProcess produces, and Equals compares
        // them case-sensitively.
        foreach (var kPair in config.Files)
        {
            //cache this will update in Next step
            if (kPair.Key.EndsWith("UpdateConfig.txt"))
            {
                continue;
            }

            string localHash = string.Empty;
            // A listed file that exists locally is always taken off removeList, whether or not it
            // needs a new copy.
            if (lFileHash.TryGetValue(kPair.Key, out localHash))
            {
                if (!kPair.Value.Equals(localHash))
                {
                    updateList.Add(kPair.Key, kPair.Value);
                }
                removeList.Remove(kPair.Key);
            }
            else
            {
                updateList.Add(kPair.Key, kPair.Value);
            }
            yield return null;
        }
        sumProgress += 5;
        AddProgerss(5);
        //clear temp ,1
        for (int i = 0, end = removeList.Count; i < end; i++)
        {
            // Deletes every hashed local file the config does not list. Files ending in .manifest
            // or UpdateConfig.txt were never hashed, so they are never deleted.
            File.Delete(CommonHelper.CombinePath(UnZipPath, removeList[i]));
            yield return null;
        }
        sumProgress += 5;
        AddProgerss(5);

        //remain task
        float maxP = 40 - sumProgress;
        // sumProgress is 15 here, so maxP is 25.
        int sumDownload = 0;
        MD5 md5Check = new MD5CryptoServiceProvider();

        foreach (var kPair in updateList)
        {
            string fullPath = CommonHelper.CombinePath(UnZipPath, kPair.Key);
            // A key that resolves outside UnZipPath, such as one starting with ../, stops the
            // whole update with Error before anything is downloaded.
            if (!IsUnderFolder(UnZipPath, fullPath))
            {
                LogError("更新文件路径错误:" + kPair.Key);
                mState = StateDef.Error;
                yield break;
            }

            //download 
            WWW dFile = new WWW(CommonHelper.CombinePath(mUpdateServer + "/Android", kPair.Key));
            yield return dFile;
            if (!string.IsNullOrEmpty(dFile.error))
            {
                LogError("下载更新文件出错:" + kPair.Key);
                mState = StateDef.Error;
                dFile.Dispose();
                yield break;
            }

            //verify
            byte[] code = md5Check.ComputeHash(dFile.bytes);
            string hash = BitConverter.ToString(code).Replace("-", string.Empty);
            if (!kPair.Value.Equals(hash))
            {
                LogError("已下载文件出错:" + kPair.Key);
                mState = StateDef.Error;
                dFile.Dispose();
                yield break;
            }

            //write to disk
            string dir = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(fullPath, dFile.bytes);
            dFile.Dispose();

            yield return null;

            sumDownload++;
            // For example, with 4 downloads the first gives 50+15+floor(25*1/4)=71 and the last
            // gives 90. With no downloads the progress stays at 65.
            SetProgress((int)ProgressDef.CheckLocalFiles + sumProgress + Mathf.FloorToInt(maxP * sumDownload / updateList.Count));
        }

        mState = StateDef.LoadStatupScene;
    }

    //90-100
    public IEnumerator LoadStartupScene(string loadBundleURL)
    {
        // Covers 90 to 100 in steps of 2, 2, 2 and 4. Any early exit here leaves the progress
        // below 100 and the scene unloaded.
        SetProgress((int)ProgressDef.LoadScene);

        if (string.IsNullOrEmpty(mStartLevelBundleName) || string.IsNullOrEmpty(mStartLevelAssetName))
        {
            LogError("LSS 初始场景参数错误");
            yield break;
        }

        //initalize bundle ref 
        Debug.Log("LSS 本地清单地址:" + loadBundleURL);
        Debug.Log("LSS " + Application.streamingAssetsPath);
        // The source URL is the folder one level above UnZipPath, so the Android folder written by
        // the earlier steps sits directly inside it.
        AssetBundleManager.SetSourceAssetBundleURL(loadBundleURL);
        AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
        if (request == null)
        {
            LogError("LSS 初始化 AssetBundleManager 失败");
            yield break;
        }
        // The manifest must finish loading before any bundle load is requested, so PreLoadAsset
        // and the scene load come after this wait.
        yield return StartCoroutine(request);
        AddProgerss(2);
		
        //preload over
        yield return StartCoroutine(PreLoadAsset());
        AddProgerss(2);
        //load the scene from an asset bundle
        AssetBundleLoadOperationLevel sRequest = AssetBundleManager.LoadLevelAsync(
            mStartLevelBundleName, mStartLevelAssetName, false, true);
        if (sRequest == null)
        {
            //Error
            yield break;
        }
        AddProgerss(2);
        yield return StartCoroutine(sRequest);

        AddProgerss(4);
        // Waits three seconds at 100 before activating the loaded scene.
        yield return new WaitForSeconds(3);
        //完成关闭进度条
        sRequest.ActiveScene();
        yield break;
    }

    #endregion

    /// <summary>
    /// Keys are bundle names and values are asset names. Each TextAsset request is awaited in turn,
    /// and a null request is skipped.
    /// </summary>
    IEnumerator PreLoadAsset()
    {
        Dictionary<string, string> bundles = new Dictionary<string, string>();
        bundles.Add("tables", "Interactive");
        foreach (var pair in bundles)
        {
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(pair.Key, pair.Value, typeof(TextAsset));
            if (request != null)
            {
                yield return request;
            }
        }
    }

    long GetZipFileCount(byte[] buffer)
    {
        MemoryStream ms = new MemoryStream(buffer);
        using (ZipFile file = new ZipFile(ms))
        {
            return file.Count;
        }
    }

    string StreamingAssetsPath
    {
        get
        {
            return Application.streamingAssetsPath;
        }
    }

    /// <summary>
    /// Root that all hashed, deleted and downloaded relative paths resolve against.
    /// </summary>
    string UnZipPath
    {
        get
        {
            return Application.persistentDataPath + "/AssetBundles/Android";
        }
    }

    /// <summary>
    /// The file's whole text is used as the server address. On failure mUpdateServer keeps its
    /// earlier value.
    /// </summary>
    IEnumerator ReadLocalUpdateServer()
    {
        string sPath = CommonHelper.CombinePath(StreamingAssetsPath, "LocalBundleServer.txt");

        var sReq = new ResultHelper<WWW>();
        yield return StartCoroutine(Download<WWW>(sPath, sReq));
        //increase setting robust
        if (!string.IsNullOrEmpty(sReq.Error))
        {
            LogError("读取本地服务器配置出错:" + sReq.Error);
            yield break;
        }

        mUpdateServer = sReq.Result.text;
    }


    /// <summary>
    /// Carries a coroutine's outcome back to its caller. Result is only set on success, and Error
    /// only on failure.
    /// </summary>
    class ResultHelper<T>
    {
        public T Result;
        public string Error;
    }

    /// <summary>
    /// A transport error or an empty response both count as failure. A successful WWW is handed to
    /// the caller, who must dispose it.
    /// </summary>
    IEnumerator Download<T>(string path, ResultHelper<WWW> result)
    {
        WWW request = new WWW(path);
        yield return request;
        if (!string.IsNullOrEmpty(request.error))
        {
            result.Error = request.error;
            yield break;
        }

        if (request.size == 0)
        {
            result.Error = "File Size Zero";
            yield break;
        }
        result.Result = request;
        yield break;
    }

    private static bool IsUnderFolder(string folder, string path)
    {
        // A trailing separator is added to the root, so a sibling such as AndroidX/file does not
        // pass as being inside Android.
        string root = Path.GetFullPath(folder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// The same test that Download applies: true on an error or on an empty body.
    /// </summary>
    bool IsWWWError(WWW request)
    {
        return (!string.IsNullOrEmpty(request.error) || 0 == request.size);
    }
    //t:node bytes param
    bool ToJsonObj<T>(string text, ResultHelper<T> helper)
    {
        // Parse exceptions are caught here and their message is stored, so callers only need to
        // check the returned bool.
        try
        {
            T obj = JsonMapper.ToObject<T>(text);
            helper.Result = obj;
            return true;
        }
        catch (Exception e)
        {
            helper.Error = e.Message;
            return false;
        }
    }

    IEnumerator SumLocalHashProcess(string path, Dictionary<string, string> localList)
    {
        //recursive
        string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
        // The +1 skips the separator after the root, so the keys are relative paths such as
        // folder/file.
        int pathLength = path.Length+1;

        MD5 md5Check = new MD5CryptoServiceProvider();
        // Yields several times per file to spread the hashing over frames. Keys are relative paths
        // with forward slashes, and values are uppercase hex MD5 without dashes.
        for (int i = 0, end = files.Length; i < end; i++)
        {
            string name = files[i];
            //holder old cfile
            if (name.EndsWith(".manifest") || name.EndsWith("UpdateConfig.txt"))
            {
                continue;
            }
            FileStream stream = File.OpenRead(name);
            yield return null;
            byte[] code = md5Check.ComputeHash(stream);
            yield return null;
            string hash = BitConverter.ToString(code).Replace("-", string.Empty);
            // Backslashes are replaced first so the keys look the same on every platform. The
            // replacement keeps the string length, so the substring offset stays valid.
            string sName = name.Replace("\\", "/").Substring(pathLength);
            localList.Add(sName, hash);
            stream.Close();
            yield return null;
        }
    }



    /// <summary>
    /// Prefixes the message with the runtime class name so these logs can be told apart.
    /// </summary>
    void Log(string msg, bool isError = false)
    {
        Debug.Log(GetType().Name + " " + msg);
    }

    void LogError(string msg)
    {
        Debug.LogError(GetType().Name + " " + msg);
    }
}

class PathHelper
{
    private string mPath;


    public PathHelper(string path)
    {
        mPath = path;
    }
    public PathHelper()
    {
        mPath = string.Empty;
    }

    /// <summary>
    /// Replaces the stored path so the instance can be reused for a new chain.
    /// </summary>
    public PathHelper Reset(string path)
    { 
        mPath = path;
        return this;
    }

    public PathHelper Streaming()
    {
        mPath = Application.streamingAssetsPath+"/"+mPath;
        return this;
    }

    public PathHelper Persistent()
    {
        mPath = Application.persistentDataPath+"/"+mPath;
        return this;
    }

    /// <summary>
    /// Adds the same AssetBundles/Android folder that Hotfix uses for UnZipPath.
    /// </summary>
    public PathHelper Install()
    {
        mPath = "AssetBundles/Android/" + mPath;
        return this;
    }

    public PathHelper WWWFile()
    {
        mPath = "file://" + mPath;
        return this;
    }

    public string Path
    {
        get { return mPath; }
    }
}
