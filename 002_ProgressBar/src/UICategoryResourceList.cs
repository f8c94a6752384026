/*
 * Fills a fixed set of list slots with one page of a category's videos. The panel takes a
 * page-update notification only while it is active in the hierarchy. It keeps the notification's
 * request object and reuses its category and page size for every later page. The manager receives
 * each request with this panel as listener. The finish callback replaces the item list, updates
 * the page counters and tip, and restarts the slot-filling coroutine. Arrow clicks request the
 * neighbouring page within the bounds of the last response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 分类资源列表: answers the lists' "NormalPageUpdate" (8 a page) and "RecommendPageUpdate" (6 a
/// page) requests. It fetches the category's videos, shows them in slots (image, title), pages with
/// the arrows, and plays a clicked one through UIMainMenu. Slots are named with their index last.
/// </summary>
public class UICategoryResourceList : MonoBehaviour, DorterenGetCategoryResourceListListener
{
    public GameObject pageParent;
    public GameObject Left_Arrow;
    public GameObject Right_Arrow;
    public Text _page_num_tip;
    /// <summary>
    /// Only MyMonoTools.CheckCurrentPage sets the current page and page count, from a successful
    /// response. Until then both are 0, so neither arrow requests anything.
    /// </summary>
    private int _currentPageNum;
    private int PAGE_NUM_MAX;

    //资源列表 (RawImage, offset/name, offset/bg)
    [SerializeField]
    private Transform[] _itemList;

    private List<CategoryResourceItemInfo> _currentItemInfo = new List<CategoryResourceItemInfo>();
    /// <summary>
    /// Kept so that arrow clicks request with the same category and page size as the notification
    /// that opened the list.
    /// </summary>
    private DorterenRQGetCategoryResourceList _currentRequest;

    void Awake()
    {
        NotificationCenter.GetInstance().AddObserver(this, NotificationPageUpdate, "NormalPageUpdate");
        NotificationCenter.GetInstance().AddObserver(this, NotificationPageUpdate, "RecommendPageUpdate");
        EventTriggerListener.Get(Left_Arrow).onClick = PageLeftArrowClick;
        EventTriggerListener.Get(Right_Arrow).onClick = PageRightArrowClick;
        for (int i = 0; i < _itemList.Length; i++)
        {
            EventTriggerListener.Get(_itemList[i]).onClick = ItemOnClick;
        }
    }

    void OnDestroy()
    {
        NotificationCenter.GetInstance().RemoveObserver(this);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The object is a DorterenRQGetCategoryResourceList; only a shown list answers.
    /// </summary>
    private void NotificationPageUpdate(Notification notify)
    {
        if (gameObject.activeInHierarchy)
        {
            _currentRequest = (DorterenRQGetCategoryResourceList)notify.Object;
            RequestPage(_currentRequest.page);
        }
    }

    private void RequestPage(int page)
    {
        DorterenGetCategoryResourceListManager.Instance.RequestCategoryResourceList(this, _currentRequest.category_id, _currentRequest.per_page, page);
    }

    private void PageLeftArrowClick(GameObject obj, PointerEventData eventData)
    {
        if (_currentPageNum > 1)
        {
            RequestPage(_currentPageNum - 1);
        }
    }

    private void PageRightArrowClick(GameObject obj, PointerEventData eventData)
    {
        if (_currentPageNum < PAGE_NUM_MAX)
        {
            RequestPage(_currentPageNum + 1);
        }
    }

    private void ItemOnClick(GameObject obj, PointerEventData eventData)
    {
        // The slot index is the trailing number of the clicked object's name, so Res3 selects the
        // fourth current item. Slots past the page's items are hidden, so only filled slots can be
        // clicked.
        int index = Helper.SubEndNum(obj.name);
        VideoInfo info = new VideoInfo();
        info.id = _currentItemInfo[index].id;
        info.title = _currentItemInfo[index].title;
        info.video_format = _currentItemInfo[index].video_format;
        info.from = -1;
        UIMainMenu.Instance.Show(HomeEnum.TopMenuState.STATE_HIDE, info, false);
    }

    public void StartDorterenGetCategoryResourceList()
    {
    }

    public void FinishDorterenGetCategoryResourceList(DorterenRPGetCategoryResourceList data)
    {
        // A failed request or an error code leaves the page shown as it was.
        if (data == null || data.code != 2000 || data.data == null || data.data.result_set == null)
        {
            Debug.LogError("UICategoryResourceList FinishDorterenGetCategoryResourceList error!");
            return;
        }
        _currentItemInfo.Clear();
        _currentItemInfo.AddRange(data.data.result_set);
        string tip;
        MyMonoTools.CheckCurrentPage(data.data.per_page, data.data.current_page, data.data.total, _currentItemInfo.Count, out _currentPageNum, out PAGE_NUM_MAX, out tip);
        _page_num_tip.text = tip;
        pageParent.SetActive(PAGE_NUM_MAX > 1);

        // Stops an earlier page's image loading, including the loads it started on this behaviour,
        // so they can't write into slots refilled for this page.
        StopAllCoroutines();
        StartCoroutine(LoadItemProcess());
    }

    //填充资源: slots past the page's videos are hidden, images load one after another
    private IEnumerator LoadItemProcess()
    {
        for (int i = 0; i < _itemList.Length; i++)
        {
            // Every slot is reset first. With 6 recommended videos and 8 slots, the last two are
            // hidden and their names blanked.
            _itemList[i].gameObject.SetActive(i < _currentItemInfo.Count);
            _itemList[i].GetComponent<RawImage>().texture = null;
            _itemList[i].Find("offset/bg").gameObject.SetActive(true);
            _itemList[i].Find("offset/name").GetComponent<Text>().text = i < _currentItemInfo.Count ? MyMonoTools.StringTrunCat(_currentItemInfo[i].title, 8, "..") : string.Empty;
        }
        GEHttpUtils http = GEHttpUtils.getInstance();
        for (int i = 0; i < _currentItemInfo.Count && i < _itemList.Length; i++)
        {
            string url = _currentItemInfo[i].pic;
            if (string.IsNullOrEmpty(url))
            {
                continue;
            }
            GameObject go = _itemList[i].gameObject;
            // Images load one slot at a time: each cache read or download finishes before the next
            // slot starts. The cache is used whenever GEHttpUtils reports an entry for the URL.
            yield return StartCoroutine(http.CheckIsHaveCache(url) ? http.LoadLocalImage(url, go) : http.DownloadImage(url, go));
            // The background stays on only where the load left the RawImage texture null. Slots
            // with an empty pic are skipped and keep the background the reset loop turned on.
            _itemList[i].Find("offset/bg").gameObject.SetActive(go.GetComponent<RawImage>().texture == null);
        }
    }
}
