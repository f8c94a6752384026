/*
 * Drives the playback overlay used in hand control mode. Show resets the bars and buttons, stores
 * the VideoCtrl and starts a once-a-second loop that writes the time label and slider. Update
 * syncs the play and pause buttons with IsPlaying every frame. Button handlers act on the stored
 * controller and post UpdatePlayState or VideoLock through NotificationCenter. The head control
 * button hides the overlay and switches the state select UI to HEAD mode.
 */
using UnityEngine;
using System.Collections;

public class UIHandPlayManager : MonoBehaviour {
    private static UIHandPlayManager _instance;
    /// <summary>
    /// Found on first access under UIRootManager at Special/UIHandPlayManager. Every access also
    /// activates the object, so reading Instance alone makes the overlay visible.
    /// </summary>
    public static UIHandPlayManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var uiRoot = GameObject.Find("UIRootManager");
                var target = uiRoot.transform.Find("Special/UIHandPlayManager").gameObject;
                if (target == null)
                {
                    Debug.Log("UIHandPlayManager 没有挂载在界面上");
                }
                else
                {
                    _instance = target.GetComponent<UIHandPlayManager>();
                }
            }
            if (!_instance.gameObject.activeInHierarchy)
            {
                _instance.gameObject.SetActive(true);
            }
            return _instance;
        }
    }

    private Transform _thisTransform;

    public GameObject _large_bg;
    public GameObject _downBlack;
    public GameObject _topItem;
    public GameObject _downItem;
    public GameObject _button_play;
    public GameObject _button_pause;
    public GameObject _button_lock;
    public GameObject _button_unlock;
    public GameObject _button_head_control;
    public GameObject _button_back;
    public UILabel _time_info;
    public UISlider _slider;

    private VideoCtrl _currentVideoCtrl;
    /// <summary>
    /// Tracks whether the top and bottom bars are shown; LargeBgOnClick flips it between HIDE and
    /// DISPLAY.
    /// </summary>
    private HandPlayState _state;

	/// <summary>
	/// Click handlers are wired here, once, so the button and slider fields must be set in the
	/// scene before the object first wakes.
	/// </summary>
	void Awake () 
    {
        _thisTransform = transform;
        AddOnClick();
	}

    void Start()
    {
        
    }

    /// <summary>
    /// Polling IsPlaying every frame keeps the play and pause buttons right even when playback
    /// changes without a click.
    /// </summary>
    void Update()
    {
        UpdatePlayDisplayState();
    }

    private void AddOnClick()
    {
        UIEventListener.Get(_button_play.gameObject).onClick = PlayOnClick;
        UIEventListener.Get(_button_pause.gameObject).onClick = PauseOnClick;
        UIEventListener.Get(_button_lock.gameObject).onClick = LockOnClick;
        UIEventListener.Get(_button_unlock.gameObject).onClick = UnlockOnClick;
        UIEventListener.Get(_button_head_control.gameObject).onClick = HeadControlOnClick;
        UIEventListener.Get(_button_back.gameObject).onClick = BackOnClick;
        UIEventListener.Get(_large_bg.gameObject).onClick = LargeBgOnClick;
        UIEventListener.Get(_slider.gameObject).onDragEnd = ProgressBarDrapEnd;
    }

    private void InitDisplay()
    {
        _topItem.SetActive(false);
        _downItem.SetActive(false);
        _slider.value = 0;

        _downBlack.SetActive(false);
        _button_pause.SetActive(true);
        _button_play.SetActive(false);

        // The lock button pair follows head tracking: with rotation tracked the unlock button
        // shows, otherwise the lock button shows.
        if (GvrViewer.Controller.Head.trackRotation) 
        {
            _button_unlock.SetActive(true);
            _button_lock.SetActive(false);
        }
        else
        {
            _button_unlock.SetActive(false);
            _button_lock.SetActive(true);
        }
    }

    private void UpdatePlayDisplayState()
    {
        if (_currentVideoCtrl != null)
        {
            if (_currentVideoCtrl.IsPlaying)
            {
                _button_pause.SetActive(true);
                _button_play.SetActive(false);
            }
            else
            {
                _button_pause.SetActive(false);
                _button_play.SetActive(true);
            }
        }
    }

    private void UpdateLogic()
    {
        if (GvrViewer.Controller.Head.trackRotation)
        {
            _button_unlock.SetActive(true);
            _button_lock.SetActive(false);
        }
        else
        {
            _button_unlock.SetActive(false);
            _button_lock.SetActive(true);
        }
    }

    public void Show(VideoCtrl currentVideoCtrl)
    {
        UIStateSelectManager.Instance.Show(false);
        InitDisplay();
        SetDisplayType(HandPlayState.DISPLAY);
        // The controller must be assigned before the coroutine starts. StartCoroutine runs the
        // first loop step at once, and that step reads PlayTime and MaxTime.
        _currentVideoCtrl = currentVideoCtrl;
        StartCoroutine(UpdateTimeInfoProcess());
    }

    public void Hide()
    {
        // Deactivating the object also stops the time update coroutine started by Show.
        gameObject.SetActive(false);
    }

    private void SetDisplayType(HandPlayState state)
    {
        _state = state;
        switch (_state)
        {
            case HandPlayState.HIDE:
                _topItem.SetActive(false);
                _downItem.SetActive(false);
                break;
            case HandPlayState.DISPLAY:
                _topItem.SetActive(true);
                _downItem.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Refreshes the label and slider once a second until the object is deactivated. With PlayTime
    /// 30 and MaxTime 120, the slider goes to 0.25.
    /// </summary>
    private IEnumerator UpdateTimeInfoProcess()
    {
        while (true)
        {
            SetTimeInfo("start");
            SetProgressBar((float)_currentVideoCtrl.PlayTime/(float)_currentVideoCtrl.MaxTime);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 设置进度条
    /// </summary>
    /// <param name="progress">播放进度</param>
    private void SetProgressBar(float progress)
    {
        _slider.value = progress;
    }

    private const string TIME_FLAG = " / ";

    /// <summary>
    /// 设置时间进度
    /// </summary>
    /// <param name="timetip">为空时直接显示，否则显示当前播放时间与总播放时间</param>
    private void SetTimeInfo(string timetip)
    {
        // Only the empty string is shown as is. Any other argument, whatever its text, shows
        // current and total time, such as "02:05 / 10:00".
        if(timetip.Equals(string.Empty))
        {
            _time_info.text = timetip;
        }
        else
        {
            _time_info.text = GetCurrentPlayTime() + TIME_FLAG + GetCurrentTotalTime();
        }
    }

    private string GetCurrentPlayTime()
    {
        if(_currentVideoCtrl != null)
        {
            return FormatTime(_currentVideoCtrl.PlayTime);
        }
        // Without a controller, both halves of the label fall back to 00:00.
        return "00:00";
    }
    
    private string GetCurrentTotalTime()
    {
        if (_currentVideoCtrl != null)
        {
            return FormatTime(_currentVideoCtrl.MaxTime);
        }
        return "00:00";
    }

    /// <summary>
    /// Formats a count of seconds as minutes:seconds, each padded to two digits: 125 gives "02:05"
    /// and 754 gives "12:34". Minutes are not capped, so 6000 gives "100:00".
    /// </summary>
    private string FormatTime(int time)
    {
        return string.Format("{0}:{1}", time / 60 < 10 ? "0" + time / 60 : time / 60 + string.Empty, time % 60 < 10 ? "0" + time % 60 : time % 60 + string.Empty);
    }

    public void LargeBgOnClick(GameObject obj)
    {
        // A tap on the background toggles the bars between shown and hidden.
        switch (_state)
        {
            case HandPlayState.HIDE:
                SetDisplayType(HandPlayState.DISPLAY);
                break;
            case HandPlayState.DISPLAY:
                SetDisplayType(HandPlayState.HIDE);
                break;
        }
    }

    public void PlayOnClick(GameObject obj)
    {
        Debug.Log("PlayOnClick");
        // Does nothing unless a controller exists and is paused. It then sets the buttons itself
        // rather than waiting for the next Update, and posts UpdatePlayState true.
        if (_currentVideoCtrl != null && !_currentVideoCtrl.IsPlaying)
        {
            _currentVideoCtrl.Play();
            _button_pause.SetActive(true);
            _button_play.SetActive(false);
            NotificationCenter.GetInstance().PostNotification("UpdatePlayState", true);
        }
    }

    public void PauseOnClick(GameObject obj)
    {
        Debug.Log("PauseOnClick");
        // Mirror of PlayOnClick: it acts only on a playing controller and posts UpdatePlayState
        // false.
        if (_currentVideoCtrl != null && _currentVideoCtrl.IsPlaying)
        {
            _currentVideoCtrl.Pause();
            _button_pause.SetActive(false);
            _button_play.SetActive(true);
            NotificationCenter.GetInstance().PostNotification("UpdatePlayState", false);
        }
    }

    public void UnlockOnClick(GameObject obj)
    {
        Debug.Log("UnlockOnClick");
        // Posts VideoLock true and shows the dark bottom layer. LockOnClick undoes both, and the
        // button pair swaps so only the opposite action is offered.
        NotificationCenter.GetInstance().PostNotification("VideoLock", true);
        _button_unlock.SetActive(false);
        _button_lock.SetActive(true);
        _downBlack.SetActive(true);
    }

    public void LockOnClick(GameObject obj)
    {
        Debug.Log("LockOnClick");
        NotificationCenter.GetInstance().PostNotification("VideoLock", false);
        _button_unlock.SetActive(true);
        _button_lock.SetActive(false);
        _downBlack.SetActive(false);
    }

    public void HeadControlOnClick(GameObject obj)
    {
        Debug.Log("HeadControlOnClick");

        // Leaving hand mode hides this overlay, posts VideoLock false and hands control to the
        // state select UI in HEAD mode.
        gameObject.SetActive(false);
        NotificationCenter.GetInstance().PostNotification("VideoLock", false);
        UIStateSelectManager.Instance.Show(true);
        UIStateSelectManager.Instance.ChangeState(ControlState.HEAD);
    }

    public void BackOnClick(GameObject obj)
    {
        // With head tracking on, Back asks the host to close Unity with an empty message;
        // otherwise it does the same as LockOnClick.
        if (GvrViewer.Controller.Head.trackRotation)
        {
            MessageExchange.HideUnity(string.Empty);
        }
        else
        {
            Debug.Log("BackOnClick");
            NotificationCenter.GetInstance().PostNotification("VideoLock", false);
            _button_unlock.SetActive(true);
            _button_lock.SetActive(false);
            _downBlack.SetActive(false);
        }
    }

    public void ProgressBarOnClick(GameObject obj)
    {
        float progress = _slider.value;
        if(_currentVideoCtrl != null && _currentVideoCtrl.IsReady)
        {
            _currentVideoCtrl.SetPlayTime((int)(_currentVideoCtrl.MaxTime * progress));
        }
    }

    public void ProgressBarDrapEnd(GameObject obj)
    {
        Debug.Log("ProgressBarDrapEnd  !!!!!!");
        float progress = _slider.value;
        // On drag end the slider value is mapped onto the video length and truncated to a whole
        // number: 0.5 of MaxTime 120 seeks to 60, and 0.999 of 121 seeks to 120. Seeks are skipped
        // until IsReady.
        if (_currentVideoCtrl != null && _currentVideoCtrl.IsReady)
        {
            _currentVideoCtrl.SetPlayTime((int)(_currentVideoCtrl.MaxTime * progress));
        }
    }
}
