using System;
using UnityEngine;

/// <summary>
/// 安卓包管理桥接
/// </summary>
public class AndroidHelper
{
    const string JAVA_CLASS = "com.dorteren.vr.PackageHelper";

    /// <summary>
    /// Saves the app's icon at savePath and answers (error, "name|iconPath"), maybe off the main
    /// thread.
    /// </summary>
    public static void GetAppNameAndIcon(string packageName, string savePath, Action<string, string> callback)
    {
        new AndroidJavaClass(JAVA_CLASS).CallStatic("getAppNameAndIcon", packageName, savePath, new ResultCallback(callback));
    }

    class ResultCallback : AndroidJavaProxy
    {
        private Action<string, string> _callback;

        public ResultCallback(Action<string, string> callback) : base("com.dorteren.vr.PackageHelper$ResultCallback")
        {
            _callback = callback;
        }

        void onResult(string err, string data)
        {
            _callback(err, data);
        }
    }
}
