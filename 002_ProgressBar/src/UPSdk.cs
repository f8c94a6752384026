using UnityEngine;

/// <summary>
/// 优朋SDK桥接: forwards to the partner's Java SDK, which turns a programme's partner ids into its
/// stream address. init must run once before getPlayUrl (AppStart does it).
/// </summary>
public class UPSdk
{
    const string JAVA_CLASS = "com.uppl.sdk.UpSdk";

    private static UPSdk _instance;

    private AndroidJavaClass _sdk;

    public static UPSdk Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UPSdk();
            }
            return _instance;
        }
    }

    public void init()
    {
        _sdk = new AndroidJavaClass(JAVA_CLASS);
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        _sdk.CallStatic("init", activity);
    }

    public string getPlayUrl(string mid, string sid, string fid, string mtype)
    {
        return _sdk.CallStatic<string>("getPlayUrl", mid, sid, fid, mtype);
    }
}
