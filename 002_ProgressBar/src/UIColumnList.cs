/*
 * Shows one page of up to nine columns, each slot with an icon and a title, and pages through them
 * with category-list requests that use the menu code passed to Show. FinishDorterenGetCategoryList
 * takes each usable reply and updates the page counter and text. It then fills or hides the slots,
 * starts a sequential icon download and posts a resource request for the first column of the page.
 * Clicking a slot marks it and posts the same request for that column. FirstAction registers the
 * notification observers and click handlers, and the Instance getter runs it whenever it finds the
 * panel inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//栏目列表
public class UIColumnList : MonoBehaviour , DorterenGetCategoryListListener{

    /// <summary>
    /// Filled lazily by the Instance getter.
    /// </summary>
    public static UIColumnList _instance;

    public GameObject pageParent;
    public GameObject Left_Arrow;
    public GameObject Right_Arrow;
    public Text _page_num_tip;
    private int _currentPageNum; //当前页
    /// <summary>
    /// Page count from the last usable reply; InitPageInfo resets it to 1.
    /// </summary>
    private int PAGE_NUM_MAX;  //总页数
    /// <summary>
    /// Page size of every category-list request in this class.
    /// </summary>
    private const int PRE_PAGE_NUM_MAX = 9; //每页最多资源数

    //资源列表
    [SerializeField]
    private Transform[] _itemList;

    //缓动参数
    private Transform _thisTransform;
    private Vector3 outPos;
    private Vector3 inPos;

    /// <summary>
    /// Entries of the last usable reply, where index i belongs to _itemList[i].
    /// </summary>
    private List<CategoryItemInfo> _currentItemInfo = new List<CategoryItemInfo>();
    /// <summary>
    /// Code given to Show, reused by every page turn.
    /// </summary>
    private string _currentMenuCode;//当前菜单的code

    /// <summary>
    /// Resolves the panel by its path under UIRootManager on first use. Whenever the panel is found
    /// inactive, it is switched on and FirstAction runs again, which repeats the observer and click
    /// registrations.
    /// </summary>
    public static UIColumnList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject uiRoot = GameObject.Find("UIRootManager");
                GameObject target = uiRoot.transform.Find("Left/Pin0/UIColumnList").gameObject;  
                if (target == null)
                {
                    Debug.Log("UIColumnList 没有挂载在界面上");
                }
                else
                {
                    _instance = target.GetComponent<UIColumnList>();
                }
            }
            if (!_instance.gameObject.activeInHierarchy)
            {
                _instance.gameObject.SetActive(true);
                _instance.FirstAction();
            }
            return _instance;
        }
    }

    void Awake()
    {
        
    }


    void Start () {
        
    }
	
    // Update is called once per frame
    void Update () {
    }

    private void InitDisplay()
    {
        InitPageInfo();
    }

    private void FirstAction()
    {
        // Caching the transform arms both hide handlers, which do nothing while it is null.
        _thisTransform = this.transform;
        outPos = _thisTransform.localPosition;
        inPos = new Vector3(outPos.x + 100, outPos.y, outPos.z);

        NotificationCenter.GetInstance().AddObserver(this, NotificationUISelfAction, "UISelfAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIMoveAction, "UIMoveAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIImmediatelyAction, "UIImmediatelyAction");
        
        //初始化显示
        Notification notify = new Notification("UISelfAction", false, null);
        // A false payload fails the handler's condition, so nothing changes.
        NotificationUISelfAction(notify);
        ButtonAddListener();
    }

    /// <summary>
    /// Stores the code for later page turns, asks for page 1 with nine entries, then resets the
    /// pager through Show().
    /// </summary>
    public void Show(string menuCode)
    {
        gameObject.SetActive(true);
        _currentMenuCode = menuCode;
        _currentPageNum =1;
        DorterenGetCategoryListManager.Instance.RequestCategoryList(this, 1, PRE_PAGE_NUM_MAX, _currentMenuCode);
        Show();
    }

    /// <summary>
    /// Both branches end in Hide() when FirstAction has run, the panel is active and the payload is
    /// true. True goes through the immediate-action handler and false through the self-action
    /// handler.
    /// </summary>
    public void Hide(bool isUIAction)
    {
        if (isUIAction)
        {
            QuickHide();
        }
        else
        {
            Notification notify = new Notification("UISelfAction", true, null);
            NotificationUISelfAction(notify);
        }
    }

    public void QuickHide()
    {
        Notification notify = new Notification("UIImmediatelyAction", true, null);
        NotificationUIImmediatelyAction(notify);
    }

    public void Show()
    {
        InitDisplay();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unregisters from NotificationCenter before the GameObject is destroyed.
    /// </summary>
    public void Close()
    {
        NotificationCenter.GetInstance().RemoveObserver(this);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }


    private void ButtonAddListener()
    {
        EventTriggerListener.Get(Left_Arrow).onClick = PageLeftArrowClick;
        EventTriggerListener.Get(Right_Arrow).onClick = PageRightArrowClick;
        // Only clicks are hooked here; the hover handlers further down are not attached.
        for (int i = 0, count = _itemList.Length; i < count; i++)
        {
            EventTriggerListener.Get(_itemList[i]).onClick = BrandItemOnClick;
        }
        // -1 matches no slot, so every select flag starts off.
        SetItemSelected(-1);
    }

    /// <summary>
    /// 控制栏目图片的被选状态显示（白色大框），约定资源列表【从0开始算索引】
    /// </summary>
    private void SetItemSelected(int id)
    {
        // Turns on the flag for slot id only; any other id, such as -1, clears them all.
        for (int i = 0, count = _itemList.Length; i < count; i++)
        {
            GameObject selectedFlag = _itemList[i].Find("select_flag").gameObject;
            if (id == i)
            {
                selectedFlag.SetActive(true);
            }
            else
            {
                selectedFlag.SetActive(false);
            }
        }
    }


    ///初始化页码信息
    private void InitPageInfo()
    {
        _currentPageNum = 1;  //第一页
        PAGE_NUM_MAX = 1; //待请求数据，根据网络数据进行更新
        // Gives the text "1/1" right after the reset.
        _page_num_tip.text = GetPageNumTip(_currentPageNum);
    }

    //页码显示
    private string GetPageNumTip(int currentPage)
    {
        // A negative page is only logged; the text is built anyway.
        if (currentPage < 0)
        {
            Debug.LogError("GetPageNumTip:" + currentPage);
        }
        return currentPage + "/" + PAGE_NUM_MAX;
    }


    #region 逻辑部分
    //左右翻页箭头
    private void PageLeftArrowClick(GameObject obj, PointerEventData eventData)
    {
        // As in the brand list, the next page is asked for and the counter follows the reply, so an
        // empty or failed reply leaves it on the page shown.
        if (_currentPageNum <= 1)
        {
            Debug.Log(" 栏目 已经到首页了！");
        }
        else
        {
            ChangePage(true);
        }
    }

    private void PageRightArrowClick(GameObject obj, PointerEventData eventData)
    {
        // While PAGE_NUM_MAX is 1 after InitPageInfo, this arrow only logs until a reply reports
        // more pages.
        if (_currentPageNum >= PAGE_NUM_MAX)
        {
            Debug.Log("栏目  已经到最后一页！");
        }
        else
        {
            ChangePage(false);
        }
    }

    ///翻页，请求对应页的数据，收到后刷新界面
    ///现在 翻页变成了 按键状态，按下翻页
    private void ChangePage(bool isleft)
    {
        if (isleft)
        {
            Debug.Log("左翻页");
            // On page 3, this asks for page 2 with nine entries under the stored menu code.
            DorterenGetCategoryListManager.Instance.RequestCategoryList(this, _currentPageNum - 1, PRE_PAGE_NUM_MAX, _currentMenuCode);
        }
        else
        {
            Debug.Log("右翻页");
            DorterenGetCategoryListManager.Instance.RequestCategoryList(this, _currentPageNum + 1, PRE_PAGE_NUM_MAX, _currentMenuCode);
        }
    }

    //推荐资源点击事件
    private void BrandItemOnEnter(GameObject obj, PointerEventData eventData)
    {

    }

    private void BrandItemOnExit(GameObject obj, PointerEventData eventData)
    {

    }

    //缓动动画
    private void MoveZAction(GameObject obj, float zPos, float time =0.2f)
    {
        // Tweens only the local z coordinate, over time seconds.
        obj.transform.DOLocalMoveZ(zPos,time);
    }

    private void BrandItemOnClick(GameObject obj, PointerEventData eventData)
    {
        // Item object names must end in their 0-based slot index; a slot past the loaded entries
        // does nothing.
        int id = Helper.SubEndNum(obj.name);
        Debug.Log("点击了栏目:" + id);
        if (id >= _currentItemInfo.Count)
        {
            return;
        }
        int category_id = _currentItemInfo[id].id;

        //ui显示处理
        SetItemSelected(id);

        //请求后部资源列表
        RequestCategoryResourceList(category_id);
    }
    #endregion

    //访问个品牌的资源，推拉2个表
    private void RequestCategoryResourceList(int category_id)
    {
        //请求1品牌的
        DorterenRQGetCategoryResourceList category = new DorterenRQGetCategoryResourceList();
        // The request always asks for page 1 with eight entries and is posted as
        // "NormalPageUpdate". The observers that receive it do the fetching; no reply comes back
        // to this class.
        category.category_id = category_id;
        category.per_page = 8;
        category.page = 1;
        NotificationCenter.GetInstance().PostNotification("NormalPageUpdate", category);
    }

    public void StartDorterenGetCategoryList()
    {
        
    }

    public void FinishDorterenGetCategoryList(DorterenRPGetCategoryList data)
    {
        
        if(data == null)
        {
            // A null reply is logged and dropped.
            Debug.LogError("UIColumnList FinishDorterenGetCategoryList error!");
            return;
        }
        // A non-2000 code or an empty result set is dropped silently, leaving the page, text,
        // slots and selection as they were.
        if (data.code == 2000 && data.data.result_set != null && data.data.result_set.Count > 0)
        {
            _currentItemInfo.Clear();
            _currentItemInfo.AddRange(data.data.result_set);

            int current_page_num;
            int page_max;
            string ou_page_tip;
            MyMonoTools.CheckCurrentPage(data.data.per_page, data.data.current_page, data.data.total, data.data.result_set.Count, out current_page_num, out page_max, out ou_page_tip);
            Debug.Log("current_page_num:" + current_page_num + "  page_max:" + page_max + "  ou_page_tip:" + ou_page_tip);
            _page_num_tip.text = ou_page_tip;
            _currentPageNum = current_page_num;
            PAGE_NUM_MAX = page_max;
            // The arrows' parent is shown only when there is more than one page.
            if (PAGE_NUM_MAX > 1)
            {
                pageParent.SetActive(true);
            }
            else
            {
                pageParent.SetActive(false);
            }

            // Stops an icon download still running for the previous page, so it cannot write old
            // icons into the refilled slots by index.
            StopAllCoroutines();
            CheckDisplayItemNum();
            StartCoroutine(LoadRecommendItemImage());
            //初始化底部spokenperson列表
            RequestCategoryResourceList(_currentItemInfo[0].id);
        }
    }

    //检查资源个数是否是刚好对应，      把资源放入已经生成好的ui中
    private void CheckDisplayItemNum()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            // The Icon texture from the previous load is destroyed before the slot is refilled.
            Texture texture = _itemList[i].Find("Icon").GetComponent<RawImage>().texture;
            Destroy(texture);
            // Slots past the entries are hidden. Filled slots show their title at once, and the
            // icon follows when its download finishes.
            if (i >= _currentItemInfo.Count)
            {
                _itemList[i].gameObject.SetActive(false);
            }
            else
            {
                _itemList[i].gameObject.SetActive(true);
                _itemList[i].Find("Text").GetComponent<Text>().text = _currentItemInfo[i].title;
            }
        }
    }

    //作用，获取资源，将资源贴图进行对应处理，获取到列表资源后，进行处理 
    private IEnumerator LoadRecommendItemImage()
    {
        // Downloads one icon at a time, in list order. A missing icon URL, an error or a zero-size
        // download is logged and leaves that slot without an icon.
        for (int i = 0; i < _currentItemInfo.Count; ++i)
        {
            if (_currentItemInfo[i].icon != null && !_currentItemInfo[i].icon.Equals(string.Empty))
            {
                WWW request = new WWW(_currentItemInfo[i].icon);
                yield return request;

                if (!string.IsNullOrEmpty(request.error) || request.size == 0)
                {
                    string error = string.IsNullOrEmpty(request.error) ? string.Empty : request.error;
                    Debug.LogError("LoadRecommendItemImage error:" + error);
                }
                else
                {
                    //加载图片成功
                    Transform selectObject = _itemList[i];
                    selectObject.gameObject.SetActive(true);
                    selectObject.Find("Icon").GetComponent<RawImage>().texture = request.texture;
                }
                request.Dispose();
            }
            else
            {
                Debug.LogError("_currentItemInfo[i].icon is null" + _currentItemInfo[i].title);
            }
        }
        yield return true;
    }

    #region 缓动动作
    private void NotificationUIImmediatelyAction(Notification notify)
    {

        // The && stops before the cast, so the payload is read only when the panel is set up and
        // active. At that point it must be a boxed bool.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy && (bool)notify.Object)
        {
            Hide();
        }
        else
        {
            
        }
    }

    private void NotificationUISelfAction(Notification notify)
    {
        // Applies the same rule as the immediate handler, so both notifications hide the panel in
        // the same way.
        if (_thisTransform != null && _thisTransform.gameObject.activeInHierarchy && (bool)notify.Object)
        {
            Hide();
        }
        else
        {
            
        }
    }

    private void NotificationUIMoveAction(Notification notify)
    {
        
    }
    #endregion
}
