// Stand-in of the headset system's Java service that DorterenService and AndroidHelper bridge to:
// apps run on virtual displays, an input method (IME) that draws into a texture and types into the
// focused display, the way back to the system launcher, and the package manager, which answers
// from the installed apps in Java/apps.json (package, name) and saves an app's icon as a PNG.
// The host plays the user at the IME: ShowInputMethod(true/false) and Type(text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace com.dorteren.vr
{
    public class VRService
    {
        static AndroidJavaProxy imeCallback;
        static string typed = "";
        /// <summary>Texts typed into each display, and the app started on each.</summary>
        public static readonly Dictionary<int, string> DisplayText = new Dictionary<int, string>();
        public static readonly Dictionary<int, string> DisplayApp = new Dictionary<int, string>();
        public static int DrawCount;

        static VRService()
        {
            Host.ResetHooks += () => { imeCallback = null; typed = ""; DisplayText.Clear(); DisplayApp.Clear(); DrawCount = 0; };
        }

        public static void init(object context) { }

        public static void startApp(string packageName, int displayId)
        {
            DisplayApp[displayId] = packageName;
            Debug.Log("startApp: " + packageName + " on display " + displayId);
        }

        public static void startInputMethod(int textureId, int width, int height) { }

        public static void setIMECallback(AndroidJavaProxy callback) { imeCallback = callback; }

        public static void backFocus(int displayId) { }

        /// <summary>Draws the keyboard into the texture (nothing to draw here).</summary>
        public static void drawInput() { DrawCount++; }

        /// <summary>Hands what was typed since the last call to the display.</summary>
        public static void updateInput(int displayId)
        {
            if (typed.Length == 0) return;
            DisplayText[displayId] = (DisplayText.TryGetValue(displayId, out string t) ? t : "") + typed;
            Debug.Log("display " + displayId + " text: " + DisplayText[displayId]);
            typed = "";
        }

        public static void quitVRRom() { Debug.Log("quitVRRom: back to the system launcher"); }

        /// <summary>Host: an edit field of an app gains or loses focus, so the IME opens or closes.</summary>
        public static void ShowInputMethod(bool show)
        {
            imeCallback?.Invoke("onIMEEnable", new object[] { show });
        }

        /// <summary>Host: the user types on the IME.</summary>
        public static void Type(string text) { typed += text; }
    }

    public class PackageHelper
    {
        /// <summary>The installed apps' list; the host may point it at another file.</summary>
        public static string AppsFile = Path.Combine(AppContext.BaseDirectory, "Java", "apps.json");

        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>Answers on a worker thread with (error, "name|iconPath").</summary>
        public static void getAppNameAndIcon(string packageName, string savePath, AndroidJavaProxy callback)
        {
            Host.BeginWork();
            Task.Run(() =>
            {
                try
                {
                    string name = FindName(packageName);
                    if (name == null)
                    {
                        callback.Invoke("onResult", new object[] { "NameNotFoundException: " + packageName, null });
                        return;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                    File.WriteAllBytes(savePath, BlankPng);
                    callback.Invoke("onResult", new object[] { null, name + "|" + savePath });
                }
                finally { Host.EndWork(); }
            });
        }

        static string FindName(string packageName)
        {
            if (!File.Exists(AppsFile)) return null;
            var apps = JsonSerializer.Deserialize<Dictionary<string, string>[]>(File.ReadAllText(AppsFile));
            return apps.FirstOrDefault(a => a["package"] == packageName)?["name"];
        }
    }
}
