/*
 * Shows countdown or ready-to-play hints whose content depends on the current control mode. Each
 * panel has a hand child and a head child, and the one matching StateManager's ControlState is
 * turned on. Show sets the type and panel, and runs the 3-2-1 countdown when asked. Update
 * reapplies the hand or head choice every frame, so a mode change shows without calling Show
 * again. Unlike the loading tip, this class does not touch raycasters or a reticle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMessageTipManager : MonoBehaviour {
	
	private static UIMessageTipManager _instance;
	public static UIMessageTipManager Instance
	{
		get
		{
			if (_instance == null)
			{
				var uiRoot = GameObject.Find("UIRootManager");
				var target = uiRoot.transform.Find("Special/UIMessageTipManager").gameObject;
				if (target == null)
				{
					Debug.Log("UIMessageTip 没有挂载在界面上");
				}
				else
				{
					_instance = target.GetComponent<UIMessageTipManager>();
				}
			}
			if(!_instance.gameObject.activeInHierarchy)
			{
				_instance.gameObject.SetActive(true);
			}
			return _instance;
		}
	}
	
	private Transform _thisTransform;
	private TipType _type;
	
	public GameObject ready321Parent;
	/// <summary>
	/// These children are named hand and head and are looked up once in InitDisplay, not set in the
	/// scene.
	/// </summary>
	private GameObject ready321Hand;
	private GameObject ready321Head;
	
	private GameObject readyPlayHand;
	private GameObject readyPlayHead;

	public GameObject readyPlayParent;

	[SerializeField]
	private UILabel[] _ready321Tip;
	
	private const string _constReady321Tip = @"秒后矫正视角！";
	
	private ControlState _tempControl;
	
	private float mDefaultDistance = 10f;
	
	void Awake() {
	}
	
	// 每次头部移动时更新文字标签的位置。
	void OnHeadUpdated(GameObject go)
	{
		Transform t = go.transform;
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
	/// 显示
	/// </summary>
	/// <param name="type">提示类型</param>
	public void Show(TipType type)
	{
		_tempControl = StateManager.GetInstance().GetCurrentControlState();
		// InitDisplay must run before SetControlDisplayTip, which uses the cached hand and head
		// children.
		InitDisplay();
		_type = type;
		SetDisplay();
		SetControlDisplayTip();
		
		switch (_type) 
		{
		case TipType.READ_321:
			for(int i=0;i<_ready321Tip.Length;i++)
			{
				_ready321Tip[i].text = 3 + _constReady321Tip;
			}
			// A countdown still running stops, so only the new one writes the labels.
			StopAllCoroutines();
			StartCoroutine(UpdateRead321Tip());
			break;
		}
	}
	
	/// <summary>
	/// 界面初始化
	/// </summary>
	private void InitDisplay()
	{
		// _thisTransform doubles as the done flag, so the child lookups run only on the first
		// Show.
		if (_thisTransform == null) 
		{
			_thisTransform = transform;
			ready321Hand = ready321Parent.transform.Find ("hand").gameObject;
			ready321Head = ready321Parent.transform.Find ("head").gameObject;
			
			readyPlayHand = readyPlayParent.transform.Find ("hand").gameObject;
			readyPlayHead = readyPlayParent.transform.Find ("head").gameObject;
		}
	}
	
	private void SetDisplay()
	{
		switch (_type) 
		{
		case TipType.HIDE_ALL:
			ready321Parent.SetActive(false);
			readyPlayParent.SetActive(false);
			break;
		case TipType.READ_321:
			ready321Parent.SetActive(true);
			readyPlayParent.SetActive(false);
			break;
		case TipType.READ_PLAY:
			ready321Parent.SetActive(false);
			readyPlayParent.SetActive(true);
			break;
		}
	}
	

	
	/// <summary>
	/// 控制状态显示提示
	/// </summary>
	private void SetControlDisplayTip()
	{
		_tempControl = StateManager.GetInstance ().GetCurrentControlState ();
		
		// Only the children of the current type's panel are switched; HIDE_ALL and other control
		// states change nothing. For example, HEAD with READ_PLAY shows readyPlayHead and hides
		// readyPlayHand.
		switch (_tempControl) 
		{
		case ControlState.HAND:
			switch (_type) 
			{
			case TipType.HIDE_ALL:
				break;
			case TipType.READ_321:
				ready321Hand.SetActive (true);
				ready321Head.SetActive (false);
				break;
			case TipType.READ_PLAY:
				readyPlayHand.SetActive (true);
				readyPlayHead.SetActive (false);
				break;
			}
			break;
		case ControlState.HEAD:
			switch (_type) 
			{
			case TipType.HIDE_ALL:
				break;
			case TipType.READ_321:
				ready321Hand.SetActive (false);
				ready321Head.SetActive (true);
				break;
			case TipType.READ_PLAY:
				readyPlayHand.SetActive (false);
				readyPlayHead.SetActive (true);
				break;
			}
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
		// Same 3, 2, 1 countdown as the loading tip, one second apart, written into NGUI labels.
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
