/*
 * Drives the video player panel in a Cardboard VR scene. The Instance getter finds the panel under
 * the UI root, activates it and, once, wires its buttons and notification observers. ShowVideo
 * resets the VideoCtrl and requests play info. FinishDorterenGetPlayInfo then picks the layout
 * through SetUIDisplay and loads the address. Once the first frame is ready, a coroutine refreshes
 * the time label and progress bar every second. Pointer enter and exit events start and stop
 * repeating Invoke timers that step volume or brightness, while the lock state freezes head
 * rotation until an accelerometer poll unlocks it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

/// <summary>
/// Implements DorterenGetPlayInfoListener so that RequestPlayInfo(this, ...) can report back
/// through FinishDorterenGetPlayInfo.
/// </summary>
public class UIVideoPlayer : MonoBehaviour, DorterenGetPlayInfoListener
{
    /// <summary>
    /// Separator between the current and total time in the label, giving text such as "01:05 /
    /// 12:30".
    /// </summary>
    const string TIME_FLAG = " / ";
    /// <summary>
    /// Cached panel component, filled by the Instance getter on first access.
    /// </summary>
    public static UIVideoPlayer _instance;
    /// <summary>
    /// Doubles as the "listeners registered" flag: FirstAction sets it only once, and the
    /// notification handlers ignore events while it is still null.
    /// </summary>
    Transform _thisTransform;

    /// <summary>
    /// 界面元素的展示与隐藏
    /// </summary>
    public GameObject _itemNormal;                  //正常界面的item
    /// <summary>
    /// One gauge is shared by volume and brightness; _sound_logo and _bright_logo show which value
    /// it currently displays.
    /// </summary>
    public GameObject _soundParent;                 //声音音量父节点
    public GameObject _downParent;                  //底部item节点

    public GameObject _sliderParent;                //滑动条父节点
    public GameObject _pull_screen_button;          //拉屏按钮
    public GameObject _show_screen_button;          //显示屏幕按钮
    public GameObject _lock_forward_button;         //锁定屏幕按钮
    public GameObject _back_button;                 //返回按钮
    [SerializeField]
    GameObject       _button_video;                 //视频播放按钮
    [SerializeField]
    GameObject       _button_sound_add;             //声音调整加
    [SerializeField]
    GameObject       _button_sound_reduce;          //声音调整减
    [SerializeField]
    GameObject       _button_bright_add;            //亮度调整加
    [SerializeField]
    GameObject       _button_bright_reduce;         //亮度调整减
    [SerializeField]
    GameObject       _sound_logo;                   //声音调整logo
    [SerializeField]
    GameObject       _bright_logo;                  //亮度调整logo
    [SerializeField]
    GameObject       _button_lock;                  //锁定状态按钮
    [SerializeField]
    Text             _time_info;                    //进度条时间
    [SerializeField]
    GameObject       _progressObj;                  //进度条背景
    [SerializeField]
    RectTransform    _progressBar;                  //进度条前景
    [SerializeField]
    Transform        m_CenterPanel;                 //video面板父节点

    //video相关
    public VideoCtrl _currentVideoCtrl;
    /// <summary>
    /// Mirrors the icon on the play/pause button; PlayOnClick and NotificationUpdatePlayState keep
    /// it in step with the controller.
    /// </summary>
    HomeEnum.VedioPlayState _vedioPlayState;        //视频播放的状态
    HomeEnum.LockState _lockState;                  //屏幕锁定状态
    string lockGoodTip = "晃动头部可以退出锁定状态";
    //进度条
    float ProgressBarWidth;
    /// <summary>
    /// Found under _soundParent at "offset/items" in InitDisplay and null before then, so
    /// InitDisplay must run before any volume or brightness step.
    /// </summary>
    ProgressAbleInterface _soundVolumeManager;
    public GameObject _goodTip;
    /// <summary>
    /// Read back from UIMainMenu, which owns the pull-screen state; this class only mirrors it in
    /// the button icons.
    /// </summary>
    private HomeEnum.PullScreenState _pullScreenState;
    /// <summary>
    /// Toggled locally by SetShowScreenButtonDisplay and set to open by SetUIDisplay for formats 3
    /// and 4.
    /// </summary>
    private HomeEnum.ShowScreenState _showScreenState;

    [SerializeField]
    public GameObject _item360;                 //360item节点
    [SerializeField]
    GameObject _button_sound_add360;             //声音调整加
    [SerializeField]
    GameObject _button_sound_reduce360;          //声音调整减
    [SerializeField]
    GameObject _back_button360;                 //返回按钮

    [SerializeField]
    GameObject _videoScreenBox;                 //影音踏板
    [SerializeField]
    GameObject _downMenuBox;                    //下菜单踏板
    [SerializeField]
    GameObject _customReticle;                  //当前准星
    /// <summary>
    /// True while the pointer is over any bottom-bar item; DownBoxOnExit keeps the bar open while
    /// it is set.
    /// </summary>
    bool _isInDownBox;
    [SerializeField]
    public GameObject superDown;
    public GameObject superLeft;
    public GameObject superRight;
    /// <summary>
    /// Cached in ButtonAddListener from the children of _button_video; NotificationUpdatePlayState
    /// toggles these directly.
    /// </summary>
    GameObject _button_pause;
    GameObject _button_play;

    private VideoInfo _currentVideoInfo;

    ///////////////////////////
    private bool isVrVideo = false;
    /// <summary>
    /// Kept after a successful reply so that NotificationPlayUpIosVideo can reuse its video_format
    /// when an address arrives later.
    /// </summary>
    private DorterenRPGetPlayInfo _currentPlayInfo;
    /// <summary>
    /// Handle to the running time-update coroutine, so the next video's first frame can stop it
    /// before starting a new one.
    /// </summary>
    private Coroutine _updateTimeProcess;
    private static Action<string, int> jf;

    /// <summary>
    /// Resolved with "__Internal", so the function must be linked into the app binary itself rather
    /// than loaded from a separate library.
    /// </summary>
    [DllImportAttribute("__Internal", EntryPoint = "GetAPPUpPlayUrl")]
    public static extern string GetAPPUpPlayUrl(string mid, string sid, string fid, string mtype);

    /// <summary>
    /// 界面单例
    /// </summary>
    public static UIVideoPlayer Instance
    {
        // Looks up "UIRootManager" by name and then the child path to the panel, and caches its
        // UIVideoPlayer component.
        get
        {
            if (_instance == null)
            {
                GameObject parent = GameObject.Find("UIRootManager");

                GameObject playeritem = parent.transform.Find("Center/Pin1/UIVideoPlayer").gameObject;
                if (playeritem == null)
                {
                    Debug.Log("UIVedioPlayer 没有挂载在界面上");
                }
                else
                {
                    _instance = playeritem.GetComponent<UIVideoPlayer>();
                }
            }

            // Activating here and calling FirstAction ensures the listeners exist before the
            // caller uses the panel; FirstAction itself guards against adding them twice.
            if (!_instance.gameObject.activeInHierarchy)
            {
                _instance.gameObject.SetActive(true);
                _instance.FirstAction();
            }

            return _instance;
        }
    }

    private void Awake()
    {

    }




    private void Start()
    {
    }

    private void Update()
    {

    }

    /// <summary>
    /// 初始化页面布局
    /// </summary>
    void InitDisplay()
    {
        // ResetData runs first so that the icons, bar and label are back to their defaults before
        // the bar width is measured.
        ResetData();
        // The parent's rect width is the 100% width for SetProgressBar.
        ProgressBarWidth = _progressBar.parent.GetComponent<RectTransform>().rect.width;
        _soundVolumeManager = _soundParent.transform.Find("offset/items").GetComponent<ProgressAbleInterface>();
        // The bottom bar starts hidden; DownBoxOnEnter or the show-screen toggle reveal it.
        _downParent.SetActive(false);
        HideVolume();
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    void ResetData()
    {
        // Defaults are unlocked and PLAY, so the button shows the pause icon and the lock button
        // shows "unlock".
        _lockState = HomeEnum.LockState.UNLOCK;
        _vedioPlayState = HomeEnum.VedioPlayState.PLAY;
        SetVedioIsPlay();
        SetScreenIsLock();
        // SetProgressBar changes nothing unless a video is playing, so ShowVideo zeroes the bar
        // through ResetProgressBar instead.
        SetProgressBar(0);
        // An empty string clears the label; any other value makes SetTimeInfo write the formatted
        // times.
        SetTimeInfo(string.Empty);
    }

    /// <summary>
    /// 第一次显示页面需要执行此方法
    /// </summary>
    void FirstAction()
    {
        // The null check makes listener registration happen once per component lifetime; after
        // Close destroys the object, a new instance registers again.
        if (_thisTransform == null)
        {
            _thisTransform = transform;
            ButtonAddListener();
        }
    }

    /// <summary>
    /// 界面显示
    /// </summary>
    public void Show()
    {
        // Show does not call FirstAction; listeners come from the Instance getter when it finds
        // the panel inactive.
        gameObject.SetActive(true);
        InitDisplay();
    }

    /// <summary>
    /// 界面隐藏
    /// </summary>
    public void Hide()
    {
        // Frees unused assets and forces a collection before hiding. Clearing _currentVideoInfo
        // lets ShowVideo play the same id again afterwards.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        _currentVideoInfo = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    public void Close()
    {
        // Observers are removed before destruction so NotificationCenter no longer calls into this
        // object.
        NotificationCenter.GetInstance().RemoveObserver(this);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    /// <summary>
    /// 按钮添加监听方法
    /// </summary>
    void ButtonAddListener()
    {
        // These notification names must match the names used by the posters; each handler except
        // this logging one checks that the panel is registered and active.
        NotificationCenter.GetInstance().AddObserver(this, NotificationIsMoveingCallBack, "UIIsMoveingCallBack");
        //锁状态切换
        NotificationCenter.GetInstance().AddObserver(this, NotificationVideoLockCallBack, "VideoLock");

        NotificationCenter.GetInstance().AddObserver(this, NotificationPlayUpIosVideo, "PlayUpIosVideo");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUpdatePlayState, "UpdatePlayState");

        // Handlers are added with +=, so a second registration would fire each of them twice; the
        // flag in FirstAction prevents that.
        EventTriggerListener.Get(_pull_screen_button).onClick += PullScreenOnClick;
        EventTriggerListener.Get(_show_screen_button).onClick += ShowScreenOnClick;
        EventTriggerListener.Get(_lock_forward_button).onClick += LockForwardOnClick;
        EventTriggerListener.Get(_back_button).onClick += BackOnClick;

        ///////////////////////////下菜单
        EventTriggerListener.Get(_button_video).onClick += PlayOnClick;
        EventTriggerListener.Get(_button_sound_add).onClick += SoundAddOnClick;
        EventTriggerListener.Get(_button_sound_reduce).onClick += SoundReduceOnClick;
        EventTriggerListener.Get(_button_bright_add).onClick += BrightAddOnClick;
        EventTriggerListener.Get(_button_bright_reduce).onClick += BrightReduceOnClick;

        //鼠标经过显示音量
        EventTriggerListener.Get(_button_sound_add).onEnter += SoundAddOnEnter;
        EventTriggerListener.Get(_button_sound_add).onExit += SoundAddOnExit;

        EventTriggerListener.Get(_button_bright_add).onEnter += BrightAddOnEnter;
        EventTriggerListener.Get(_button_bright_add).onExit += BrightAddOnExit;

        EventTriggerListener.Get(_button_sound_reduce).onEnter += SoundReduceOnEnter;
        EventTriggerListener.Get(_button_sound_reduce).onExit += SoundReduceOnExit;

        EventTriggerListener.Get(_button_bright_reduce).onEnter += BrightReduceOnEnter;
        EventTriggerListener.Get(_button_bright_reduce).onExit += BrightReduceOnExit;

        EventTriggerListener.Get(_button_lock).onClick += LockOnClick;

        //360键的监听
        EventTriggerListener.Get(_back_button360).onClick += BackOnClick;

        EventTriggerListener.Get(_button_sound_add360).onEnter += SoundAddOnEnter;
        EventTriggerListener.Get(_button_sound_add360).onExit += SoundAddOnExit;

        EventTriggerListener.Get(_button_sound_reduce360).onEnter += SoundReduceOnEnter;
        EventTriggerListener.Get(_button_sound_reduce360).onExit += SoundReduceOnExit;

        EventTriggerListener.Get(_button_sound_add360).onClick += SoundAdd360OnClick;
        EventTriggerListener.Get(_button_sound_reduce360).onClick += SoundReduce360OnClick;

        // The screen box and the down box decide when the bottom bar appears for flat videos.
        EventTriggerListener.Get(_videoScreenBox).onEnter += VideoScreenBoxOnEnter;
        EventTriggerListener.Get(_videoScreenBox).onExit += VideoScreenBoxOnExit;
        EventTriggerListener.Get(_downMenuBox).onEnter += DownBoxOnEnter;
        EventTriggerListener.Get(_downMenuBox).onExit += DownBoxOnExit;

        // Every bottom-bar item, including the progress bar, sets _isInDownBox on enter and clears
        // it on exit.
        EventTriggerListener.Get(_button_video).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_sound_add).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_sound_reduce).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_bright_add).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_bright_reduce).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_lock).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_button_video).onEnter += DownItemOnEnter;
        EventTriggerListener.Get(_progressBar.gameObject).onEnter += DownItemOnEnter;

        EventTriggerListener.Get(_button_video).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_sound_add).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_sound_reduce).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_bright_add).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_bright_reduce).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_lock).onExit += DownItemOnExit;
        EventTriggerListener.Get(_button_video).onExit += DownItemOnExit;
        EventTriggerListener.Get(_progressBar.gameObject).onExit += DownItemOnExit;

        EventTriggerListener.Get(superDown).onEnter += SuperBoxOnEnter;
        EventTriggerListener.Get(superLeft).onEnter += SuperBoxOnEnter;
        EventTriggerListener.Get(superRight).onEnter += SuperBoxOnEnter;

        // Cached for NotificationUpdatePlayState, while SetVedioIsPlay looks the same children up
        // by name each time.
        _button_play = _button_video.transform.Find("play").gameObject;
        _button_pause = _button_video.transform.Find("pause").gameObject;
    }

    void NotificationIsMoveingCallBack(Notification notify)
    {
        Debug.Log("NotificationIsMoveingCallBack");
    }
    void SetPullScreenButtonDisplay()
    {
        // The icons are the reverse of the state: the close state activates the "open" child and
        // the open state activates the "close" child.
        _pullScreenState = UIMainMenu.Instance.GetPullScreenState();
        switch (_pullScreenState)
        {
            case HomeEnum.PullScreenState.close:
                _pull_screen_button.transform.Find("close").gameObject.SetActive(false);
                _pull_screen_button.transform.Find("open").gameObject.SetActive(true);
                break;
            case HomeEnum.PullScreenState.open:
                _pull_screen_button.transform.Find("close").gameObject.SetActive(true);
                _pull_screen_button.transform.Find("open").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    void SetShowScreenButtonDisplay()
    {
        // Each call flips the state. From close, it shows the "open" icon, hides the bottom bar
        // and stores open. From open, it shows the bar and stores close.
        switch (_showScreenState)
        {
            case HomeEnum.ShowScreenState.close:
                _show_screen_button.transform.Find("close").gameObject.SetActive(false);
                _show_screen_button.transform.Find("open").gameObject.SetActive(true);
                _showScreenState = HomeEnum.ShowScreenState.open;
                _downParent.SetActive(false);
                break;
            case HomeEnum.ShowScreenState.open:
                _show_screen_button.transform.Find("close").gameObject.SetActive(true);
                _show_screen_button.transform.Find("open").gameObject.SetActive(false);
                _showScreenState = HomeEnum.ShowScreenState.close;
                _downParent.SetActive(true);
                break;
            default:
                break;
        }
    }

    /////////////////////
    public void PullScreenOnClick(GameObject obj, PointerEventData eventData)
    {
        UIMainMenu.Instance.PullScreenOnClick(obj, eventData);
        // The state is read back from UIMainMenu one second later rather than right after the
        // click.
        Invoke("SetPullScreenButtonDisplay", 1);
    }

    public void ShowScreenOnClick(GameObject obj, PointerEventData eventData)
    {
        // Deferred through Invoke with zero delay rather than called directly.
        Invoke("SetShowScreenButtonDisplay", 0);
    }

    public void LockForwardOnClick(GameObject obj, PointerEventData eventData)
    {
        UIMainMenu.Instance.LockForwardOnClick(obj, eventData);
    }

    //返回
    public void BackOnClick(GameObject obj, PointerEventData eventData)
    {
        // Leaving closes a playing video, hides the hand-play panel and loading tip if they are
        // showing, shows the state selector in HAND mode, then hands off to UIMainMenu.
        if (_currentVideoCtrl.IsPlaying)
        {
            _currentVideoCtrl.Close();
        }

        if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIHandPlayManager))
        {
            UIHandPlayManager.Instance.Hide();
        }

        if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UILoadingTipManager))
        {
            UILoadingTipManager.Instance.Hide(true);
        }

        if (StateManager.GetInstance().GetCurrentControlState() == ControlState.HAND)
        {
            UIStateSelectManager.Instance.Show(true);
        }

        UIMainMenu.Instance.BackOnClick(obj, eventData);
    }

    //播放／暂停
    void PlayOnClick(GameObject obj, PointerEventData eventData)
    {
        // Toggles only when the controller agrees with the recorded state; for example, with state
        // PLAY while the controller is not yet playing, the click does nothing.
        if (_vedioPlayState == HomeEnum.VedioPlayState.PLAY)
        {
            if (_currentVideoCtrl.IsPlaying)
            {
                _vedioPlayState = HomeEnum.VedioPlayState.PAUSE;
                SetVedioIsPlay();
                _currentVideoCtrl.Pause();
            }
        }
        else
        {
            if (!_currentVideoCtrl.IsPlaying)
            {
                _vedioPlayState = HomeEnum.VedioPlayState.PLAY;
                SetVedioIsPlay();
                _currentVideoCtrl.Play();
            }
        }
    }

    //设置播放按钮的状态
    void SetVedioIsPlay()
    {
        // PLAY shows the pause icon and PAUSE shows the play icon, so the button offers the
        // opposite action.
        switch (_vedioPlayState)
        {
            case HomeEnum.VedioPlayState.PLAY:
                _button_video.transform.Find("play").gameObject.SetActive(false);
                _button_video.transform.Find("pause").gameObject.SetActive(true);
                break;
            case HomeEnum.VedioPlayState.PAUSE:
                _button_video.transform.Find("play").gameObject.SetActive(true);
                _button_video.transform.Find("pause").gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void NotificationUpdatePlayState(Notification notify)
    {
        // Ignored until the listeners are registered and while the panel is inactive.
        // notify.Object must be a boxed bool, or the cast throws.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy)
        {
            bool isPlay = (bool)notify.Object;
            if (_currentVideoCtrl != null)
            {
                if (isPlay)
                {
                    _button_pause.SetActive(true);
                    _button_play.SetActive(false);
                    _vedioPlayState = HomeEnum.VedioPlayState.PLAY;
                }
                else
                {
                    _button_pause.SetActive(false);
                    _button_play.SetActive(true);
                    _vedioPlayState = HomeEnum.VedioPlayState.PAUSE;
                }
            }
        }
    }

    //声音增加
    void SoundAddOnEnter(GameObject obj, PointerEventData eventData)
    {
        // Enter shows the current volume at once and cancels any pending hide. After 1 second,
        // volume then rises by 0.1 each second while the pointer stays, for example 0.5 becomes
        // 0.6 at 1 s and 0.7 at 2 s.
        _bright_logo.SetActive(false);
        _sound_logo.SetActive(true);
        // The gauge appears only once InitDisplay has found the manager.
        if (_soundVolumeManager != null)
        {
            _soundParent.SetActive(true);
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }

        CancelInvoke("HideVolume");
        InvokeRepeating("AutoAddVolume", 1.0f, 1.0f);
    }

    void SoundAddOnExit(GameObject obj, PointerEventData eventData)
    {
        // Exit stops the repeat and schedules a single hide 2 seconds later; cancelling first
        // keeps only one hide pending.
        CancelInvoke("AutoAddVolume");
        CancelInvoke("HideVolume");
        Invoke("HideVolume", 2.0f);
    }

    //声音减少
    void SoundReduceOnEnter(GameObject obj, PointerEventData eventData)
    {
        // Same flow as SoundAddOnEnter, but the repeating step lowers volume by 0.1.
        _bright_logo.SetActive(false);
        _sound_logo.SetActive(true);
        if (_soundVolumeManager != null)
        {
            _soundParent.SetActive(true);
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }

        CancelInvoke("HideVolume");
        InvokeRepeating("AutoReduceVolume", 1.0f, 1.0f);
    }

    void SoundReduceOnExit(GameObject obj, PointerEventData eventData)
    {
        CancelInvoke("AutoReduceVolume");
        CancelInvoke("HideVolume");
        Invoke("HideVolume", 2.0f);
    }

    //单机音量加减
    void SoundAddOnClick(GameObject obj, PointerEventData eventData)
    {

    }

    void SoundReduceOnClick(GameObject obj, PointerEventData eventData)
    {

    }

    /// <summary>
    /// Invoke, InvokeRepeating and CancelInvoke find these methods by their name strings, so
    /// renaming any of them silently stops the timers.
    /// </summary>
    void AutoAddVolume()
    {
        SetVolume(true);
    }

    void AutoReduceVolume()
    {
        SetVolume(false);
    }

    void SetVolume(bool isAdd)
    {
        // Re-shows the gauge on every step in case a hide has already run.
        _soundParent.SetActive(true);
        if (isAdd)
        {

            _currentVideoCtrl.SoundVolume += 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }
        else
        {
            _currentVideoCtrl.SoundVolume -= 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }
    }

    void HideVolume()
    {
        _soundParent.SetActive(false);
    }
    //360声音的操作
    void SoundAdd360OnClick(GameObject obj, PointerEventData eventData)
    {
        SetVolume360(true);
    }

    void SoundReduce360OnClick(GameObject obj, PointerEventData eventData)
    {
        SetVolume360(false);
    }

    /// <summary>
    /// One step per click; unlike SetVolume it does not activate _soundParent, so the change shows
    /// only while the gauge is already visible.
    /// </summary>
    void SetVolume360(bool isAdd)
    {
        if (isAdd)
        {

            _currentVideoCtrl.SoundVolume += 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }
        else
        {
            _currentVideoCtrl.SoundVolume -= 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.SoundVolume);
        }
    }

    //亮度调整
    void BrightAddOnEnter(GameObject obj, PointerEventData eventData)
    {
        // Brightness uses the same gauge as volume, showing BrightValue with the bright logo
        // swapped in.
        _sound_logo.SetActive(false);
        _bright_logo.SetActive(true);
        if (_soundVolumeManager != null)
        {
            _soundParent.SetActive(true);
            _soundVolumeManager.SetProgress(_currentVideoCtrl.BrightValue);
        }

        CancelInvoke("HideVolume");
        InvokeRepeating("AutoAddBright", 1.0f, 1.0f);
    }

    void BrightAddOnExit(GameObject obj, PointerEventData eventData)
    {
        CancelInvoke("AutoAddBright");
        CancelInvoke("HideVolume");
        Invoke("HideVolume", 2.0f);
    }

    /// <summary>
    /// Same flow as BrightAddOnEnter, with the repeating step lowering brightness by 0.1.
    /// </summary>
    void BrightReduceOnEnter(GameObject obj, PointerEventData eventData)
    {

        _sound_logo.SetActive(false);
        _bright_logo.SetActive(true);
        if (_soundVolumeManager != null)
        {
            _soundParent.SetActive(true);
            _soundVolumeManager.SetProgress(_currentVideoCtrl.BrightValue);
        }

        CancelInvoke("HideVolume");
        InvokeRepeating("AutoReduceBright", 1.0f, 1.0f);

    }

    void BrightReduceOnExit(GameObject obj, PointerEventData eventData)
    {
        CancelInvoke("AutoReduceBright");
        CancelInvoke("HideVolume");
        Invoke("HideVolume", 2.0f);
    }

    void BrightAddOnClick(GameObject obj, PointerEventData eventData)
    {

    }

    void BrightReduceOnClick(GameObject obj, PointerEventData eventData)
    {

    }

    void AutoAddBright()
    {
        SetBright(true);
    }

    void AutoReduceBright()
    {
        SetBright(false);
    }

    void SetBright(bool isAdd)
    {
        // Like SetVolume, re-shows the gauge and steps BrightValue by 0.1 up or down.
        _soundParent.SetActive(true);
        if (isAdd)
        {

            _currentVideoCtrl.BrightValue += 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.BrightValue);
        }
        else
        {
            _currentVideoCtrl.BrightValue -= 0.1f;
            _soundVolumeManager.SetProgress(_currentVideoCtrl.BrightValue);
        }
    }

    //画面锁定
    void LockOnClick(GameObject obj, PointerEventData eventData)
    {
        // OnLock runs only when locking. Unlocking by this button only resets the state and icon;
        // UnLock, which restores head tracking, runs from TraceUnLock or the VideoLock
        // notification.
        if (_lockState == HomeEnum.LockState.UNLOCK)
        {
            _lockState = HomeEnum.LockState.LOCK;
            SetScreenIsLock();
            OnLock();
        }
        else
        {
            _lockState = HomeEnum.LockState.UNLOCK;
            SetScreenIsLock();
        }
    }

    /// <summary>
    /// Shows whichever of the "unlock" and "lock" children matches _lockState.
    /// </summary>
    void SetScreenIsLock()
    {
        switch (_lockState)
        {
            case HomeEnum.LockState.UNLOCK:
                _button_lock.transform.Find("unlock").gameObject.SetActive(true);
                _button_lock.transform.Find("lock").gameObject.SetActive(false);
                break;
            case HomeEnum.LockState.LOCK:
                _button_lock.transform.Find("unlock").gameObject.SetActive(false);
                _button_lock.transform.Find("lock").gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 锁定屏幕
    /// </summary>
    public void OnLock()
    {
        // Finds the head by its scene path, sets its rotation to identity, moves it 3 units along
        // z and recenters; rotation tracking is turned off in a zero-delay Invoke afterwards.
        GameObject head = GameObject.Find("Cardboard/GvrMain/Head");
        Quaternion q = GvrViewer.Instance.HeadPose.Orientation;
        head.transform.localRotation = new Quaternion(0, q.y, 0, q.w);
        head.transform.localRotation = Quaternion.identity;
        head.transform.localPosition = new Vector3(0, 0, 3.0f);
        GvrViewer.Instance.Recenter();
        Invoke("OnTrackRotation", 0f);
    }

    /// <summary>
    /// Turns off head rotation tracking, shows the lock tip for 2 seconds and starts polling for
    /// the unlock gesture.
    /// </summary>
    public void OnTrackRotation()
    {
        GvrViewer.Controller.Head.trackRotation = false;
        UILoadingTipManager.Instance.ShowNormalTip(lockGoodTip, 2.0f);
        StartCoroutine(TraceUnLock());
    }

    IEnumerator TraceUnLock()
    {
        // Polls every 0.1 s while device acceleration x stays within [-0.6, 0.6]; a reading such
        // as 0.7 or -0.8 ends the loop and unlocks.
        while (Input.acceleration.x <= 0.6f && Input.acceleration.x >= -0.6f)
        {
            yield return new WaitForSeconds(0.1f);
        }
        UnLock();
        yield return null;
    }

    /// <summary>
    /// Reverses OnLock: the head returns to the origin, the view is recentered, tracking is turned
    /// back on, the lock button's ClickAbleInterface is reset and the icon is set to unlock.
    /// </summary>
    private void UnLock()
    {
        Debug.Log("解锁");
        GameObject head = GameObject.Find("Cardboard/GvrMain/Head");
        head.transform.localPosition = Vector3.zero;
        GvrViewer.Instance.Recenter();
        GvrViewer.Controller.Head.trackRotation = true;
        ClickAbleInterface click = _button_lock.GetComponent<ClickAbleInterface>();
        click.Reset();
        _lockState = HomeEnum.LockState.UNLOCK;
        SetScreenIsLock();
    }

    //进度条设置操作
    public void OnSliderClick(BaseEventData eventData)
    {
        // Seeking works only once the controller reports ready.
        if (_currentVideoCtrl.IsReady)
        {
            Debug.Log("点击了进度条");
            PointerEventData datas = eventData as PointerEventData;

            // Unity returns world corners in the order bottom-left, top-left, top-right,
            // bottom-right, so corners[0] and corners[2] span the bar's diagonal.
            RectTransform rectP = datas.pointerPress.transform as RectTransform;
            Vector3[] corners = new Vector3[4];
            rectP.GetWorldCorners(corners);
            // Casting a ray from the event camera through the pointer and taking the point at the
            // raycast distance gives the world hit point on the bar.
            Ray worldRay = datas.enterEventCamera.ScreenPointToRay(datas.position);
            Vector3 worldMousePosition = worldRay.GetPoint(datas.pointerPressRaycast.distance);
            // The fraction is the straight-line distance from the bottom-left corner divided by
            // the diagonal length. For example, a diagonal of 10 and a hit 4 away gives 0.4.
            float x = Vector3.Distance(worldMousePosition, corners[0]) / Vector3.Distance(corners[2], corners[0]);
            SetProgressBar(x);
            // With MaxTime 600 and x 0.4, this seeks to second 240; the cast truncates any
            // fraction.
            _currentVideoCtrl.SetPlayTime((int)(_currentVideoCtrl.MaxTime * x));
        }
    }


    void SetProgressBar(float progress)
    {
        // Changes the bar only while playing. Progress is clamped to 0..1, so a width of 800 and
        // progress 0.25 give 200, and 1.3 gives 800.
        if (_currentVideoCtrl != null && _currentVideoCtrl.IsPlaying)
        {
            float Width = ProgressBarWidth * Mathf.Clamp01(progress);
            _progressBar.sizeDelta = new Vector2(Width, 0);
        }
    }

    //重置进度条
    private void ResetProgressBar()
    {
        // Always zeroes the bar, whatever the playing state.
        _progressBar.sizeDelta = new Vector2(0, 0);
    }

    //设置播放时间
    void SetTimeInfo(string timetip)
    {
        // An empty string clears the label. Any other value is ignored and replaced by the current
        // time, the separator and the total time.
        if (timetip.Equals(string.Empty))
        {
            _time_info.text = timetip;
        }
        else
        {
            _time_info.text = GetCurrentPlayTime() + TIME_FLAG + GetCurrentTotalTime();
        }
    }

    public string GetTimeInfoStr()
    {
        // Before the label is bound, a zero time string is returned.
        if (_time_info == null)
        {
            return "00:00/00:00";
        }
        return _time_info.text;
    }

    IEnumerator UpdateTimeProcess()
    {
        while (true)
        {
            // This loop runs once a second for as long as the object lives. It is started in the
            // first-frame callback of each video, which stops the previous video's loop.
            SetTimeInfo("start");
            // PlayTime over MaxTime, for example 90 / 360, fills a quarter of the bar.
            SetProgressBar((float)_currentVideoCtrl.PlayTime / (float)_currentVideoCtrl.MaxTime);
            Debug.Log("当前播放时间：" + _currentVideoCtrl.PlayTime);
            yield return new WaitForSeconds(1f);
        }
    }

    //获取当前播放时间
    string GetCurrentPlayTime()
    {
        // Without a controller, both time getters return "00:00".
        if (_currentVideoCtrl != null)
        {
            return FormatTime(_currentVideoCtrl.PlayTime);
        }

        return "00:00";
    }

    //获取视频的总时长
    string GetCurrentTotalTime()
    {
        if (_currentVideoCtrl != null)
        {
            return FormatTime(_currentVideoCtrl.MaxTime);
        }

        return "00:00";
    }

    string FormatTime(int time)
    {
        // Pads minutes and seconds to two digits without rolling minutes into hours: 65 gives
        // "01:05" and 3725 gives "62:05".
        return string.Format("{0}:{1}", time / 60 < 10 ? "0" + time / 60 : time / 60 + string.Empty, time % 60 < 10 ? "0" + time % 60 : time % 60 + string.Empty);
    }

    /// <summary>
    /// 显示视频
    /// </summary>
    /// <param name="info">Info.</param>
    public void ShowVideo(VideoInfo info)
    {
        // Frees unused assets and forces a collection before switching videos, then puts the gauge
        // back at its default position.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        _soundParent.transform.localPosition = new Vector3(0, -1.3f, 0);
        // A request for the id already held returns before any reset, so the current video keeps
        // playing.
        if (_currentVideoInfo != null && _currentVideoInfo.id == info.id)
        {
            Debug.Log("正在播放当前视频！");
            return;
        }

        _isInDownBox = false;
        // Both layouts stay hidden until SetUIDisplay chooses one after the play info arrives.
        _itemNormal.SetActive(false);
        _item360.SetActive(false);
        _pullScreenState = UIMainMenu.Instance.GetPullScreenState();
        SetPullScreenButtonDisplay();
        // Without a controller, nothing is requested and the first-frame callback is not set.
        if (_currentVideoCtrl != null)
        {
            // Re-initializes the screen texture and shows _goodTip, which stays visible until the
            // first frame is ready.
            _currentVideoCtrl.InitScreenTexture();
            _goodTip.SetActive(true);
            if (_currentVideoCtrl.IsPlaying)
            {
                _currentVideoCtrl.Close();
                _currentVideoCtrl.StopAllCoroutines();
            }

            // Replaces any earlier close callback with one that only logs the file name and play
            // time.
            _currentVideoCtrl.OnCloseCallback = delegate (string fileName, int playTime)
            {
                Debug.Log(string.Format("电影播放结束:{0}, 播放时间:{1}", fileName, playTime));
            };
            ResetProgressBar();
            _currentVideoInfo = info;
            // The answer arrives asynchronously in FinishDorterenGetPlayInfo, which picks the UI
            // layout and loads the address.
            DorterenGetPlayInfoManager.Instance.RequestPlayInfo(this, info.id);
        }

        if (_currentVideoCtrl == null)
        {
            return;
        }

        // Runs once the first frame is ready. It recenters the view, hides loading tips, seeks to
        // the saved record_time and starts the time and progress updates in place of the previous
        // video's.
        _currentVideoCtrl.mOnVideoFirstFrameReady = delegate
        {
            GvrViewer.Instance.Recenter();
            UILoadingTipManager.Instance.Show(TipType.HIDE_ALL);

            Debug.Log("mOnVideoFirstFrameReady");
            // record_time restores the saved position.
            _currentVideoCtrl.SetPlayTime(info.record_time);
            if (_updateTimeProcess != null)
            {
                StopCoroutine(_updateTimeProcess);
            }
            _updateTimeProcess = StartCoroutine(UpdateTimeProcess());
            _goodTip.SetActive(false);

            // The hand-play panel opens only in HAND control state and only if it is not already
            // showing.
            if (StateManager.GetInstance().GetCurrentControlState() == ControlState.HAND)
            {
                if (MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIHandPlayManager))
                {
                    UIHandPlayManager.Instance.Show(_currentVideoCtrl);
                    UIStateSelectManager.Instance.Show(false);
                }
            }
        };

    }

    /// <summary>
    /// Posts the video id as a form field and waits for RequestProcess. On a non-empty error it
    /// logs and stops; otherwise it parses the JSON and reads data.cont.downurl.
    /// </summary>
    public IEnumerator PlayProcess(VideoInfo info)
    {
        WWWForm request = new WWWForm();
        request.AddField("id", info.id);

        string requestErr = null;
        string requestData = null;
        yield return StartCoroutine(NewVideoInfo.RequestProcess("http://www.videoapp.example/api/gameapi/movieonlinecontent", request, delegate (string err, string data)
        {
            requestErr = err;
            requestData = data;
        }));

        if (!string.IsNullOrEmpty(requestErr))
        {
            Debug.LogError(requestErr);
            yield break;
        }

        LitJson.JsonData jData = LitJson.JsonMapper.ToObject(requestData)["data"];

        string url = jData["cont"]["downurl"].ToString();
    }

    /// <summary>
    /// Always shows the normal layout and hides the 360 one. Formats 1 and 2 are flat; 3 and 4 set
    /// isVrVideo, which switches off the pointer-driven bottom-bar logic. Other values keep the
    /// previous isVrVideo and button setup.
    /// </summary>
    void SetUIDisplay(int videoFormat)
    {
        _itemNormal.SetActive(true);
        _item360.SetActive(false);
        switch (videoFormat)
        {
            case 1:
            case 2:
                // For flat videos, the recommend and favorite panels open only if they are hidden,
                // and the pull-screen and lock buttons are shown.
                if (MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIPlayRecommend))
                {
                    UIPlayRecommend.Instance.Show("SP01");
                }

                if (MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIFavoriteList))
                {
                    UIFavoriteList.Instance.Show(1);
                }
                isVrVideo = false;
                _show_screen_button.SetActive(false);
                _pull_screen_button.SetActive(true);
                _button_lock.SetActive(true);
                break;
            case 3://左右、鱼眼

                _soundParent.transform.localPosition = new Vector3(0, -1.3f, 0);
                if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIFavoriteList))
                {
                    UIFavoriteList.Instance.QuickHide();
                }

                if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIPlayRecommend))
                {
                    UIPlayRecommend.Instance.QuickHide();
                }


                isVrVideo = true;
                _show_screen_button.SetActive(true);
                _pull_screen_button.SetActive(false);
                _button_lock.SetActive(false);
                // Starting from open means the first click on the show-screen button reveals the
                // bottom bar.
                _showScreenState = HomeEnum.ShowScreenState.open;
                break;
            case 4://上下
                _soundParent.transform.localPosition = new Vector3(0, -1.3f, 0);
                if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIFavoriteList))
                {
                    UIFavoriteList.Instance.QuickHide();
                }

                if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIPlayRecommend))
                {
                    UIPlayRecommend.Instance.QuickHide();
                }

                isVrVideo = true;
                _show_screen_button.SetActive(true);
                _pull_screen_button.SetActive(false);
                _button_lock.SetActive(false);
                _showScreenState = HomeEnum.ShowScreenState.open;
                break;
            default:
                break;
        }
    }

    public void StartDorterenGetPlayInfo()
    {
    }

    public void FinishDorterenGetPlayInfo(DorterenRPGetPlayInfo data)
    {
        if (data == null)
        {
            Debug.LogError("FinishDorterenGetPlayInfo is error!");
            return;
        }
        // Only code 2000 goes on to play; the play info is kept for an address the native side
        // posts later.
        if (data.code == 2000)
        {
            _currentPlayInfo = data;
            SetUIDisplay(data.video_format);
            // playinfo_type is compared with the enum names. The dorteren type loads its first url
            // directly; the uppl type asks UPSdk for the real address built from the first entry's
            // mid, sid, fid and mtype. Any other type loads nothing here.
            if (data.playinfo_type.Equals(PlayInfoType.dorteren.ToString()))
            {
                // The movie type is set from video_format before loading, as in every load path in
                // this class.
                _currentVideoCtrl.SetMovieType(data.video_format);
                _currentVideoCtrl.LoadNetMovie(data.dorteren_data[0].url);
            }
            else if(data.playinfo_type.Equals(PlayInfoType.uppl.ToString()))
            {
                string url = UPSdk.Instance.getPlayUrl(data.uppl_data[0].mid.ToString(), data.uppl_data[0].sid.ToString(), data.uppl_data[0].fid, data.uppl_data[0].mtype);
                Debug.Log("获取到的优鹏视频类型：" + url);
                //第一个需要从sdk获取真实视频链接的类型
                _currentVideoCtrl.SetMovieType(data.video_format);
                _currentVideoCtrl.LoadNetMovie(url);
            }
            
        }
        else
        {
            Debug.LogError("FinishDorterenGetPlayInfo code:" + data.code);
            // Nothing plays, so the same video may be asked for again.
            _currentVideoInfo = null;
        }
    }

    //获取到播放链接
    public string GetUpPlayUrl(string mid, string sid, string fid, string mtype)
    {
        // Passes the four ids straight to the native GetAPPUpPlayUrl entry point.
        return GetAPPUpPlayUrl(mid, sid, fid, mtype);
    }

    public void NotificationPlayUpIosVideo(Notification notify)
    {
        // Acts only while the panel is registered and active and the active scene is "MainScenes";
        // notify.Object must be a string.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy)
        {
            if (SceneManager.GetActiveScene().name.Equals("MainScenes"))
            {
                string playUrl = (string)notify.Object;
                // Needs an earlier successful play-info reply to supply the video format.
                if (_currentPlayInfo != null && playUrl != null)
                {
                    _currentVideoCtrl.SetMovieType(_currentPlayInfo.video_format);
                    _currentVideoCtrl.LoadNetMovie(playUrl);
                }
            }
        }
    }

    #region ui回调

    public void DownItemOnEnter(GameObject obj, PointerEventData eventData)
    {
        _isInDownBox = true;
    }

    public void DownItemOnExit(GameObject obj, PointerEventData eventData)
    {
        _isInDownBox = false;
    }

    public void VideoScreenBoxOnEnter(GameObject obj, PointerEventData eventData)
    {
        // The screen box matters only for flat videos. Looking at the screen hides the custom
        // reticle, clears the bottom-bar flag and closes the bar.
        if (!isVrVideo)
        {
            if (_customReticle != null)
            {
                _customReticle.SetActive(false);
            }
            _isInDownBox = false;
            if (_downParent != null && _downParent.activeInHierarchy)
            {
                _downParent.SetActive(false);
            }
        }
    }

    public void VideoScreenBoxOnExit(GameObject obj, PointerEventData eventData)
    {
        if (!isVrVideo)
        {
            // Leaving the screen brings the reticle back for flat videos.
            if (_customReticle != null)
            {
                _customReticle.SetActive(true);
            }
        }
    }

    public void DownBoxOnEnter(GameObject obj, PointerEventData eventData)
    {
        if (!isVrVideo)
        {
            // Reacts only to the object named "down_box" and opens the bar only when it is hidden,
            // cancelling any pending delayed hide.
            if (obj.name.Equals("down_box") && _downParent != null && !_downParent.activeInHierarchy)
            {
                CancelInvoke("DelayHideDownItem");
                _downParent.SetActive(true);
                _isInDownBox = true;
            }
        }
    }

    public void DownBoxOnExit(GameObject obj, PointerEventData eventData)
    {
        if (!isVrVideo)
        {
            // Closes the bar only when the pointer is not over one of its items, so moving onto a
            // button keeps it open.
            if (obj.name.Equals("down_box") && !_isInDownBox && _downParent != null && _downParent.activeInHierarchy)
            {
                _downParent.SetActive(false);
                Debug.Log("5555");
            }
        }
    }

    private void DelayHideDownItem()
    {
        // Hides the bar for flat videos when invoked.
        if (!isVrVideo)
        {
            if (_downParent != null)
            {
                _downParent.SetActive(false);
            }
        }
    }

    public void SuperBoxOnEnter(GameObject obj, PointerEventData eventData)
    {
        // For flat videos, the outer zones close the bar whenever it is open.
        if (!isVrVideo)
        {
            if (_downParent != null && _downParent.activeInHierarchy)
            {
                _downParent.SetActive(false);
            }
        }
    }


    private void NotificationVideoLockCallBack(Notification notify)
    {
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy)
        {
            // True locks in the same way as OnLock, but with a 3.8 offset and tracking turned off
            // directly, with no tip, no unlock polling and no change to _lockState or the lock
            // icon. False calls UnLock.
            if (((bool)notify.Object) == true)
            {
                GameObject head = GameObject.Find("Cardboard/GvrMain/Head");
                Quaternion q = GvrViewer.Instance.HeadPose.Orientation;
                head.transform.localRotation = new Quaternion(0, q.y, 0, q.w);
                head.transform.localRotation = Quaternion.identity;
                head.transform.localPosition = new Vector3(0, 0, 3.8f);
                GvrViewer.Instance.Recenter();
                GvrViewer.Controller.Head.trackRotation = false;
            }
            else
            {
                UnLock();
            }
        }
    }
    #endregion
}
