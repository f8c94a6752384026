/*
 * Switches a UI between a hand-controller mode and a head-controlled VR mode by showing one of two
 * panel roots, toggling Google VR's stereo mode and restarting the state camera's object. Start
 * enters hand mode and then wires four buttons: two swap modes and two call
 * MessageExchange.HideUnity. ChangeToHead, ChangeToHand and AppExit expose the same actions
 * publicly, and OnRenderObject draws a fixed mesh after each camera render.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIStateSelect : MonoBehaviour 
{
    public Camera _stateCamera;
    public GameObject hand_obj;
    public GameObject head_obj;
    public GameObject hand_head_flag;
    public GameObject hand_back_button;
    public GameObject head_hand_flag;
    public GameObject head_back_button;
    public ControlState _state;

    public Mesh distortionMesh;

    // Use this for initialization
    void Start()
    {
        // Start always opens in hand mode, overwriting any _state set in the Inspector.
        ChangeState(ControlState.HAND);
        ButtonAddListener();
    }


    /// <summary>
    /// Handlers are added with +=, so running this more than once would call each handler that many
    /// times per click.
    /// </summary>
    private void ButtonAddListener()
    {
        //手柄->头控切换
        EventTriggerListener.Get(hand_head_flag).onClick += HandToHeadClick;
        //手柄->返回
        EventTriggerListener.Get(hand_back_button).onClick += OnBackButtonClick;
        //头控->手柄切换
        EventTriggerListener.Get(head_hand_flag).onClick += HeadToHandClick;
        //头控->返回
        EventTriggerListener.Get(head_back_button).onClick += OnBackButtonClick;
    }

    // Update is called once per frame
    void Update() 
    {
        
    }

    /// <summary>
    /// Looks the two controls up by child name and pins them to the bottom corners, treating local
    /// (0,0) as screen centre; on a 1920x1080 screen they go to (-960,-540) and (960,-540), keeping
    /// their z.
    /// </summary>
    private void InitPos()
    {
        GameObject hand_head = hand_obj.transform.Find("hand_head_flag").gameObject;
        GameObject hand_back = hand_obj.transform.Find("hand_back_button").gameObject;

        hand_head.transform.localPosition = new Vector3(-Screen.width / 2, -Screen.height / 2, hand_head.transform.localPosition.z);
        hand_back.transform.localPosition = new Vector3(Screen.width / 2, -Screen.height / 2, hand_back.transform.localPosition.z);
    }

    /// <summary>
    /// The camera object is turned off and on so its components' OnDisable and OnEnable run after
    /// the VR mode flag has changed; a value matching neither case only updates _state.
    /// </summary>
    private void ChangeState(ControlState state)
    {
        _state = state;
        switch (_state)
        {
            case ControlState.HAND:
                hand_obj.SetActive(true);
                head_obj.SetActive(false);
                GvrViewer.Instance.VRModeEnabled = false;
                _stateCamera.gameObject.SetActive(false);
                _stateCamera.gameObject.SetActive(true);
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


    private void HandToHeadClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("HandToHeadClick");
        ChangeState(ControlState.HEAD);
    }

    private void HeadToHandClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("HeadToHandClick");
        ChangeState(ControlState.HAND);
    }

    private void OnBackButtonClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("OnBackButtonClick");
        MessageExchange.HideUnity(string.Empty);
    }

    public void ChangeToHead()
    {
        ChangeState(ControlState.HEAD);
    }

    public void ChangeToHand()
    {
        ChangeState(ControlState.HAND);
    }


    public void AppExit()
    {
        MessageExchange.HideUnity(string.Empty);
    }


    /// <summary>
    /// DrawMeshNow uses whichever material pass is currently set and draws at this object's
    /// position and rotation, once for each camera render.
    /// </summary>
    void OnRenderObject()
    {
        Graphics.DrawMeshNow(distortionMesh, transform.position, transform.rotation);
    }
}
