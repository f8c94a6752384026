// Stand-in of the Java side of the Unity player on Android: com.unity3d.player.UnityPlayer with its
// static currentActivity, the host app's activity (closeUnity(msg) hands control back to the host
// app; here it logs "closeUnity: <msg>"), and the android.content.Intent that started it. The
// launch request of part 002 is the intent's string extra "openInfo" (JSON); the host sets it with
// UnityPlayer.SetLaunchRequest after Host.Reset, which clears it.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        static UnityPlayer() { StandIn.Host.ResetHooks += () => currentActivity = new UnityPlayerActivity(); }

        /// <summary>Host: the JSON of the open request, or null for a launch without one.</summary>
        public static void SetLaunchRequest(string json)
        {
            currentActivity.intent.putExtra("openInfo", json);
        }
    }

    public class UnityPlayerActivity
    {
        internal readonly android.content.Intent intent = new android.content.Intent();

        public android.content.Intent getIntent() { return intent; }

        public void closeUnity(string msg) { Debug.Log("closeUnity: " + msg); }
    }
}

namespace android.content
{
    public class Intent
    {
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public void putExtra(string name, string value) { extras[name] = value; }

        public string getStringExtra(string name) { return extras.TryGetValue(name, out string v) ? v : null; }
    }
}
