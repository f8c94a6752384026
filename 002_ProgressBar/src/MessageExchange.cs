/*
 * Bridges from Unity to the host: one call asks the Android activity to close Unity with a
 * message, and the other closes the current video when the player UI is showing.
 */
using UnityEngine;

public class MessageExchange
{
    /// <summary>
    /// 隐藏unity
    /// </summary>
    public static void HideUnity(string msg)
    {
        Debug.Log("通知 主程序 退出unity");
        // The running activity is reached through UnityPlayer.currentActivity, so this call only
        // works in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("closeUnity", msg);
    }

    /// <summary>
    /// 结束视频播放
    /// </summary>
    public void StopVideo()
    {
        if(!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIVideoPlayer))
        {
            UIVideoPlayer.Instance._currentVideoCtrl.Close();
        }
    }
}
