/*
 * Shows one page of up to six brand entries in a fixed set of slots and turns pages by sending
 * category-list requests. Show resets the pager and asks DorterenGetCategoryListManager for page
 * 1. The reply arrives in FinishDorterenGetCategoryList, which stores the entries, updates the
 * page counter and text, resets the slots and starts a coroutine that downloads each entry's icon
 * into the slot with the same index. Hovering a slot raises its flag and moves it along z, and
 * clicking it posts a resource request for that brand through NotificationCenter. Button hooks and
 * notification observers are set up only in FirstAction, which the Instance getter runs when it
 * finds the panel inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

//品牌推荐
public class UIBrandList : MonoBehaviour , DorterenGetCategoryListListener{

    /// <summary>
    /// Filled lazily by the Instance getter.
    /// </summary>
    public static UIBrandList _instance;

    public GameObject pageParent;
    public GameObject Left_Arrow;
    public GameObject Right_Arrow;
    public Text _page_num_tip;
    private int _currentPageNum; //当前页
    /// <summary>
    /// Page count from the last usable reply. InitPageInfo resets it to 1, so the right arrow does
    /// nothing until a reply raises it.
    /// </summary>
    private int PAGE_NUM_MAX;  //总页数
    /// <summary>
    /// Page size sent with every category-list request in this class, both from Show and from page
    /// turns.
    /// </summary>
    private const int PRE_PAGE_NUM_MAX = 6; //每页最多资源数

    //资源列表
    [SerializeField]
    private Transform[] _brandList;

    //缓动参数
    private Transform _thisTransform;
    /// <summary>
    /// Rest position taken in FirstAction; inPos is the same point shifted 100 units along x.
    /// </summary>
    private Vector3 outPos;
    private Vector3 inPos;

    /// <summary>
    /// Entries of the last usable reply. Index i belongs to slot _brandList[i], and both the click
    /// handler and the icon loader rely on that pairing.
    /// </summary>
    private List<CategoryItemInfo> _currentItemInfo = new List<CategoryItemInfo>();
    /// <summary>
    /// Set by Show and cleared by the first usable reply, so only that reply triggers the
    /// recommendation request. A failed or empty reply leaves it set for the next usable one.
    /// </summary>
    private bool _isFirstOpen;//是否第一次打开
    /// <summary>
    /// Resolves the panel by its path under UIRootManager on first use. Whenever the panel is found
    /// inactive, it is switched on and FirstAction runs again, which repeats the observer and
    /// button registrations.
    /// </summary>
    public static UIBrandList Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject uiRoot = GameObject.Find("UIRootManager");
                GameObject target = uiRoot.transform.Find("Left/Pin0/UIBrandList").gameObject;
                if (target == null)
                {
                    Debug.Log("UIBrandList 没有挂载在界面上");
                }
                else
                {
                    _instance = target.GetComponent<UIBrandList>();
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
        // Caching the transform arms NotificationUISelfAction, which ignores notifications while
        // _thisTransform is null.
        _thisTransform = this.transform;
        outPos = _thisTransform.localPosition;
        inPos = new Vector3(outPos.x + 100, outPos.y, outPos.z);

        NotificationCenter.GetInstance().AddObserver(this, NotificationUISelfAction, "UISelfAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIMoveAction, "UIMoveAction");
        NotificationCenter.GetInstance().AddObserver(this, NotificationUIImmediatelyAction, "UIImmediatelyAction");
        
        //初始化显示
        Notification notify = new Notification("UISelfAction", false, null);
        // A false payload takes the handler's empty branch, so this call leaves the panel as it
        // is.
        NotificationUISelfAction(notify);
        ButtonAddListener();
    }

    /// <summary>
    /// Resets the pager to 1/1 before asking for page 1 with the given code. The slots keep their
    /// old content until FinishDorterenGetCategoryList handles the reply.
    /// </summary>
    public void Show(string code)
    {
        gameObject.SetActive(true);
        _isFirstOpen = true;
        InitDisplay();
        DorterenGetCategoryListManager.Instance.RequestCategoryList(this, 1, PRE_PAGE_NUM_MAX,code);
    }

    /// <summary>
    /// With false, the panel deactivates through NotificationUISelfAction, provided FirstAction has
    /// run and the panel is active. With true, the request goes to the immediate-action handler.
    /// </summary>
    public void Hide(bool isUIAction)
    {
        if(isUIAction)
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


    /// <summary>
    /// Hooks both arrows and every slot, and resets each slot to unselected with its placeholder
    /// background showing.
    /// </summary>
    private void ButtonAddListener()
    {
        EventTriggerListener.Get(Left_Arrow).onClick = PageLeftArrowClick;
        EventTriggerListener.Get(Right_Arrow).onClick = PageRightArrowClick;
        for (int i = 0, count = _brandList.Length; i < count; i++)
        {
            EventTriggerListener.Get(_brandList[i]).onEnter = BrandItemOnEnter;
            EventTriggerListener.Get(_brandList[i]).onExit = BrandItemOnExit;
            EventTriggerListener.Get(_brandList[i]).onClick = BrandItemOnClick;

            GameObject offset = _brandList[i].Find("offset").gameObject;
            offset.transform.Find("select_flag").gameObject.SetActive(false);
            offset.transform.Find("bg").gameObject.SetActive(true);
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


    #region 按钮按下时动画方式
    //左右翻页箭头
    private void PageLeftArrowClick(GameObject obj, PointerEventData eventData)
    {
        // The next page is asked for and _currentPageNum follows the reply, so a failed or empty
        // reply leaves it on the page shown.
        if (_currentPageNum <= 1)
        {
            Debug.Log("已经到首页了！");
        }
        else
        {
            ChangePage(true);
        }
    }

    private void PageRightArrowClick(GameObject obj, PointerEventData eventData)
    {
        // While PAGE_NUM_MAX is still 1 after InitPageInfo, this arrow only logs until a reply
        // reports more pages.
        if (_currentPageNum >= PAGE_NUM_MAX)
        {
            Debug.Log("已经到最后一页！");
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
            // Page turns use the code of TopMenuConfigManager item 1, not the code passed to Show.
            // From page 2, this asks for page 1 with six entries.
            DorterenGetCategoryListManager.Instance.RequestCategoryList(this, _currentPageNum - 1, PRE_PAGE_NUM_MAX, Singleton<TopMenuConfigManager>.Instance.GetItem(1).code);
        }
        else
        {
            Debug.Log("右翻页");
            DorterenGetCategoryListManager.Instance.RequestCategoryList(this, _currentPageNum + 1, PRE_PAGE_NUM_MAX, Singleton<TopMenuConfigManager>.Instance.GetItem(1).code);
        }
    }

    //推荐资源点击事件
    private void BrandItemOnEnter(GameObject obj, PointerEventData eventData)
    {
        // Shows the hover flag and tweens the slot to local z -0.2 over 0.2 s; BrandItemOnExit
        // hides the flag and tweens the slot back to 0.
        obj.transform.Find("offset").Find("select_flag").gameObject.SetActive(true);
        MoveZAction(obj, -0.2f);
    }

    private void BrandItemOnExit(GameObject obj, PointerEventData eventData)
    {
        // Clearing the flag here also removes the mark that SetItemSelected sets on click.
        obj.transform.Find("offset").Find("select_flag").gameObject.SetActive(false);
        MoveZAction(obj, 0f);
    }

    private void BrandItemOnClick(GameObject obj, PointerEventData eventData)
    {
        // The slot index comes from the trailing number of the object's name.
        int id = Helper.SubEndNum(obj.name);
        Debug.Log("点击了品牌:" + id);
        // A slot beyond the loaded entries does nothing.
        if (id >= _currentItemInfo.Count)
        {
            return;
        }
        int category_id = _currentItemInfo[id].id;

        //ui显示处理
        SetItemSelected(id);

        //请求部件列表
        RequestCategoryResourceList(category_id, true);
    }

    //缓动动画
    private void MoveZAction(GameObject obj, float zPos, float time = 0.2f)
    {
        // Tweens only the local z coordinate, over time seconds.
        obj.transform.DOLocalMoveZ(zPos, time);
    }
    #endregion

    //访问个品牌的资源，推拉2个表
    private void RequestCategoryResourceList(int category_id, bool isNormal)
    {
        //请求1品牌的
        DorterenRQGetCategoryResourceList category = new DorterenRQGetCategoryResourceList();
        category.category_id = category_id;
        category.page = 1;

        // A click asks for 8 entries under "NormalPageUpdate", while the first-open call asks for
        // 6 under "RecommendPageUpdate". Either way the request object is handed to
        // NotificationCenter observers, and no reply comes back to this class.
        if (isNormal)
        {
            category.per_page = 8;
            NotificationCenter.GetInstance().PostNotification("NormalPageUpdate", category);
        }
        else
        {
            category.per_page = 6;
            NotificationCenter.GetInstance().PostNotification("RecommendPageUpdate", category);
        }
    }

    /// <summary>
    /// 控制栏目图片的被选状态显示（白色大框），约定资源列表【从0开始算索引】
    /// </summary>
    private void SetItemSelected(int id)
    {
        // Turns on the flag of slot id and turns off all the others; an id outside the slots
        // clears them all.
        for (int i = 0, count = _brandList.Length; i < count; i++)
        {
            GameObject selectedFlag = _brandList[i].Find("offset/select_flag").gameObject;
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

    public void StartDorterenGetCategoryList()
    {
        
    }

    public void FinishDorterenGetCategoryList(DorterenRPGetCategoryList data)
    {
        // A null reply is logged and dropped. A non-2000 code or an empty result set is dropped
        // silently, which keeps the current page, text and slots.
        if(data == null)
        {
            Debug.LogError("UIBrandList FinishDorterenGetPartRecommendList error!");
            return;
        }
        if (data.code == 2000 && data.data.result_set != null && data.data.result_set.Count > 0)
        {
            // The list is replaced only here, once the reply is known to be usable.
            _currentItemInfo.Clear();
            _currentItemInfo.AddRange(data.data.result_set);

            int current_page_num;
            int page_max;
            string ou_page_tip;
            // Page number, page count and the "current/total" text all come from the server's
            // paging fields.
            MyMonoTools.CheckCurrentPage(data.data.per_page,data.data.current_page,data.data.total, data.data.result_set.Count, out current_page_num, out page_max,out ou_page_tip);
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

            // Stops an icon download still running for the previous page, which would otherwise
            // write old icons into the refilled slots by index.
            StopAllCoroutines();
            CheckDisplayItemNum();
            StartCoroutine(LoadRecommendItemImage());

            //刷新推荐列表
            if(_isFirstOpen)
            {
                _isFirstOpen = false;//是否第一次打开
                if( _currentItemInfo.Count >0)
                {
                    // Recommendation list for the first brand, requested once per Show.
                    int req_category_id = _currentItemInfo[0].id;
                    RequestCategoryResourceList(req_category_id, false);
                }
            }
        }
    }


    //检查资源个数是否是刚好对应，      把资源放入已经生成好的ui中
    private void CheckDisplayItemNum()
    {
        for (int i = 0; i < _brandList.Length; i++)
        {
            // The texture each slot got from the last load is destroyed before new icons arrive.
            Texture texture = _brandList[i].GetComponent<RawImage>().texture;
            Destroy(texture);
            // Slots past the reply's entries stay visible with their background and get an enabled
            // InteractiveGo with SetMid(10). Filled slots have that component destroyed and show
            // their background until the icon loads.
            if (i >= _currentItemInfo.Count)
            {
                _brandList[i].gameObject.SetActive(true);
                _brandList[i].Find("offset").Find("bg").gameObject.SetActive(true);

                InteractiveGo interactive = MyMonoTools.GetOrAddComponent<InteractiveGo>(_brandList[i].gameObject);
                if (interactive)
                {
                    interactive.enabled = true;
                    interactive.SetMid(10);
                }
            }
            else
            {
                _brandList[i].gameObject.SetActive(true);

                InteractiveGo interactive = MyMonoTools.GetOrAddComponent<InteractiveGo>(_brandList[i].gameObject);
                Destroy(interactive);

                _brandList[i].Find("offset").Find("bg").gameObject.SetActive(true);
            }
        }
    }

    //作用，获取资源，将资源贴图进行对应处理，获取到列表资源后，进行处理 
    private IEnumerator LoadRecommendItemImage()
    {
        // Downloads one icon at a time, in list order. On success, slot i gets the texture and its
        // bg is hidden. On an error or a zero-size download, the bg stays.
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
                    Transform selectObject = _brandList[i];
                    selectObject.gameObject.SetActive(true);
                    selectObject.GetComponent<RawImage>().texture = request.texture;
                    selectObject.transform.Find("offset").Find("bg").gameObject.SetActive(false);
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
    }

    private void NotificationUISelfAction(Notification notify)
    {
        // Ignored before FirstAction has cached the transform or while the panel is inactive.
        if (_thisTransform == null || !_thisTransform.gameObject.activeInHierarchy)
        {
            return;
        }
        // The payload must be a boxed bool: true deactivates the panel, false does nothing.
        if ((bool)notify.Object)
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
