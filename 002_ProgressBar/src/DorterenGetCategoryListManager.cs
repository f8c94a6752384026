/*
 * Requests one page of the category list for a menu code and hands the parsed reply to a listener.
 * RequestCategoryList stores the listener on the lazily created singleton, fills the request
 * object and sends it through GEHttpUtils as a GET to content/getcategorylist.
 * RequestCategoryListCallBack later deserializes the body with LitJson and reports it to whichever
 * listener was stored last. Since one listener field is shared, a second request made before the
 * first reply arrives sends both replies to the newer listener.
 */
using BestHTTP;
using LitJson;
using UnityEngine;

/// <summary>
/// 获取分类列表
/// </summary>
public class DorterenGetCategoryListManager
{
    private static DorterenGetCategoryListManager _instance;

    private DorterenGetCategoryListListener _listener;

    public static DorterenGetCategoryListManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DorterenGetCategoryListManager();
            }
            return _instance;
        }
    }

    public DorterenGetCategoryListListener Listener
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

    public void RequestCategoryList(DorterenGetCategoryListListener listener, int pageIndex, int per_page, string code)
    {
        _listener = listener;
        DorterenRQGetCategoryList content = new DorterenRQGetCategoryList();
        content.menu_code = code;
        content.per_page = per_page;
        content.page = pageIndex;
        GEHttpUtils.getInstance().UrlPost("content/getcategorylist", content, RequestCategoryListCallBack, HTTPMethods.Get);
    }

    // 返回主界面结果
    public void RequestCategoryListCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            _listener.FinishDorterenGetCategoryList(null);
            return;
        }
        // rp stays null when the body fails to parse, so the listener gets null both for a missing
        // response and for malformed JSON and must handle both.
        DorterenRPGetCategoryList rp = null;
        try
        {
            rp = JsonMapper.ToObject<DorterenRPGetCategoryList>(response.DataAsText);
        }
        catch
        {
            Debug.Log("Request Error! " + response.DataAsText);
        }
        _listener.FinishDorterenGetCategoryList(rp);
    }
}
