using LitJson;
using UnityEngine;

/// <summary>
/// 启动请求: type 0 opens the menu, any other type plays videoInfo; isDebugNet 1 dev, 2 beta.
/// </summary>
public class OpenInfo
{
    public int type;
    public int isDebugNet;
    public VideoInfo videoInfo;
}

/// <summary>
/// 启动信息管理: the open request comes from the Android activity's intent (the extra "openInfo",
/// JSON of OpenInfo); it also keeps the volume and brightness that every player shares.
/// </summary>
public class AppOpenManager
{
    public const string EXTRA_OPEN_INFO = "openInfo";

    private static AppOpenManager _instance;

    private OpenInfo _currentOpenInfo;

    public float mSoundVolume = 1f;
    public float mbrightValue = 1f;

    public static AppOpenManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AppOpenManager();
        }
        return _instance;
    }

    /// <summary>
    /// The intent's request when there is one, else the one set here; null when neither.
    /// </summary>
    public OpenInfo GetCurrentOpenInfo()
    {
        OpenInfo info = ReadIntentOpenInfo();
        return info ?? _currentOpenInfo;
    }

    public void SetCurrrentOpenInfo(OpenInfo info)
    {
        _currentOpenInfo = info;
    }

    private OpenInfo ReadIntentOpenInfo()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        string json = intent == null ? null : intent.Call<string>("getStringExtra", EXTRA_OPEN_INFO);
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        return JsonMapper.ToObject<OpenInfo>(json);
    }
}
