/*
 * Shows one page of recommended videos as a row of cards. It requests the list through
 * DorterenGetInfoRecommendListManager and copies up to eight results into
 * _currentRecommendItemInfo; each result's position in that list matches a card in
 * _recommendItemList. On each new result the code stops any running image loads, clears the old
 * card textures, shows one card per item and loads pictures one at a time. It then refreshes the
 * favorite icons. Hovering a card raises it and reveals its play, favorite, name and
 * text-background children; clicking play or favorite adds the item to favorites, and play also
 * posts a "PlayVideo" notification. FirstAction must run before any card event or result arrives,
 * because it fills the per-card child arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Implements DorterenGetInfoRecommendListListener so that the recommend list manager can report
/// back through StartDorterenGetInfoRecommendList and FinishDorterenGetInfoRecommendList.
/// </summary>
public class UIPlayRecommend : MonoBehaviour,DorterenGetInfoRecommendListListener
{
    /// <summary>
    /// Current page of results, at most RECOMMEND_PRE_PAGE_NUM_MAX entries; entry i belongs to card
    /// i in _recommendItemList and in every per-card child array.
    /// </summary>
    private List<RecommendItemInfo> _currentRecommendItemInfo = new List<RecommendItemInfo>();

    //单例
    public static UIPlayRecommend _instance;
    public static UIPlayRecommend Instance
    {
        get
        {
            // The first access looks the panel up under UIRootManager at the path
            // Left/Pin0/UIPlayRecommend and caches its component.
            if (null == _instance)
            {
                GameObject uiRootManagerObj = GameObject.Find("UIRootManager");
                GameObject goObj = uiRootManagerObj.transform.Find("Left/Pin0/UIPlayRecommend").gameObject;

                if (null == goObj)
                {
                    Debug.Log("UIPlayRecommend 没有挂载在界面上");
                }
                else
                {
                    _instance = goObj.GetComponent<UIPlayRecommend>();                    
                }               
            }

            // FirstAction runs each time the getter finds the panel inactive, not just on first
            // access. Since Hide deactivates the panel, the next access after a Hide runs
            // FirstAction again: it re-registers the observers and rebuilds the child arrays.
            if (!_instance.gameObject.activeInHierarchy)
            {             
                _instance.gameObject.SetActive(true);
                _instance.FirstAction();
            }
            return _instance;
        }
    }

    public GameObject _recommendParent;
    /// <summary>
    /// Card roots set in the inspector. Up to eight items are indexed into this array and its
    /// sibling arrays, so it needs at least RECOMMEND_PRE_PAGE_NUM_MAX entries.
    /// </summary>
    [SerializeField]
    private Transform[] _recommendItemList;
    //播放按钮
    private Transform[] _recommendItemPlayList;
    //收藏按钮
    private Transform[] _recommendItemCollectList;
    //推荐视频名称
    private Transform[] _recommendItemNameList;
    //背景条
    private Transform[] _recommendItemTextbgList;

    //单页最大限制
    private const int RECOMMEND_PRE_PAGE_NUM_MAX = 8; 

    /// <summary>
    /// Stays null until FirstAction runs; the notification handlers check it before touching the
    /// panel.
    /// </summary>
    private Transform _thisTransform;

    private Vector3 outPos;
    private Vector3 inPos;

    //右键菜单栏中的收藏按钮图片
    public Image _collect_yes;
    /// <summary>
    /// Only the sprites of these images are used; RecommendItemUpdateCollectState copies them onto
    /// each card's favorite button.
    /// </summary>
    public Image _collect_no;
    public Image _collect_light;

    // Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    private void FirstAction()
    {
        _thisTransform = this.transform;
        // inPos is the resting position shifted 100 units along x.
        outPos = _thisTransform.localPosition;
        inPos = new Vector3(outPos.x+100,outPos.y,outPos.z);

        NotificationCenter.GetInstance().AddObserver(this, NotificationUISelfAction, "UISelfAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIMoveAction, "UIMoveAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIImmediatelyAction, "UIImmediatelyAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUpdateCollectState, "UpdateCollectState");

        // The argument is false, so this call hides nothing; NotificationUISelfAction hides only
        // when it gets true.
        Notification notifyTemp = new Notification("UISelfAction", false, null);
        NotificationUISelfAction(notifyTemp);

        // This must run after the panel becomes active and before any card event, since the hover
        // and click handlers index the arrays built here.
        ButtonAddListener();
    }



    //备注 虽然本界面默认不显示，以后可能会不停更改推荐内容，但是 暂时这样设置，如果以后需要默认显示则再把这个逻辑 移到FirstAction() 函数中
    public void Show(string code)
    {
        Show();
        // Requests page 1 with eight items per page for the given code; the reply arrives in
        // FinishDorterenGetInfoRecommendList.
        DorterenGetInfoRecommendListManager.Instance.RequestInfoRecommendList(this,1,RECOMMEND_PRE_PAGE_NUM_MAX,code);
    }

    public void Show()
    {
        InitDisplay();
    }

    //tag Position方式点击回退页面
    public void Hide(bool isUIAction)
    {
        // With true, the panel hides at once and posts "UIMoveAction". With false, it goes through
        // NotificationUISelfAction, which hides only while the panel is active.
        if (isUIAction)
        {
            QuickHide();
            NotificationCenter.GetInstance().PostNotification("UIMoveAction", true);
        }
        else
        {
            Notification notifyTemp = new Notification("UISelfAction", true, null);
            NotificationUISelfAction(notifyTemp);
        }
    }

    public void QuickHide()
    {
        Hide();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Close()
    {
        // Removes the observers before destroying the object, so no notification reaches a
        // destroyed panel.
        NotificationCenter.GetInstance().RemoveObserver(this);
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
  
    private void InitDisplay()
    {
        
    }

    

    //初始化 Listener监听
    private void ButtonAddListener()
    {
        _recommendItemPlayList = null;        
        // Each of the four arrays is rebuilt with the same length as _recommendItemList, so one
        // index selects a card and its children in all of them.
        _recommendItemPlayList = new Transform[_recommendItemList.Length];

        _recommendItemCollectList = null;
        _recommendItemCollectList = new Transform[_recommendItemList.Length];

        _recommendItemNameList = null;
        _recommendItemNameList = new Transform[_recommendItemList.Length];

        _recommendItemTextbgList = null;
        _recommendItemTextbgList = new Transform[_recommendItemList.Length];


        int listCount = _recommendItemList.Length;
        for (int i = 0; i < listCount; i++)
        {
            EventTriggerListener.Get(_recommendItemList[i]).onEnter = RecommendItemOnEnter;
            EventTriggerListener.Get(_recommendItemList[i]).onExit = RecommendItemOnExit;

            // Each card needs a child "offset" holding "play", "collect", "name", "TextBG" and
            // "select_flag"; a missing child fails here when the panel is set up.
            GameObject offsetObj = _recommendItemList[i].Find("offset").gameObject;

            _recommendItemPlayList[i] = offsetObj.transform.Find("play");
            EventTriggerListener.Get(_recommendItemPlayList[i]).onClick = RecommendItemPlayOnClick;

            _recommendItemCollectList[i] = offsetObj.transform.Find("collect");
            EventTriggerListener.Get(_recommendItemCollectList[i]).onClick = RecommendItemCollectOnClick;

            _recommendItemNameList[i] = offsetObj.transform.Find("name");

            _recommendItemTextbgList[i] = offsetObj.transform.Find("TextBG");

            // Every overlay starts hidden; they appear only while the pointer is over the card.
            _recommendItemPlayList[i].gameObject.SetActive(false);
            _recommendItemCollectList[i].gameObject.SetActive(false);
            _recommendItemNameList[i].gameObject.SetActive(false);
            _recommendItemTextbgList[i].gameObject.SetActive(false);

            offsetObj.gameObject.SetActive(true);

            offsetObj.transform.Find("select_flag").gameObject.SetActive(false);
        }
    }

    //推荐正方体按钮鼠标事件
    private void RecommendItemOnEnter(GameObject obj, PointerEventData eventData)
    {
        int itemIndex = Helper.SubEndNum(obj.name,1);
        RecommendSelectItem(obj,true);
    }

    private void RecommendItemOnExit(GameObject obj, PointerEventData eventData)
    {
        int itemIndex = Helper.SubEndNum(obj.name, 1);
        RecommendSelectItem(obj, false);
    }

 

    /******播放********/
    private void RecommendItemPlayOnClick(GameObject obj, PointerEventData eventData)
    {       
        // The play button sits under the card's offset child, so the card's name is found two
        // parents up. Helper.SubEndNum turns that name into the item index.
        int itemIndex = Helper.SubEndNum(obj.transform.parent.parent.name, 1);
               
        // Play also adds the item to favorites before the "PlayVideo" notification is posted.
        CollectRecommendItem(itemIndex);

        VideoInfo info = new VideoInfo();
        info.id = _currentRecommendItemInfo[itemIndex].ref_id;
        info.title = _currentRecommendItemInfo[itemIndex].title;
        info.video_format = _currentRecommendItemInfo[itemIndex].type;
        info.from = -1;//1:last,2: fav,3: recent search
        NotificationCenter.GetInstance().PostNotification("PlayVideo",info);       
    }

    /******收藏按钮*****/
    private void RecommendItemCollectOnClick(GameObject obj, PointerEventData eventData)
    {      
        int itemIndex = Helper.SubEndNum(obj.transform.parent.parent.name, 1);
        CollectRecommendItem(itemIndex);
    }

    /**根据推荐项目 点击标签号去获取收藏信息*/
    private void CollectRecommendItem(int itemIndex)
    {
        // An empty list returns without effect. A non-empty list is indexed directly, so the index
        // must be below the item count.
        if (_currentRecommendItemInfo != null && _currentRecommendItemInfo.Count>0)
        {
            if (_currentRecommendItemInfo[itemIndex] != null)
            {
                VideoInfo info = new VideoInfo();
                info.id = _currentRecommendItemInfo[itemIndex].ref_id;
                info.title = _currentRecommendItemInfo[itemIndex].title;


                // An item already in favorites is not added again, and no notification is posted
                // for it.
                bool isCollected = FavoriteRmsManager.Instance.CheckItemIsCollect(info);
                if (isCollected)
                {
                    return;
                }

                FavoriteRmsManager.Instance.AddItemToFavorite(info);
                NotificationCenter.GetInstance().PostNotification("UIUpdateFavoriteListDisplay",true);

                // The icon refresh runs 0.4 seconds later through Invoke with the method name as a
                // string. Renaming RecommendItemUpdateCollectState breaks this call without any
                // compile error.
                Invoke("RecommendItemUpdateCollectState", 0.4f);
            }
        }
    }

    /**
     * 根据状态设置相应正方体是否被选中状态
     * 
     */
    private void RecommendSelectItem(GameObject obj,bool isSelect)
    {
        int itemIndex = Helper.SubEndNum(obj.name, 1);

        // The index comes from the card's own name, so the lookup expects card names that give the
        // card's array position.
        GameObject selectFlagObj = _recommendItemList[itemIndex].Find("offset/select_flag").gameObject;
        if (isSelect)
        {
            selectFlagObj.SetActive(true);

            _recommendItemPlayList[itemIndex].gameObject.SetActive(true);

            _recommendItemCollectList[itemIndex].gameObject.SetActive(true);
            _recommendItemNameList[itemIndex].gameObject.SetActive(true);
            _recommendItemTextbgList[itemIndex].gameObject.SetActive(true);

            // Raises the hovered card to local z -0.2 over 0.2 seconds; leaving the card tweens it
            // back to z 0.
            MoveZAction(obj, -0.2f,0.2f);
        }
        else
        {
            selectFlagObj.SetActive(false);
            _recommendItemPlayList[itemIndex].gameObject.SetActive(false);
            _recommendItemCollectList[itemIndex].gameObject.SetActive(false);
            _recommendItemNameList[itemIndex].gameObject.SetActive(false);
            _recommendItemTextbgList[itemIndex].gameObject.SetActive(false);

            MoveZAction(obj, 0, 0.2f);
        }
    }



    private void MoveZAction(GameObject obj, float zPos, float time = 0.2f)
    {
        // Passes false for DOTween's snapping flag, so the card moves smoothly to fractional
        // positions.
        obj.transform.DOLocalMoveZ(zPos, time, false);
    }
   

    public void StartDorterenGetInfoRecommendList()
    {
        
    }

    /**
    * 完成获取信息推荐列表
    * @param data 返回数据
    * */
    public void FinishDorterenGetInfoRecommendList(DorterenRPGetInfoRecommendList data)
    {
        if (data == null)
        {
            Debug.LogError("UIPlayRecommend FinishDorterenGetInfoRecommendList error!");
            return;
        }

        // A reply with an empty result_set leaves the previous items and cards as they were.
        if (data.data.result_set != null && data.data.result_set.Count > 0)
        {
            RecommendCallBack(data);
        }
    }

    //推荐信息 回调
    private void RecommendCallBack(DorterenRPGetInfoRecommendList data)
    {
        int recommend_item_count = data.data.result_set.Count;
        // Keeps only the first eight results; for example, 11 results fill the list with entries 0
        // to 7.
        if (recommend_item_count <= RECOMMEND_PRE_PAGE_NUM_MAX)
        {
            _currentRecommendItemInfo.Clear();
            _currentRecommendItemInfo.AddRange(data.data.result_set);
        }
        else
        {
            _currentRecommendItemInfo.Clear();
            for (int i = 0; i < RECOMMEND_PRE_PAGE_NUM_MAX; i++)
            {
                _currentRecommendItemInfo.Add(data.data.result_set[i]);
            }
        }


        //检测 返回数据 是否符合标准
        for (int i = 0; i < _currentRecommendItemInfo.Count; i++ )
        {
            // Logs once at the first item whose type is not 2 and stops checking. The item is
            // still kept and shown.
            if (_currentRecommendItemInfo[i].type != 2)
            {
                Debug.LogError("RecommendCallBack video type is error!");
                break;
            }
        }

        //计算数据页数
        int current_page_num;
        int page_max;
        string ou_page_tip;
        // The page figures computed here are only logged.
        MyMonoTools.CheckCurrentPage(
            data.data.per_page, 
            data.data.current_page, 
            data.data.total, 
            data.data.result_set.Count, 
            out current_page_num, 
            out page_max, 
            out ou_page_tip);

        //显示页数
        Debug.Log("current_page_num:" + current_page_num + "  page_max:" + page_max + "  ou_page_tip:" + ou_page_tip);
        
        //仍在 下载 则关闭 下载列表
        StopAllCoroutines();

        //检测数据量是否少于最大显示量 例如 只有4个 收到数据 则显示4个 最多8个
        RecommendCheckDisplayItemNum();
                
        StartCoroutine(LoadRecommendItemImage());

        //新加载 收藏标记
        RecommendItemUpdateCollectState();
    }

    /* 推荐 数据量 检测(例如 有时收到7个数据包 则只显示7个 如果有8个则显示8个)
    * 
    */
    private void RecommendCheckDisplayItemNum()
    {
        // Destroys the current texture of every card, including cards that end up hidden. With 5
        // items and 8 cards, cards 0 to 4 show their bg placeholder and cards 5 to 7 are hidden.
        for (int i = 0; i < _recommendItemList.Length; i++)
        {
            //加载图片纹理(Item_RawImge)  清理
            RawImage raw = _recommendItemList[i].GetComponent<RawImage>();
            Texture texTmep = raw.texture;
            Destroy(texTmep);

            if (i >= _currentRecommendItemInfo.Count)
            {
                _recommendItemList[i].gameObject.SetActive(false);
            }
            else
            {
                _recommendItemList[i].gameObject.SetActive(true);
                _recommendItemList[i].Find("offset/bg").gameObject.SetActive(true);

            }
        }
    }


    //加载列表图片
    private IEnumerator LoadRecommendItemImage()
    {
        // Images load one after another, each waiting for the previous one. A load in progress
        // ends when a new reply calls StopAllCoroutines.
        for (int i = 0 ;i < _currentRecommendItemInfo.Count;i++)
        {           
            string url = _currentRecommendItemInfo[i].pic;
                                    
            Transform gt = _recommendItemList[i];
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("LoadRecommendItemImage  icon url is Null ! id:"+_currentRecommendItemInfo[i].ref_id);
                // A missing picture URL skips this card, which keeps its bg placeholder and its old
                // title; later cards still load.
                continue;
            }

            if (_currentRecommendItemInfo[i].type != 2)
            {
                Debug.LogError("LoadRecommendItemImage  video type error ! "+_currentRecommendItemInfo[i].type);
            }
            
            
            // A cached picture loads from local storage; any other picture is downloaded. Both
            // paths then set the title and hide the bg placeholder.
            if (GEHttpUtils.getInstance().CheckIsHaveCache(url))
            {
                //加载本地图片
                yield return StartCoroutine(GEHttpUtils.getInstance().LoadLocalImage(url, gt.gameObject));

                gt.gameObject.SetActive(true);
                // The title is shortened by MyMonoTools.StringTrunCat with a limit of 6 and the
                // suffix "..".
                gt.Find("offset/name").GetComponent<Text>().text = MyMonoTools.StringTrunCat(_currentRecommendItemInfo[i].title,6,"..");
                _recommendItemList[i].Find("offset/bg").gameObject.SetActive(false);
            }
            else
            {
                yield return StartCoroutine(GEHttpUtils.getInstance().DownloadImage(url, gt.gameObject));
                gt.gameObject.SetActive(true);
                gt.Find("offset/name").GetComponent<Text>().text = MyMonoTools.StringTrunCat(_currentRecommendItemInfo[i].title, 6, "..");
                _recommendItemList[i].Find("offset/bg").gameObject.SetActive(false);
            }
        }

        yield return true;        
    }

    #region 数据变化时，右键按钮中收藏设置

    /**
     * 数据变化时，右键按钮中收藏设置
     */
    public void RecommendItemUpdateCollectState() {
        // Only cards that have an item are updated, so favorite buttons on hidden cards keep their
        // last state.
        for (int i = 0; i < _currentRecommendItemInfo.Count; ++i)
        {
            VideoInfo info = new VideoInfo();
            info.id = _currentRecommendItemInfo[i].ref_id;
            info.title = _currentRecommendItemInfo[i].title;

            bool isCollected = FavoriteRmsManager.Instance.CheckItemIsCollect(info);
            if (isCollected)    // 已经收藏
            {
                // A collected item gets the "yes" sprite and stops receiving clicks, so it cannot
                // be added twice from this card.
                MyMonoTools.SetObjIsClick(_recommendItemCollectList[i].gameObject, false);
                Image imageCollect = _recommendItemCollectList[i].GetComponent<Image>();
                imageCollect.sprite = _collect_yes.sprite;
                imageCollect.raycastTarget = false;
            }
            else
            {
                // 未收藏
                MyMonoTools.SetObjIsClick(_recommendItemCollectList[i].gameObject, true);
                Image imageCollect = _recommendItemCollectList[i].GetComponent<Image>();
                imageCollect.sprite = _collect_no.sprite;
                imageCollect.raycastTarget = true;// 如果这里不设置的话，则无法点击及调用
            }
        }
    }

    //[添加 取消收藏 通知 逻辑]
    private void NotificationUpdateCollectState(Notification notify)
    {
        // Ignores the notification until FirstAction has run and while the panel is inactive.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy)
        {
            RecommendItemUpdateCollectState();
        }
    }

    #endregion

    //= 接受通知
    // UI通知 立刻进行切屏
    private void NotificationUIImmediatelyAction(Notification notify)
    {
    }

    
    // 自身通知
    private void NotificationUISelfAction(Notification notify)
    {
        // Hides only when the panel is active and the notification carries true.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy && (bool)notify.Object == true)
        {
            this.Hide();
        }
        else
        {
        }
    }
    
    // UI通知 执行动作
    private void NotificationUIMoveAction(Notification notify)
    {
    }
}
