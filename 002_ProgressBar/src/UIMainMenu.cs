using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 主界面: the video app's hub at UIRootManager/Center/Pin1/UIMainMenu. A top-menu state shows the
/// top menu and that state's lists: recommend the brands (menu code SY01), IMAX/VR/3D their
/// columns, each with the chosen category's videos. STATE_HIDE with a video plays it. It stays
/// active; the lists and the player are shown and hidden under it.
/// </summary>
public class UIMainMenu : MonoBehaviour
{
    public static UIMainMenu _instance;

    [SerializeField]
    private UITopMenuManager _topMenu;
    [SerializeField]
    private UICategoryResourceList _resourceList;
    //拉屏: the screen moves _pullDistance closer while pulled
    [SerializeField]
    private Transform _pullScreenTarget;
    [SerializeField]
    private float _pullDistance = 1f;

    private Transform _thisTransform;
    private HomeEnum.TopMenuState _menuState = HomeEnum.TopMenuState.STATE_RECOMMEND;
    private HomeEnum.PullScreenState _pullScreenState = HomeEnum.PullScreenState.close;
    private float _pullScreenOrigZ;

    public static UIMainMenu Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject parent = GameObject.Find("UIRootManager");
                _instance = parent.transform.Find("Center/Pin1/UIMainMenu").GetComponent<UIMainMenu>();
            }
            // The listeners are added on first use, as the other panels do in FirstAction.
            if (_instance._thisTransform == null)
            {
                _instance.FirstAction();
            }
            return _instance;
        }
    }

    void FirstAction()
    {
        _thisTransform = transform;
        _pullScreenOrigZ = _pullScreenTarget.localPosition.z;
        for (int i = 0; i < _topMenu._topMenuButtonList.Length; i++)
        {
            EventTriggerListener.Get(_topMenu._topMenuButtonList[i]).onClick = TopMenuOnClick;
        }
        // UIPlayRecommend posts the recommendation to play.
        NotificationCenter.GetInstance().AddObserver(this, NotificationPlayVideo, "PlayVideo");
    }

    /// <summary>
    /// 显示菜单状态: isShowTopMenu shows the top menu bar, marked with the state. A menu state hides
    /// the player and its lists; STATE_HIDE only hides the menu's lists.
    /// </summary>
    public void Show(HomeEnum.TopMenuState state, bool isShowTopMenu)
    {
        HideIfShown(HomeEnum.UIName.UIBrandList);
        HideIfShown(HomeEnum.UIName.UIColumnList);
        _resourceList.Hide();
        _topMenu.SetTopMenuSelect((int)state);
        _topMenu.gameObject.SetActive(isShowTopMenu);
        if (state == HomeEnum.TopMenuState.STATE_HIDE)
        {
            return;
        }
        HideIfShown(HomeEnum.UIName.UIVideoPlayer);
        HideIfShown(HomeEnum.UIName.UIPlayRecommend);
        HideIfShown(HomeEnum.UIName.UIFavoriteList);
        _menuState = state;
        _resourceList.Show();
        // TopMenuConfig rows 1..4 follow the states; recommend shows brands, the others columns.
        string code = Singleton<TopMenuConfigManager>.Instance.GetItem((int)state).code;
        if (state == HomeEnum.TopMenuState.STATE_RECOMMEND)
        {
            UIBrandList.Instance.Show(code);
        }
        else
        {
            UIColumnList.Instance.Show(code);
        }
    }

    /// <summary>
    /// 播放视频: shows the state (STATE_HIDE hides the lists) and plays the video.
    /// </summary>
    public void Show(HomeEnum.TopMenuState state, VideoInfo info, bool isShowTopMenu)
    {
        Show(state, isShowTopMenu);
        UIVideoPlayer.Instance.Show();
        UIVideoPlayer.Instance.ShowVideo(info);
    }

    /// <summary>
    /// 播放收藏
    /// </summary>
    public void PlayBraribexAd(VideoInfo info)
    {
        Show(HomeEnum.TopMenuState.STATE_HIDE, info, false);
    }

    /// <summary>
    /// Instance would show a hidden panel, so only shown ones are reached.
    /// </summary>
    private void HideIfShown(HomeEnum.UIName name)
    {
        if (MyMonoTools.CheckUIIsHide(name))
        {
            return;
        }
        switch (name)
        {
            case HomeEnum.UIName.UIBrandList:
                UIBrandList.Instance.Hide();
                break;
            case HomeEnum.UIName.UIColumnList:
                UIColumnList.Instance.Hide();
                break;
            case HomeEnum.UIName.UIPlayRecommend:
                UIPlayRecommend.Instance.Hide();
                break;
            case HomeEnum.UIName.UIFavoriteList:
                UIFavoriteList.Instance.Hide();
                break;
            case HomeEnum.UIName.UIVideoPlayer:
                UIVideoPlayer.Instance.Hide();
                break;
        }
    }

    private void TopMenuOnClick(GameObject obj, PointerEventData eventData)
    {
        // Button i is state i + 1, as the top menu names them.
        int index = Array.IndexOf(_topMenu._topMenuButtonList, obj.transform);
        Show((HomeEnum.TopMenuState)(index + 1), true);
    }

    private void NotificationPlayVideo(Notification notify)
    {
        Show(HomeEnum.TopMenuState.STATE_HIDE, (VideoInfo)notify.Object, false);
    }

    public HomeEnum.PullScreenState GetPullScreenState()
    {
        return _pullScreenState;
    }

    public void PullScreenOnClick(GameObject obj, PointerEventData eventData)
    {
        if (_pullScreenState == HomeEnum.PullScreenState.close)
        {
            _pullScreenState = HomeEnum.PullScreenState.open;
            _pullScreenTarget.DOLocalMoveZ(_pullScreenOrigZ - _pullDistance, 0.5f);
        }
        else
        {
            _pullScreenState = HomeEnum.PullScreenState.close;
            _pullScreenTarget.DOLocalMoveZ(_pullScreenOrigZ, 0.5f);
        }
    }

    /// <summary>
    /// 锁定前方: turns the whole UI to where the head looks.
    /// </summary>
    public void LockForwardOnClick(GameObject obj, PointerEventData eventData)
    {
        Transform root = GameObject.Find("UIRootManager").transform;
        root.rotation = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// 播放器返回: the player has closed its video; the last menu state comes back.
    /// </summary>
    public void BackOnClick(GameObject obj, PointerEventData eventData)
    {
        Show(_menuState, true);
    }
}
