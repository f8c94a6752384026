/*
 * Drives a playback control panel over a VideoCtrl. It subscribes to the controller's events in
 * Start, and once the first frame is ready a coroutine refreshes the time labels and the progress
 * fill every second until pause or back stops it. The public On* methods toggle play and pause and
 * change volume with a popup that hides after 2 seconds. They also seek to where the bar was hit,
 * lock head tracking until the device's x acceleration passes 0.45 either way, and maximize or
 * restore the screen through DesktopManager. The panel hides 3 seconds after OnEnterScreen and
 * reappears on OnExitScreen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 视频播放控制面板
/// </summary>
public class VideoCtrlPanel : MonoBehaviour
{
    /// <summary>
    /// 进度条的宽度
    /// </summary>
    private float mProgressBarWidth;

    /// <summary>
    /// 播放对象
    /// </summary>
    [SerializeField]
    private GameObject mPlay;

    /// <summary>
    /// 暂停对象
    /// </summary>
    [SerializeField]
    private GameObject mPause;
    /// <summary>
    /// 锁定对象
    /// </summary>
    [SerializeField]
    private GameObject mLock;
    /// <summary>
    /// 显示音量对象
    /// </summary>
    [SerializeField]
    private GameObject mVolumeShow;
    /// <summary>
    /// 进度条充满
    /// </summary>
    [SerializeField]
    private RectTransform mFill;
    /// <summary>
    /// 播放时间
    /// </summary>
    [SerializeField]
    private Text mPlayTime;

    /// <summary>
    /// 总时间
    /// </summary>
    [SerializeField]
    private Text mTotalTime;
    /// <summary>
    /// 控制面板
    /// </summary>
    [SerializeField]
    private GameObject mCtrlPanel;

    /// <summary>
    /// The transform the view is turned toward when OnLock freezes head tracking.
    /// </summary>
    [SerializeField]
    private Transform m_CenterPanel;

    /// <summary>
    /// 协程对象
    /// </summary>
    private Coroutine mUpdateTimeProcess;

    /// <summary>
    /// 视频控制器
    /// </summary>
    [SerializeField]
    private VideoCtrl mVideoCtrl;

    /// <summary>
    /// 重置
    /// </summary>
    void Reset()
    {
        // Hides the play icon and volume popup and shows "0:00" on both labels with an empty bar.
        mPlay.SetActive(false);
        mVolumeShow.SetActive(false);
        SetPlayTime(0);
        SetTotalTime(0);
        SetProgressBar(0);

    }
    void Awake()
    {
        // The width of the fill's parent is read once here; SetProgressBar scales the fill against
        // it, so later resizing of the parent is not picked up.
        mProgressBarWidth = mFill.parent.GetComponent<RectTransform>().rect.width;
        Reset();
    }


    void Start()
    {
        // Assignment replaces any handler set elsewhere; only the first-frame handler does more
        // than log, starting the time refresh.
        mVideoCtrl.mOnVideoReady = () =>
            {
                Debug.Log("OnVideoReday");
            };
        mVideoCtrl.mOnVideoFirstFrameReady = () =>
            {
                Debug.Log("mOnVideoFirstFrameReady");
                StartPlay();
            };
        mVideoCtrl.mOnVideoEnd = () =>
            {
                Debug.Log("mOnVideoEnd");
            };
        mVideoCtrl.mOnVideoError = () =>
            {
                Debug.Log("mOnVideoError");
            };
    }

    void StartPlay()
    {
        // The handle is kept so StopPlay can stop this loop.
        mUpdateTimeProcess = StartCoroutine(UpdateTimeProcess());
    }

    void StopPlay()
    {
        // The null check makes StopPlay a no-op when no refresh is running.
        if (mUpdateTimeProcess != null)
        {
            StopCoroutine(mUpdateTimeProcess);
            mUpdateTimeProcess = null;
        }
    }


    /// <summary>
    /// 更新时间的协程
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateTimeProcess()
    {
        // Runs until StopPlay stops it, refreshing once a second from VideoCtrl's whole-second
        // values.
        while (true)
        {
            SetPlayTime(mVideoCtrl.PlayTime);
            SetTotalTime(mVideoCtrl.MaxTime);
            // While MaxTime is 0 the bar stays empty, as 0/0 would give NaN, which Clamp01 keeps.
            SetProgressBar(mVideoCtrl.MaxTime > 0 ? mVideoCtrl.PlayTime * 1.0f / mVideoCtrl.MaxTime : 0);
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// 格式化时间
    /// </summary>
    /// <param name="time"></param>
    string FormatTime(int time)
    {
        // Minutes are not bounded and seconds are padded to two digits, e.g. 3725 gives "62:05".
        return string.Format("{0}:{1:D2}", time / 60, time % 60);
    }

    /// <summary>
    /// 设置播放时间
    /// </summary>
    /// <param name="playTime"></param>
    void SetPlayTime(int playTime)
    {
        string text = FormatTime(playTime);
        mPlayTime.text = "" + text;
    }

    /// <summary>
    /// 设置总时间
    /// </summary>
    /// <param name="totalTime"></param>
    void SetTotalTime(int totalTime)
    {
        string text = FormatTime(totalTime);
        mTotalTime.text = "" + text;
    }

    /// <summary>
    /// 设置进度条的前景
    /// </summary>
    /// <param name="progress"></param>
    void SetProgressBar(float progress)
    {
        // Progress is clamped, so 1.3 fills the bar. With a 400-unit bar, 0.25 gives a 100-unit
        // fill.
        var width = mProgressBarWidth * Mathf.Clamp01(progress);
        mFill.sizeDelta = new Vector2(width, 0);
    }

    void HideVolume()
    {
        mVolumeShow.SetActive(false);
    }


    /// <summary>
    /// 播放
    /// </summary>
    public void OnPlay()
    {
        // Hides the play icon, resumes the video and restarts the time refresh.
        mPlay.SetActive(false);
        mVideoCtrl.Play();
        StartPlay();
    }

    public void OnPause()
    {
        Debug.Log("OnPause");
        // Toggles on IsPlaying. Pausing shows the play icon and stops the refresh, so the labels
        // freeze; otherwise playback resumes.
        if (mVideoCtrl.IsPlaying)
        {
            mPlay.SetActive(true);
            mVideoCtrl.Pause();
            StopPlay();
        }
        else
        {
            mPlay.SetActive(false);
            mVideoCtrl.Play();
            StartPlay();
        }
    }

    /// <summary>
    /// 显示音量改变效果,显示
    /// </summary>
    /// <param name="num"></param>
    public void OnVolume(float num)
    {
        // The popup's bar shows the level after VideoCtrl clamps it, not the raw sum.
        mVolumeShow.SetActive(true);

        //设置音量
        mVideoCtrl.SoundVolume += num;

        ProgressAbleInterface mVolume = mVolumeShow.GetComponent<ProgressAbleInterface>();
        mVolume.SetProgress(mVideoCtrl.SoundVolume);
        // Cancelling before scheduling restarts the 2-second timer, so repeated presses keep the
        // popup up. The string must match the method name HideVolume.
        CancelInvoke("HideVolume");
        Invoke("HideVolume", 2);
    }

    public void OnLock()
    {
        // Turns head tracking off, recenters and faces the centre panel, then waits for the unlock
        // motion.
        GvrViewer.Controller.Head.trackRotation = false;
        GvrViewer.Instance.Recenter();
        GvrViewer.Instance.LookAt(m_CenterPanel);
        StartCoroutine(TraceUnLock());
    }

    IEnumerator TraceUnLock()
    {
        // Polls every 0.1 s while x acceleration stays within -0.45..0.45; a reading such as 0.5
        // ends the wait. The view is then recentered, tracking restored and the lock button reset.
        while (Input.acceleration.x <= 0.45f && Input.acceleration.x >= -0.45f)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Debug.Log("解锁");
        GvrViewer.Instance.Recenter();
        GvrViewer.Controller.Head.trackRotation = true;
        ClickAbleInterface clickAble = mLock.GetComponent<ClickAbleInterface>();
        clickAble.Reset();
    }

    public void OnBack()
    {
        // Stops the refresh before closing. If the screen is maximized, it is restored, which also
        // sets m_IsMax back to false.
        StopPlay();
        mVideoCtrl.Close();
        if (m_IsMax)
        {
            OnMaxMin();
        }
    }

    /// <summary>
    /// 快进
    /// </summary>
    /// <param name="eventData"></param>
    public void OnSliderClick(BaseEventData eventData)
    {
        Debug.Log("点击了进度条");
        // GetWorldCorners gives bottom-left in corners[0] and top-right in corners[2]. The hit
        // point is taken along the pointer ray at the raycast distance. Progress is its distance
        // from the bottom-left corner divided by the diagonal length.
        PointerEventData pointEvnet = eventData as PointerEventData;
        RectTransform tmpPointerRawTransform = pointEvnet.pointerPress.transform as RectTransform;
        Vector3[] corners = new Vector3[4];
        tmpPointerRawTransform.GetWorldCorners(corners);

        Ray ray = pointEvnet.enterEventCamera.ScreenPointToRay(pointEvnet.position);
        Vector3 worldPosition = ray.GetPoint(pointEvnet.pointerPressRaycast.distance);

        float dis = Vector3.Distance(worldPosition, corners[0]);
        float totalDis = Vector3.Distance(corners[2], corners[0]);
        float progress = dis / totalDis;
        SetProgressBar(progress);

        // With MaxTime 200 and progress 0.25, this seeks to 50 s, i.e. SeekTo(50000). Progress is
        // not clamped here.
        int playtime = (int)(mVideoCtrl.MaxTime * progress);
        mVideoCtrl.SetPlayTime(playtime);
    }

    /// <summary>
    /// 进入屏幕
    /// </summary>
    public void OnEnterScreen()
    {
        // Hides the panel after 3 seconds; the string must match the method name HideControlPanel.
        Invoke("HideControlPanel", 3);
    }

    /// <summary>
    /// 退出屏幕
    /// </summary>
    public void OnExitScreen()
    {

        // Cancels a pending hide so the panel stays visible.
        CancelInvoke("HideControlPanel");
        mCtrlPanel.SetActive(true);
    }

    /// <summary>
    /// 隐藏控制面板
    /// </summary>
    public void HideControlPanel()
    { 
        mCtrlPanel.SetActive(false);
    }

    /// <summary>
    /// Tracks whether this screen is maximized and flips after each OnMaxMin call.
    /// </summary>
    bool m_IsMax = false;
    public void OnMaxMin() {
        // The screen index is the last character of the grandparent's name, e.g. a name ending in
        // 2 gives index 2. Only one digit is read, and a non-digit makes int.Parse throw.
        string name = transform.parent.parent.name;
        int index = int.Parse(name.Substring(name.Length - 1, 1));
        if (m_IsMax)
        {
            DesktopManager.Instance.RestoreScreen(index);
        }
        else
        {
            DesktopManager.Instance.MaxScreen(index);
        }
        m_IsMax = !m_IsMax;
    }
}
