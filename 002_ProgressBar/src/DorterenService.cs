using System;
using UnityEngine;

/// <summary>
/// 系统服务桥接: the headset system's Java service. Apps run on virtual displays; its input method
/// draws into a texture and types into the focused display.
/// </summary>
public class DorterenService
{
    const string JAVA_CLASS = "com.dorteren.vr.VRService";

    private static AndroidJavaClass sService;

    private static AndroidJavaClass Service
    {
        get
        {
            if (sService == null)
            {
                sService = new AndroidJavaClass(JAVA_CLASS);
            }
            return sService;
        }
    }

    public static void Init()
    {
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        Service.CallStatic("init", activity);
    }

    /// <summary>
    /// 在虚拟屏上启动应用
    /// </summary>
    public static void StartApp(string packageName, int displayID)
    {
        Service.CallStatic("startApp", packageName, displayID);
    }

    /// <summary>
    /// The input method draws into this texture, which is width x height.
    /// </summary>
    public static void StartInputMethod(Texture2D texture, int width, int height)
    {
        Service.CallStatic("startInputMethod", texture.GetNativeTexturePtr().ToInt32(), width, height);
    }

    /// <summary>
    /// callback(true) when the input method opens, callback(false) when it closes.
    /// </summary>
    public static void SetIMECallback(Action<bool> callback)
    {
        Service.CallStatic("setIMECallback", new IMECallback(callback));
    }

    public static void BackFocus(int displayID)
    {
        Service.CallStatic("backFocus", displayID);
    }

    public static void DrawInput()
    {
        Service.CallStatic("drawInput");
    }

    public static void UpdateInput(int displayID)
    {
        Service.CallStatic("updateInput", displayID);
    }

    /// <summary>
    /// 退回系统桌面
    /// </summary>
    public static void QuitVRRom()
    {
        Service.CallStatic("quitVRRom");
    }

    class IMECallback : AndroidJavaProxy
    {
        private Action<bool> _callback;

        public IMECallback(Action<bool> callback) : base("com.dorteren.vr.VRService$IMECallback")
        {
            _callback = callback;
        }

        void onIMEEnable(bool isEnable)
        {
            _callback(isEnable);
        }
    }
}
