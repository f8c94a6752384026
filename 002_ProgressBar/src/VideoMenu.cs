/*
 * Shows a paged grid of 18 poster tiles for a video list fetched over HTTP and cached in a static
 * list shared by every instance. Show and the page buttons go through ShowPage, which hides all
 * tiles, stops earlier loads and starts LoadProcess; that coroutine fetches any missing entries,
 * then downloads each poster in turn and reveals its tile. Clicking a tile maps its name and the
 * current page to a cached entry and passes it to the parent's Desktop.ShowMovie. LoadProgramList,
 * a separate per-category loader, fills other static caches.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class VideoMenu : MonoBehaviour {

    [SerializeField]
    private GameObject m_ItemPrefab; 
    private Desktop m_Desktop;
    [SerializeField]
    private GameObject m_Pre, m_Back, m_Next;
    [SerializeField]
    private Transform m_ItemContainer;
    private int m_CurPage;
    private List<GameObject> m_listButton = new List<GameObject>();
    /// <summary>
    /// Tiles per page, and also the stride between page start indices, so page 2 starts at entry
    /// 36.
    /// </summary>
    private const int m_MaxItemNum = 18;
    private const string ItemName = "Item";
    /// <summary>
    /// 视频列表信息
    /// </summary>
    private static List<VideoCategory> sVideoCategory = new List<VideoCategory>();
    /// <summary>
    /// Per-category program lists and their server totals, keyed by category code and shared by all
    /// instances.
    /// </summary>
    private static Dictionary<string, List<ProgramInfo>> sVideoInfo = new Dictionary<string, List<ProgramInfo>>();
    public static Dictionary<string, int> sProgramMaxNum = new Dictionary<string, int>();
    private RecentMgr m_RecentMgr;
    /// <summary>
    /// 视频类型
    /// </summary>
    private enumType.MENU_TYPE m_ShowType;
    private const string sCurCategory = "1";
    /// <summary>
    /// Upper bound that OnNextClick uses to stop paging; it does not limit how many entries are
    /// cached.
    /// </summary>
    const int cMaxVideoNum = 50;
    /// <summary>
    /// Static, so fetched entries stay cached across visits and later pages append to them.
    /// </summary>
    static List<OldVideoInfo> m_VideoList = new List<OldVideoInfo>();

    void Start()
    {
        EventTriggerListener.Get(m_Back).onClick = OnBackClick;
        EventTriggerListener.Get(m_Next).onClick = OnNextClick;
        EventTriggerListener.Get(m_Pre).onClick = OnPreClick;

        // Tiles are named Item0 to Item17; OnItemClick parses that suffix back into a slot index,
        // so the naming must match.
        for (int i = 0; i < m_MaxItemNum; i++ )
        {
            GameObject item = Instantiate(m_ItemPrefab);
            item.name = ItemName + i;
            item.transform.SetParent(m_ItemContainer.transform, false);
            EventTriggerListener.Get(item).onClick = OnItemClick;
            m_listButton.Add(item);
        }

        // Needs a scene object named RecentMgr and a Desktop on the parent; m_Desktop serves tile
        // and back clicks.
        m_RecentMgr = GameObject.Find("RecentMgr").GetComponent<RecentMgr>();
        m_Desktop = transform.parent.GetComponent<Desktop>();
    }

    void OnItemClick(GameObject go, PointerEventData eventData)
    {
        // For example, tile "Item5" on page 2 reads entry 2*18+5 = 41; that entry's id string must
        // parse as an int.
        int index = int.Parse(go.name.Substring(ItemName.Length));
        Debug.Log("点击了item:" + index);
        OldVideoInfo info = m_VideoList[m_CurPage * m_MaxItemNum + index];
        ProgramInfo progInfo = new ProgramInfo();
        progInfo.programId = int.Parse(info.id);
        progInfo.name = info.title;
        progInfo.type = 0;
        m_Desktop.ShowMovie(m_ShowType, progInfo);
    }

    void OnPreClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击了前一页:");
        // Blocks only on page 0, where (0-1)*18 is negative.
        if ((m_CurPage - 1) * m_MaxItemNum < 0) { return; }
        ShowPage(m_CurPage -1);
    }

    void OnNextClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击了后一页:");
        // Going from page 1 to 2 passes because 50 < 36 is false, but from page 2, 50 < 54 stops
        // it, so pages 0 to 2 are reachable and page 2 covers entries 36 to 53.
        if (cMaxVideoNum < (m_CurPage + 1) * m_MaxItemNum) { return; }
        ShowPage(m_CurPage + 1);
    }


    void OnBackClick(GameObject go, PointerEventData eventData)
    {
        Debug.Log("点击了返回:");
        m_Desktop.ChangeSelect(enumType.CONTENT_TYPE.HOME);
        m_Desktop.ShowHome();
    }

    /// <summary>
    /// Builds the ProgramList URL from categoryCode, pageStart and pageSize. On success, the first
    /// response for a category creates its list and records result.count as its total, and every
    /// response appends its items.
    /// </summary>
    IEnumerator LoadProgramList(string categoryCode, int pageStart, int pageSize, System.Action callback)
    {
        UrlHelper uHelper = new UrlHelper(IntentAddress.Address + "/API/V1/Category/ProgramList");
        uHelper.AddParam("categoryCode", categoryCode);
        uHelper.AddParam("pageStart", pageStart);
        uHelper.AddParam("pageSize", pageSize);
        yield return StartCoroutine(HttpCamera.HttpRequest<VideoProgramWrap>(uHelper.Url, (err, wraper) =>
        {
            if (!string.IsNullOrEmpty(err))
            {
                Debug.LogError("LPL 失败:" + err);
                // The error path invokes callback too, so callers are not left waiting.
                callback();
                return;
            }
            List<ProgramInfo> listProgram;
            if(!sVideoInfo.TryGetValue(categoryCode, out listProgram))
            {
                listProgram = new List<ProgramInfo>();
                sVideoInfo[categoryCode] = listProgram;
                sProgramMaxNum[categoryCode] = wraper.result.count;
            }

            listProgram.AddRange(wraper.result.list);
            callback();
        }));
    }

    IEnumerator LoadProcess(int startIndex)
    {
        string requestErr = null;
        string requestData = null;
        // Fetches only when the cache does not reach startIndex: everything from the end of the
        // cache to the end of this page, so appending leaves no gap.
        if (m_VideoList.Count - 1 < startIndex)
        {
            WWWForm form = new WWWForm();
            // The "page" field carries the item offset, e.g. 18 when the cache holds page 0.
            form.AddField("page", m_VideoList.Count);
            form.AddField("num", startIndex + m_MaxItemNum - m_VideoList.Count);
            form.AddField("classify", 0);
            form.AddField("doublescreen", 0);
            form.AddField("type", 0);
            yield return StartCoroutine(NewVideoInfo.RequestProcess("http://www.moviehub.example/api/gameapi/movieonline", form, (err, data) =>
            {
                requestErr = err;
                requestData = data;
            }));

            if (!string.IsNullOrEmpty(requestErr))
            {
                Debug.LogError(requestErr);
                // A failed request ends the coroutine with every tile still hidden by ShowPage.
                yield break;
            }
        
            // New entries are appended after the cached ones, so an entry's list position stays
            // its global index.
            OldVideoListWrap wrap = LitJson.JsonMapper.ToObject<OldVideoListWrap>(requestData);
            m_VideoList.AddRange(wrap.data);
        }

        // A cache that already reaches startIndex is used as is, even if short: with 20 cached
        // entries, page 1 fills two tiles and hides the other 16.
        for (int i = 0; i < m_MaxItemNum; i++)
        {
            int infoIndex = startIndex + i;
            if (m_VideoList.Count <= infoIndex)
            {
                m_listButton[i].SetActive(false);
                continue;
            }

            OldVideoInfo pInfo = m_VideoList[infoIndex];

            UnityEngine.WWW logoRequest = new UnityEngine.WWW(pInfo.icon);
            // Posters download one at a time, so each tile waits for the ones before it.
            yield return logoRequest;
            // A failed or empty poster leaves its tile hidden; the rest of the page still loads.
            if (!string.IsNullOrEmpty(logoRequest.error) || logoRequest.size == 0)
            {
                string error = string.IsNullOrEmpty(logoRequest.error) ? string.Empty : logoRequest.error;
                UnityEngine.Debug.Log("下载海报出错:" + error);
                logoRequest.Dispose();
                continue;
            }
            GameObject go = m_listButton[i];
            go.SetActive(true);
            RawImage image = go.GetComponent<RawImage>();
            image.texture = logoRequest.texture;
            go.transform.Find("Text").GetComponent<Text>().text = Helper.ToShortName(pInfo.title);
            logoRequest.Dispose();
        }

    }

    /// <summary>
    /// The type is kept for OnItemClick, which forwards it to ShowMovie.
    /// </summary>
    public void Show(enumType.MENU_TYPE type)
    {
        m_ShowType = type;
        ShowPage(0);
    }

    void ShowPage(int page)
    {
        m_CurPage = page;

        for (int i = 0, maxItem = m_listButton.Count; i < maxItem; i++)
        {
            m_listButton[i].SetActive(false);    
        }

        // Stops every coroutine on this behaviour, including any running LoadProgramList, so a
        // slower earlier page cannot keep filling tiles.
        StopAllCoroutines();
        StartCoroutine(LoadProcess(page * m_MaxItemNum));
    }
}
