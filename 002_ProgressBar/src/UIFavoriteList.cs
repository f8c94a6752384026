/*
 * A paged favorites panel that shows up to six saved videos per page from FavoriteRmsManager, with
 * arrows to change pages and per-slot play and delete buttons. Instance finds the panel under a
 * fixed path in "UIRootManager" and, when it is inactive, activates it and runs FirstAction, which
 * registers notification observers, binds pointer handlers and caches each slot's child transforms
 * in arrays indexed by slot position. Show and UpdateDisplay recompute the page count and tip
 * text, then fill slots from the current page's VideoInfo list and hide the unused ones. Hovering
 * a filled slot selects it, and play or delete act on the VideoInfo at that slot's index.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIFavoriteList : MonoBehaviour {
		/// <summary>
		/// Set by the Instance getter the first time the panel is found under UIRootManager.
		/// </summary>
		public static UIFavoriteList _instance;

		public GameObject pageParent;
		public GameObject Left_Arrow;
		public GameObject Right_Arrow;
		public Text _page_num_tip;

		/// <summary>
		/// The arrow handlers treat 1 as the first page and PAGE_NUM_MAX as the last. InitPageInfo
		/// overwrites this with the page that MyMonoTools.CheckCurrentPage returns.
		/// </summary>
		private int _currentPageNum = 0;//当前页码  当前页的索引

		//页数的上限
		private int PAGE_NUM_MAX;
		/// <summary>
		/// Items per page. SetItemIsSelect hard-codes 5 as the last slot index, which matches this
		/// page size of 6.
		/// </summary>
		private const int PRE_PAGE_NUM_MAX = 6;

		/// <summary>
		/// Replaced on every CheckCurrentItemInfo. Index i holds the video shown in _itemList[i].
		/// </summary>
		private List<VideoInfo> _currentItemInfo = new List<VideoInfo>();//当前页的影片信息

		//存储播放的item地址
		[SerializeField]
		Transform[] _itemList;
		//存储播放的播放图标
		Transform[] _itemPlayList;
		//存储播放的删除图标
		Transform[] _itemDelList;
		//存储选择的图片框  选中时的
		Transform[] _itemSelectFlagList;
		//存储item名字的标题
		Transform[] _itemNameList;
		Transform[] _itemLineList;
		Vector3[] _itemNameFirstPos;
		//记录item是否被选中1==选中  0==未被选中
		int[] _itemIsSelect;


		/// <summary>
		/// Cached in FirstAction. The notification handlers test it for null to tell whether
		/// FirstAction has run yet.
		/// </summary>
		Transform _thisTransform;
		Vector3 outPos;
		Vector3 inPos;

		public UIFavoriteList ()
		{
		}

		/// <summary>
		/// Each time this getter finds the panel inactive, it reactivates it and runs FirstAction
		/// again, which re-registers the observers and rebinds the handlers.
		/// </summary>
		public static UIFavoriteList Instance {
				get {
						if (_instance == null) {

								//判断是否挂载到界面上了

								GameObject obj = GameObject.Find ("UIRootManager");

								GameObject itemFound = obj.transform.Find ("Right/Pin2/UIFavoriteList").gameObject;
								if (itemFound == null) {
										Debug.Log ("UIFavoriteList 没有挂载在界面上");
								} else {
										_instance = itemFound.GetComponent<UIFavoriteList> ();
								}
								
								
						}
						if (!_instance.gameObject.activeInHierarchy) {
								_instance.gameObject.SetActive (true);
								_instance.FirstAction ();
						}
						return _instance;
				}
		}

		void Start ()
		{
		}

	
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// Must run before any display call, because ButtonAddListener fills the per-slot arrays
		/// that CheckCurrentItemInfo and SetItemIsSelect index into.
		/// </summary>
		void FirstAction ()
		{
				_thisTransform = transform;
				outPos = _thisTransform.localPosition;
				inPos = new Vector3 (outPos.x - 100, outPos.y, outPos.z);
				
				NotificationCenter.GetInstance ().AddObserver (this, NotificationUISelfAction, "UISelfAction");
				NotificationCenter.GetInstance ().AddObserver (this, NotificationUIMoveAction, "UIFavoriteListAction");
				NotificationCenter.GetInstance ().AddObserver (this, NotificationUIImmediatelyAction, "UIImmediatelyAction");
				NotificationCenter.GetInstance ().AddObserver (this, NotificationUIUpdateFavoriteListDisplay, "UIUpdateFavoriteListDisplay");
				
				// NotificationUISelfAction hides only when the payload is true, so this call with
				// false leaves the panel visible.
				Notification notification = new Notification ("UISelfAction", false, null);
				NotificationUISelfAction (notification);
				ButtonAddListener ();
		}

		/// <summary>
		/// The order matters: InitPageInfo first settles the page number, then CheckCurrentItemInfo
		/// loads that page's items, and then the name labels go back to their base position.
		/// </summary>
		void InitDisplay ()
		{
				InitPageInfo ();
				CheckCurrentItemInfo ();
				ResetAllNamePos ();
		}

		public void Show (int currentPage)
		{
				_currentPageNum = currentPage;
				Show ();
		}
		public void Show ()
		{
				this.InitDisplay ();
		}
	

		/// <summary>
		/// When true, the panel broadcasts "UIFavoriteListAction" with true so that observers can
		/// react. Otherwise it hides itself through the self-action handler, which deactivates it
		/// only if it is initialized and active.
		/// </summary>
		public void Hide (bool isUIAction)
		{
				if (isUIAction) {
						NotificationCenter.GetInstance ().PostNotification ("UIFavoriteListAction", true);
				} else {
						Notification notification = new Notification ("UISelfAction", true, null);
						NotificationUISelfAction (notification);	
				}
		}

		public void QuickHide ()
		{
				this.Hide ();
		}

		public void Hide ()
		{
				gameObject.SetActive (false);
		}

		/// <summary>
		/// Removing observers before destroying keeps NotificationCenter from delivering to a
		/// destroyed component.
		/// </summary>
		public void Close ()
		{
				NotificationCenter.GetInstance ().RemoveObserver (this);
				gameObject.SetActive (false);
				Destroy (gameObject);
		}

		void InitPageInfo ()
		{
				//初始化data信息
				
				int Rmscount = FavoriteRmsManager.Instance.GetRmsFavoriteInfos ().rmsdata.Count;
				// A provisional value, overwritten below by the page count that CheckCurrentPage
				// returns.
				PAGE_NUM_MAX = 1;
				
				//记录页码
				int pageMax;
				// Entries on the current page come from the total count and the page size of 6.
				// CheckCurrentPage then returns the page, the page count and the tip text, and the page
				// arrows are shown only when there is more than one page.
				int itemNum = MyMonoTools.GetCurrentPageItemNum (_currentPageNum, PRE_PAGE_NUM_MAX, Rmscount);
				string tipStr;			
				MyMonoTools.CheckCurrentPage (PRE_PAGE_NUM_MAX, _currentPageNum, Rmscount, itemNum
				, out _currentPageNum, out pageMax, out tipStr);
				PAGE_NUM_MAX = pageMax;
				if (PAGE_NUM_MAX > 1) {
						pageParent.SetActive (true);
				} else {
						pageParent.SetActive (false);
				}
				_page_num_tip.text = tipStr;
				
		}

		//得到当前页码的文本信息
		string GetPageNumTip (int currentPage)
		{
				if (currentPage < 0) {
						Debug.LogError ("GetPageNumTip:" + currentPage);
				}
				// For example, page 2 of 3 gives "2/3".
				return currentPage + "/" + PAGE_NUM_MAX;
		}

		//页码上一页点击处理函数
		void PageLeftArrowClick (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
		{
				if (_currentPageNum <= 1) {
						Debug.Log ("已经到首页了！");
				} else {
						//向左拨动一页
						ChangePage (true);
				}
		}

		//页码下一页点击处理函数

		void PageRightArrowClick (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
		{
				if (_currentPageNum >= PAGE_NUM_MAX) {
						Debug.Log ("已经到最后一页！");
				} else {
						ChangePage (false);
				}
		}

		/// <summary>
		/// No bounds check happens here; the arrow handlers guard the range before calling.
		/// UpdateDisplay then reloads the page info and items for the new page.
		/// </summary>
		void ChangePage (bool isleft)
		{
				if (isleft) {
						Debug.Log ("左翻页");
						//移动到上一页
						_currentPageNum--;
						UpdateDisplay ();
				} else {
						
						Debug.Log ("右翻页");
						//移动到下一页
						_currentPageNum ++;
						UpdateDisplay ();
				}
		}

		void FavoriteItemOnEnter (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
		{
				//处理item被选中的情况  展示
				SelectItem (obj, true);
		}

		void FavoriteItemOnExit (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)
		{
				
				//处理被选中的item变为未选中的状态
				int itemID = Helper.SubEndNum (obj.name, 1);
				// SelectItem skips empty slots, so their flag stays 0 and leaving them does
				// nothing.
				if (_itemIsSelect [itemID] == 1) {
						SelectItem (obj, false);
				}
		}

		void FavoriteItemOnPlay (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)//播放列表位
		{
				//处理播放图片按钮被选中的情况  要求跳出一个视频播放窗口
				int itemID = Helper.SubEndNum (obj.transform.parent.parent.name, 1);
				Debug.Log ("FavoriteItemOnPlay id:" + itemID);
				PlayVedio (_currentItemInfo [itemID]);
		}

		void FavoriteItemOnDel (GameObject obj, UnityEngine.EventSystems.PointerEventData eventData)//删除列表位
		{
				int itemID = Helper.SubEndNum (obj.transform.parent.parent.name, 1);
				Debug.Log ("FavoriteItemOnDel id:" + itemID);
				DelFavoriteItem (_currentItemInfo [itemID]);
		}


		//点击Item播放内容
		void PlayVedio (VideoInfo info)
		{
				info.from = -1;
				UIMainMenu.Instance.PlayBraribexAd (info);
		}

		/// <summary>
		/// Refreshing after the delete recounts the pages. This lets CheckCurrentPage adjust the
		/// page when the removal empties the last page.
		/// </summary>
		void DelFavoriteItem (VideoInfo info)
		{

				FavoriteRmsManager.Instance.DelItemFormFavorite (info);
				NotificationCenter.GetInstance ().PostNotification ("UpdateCollectState", true);
			
				UpdateDisplay ();
		}


		//处理item是否被选择
		void SelectItem (GameObject obj, bool isSelect)
		{
				//无内容的地方  鼠标移过不会 导致选中
				int itemID = Helper.SubEndNum (obj.name, 1);
				// Example: a page holding 4 videos fills slots 0 to 3, so hovering slot 4 or 5
				// returns without highlighting anything.
				if (itemID >= (_currentItemInfo.Count)) {
						return;
				}



				SetItemIsSelect (obj, isSelect);

		}

		//改变Item的状态
		void SetItemIsSelect (GameObject obj, bool isSelect)
		{
				int itemID = Helper.SubEndNum (obj.name, 1);
				GameObject lightImage = obj.transform.Find ("offset/select_flag").gameObject;
				if (isSelect) {
						lightImage.SetActive (true);
						// The name moves 0.5 to the right instantly (duration 0), and deselecting
						// moves it back by 0.5. ResetAllNamePos restores the base -0.2 on Show.
						_itemNameList [itemID].DOLocalMoveX (_itemNameList [itemID].localPosition.x + 0.5f, 0, false);
						_itemPlayList [itemID].gameObject.SetActive (true);
						_itemDelList [itemID].gameObject.SetActive (true);
						_itemIsSelect [itemID] = 1;
						// Hides the separator line above this slot and the one below it (the next
						// slot's line). Slot 5 has no next slot, so only its own line is hidden.
						_itemLineList [itemID].gameObject.SetActive (false);
						if (itemID != 5) {
								if (itemID + 1 <= 5) {
										_itemLineList [itemID + 1].gameObject.SetActive (false);
								}

						}

				} else {
						lightImage.SetActive (false);
						_itemNameList [itemID].DOLocalMoveX (_itemNameList [itemID].localPosition.x - 0.5f, 0, false);
						_itemPlayList [itemID].gameObject.SetActive (false);
						_itemDelList [itemID].gameObject.SetActive (false);
						_itemLineList [itemID].gameObject.SetActive (true);
						// For slot 5, itemID + 1 is 6, so the next-line step is skipped and the
						// array stays in range.
						if (itemID + 1 <= 5) {
								_itemLineList [itemID + 1].gameObject.SetActive (true);
						}
						_itemIsSelect [itemID] = 0;
				} 
		}

		void DelayMoveX (GameObject obj, bool isopen)
		{
				if (isopen) {
						MoveXAction (obj, 0.05f, 0.2f);
				} else {
						MoveXAction (obj, -0.05f, 0.2f);
				}	
		}
	
		/// <summary>
		/// Reads the selection from the visible highlight, not from _itemIsSelect.
		/// </summary>
		bool ItemIsSeleect (GameObject obj)
		{
				int itemID = Helper.SubEndNum (obj.name, 1);
				GameObject lightImage = obj.transform.Find ("offset/select_flag").gameObject;
				if (lightImage.activeInHierarchy) {
						return true;
				} else {
						return false;
				}
		}

		void MoveZAction (GameObject obj, float zPos, float time = 0.2f)
		{
				obj.transform.DOLocalMoveZ (zPos, time, false);
		}

		void MoveXAction (GameObject obj, float xOffset, float time = 0.2f)
		{
				obj.transform.DOLocalMoveX (obj.transform.localPosition.x + xOffset, time, false);
		}



		/// <summary>
		/// Refreshes only when FirstAction has run and the panel is active in the hierarchy, so a
		/// hidden panel ignores the update.
		/// </summary>
		void NotificationUIUpdateFavoriteListDisplay (Notification notify)//NotificationUIUpdateFavoriteListDisplay接收消息,处理
		{
				//作用: 更新当前页面的显示！
				if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy) {
						
						//初始化UI处理
						UpdateDisplay ();
				}
		}

		//一个收集播放列表的函数
		void CheckCurrentItemInfo ()
		{
		
				int Rmscount = FavoriteRmsManager.Instance.GetRmsFavoriteInfos ().rmsdata.Count;
		
				if (Rmscount >= 0) {
						_currentItemInfo = null;
						// Fetches the videos for the current page with a page size of
						// PRE_PAGE_NUM_MAX. The list can hold fewer than six entries on the last
						// page.
						_currentItemInfo = FavoriteRmsManager.Instance.GetCurrentPageItemInfo (_currentPageNum, PRE_PAGE_NUM_MAX, true);
				}
				if ((_currentItemInfo != null) && _currentItemInfo.Count >= 0) {
						// An empty list hides every slot and clears its label, so no stale titles
						// stay on screen.
						if (_currentItemInfo.Count == 0) {
								//没有记录 显示 没有数据
				
								//这个地方是没有数据时应该有的显示
								for (int i = 0; i < _itemList.Length; i++) {
										_itemNameList [i].gameObject.SetActive (true);
										_itemNameList [i].GetComponent<Text> ().text = string.Empty;
										_itemPlayList [i].gameObject.SetActive (false);
										_itemDelList [i].gameObject.SetActive (false);
										// Slots are deselected before being hidden so the name
										// offset, the buttons and the separator lines return to
										// their unselected state.
										if (ItemIsSeleect (_itemList [i].gameObject)) {
												SetItemIsSelect (_itemList [i].gameObject, false);
										}
										_itemList [i].gameObject.SetActive (false);
								}
						} else {
								//这个地方是记录列表不为空时应有的显示
				
								//处理列表
								for (int i = 0; i < _itemList.Length; i++) {
				
										if (i < _currentItemInfo.Count) {
												//记录数存在在当前显示的item
												_itemList [i].gameObject.SetActive (true);
												// Titles are shortened with
												// MyMonoTools.StringTrunCat using a limit of 9 and a
												// ".." suffix.
												_itemNameList [i].GetComponent<Text> ().text = MyMonoTools.StringTrunCat (_currentItemInfo [i].title, 9, "..");
												_itemNameList [i].gameObject.SetActive (true);
												_itemPlayList [i].gameObject.SetActive (false);
												_itemDelList [i].gameObject.SetActive (false);
												if (ItemIsSeleect (_itemList [i].gameObject)) {
														SetItemIsSelect (_itemList [i].gameObject, false);
												}
				
				
										} else {
												//记录数不够填不的item
												
												if (ItemIsSeleect (_itemList [i].gameObject)) {
														SetItemIsSelect (_itemList [i].gameObject, false);
														
												}
												_itemList [i].gameObject.SetActive (false);
												
												_itemNameList [i].gameObject.SetActive (true);
												_itemNameList [i].GetComponent<Text> ().text = string.Empty;
												_itemPlayList [i].gameObject.SetActive (false);
												_itemDelList [i].gameObject.SetActive (false);
										}
								}
						}
				}
		}
	
		/// <summary>
		/// Unlike InitDisplay, this does not reset the name positions, so it is used for refreshes
		/// while the panel is open.
		/// </summary>
		void UpdateDisplay ()
		{
				InitPageInfo ();
				CheckCurrentItemInfo ();
		}
	
		void ResetAllNamePos ()
		{
				for (int i = 0; i < _itemNameList.Length; i++) {
						// All labels are set to a fixed x of -0.2, which undoes any leftover 0.5
						// selection offsets.
						_itemNameList [i].localPosition = new Vector3 (-0.2f, 0, 0);
				}
		}

		#region 外部接口
		void NotificationUIImmediatelyAction (Notification notify)
		{
				// Hides only when the panel is initialized, active, and the payload is true.
				if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy && (bool)notify.Object) {
						Hide ();
				} else {
				}
		}

		void NotificationUISelfAction (Notification notify)
		{
				if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy && (bool)notify.Object) {
						Hide ();
				} else {
				}
		}

		void NotificationUIMoveAction (Notification notify)
		{

		}

		#endregion
	
		#region 页码初始化
		/// <summary>
		/// Allocates the per-slot arrays sized to _itemList and binds the handlers. Each slot must
		/// contain offset/play, offset/select_flag, offset/del, offset/name and offset/line.
		/// </summary>
		void ButtonAddListener ()
		{
				EventTriggerListener.Get (Left_Arrow).onClick = PageLeftArrowClick;
				EventTriggerListener.Get (Right_Arrow).onClick = PageRightArrowClick;

				
				_itemPlayList = new Transform[_itemList.Length];
				_itemDelList = new Transform[_itemList.Length];
				_itemSelectFlagList = new Transform[_itemList.Length];
				_itemNameList = new Transform[_itemList.Length];
				_itemIsSelect = new int[_itemList.Length];
				_itemLineList = new Transform[_itemList.Length];
				_itemNameFirstPos = new Vector3[_itemList.Length];

				for (int i = 0, n = _itemList.Length; i < n; i++) {

						EventTriggerListener.Get (_itemList [i]).onEnter = FavoriteItemOnEnter;
						EventTriggerListener.Get (_itemList [i]).onExit = FavoriteItemOnExit;
						
						GameObject obj = _itemList [i].transform.Find ("offset").gameObject;
						Transform PlayControl = obj.transform.Find ("play");
						Transform selectFlagControl = obj.transform.Find ("select_flag");
						Transform DelControl = obj.transform.Find ("del");
						Transform nameControl = obj.transform.Find ("name");
					
						Transform LineControl = obj.transform.Find ("line");

				
						// Labels start blank until CheckCurrentItemInfo writes the titles.
						nameControl.GetComponent<Text> ().text = string.Empty;

						//绑定播放按钮
						EventTriggerListener.Get (PlayControl).onClick = FavoriteItemOnPlay;

						//绑定删除按钮
						EventTriggerListener.Get (DelControl).onClick = FavoriteItemOnDel;

						//初不被选时的默认状态
						PlayControl.gameObject.SetActive (false);
						// Every slot starts unselected, which matches _itemIsSelect being 0 below.
						selectFlagControl.gameObject.SetActive (false);
						DelControl.gameObject.SetActive (false);
						nameControl.gameObject.SetActive (true);

						_itemPlayList [i] = PlayControl;
						_itemSelectFlagList [i] = selectFlagControl;
						_itemDelList [i] = DelControl;
						_itemNameList [i] = nameControl;
						_itemIsSelect [i] = 0;
						_itemNameFirstPos [i] = nameControl.localPosition;
						
						_itemLineList [i] = LineControl;
				}
	}

		#endregion
}
