/*
 * Starts the app from the open info held by AppOpenManager. When none is set, it stores a default
 * pointing at a fixed sample video. It then picks the API root from isDebugNet and opens the main
 * menu, either on its recommend page or straight on the given video.
 */
using UnityEngine;
using UnityEngine.UI;
using static HomeEnum;

public class AppStart : MonoBehaviour {

	void Start () 
    {
        UPSdk.Instance.init();
        OpenInfo tempInfo = AppOpenManager.GetInstance().GetCurrentOpenInfo();
        // Without open info, a default with type 0 and isDebugNet 0 is built and stored back
        // before any of its fields are read.
        if (tempInfo == null)
        {
            tempInfo = new OpenInfo();
            tempInfo.type = 0;
            tempInfo.isDebugNet = 0;
            tempInfo.videoInfo = new VideoInfo();
            tempInfo.videoInfo.id = 101120;
            tempInfo.videoInfo.title = @"真命天子";
            tempInfo.videoInfo.video_format = 1;
            tempInfo.videoInfo.record_time = 0;
            AppOpenManager.GetInstance().SetCurrrentOpenInfo(tempInfo);
        }
        // isDebugNet 1 and 2 each pick their own root; any other value, including the default 0,
        // falls back to the third.
        if (tempInfo.isDebugNet == 1)
        {
            NetConstString.URL_ROOT = @"http://dev.api.videoservice.example/vrworldapi/api/v1/";
        }
        else if (tempInfo.isDebugNet == 2)
        {
            NetConstString.URL_ROOT = @"http://beta.api.videoservice.example/vrworldapi/api/v1/";
        }
        else
        {
            NetConstString.URL_ROOT = @"http://api.videoservice.example/vrworldapi/api/v1/";
        }

        // Type 0 opens the recommend menu; any other type hides the top menu and passes the video
        // info on.
        if(tempInfo.type == 0)
        {
            UIMainMenu.Instance.Show(TopMenuState.STATE_RECOMMEND, true);
        }
        else
        {
            UIMainMenu.Instance.Show(TopMenuState.STATE_HIDE, tempInfo.videoInfo, false);
        }
    
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}


}
