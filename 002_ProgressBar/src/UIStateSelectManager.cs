/*
 * Provides a lazily found scene singleton that switches between hand and head control modes like
 * UIStateSelect, but also reports each mode to StateManager and, in hand mode, reopens the
 * hand-play UI while the video player is showing. Start enters head mode and binds four buttons;
 * both back buttons call MessageExchange.HideUnity. Show toggles only the _offset child, while
 * reading Instance activates the manager's own object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIStateSelectManager : MonoBehaviour
{
    private static UIStateSelectManager _instance;
    /// <summary>
    /// On first use the component is found at UIRootManager/Special/UIStateSelectManager;
    /// transform.Find also reaches inactive children, and the cached instance is reused afterwards.
    /// </summary>
    public static UIStateSelectManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject goUIRoot = GameObject.Find("UIRootManager");
                GameObject go = goUIRoot.transform.Find("Special/UIStateSelectManager").gameObject;
                if (go == null)
                {
                    Debug.Log("UIMessageTip 没有挂载在界面上");
                }
                else
                {
                    _instance = go.GetComponent<UIStateSelectManager>();
                }
            }
            // Every read sets the manager's own object active when it is not active in the
            // hierarchy; an inactive parent is left as it is, so the object can still stay
            // inactive in the hierarchy.
            if (!_instance.gameObject.activeInHierarchy)
            {
                _instance.gameObject.SetActive(true);
            }
            return _instance;
        }
    }

    public GameObject _offset;
    public Camera _stateCamera;
    public GameObject hand_obj;
    public GameObject head_obj;
    public GameObject hand_head_flag;
    public GameObject hand_back_button;
    public GameObject head_hand_flag;
    public GameObject head_back_button;
    private ControlState _state;


    // Use this for initialization
    void Start() 
    {
        ChangeState(ControlState.HEAD);
        AddOnClick();
    }

    void Update() 
    {
    }

    private void AddOnClick()
    {
        // Assigning with = replaces any handler already on these listeners rather than adding to
        // it.
        UIEventListener.Get(hand_head_flag.gameObject).onClick = HandHeadOnClick;
        UIEventListener.Get(hand_back_button.gameObject).onClick = BackOnClick;

        UIEventListener.Get(head_hand_flag.gameObject).onClick = HeadHandOnClick;
        UIEventListener.Get(head_back_button.gameObject).onClick = BackOnClick;
    }

    public void BackOnClick(GameObject obj)
    {
        AppExit();
    }

    public void HandHeadOnClick(GameObject obj)
    {
        ChangeState(ControlState.HEAD);
    }
    public void HeadHandOnClick(GameObject obj)
    {
        ChangeState(ControlState.HAND);
    }

    public void ChangeState(ControlState state)
    {
        _state = state;
        // StateManager is updated before the switch, even for a value that matches neither case.
        StateManager.GetInstance().SetCurrentControlState(_state);
        switch (_state)
        {
            case ControlState.HAND:
                hand_obj.SetActive(true);
                head_obj.SetActive(false);
                GvrViewer.Instance.VRModeEnabled = false;
                _stateCamera.gameObject.SetActive(false);
                _stateCamera.gameObject.SetActive(true);
                CheckDisplayHandPlayUI();
                break;

            case ControlState.HEAD:
                hand_obj.SetActive(false);
                head_obj.SetActive(true);
                GvrViewer.Instance.VRModeEnabled = true;
                _stateCamera.gameObject.SetActive(false);
                _stateCamera.gameObject.SetActive(true);
                break;
        }
    }

    public void AppExit()
    {
        MessageExchange.HideUnity(string.Empty);
    }

    /// <summary>
    /// Only _offset changes; the manager's own object, which Instance activates, stays active.
    /// </summary>
    public void Show(bool enable)
    {
        if (enable)
        {
            _offset.SetActive(true);
        }
        else
        {
            _offset.SetActive(false);
        }
    }

    /// <summary>
    /// The hand-play UI is shown for the player's current video controller only when MyMonoTools
    /// reports UIVideoPlayer as not hidden.
    /// </summary>
    private void CheckDisplayHandPlayUI()
    {
        if (!MyMonoTools.CheckUIIsHide(HomeEnum.UIName.UIVideoPlayer))
        {
            UIHandPlayManager.Instance.Show(UIVideoPlayer.Instance._currentVideoCtrl);
        }
    }

}
