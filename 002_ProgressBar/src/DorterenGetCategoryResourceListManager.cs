/*
 * Requests one page of programmes inside a category, chosen by category id, and passes the parsed
 * reply to a listener. The singleton instance keeps a single listener field:
 * RequestCategoryResourceList overwrites it, builds the request with category_id, per_page and
 * page, and sends it as a GET via GEHttpUtils. RequestCategoryResourceListCallBack then parses the
 * body into the reply type and always calls the stored listener, even when nothing could be
 * parsed. Overlapping requests therefore report to the last listener set.
 */
using BestHTTP;
using LitJson;
using UnityEngine;

/// <summary>
/// 获取分级下节目列表
/// </summary>
public class DorterenGetCategoryResourceListManager
{
    private static DorterenGetCategoryResourceListManager _instance;

    private DorterenGetCategoryResourceListListener _listener;

    public static DorterenGetCategoryResourceListManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DorterenGetCategoryResourceListManager();
            }
            return _instance;
        }
    }

    public DorterenGetCategoryResourceListListener Listener
    {
        set
        {
            _listener = value;
        }
        get
        {
            return _listener;
        }
    }

    public void RequestCategoryResourceList(DorterenGetCategoryResourceListListener listener, int category_id, int per_page, int page)
    {
        _listener = listener;
        DorterenRQGetCategoryResourceList content = new DorterenRQGetCategoryResourceList();
        content.category_id = category_id;
        content.per_page = per_page;
        content.page = page;
        GEHttpUtils.getInstance().UrlPost("content/getcategoryresourcelist", content, RequestCategoryResourceListCallBack, HTTPMethods.Get);
    }

    // 返回主界面结果
    public void RequestCategoryResourceListCallBack(HTTPRequest request, HTTPResponse response)
    {
        // A missing response skips parsing and reports null; a parse failure only logs the raw
        // text and also reports null, so callers cannot tell the two apart.
        if (response == null)
        {
            _listener.FinishDorterenGetCategoryResourceList(null);
            return;
        }
        DorterenRPGetCategoryResourceList rp = null;
        try
        {
            rp = JsonMapper.ToObject<DorterenRPGetCategoryResourceList>(response.DataAsText);
        }
        catch
        {
            Debug.Log("Request Error! " + response.DataAsText);
        }
        _listener.FinishDorterenGetCategoryResourceList(rp);
    }
}
