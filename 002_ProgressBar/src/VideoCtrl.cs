/*
 * Wraps the MediaPlayerCtrl on the same GameObject to load, play, pause, seek and close a video.
 * It forwards the player's ready, first-frame, end and error callbacks to public Action fields
 * that other components assign. Most player calls need SetMovieType to have run first, because its
 * first call runs Init, which fetches the MediaPlayerCtrl and hooks the callbacks. SetMovieType
 * then takes the target material and screen for the media type from ScreenCtrl. IsReady and
 * IsPlaying are cleared by SetMovieType or Close and both set when the first frame arrives. Volume
 * and brightness are stored in the shared AppOpenManager instance, and times are exposed in whole
 * seconds.
 */
using UnityEngine;
using System;

/// <summary>
/// 控制视频播放
/// </summary>
public class VideoCtrl : MonoBehaviour {
    /// <summary>
    /// 背后的光标
    /// </summary>
    public GameObject mGazePointer;
    /// <summary>
    /// 媒体类型
    /// </summary>
    public MEDIA_TYPE m_MediaType;
    /// <summary>
    /// 屏幕控制器
    /// </summary>
    [SerializeField]
    private ScreenCtrl mScreenCtrl;

    /// <summary>
    /// 媒体播放器控制器
    /// </summary>
    private MediaPlayerCtrl mMediaPlayerCtrl;
    /// <summary>
    /// 电影名
    /// </summary>
    [SerializeField]
    private string mMovieName = "360IMAX.mp4";

    /// <summary>
    /// 视频准备事件
    /// </summary>
    public Action mOnVideoReady;
    /// <summary>
    /// 视频第一帧准备事件
    /// </summary>
    public Action mOnVideoFirstFrameReady;
    /// <summary>
    /// 视频播放结束事件
    /// </summary>
    public Action mOnVideoEnd;
    /// <summary>
    /// 视频播放出错事件
    /// </summary>
    public Action mOnVideoError;

    /// <summary>
    /// 是否正在播放
    /// </summary>
    /// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
    public bool IsPlaying { get; private set; }

    /// <summary>
    /// 是否已经准备好
    /// </summary>
    public bool IsReady { get; private set; }

    /// <summary>
    /// Assigned in Awake, so if several VideoCtrl objects exist, this holds whichever one awoke
    /// last.
    /// </summary>
    public static VideoCtrl Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    /// <summary>
    /// Guards Init so the player component is fetched and its callbacks wired only once.
    /// </summary>
    bool mIsInit = false;

    /// <summary>
    /// Finds the reticle object by name in the scene and assigns this class's handlers to the
    /// player's callbacks, replacing any handlers already set there. It also stops the device
    /// screen from sleeping during playback.
    /// </summary>
    void Init()
    {
        mGazePointer = GameObject.Find("CustomReticle");
        mMediaPlayerCtrl = GetComponent<MediaPlayerCtrl>();
        mMediaPlayerCtrl.OnReady = OnVideoReady;
        mMediaPlayerCtrl.OnVideoFirstFrameReady = OnVideoFirstFrameReady;
        mMediaPlayerCtrl.OnEnd = OnVideoEnd;
        mMediaPlayerCtrl.OnVideoError = OnVideoError;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 设置电影类型
    /// </summary>
    /// <param name="mediatype"></param>
    public void SetMovieType(int mediatype)
    {
        if (!mIsInit)
        {
            Init();
            mIsInit = true;
        }
        // IsReady stays false for the new media type until OnVideoFirstFrameReady runs.
        IsReady = false;
        m_MediaType = (MEDIA_TYPE)mediatype;
        Debug.Log("ShowScreen");
        //设置渲染纹理
        mMediaPlayerCtrl.m_TargetMaterial = mScreenCtrl.GetScreens(m_MediaType);
        //显示屏幕
        mScreenCtrl.ShowScreen(m_MediaType);
    }

    /// <summary>
    /// Does nothing when no ScreenCtrl is assigned.
    /// </summary>
    public void InitScreenTexture()
    {
        if (mScreenCtrl != null)
        {
            mScreenCtrl.InitScreenTexture();
        }
    }

    /// <summary>
    /// 根据屏幕类型隐藏屏幕
    /// </summary>
    void HideScreen()
    {
        Debug.Log("HideScreen");
        mScreenCtrl.HideScreen(m_MediaType);
    }
    /// <summary>
    /// 视频播放结束
    /// </summary>
    void OnVideoEnd()
    {
        // Only forwards the event; IsPlaying and IsReady keep their values after the video ends.
        if (mOnVideoEnd != null)
        {
            mOnVideoEnd();
        }
        Debug.Log("OnVideoEnd");
    }

    /// <summary>
    /// 视频播放准备好了
    /// </summary>
    void OnVideoReady()
    {
        if (mOnVideoReady != null)
        {
            mOnVideoReady();
        }
        Debug.Log("OnVideoReady");
    }

    void OnVideoFirstFrameReady()
    {
        // Both flags become true only here; Play sets IsPlaying earlier, but IsReady waits for the
        // first frame.
        IsPlaying = true;
        IsReady = true;
        if (mOnVideoFirstFrameReady != null)
        {
            mOnVideoFirstFrameReady();
        }
        Debug.Log("OnVideoFirstFrameReady");
    }

    /// <summary>
    /// 视频播放出错
    /// </summary>
    /// <param name="errorCode"></param>
    /// <param name="errorCodeExtra"></param>
    void OnVideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode, MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
    {
        // Builds one log line from two switches: the main code's text, a space, then the extra
        // code's text. For example, SERVER_DIED with TIMED_OUT gives the server text followed by
        // the timeout text. A code not listed appends its enum value instead.
        string msg = string.Empty;
        switch (errorCode)
        {
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK:
                msg = "播放错误";
                break;
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_SERVER_DIED:
                msg = "服务器错误";
                break;
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN:
                msg = "未知错误";
                break;
            default:
                msg = "未知错误" + errorCode;
                break;
        }

        // The extra code text is appended after the main error text and a space.
        msg += " ";
        switch (errorCodeExtra)
        {
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_IO:
                msg += "数据传输出错";
                break;
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_MALFORMED:
                msg += "文件格式错误";
                break;
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_TIMED_OUT:
                msg += "等待超时";
                break;
            case MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_UNSUPPORTED:
                msg += "不支持该视频格式";
                break;

            default:
                msg += "Unknown error " + errorCodeExtra;
                break;
        }

        Debug.LogError(msg);

        // Listeners receive no error codes; the detail is only in the logged message.
        if (mOnVideoError != null)
        {
            mOnVideoError();
        }
    }

    /// <summary>
    /// 开始播放电影
    /// </summary>
    public void Play()
    {
        // IsPlaying is set right after the request, without waiting for any player callback.
        mMediaPlayerCtrl.Play();
        IsPlaying = true;
    }

    /// <summary>
    /// 暂停电影
    /// </summary>
    public void Pause()
    {
        mMediaPlayerCtrl.Pause();
        IsPlaying = false;
    }

    /// <summary>
    /// 关闭视频
    /// </summary>
    public void Close()
    {
        // Reads the position and file name before UnLoad and Stop, so the callback reports the
        // video being closed. Any exception is swallowed, so the flags still reset and
        // OnCloseCallback still runs. If reading fails, the callback gets an empty string and 0.
        int PlayedTime = 0;
        string movieurl = string.Empty;
        try
        {
            PlayedTime = PlayTime;
            movieurl = mMediaPlayerCtrl.m_strFileName;
            mMediaPlayerCtrl.UnLoad();
            mMediaPlayerCtrl.Stop();
        }
        catch (Exception)
        {
        }
        IsPlaying = false;
        IsReady = false;
        if (OnCloseCallback != null)
        {
            OnCloseCallback(movieurl, PlayedTime);
        }
    }

    /// <summary>
    /// 播放器关闭响应事件
    /// </summary>
    public Action<string, int> OnCloseCallback = null;


    /// <summary>
    /// 总时间
    /// </summary>
    public int MaxTime
    {
        get
        {
            if (mMediaPlayerCtrl != null)
            {
                // Duration is in milliseconds and integer division truncates, e.g. 125900 gives
                // 125; before Init this returns 0.
                return mMediaPlayerCtrl.GetDuration() / 1000;
            }
            return 0;
        }
    }

    /// <summary>
    /// 当前播放时间
    /// </summary>
    public int PlayTime
    {
        get
        {
            // The seek position in milliseconds is truncated to seconds, e.g. 61999 gives 61.
            return mMediaPlayerCtrl.GetSeekPosition() / 1000;
        }
    }

    /// <summary>
    /// 音量
    /// </summary>
    public float SoundVolume
    {
        get
        {
            // The level lives in AppOpenManager, so it is shared and outlives this component.
            return AppOpenManager.GetInstance().mSoundVolume;
        }
        set
        {
            // Assignments before Init are ignored. Values are clamped to 0..1 before being stored
            // and sent to the player, e.g. 0.9 plus 0.2 becomes 1.
            if (mMediaPlayerCtrl != null)
            {
                //调整音量
                AppOpenManager.GetInstance().mSoundVolume = Mathf.Clamp01(value);
                mMediaPlayerCtrl.SetVolume(AppOpenManager.GetInstance().mSoundVolume);
            }
        }
    }

    /// <summary>
    /// 亮度
    /// </summary>
    public float BrightValue
    {
        get
        {
            return AppOpenManager.GetInstance().mbrightValue;
        }
        set
        {
            // Same pattern as SoundVolume: ignored before Init, clamped to 0..1, stored in
            // AppOpenManager, then applied to the player.
            if (mMediaPlayerCtrl != null)
            {
                AppOpenManager.GetInstance().mbrightValue = Mathf.Clamp01(value);
                mMediaPlayerCtrl.SetBrightness(AppOpenManager.GetInstance().mbrightValue);
            }
        }
    }

    /// <summary>
    /// 快进
    /// </summary>
    /// <param name="seekTime"></param>
    public void SetPlayTime(int seekTime)
    {
        // Converts seconds to the player's milliseconds, e.g. 90 becomes 90000.
        mMediaPlayerCtrl.SeekTo(seekTime * 1000);
    }

    public void LoadNetMovie(string strFileName)
    {
        mMediaPlayerCtrl.Load(strFileName);
    }

    public void LoadLocalMovie(string fileName)
    {
        mMediaPlayerCtrl.Load("file://" + fileName);
    }

    public void LoadStreamingAssetMovie(string fileName)
    {
        mMediaPlayerCtrl.Load(fileName);
    }


}
