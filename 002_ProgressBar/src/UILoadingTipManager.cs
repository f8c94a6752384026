/*
 * Shows a central tip that floats a fixed distance in front of the head. The tip is one of a 3-2-1
 * countdown, a ready-to-play panel or a free-text tip, and a custom reticle appears only when all
 * are hidden. Show and ShowNormalTip set _type, then SetDisplay turns on the matching panel.
 * During the countdown every GraphicRaycaster in the scene is disabled, blocking uGUI input until
 * Show(HIDE_ALL) turns them back on. A text tip can hide itself after a delay through Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UILoadingTipManager : MonoBehaviour {
    private static UILoadingTipManager _instance;
    public static UILoadingTipManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var uiRoot = GameObject.Find("UIRootManager");
                var target = uiRoot.transform.Find("Special/UILoadingTipManager").gameObject;
                if (target == null)
                {
                    Debug.Log("UILoadingTipManager 没有挂载在界面上");
                }
                else
                {
                    _instance = target.GetComponent<UILoadingTipManager>();
                }
            }
            // As with the other managers, every access re-activates the object.
            if(!_instance.gameObject.activeInHierarchy)
            {
                _instance.gameObject.SetActive(true);
            }
            return _instance;
        }
    }

	
	
	
	public GameObject _targetCustomReticle;
	private Transform _thisTransform;
	private TipType _type;

	public GameObject ready321Parent;

	public GameObject readyPlayParent;
	public GameObject normalTipParent;
	[SerializeField]
	private Text[] _ready321Tip;
	[SerializeField]
	private Text _normalTip;
	
	private const string _constReady321Tip = @"秒后矫正视角！";
	
	private ControlState _tempControl;
	
	private float mDefaultDistance = 10f;

	// 为 Unity 注册回调，并在头部更新时调用它。
	void Awake() {
		// Subscribing in Awake makes the tip follow the head from the first activation of the
		// object.
		GvrViewer.Controller.Head.OnHeadUpdated += OnHeadUpdated;
	}

	// 每次头部移动时更新文字标签的位置。
	void OnHeadUpdated(GameObject go)
	{
		Transform t = go.transform;
		// Placed 10 units along the head's forward and turned to face the same way, so the text
		// stays centered in view.
		transform.position = t.position + t.forward * mDefaultDistance;
		transform.rotation = Quaternion.LookRotation (t.forward); // 会正确显示文本。
	}
	
	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateLogic();
	}
	
	/// <summary>
	/// 显示UI
	/// </summary>
	/// <param name="type">中央Tip类型</param>
	public void Show(TipType type)
	{
		_tempControl = StateManager.GetInstance().GetCurrentControlState();
		InitDisplay();
		_type = type;
		SetDisplay();
		SetControlDisplayTip();

		// Only READ_321 and HIDE_ALL touch the raycasters; READ_PLAY changes panels alone.
		switch (_type) 
		{
			case TipType.READ_321:
				SetAllUIGraphicRaycaster(false);
				for(int i=0;i<_ready321Tip.Length;i++)
				{
					// Labels read 3 at once, before the coroutine's first step, and then 3, 2 and
					// 1 one second apart.
					_ready321Tip[i].text = 3 + _constReady321Tip;
				}
				// A countdown still running stops, so only the new one writes the labels.
				StopAllCoroutines();
				StartCoroutine(UpdateRead321Tip());
				break;
            case TipType.HIDE_ALL:
				SetAllUIGraphicRaycaster(true);
				break;
		}
	}
	
	/// <summary>
	/// 显示普通提示
	/// </summary>
	/// <param name="tip">显示文字</param>
	/// <param name="delayTime">tip 显示后延时一定时间消失</param>
	public void ShowNormalTip(string tip, float delayTime = 0f)
	{
		_normalTip.text = tip;
		InitDisplay ();
		_type = TipType.NORMAL_TIP;
		SetDisplay ();
		SetControlDisplayTip ();
		// CancelInvoke first so a new tip, timed or not, is not hidden early by an older timed one.
		CancelInvoke("DelayHideNormalTip");
		// A delay of 0 or less leaves the tip up until something else hides it.
		if (delayTime > 0f) {
			// The method is invoked by name, so renaming DelayHideNormalTip breaks the timed hide
			// without a compile error.
			Invoke ("DelayHideNormalTip", delayTime);
		}
	}

	private void SetAllUIGraphicRaycaster(bool isenable)
	{
		// Scans the scene at the moment of each call, so raycasters created afterwards keep their
		// own state.
		var raycaster = GameObject.FindObjectsOfType<GraphicRaycaster> ();
		for (int i = 0; i < raycaster.Length; i++) 
		{
			raycaster[i].enabled = isenable;
		}
	}

	private void DelayHideNormalTip()
	{
		Hide (false);
	}
	
	/// <summary>
	/// 隐藏UI
	/// </summary>
    public void Hide(bool displayReticle)
	{
		// Hide turns the panels off and leaves the raycasters as they are. After a countdown, only
		// Show(HIDE_ALL) enables them again.
		_type = TipType.HIDE_ALL;
		ready321Parent.SetActive (false);
		readyPlayParent.SetActive (false);
		normalTipParent.SetActive (false);
        if (displayReticle)
        {
            _targetCustomReticle.SetActive(true);
        }
	}
	
	/// <summary>
	/// 界面初始化
	/// </summary>
	private void InitDisplay()
	{
		if (_thisTransform == null) 
		{
			_thisTransform = transform;
		}
	}
	
	private void SetDisplay()
    {
        // HIDE_ALL is the only case that shows the reticle; types not listed leave the panels as
        // they were.
        switch (_type)
        {
            case TipType.HIDE_ALL:
                ready321Parent.SetActive(false);
                readyPlayParent.SetActive(false);
                normalTipParent.SetActive(false);
                _targetCustomReticle.SetActive(true);
                break;
            case TipType.READ_321:
                ready321Parent.SetActive(true);
                readyPlayParent.SetActive(false);
                normalTipParent.SetActive(false);
                _targetCustomReticle.SetActive(false);
                break;
            case TipType.READ_PLAY:
                ready321Parent.SetActive(false);
                readyPlayParent.SetActive(true);
                normalTipParent.SetActive(false);
                _targetCustomReticle.SetActive(false);
                break;
            case TipType.NORMAL_TIP:
                ready321Parent.SetActive(false);
                readyPlayParent.SetActive(false);
                normalTipParent.SetActive(true);
                _targetCustomReticle.SetActive(false);
                break;
        }
	}
	

	/// <summary>
	/// 控制状态显示提示
	/// </summary>
	private void SetControlDisplayTip()
	{
		_tempControl = StateManager.GetInstance ().GetCurrentControlState ();
		
		switch (_tempControl) {
		case ControlState.HAND:
			break;
		case ControlState.HEAD:
			break;
		}
	}

	/// <summary>
	/// 界面状态更新
	/// </summary>
	private void UpdateLogic()
	{
		SetControlDisplayTip ();
	}

	IEnumerator UpdateRead321Tip()
	{
		// Writes 3, 2 and 1 one second apart. After the last wait the labels stay at 1 and the
		// panel stays up until something hides it.
		for(int i=0; i<3; i++)
		{
			for(int j=0;j<_ready321Tip.Length;j++)
			{
				_ready321Tip[j].text = (3-i) + _constReady321Tip;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
}
