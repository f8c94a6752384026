/*
 * Fetches a page of recommended items for a code and delivers the parsed reply to a listener.
 * RequestInfoRecommendList replaces the singleton's single listener, fills the request with code,
 * per_page and page, and sends it to content/getrecommendlist as a GET through GEHttpUtils.
 * RequestInfoRecommendListCallBack deserializes the text with LitJson and hands the result to the
 * currently stored listener. Note the argument order: pageIndex comes before per_page here, unlike
 * the category resource request.
 */
using BestHTTP;
using LitJson;
using UnityEngine;

/// <summary>
/// 获取推荐列表
/// </summary>
public class DorterenGetInfoRecommendListManager
{
    private static DorterenGetInfoRecommendListManager _instance;

    private DorterenGetInfoRecommendListListener _listener;

    public static DorterenGetInfoRecommendListManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DorterenGetInfoRecommendListManager();
            }
            return _instance;
        }
    }

    public DorterenGetInfoRecommendListListener Listener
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

    public void RequestInfoRecommendList(DorterenGetInfoRecommendListListener listener, int pageIndex, int per_page, string code)
    {
        _listener = listener;
        DorterenRQGetInfoRecommendList content = new DorterenRQGetInfoRecommendList();
        content.code = code;
        content.per_page = per_page;
        content.page = pageIndex;
        GEHttpUtils.getInstance().UrlPost("content/getrecommendlist", content, RequestInfoRecommendListCallBack, HTTPMethods.Get);
    }

    // 返回主界面结果
    public void RequestInfoRecommendListCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            _listener.FinishDorterenGetInfoRecommendList(null);
            return;
        }
        // Left null if JsonMapper throws; the catch logs the body with this method's name and the
        // listener still receives null.
        DorterenRPGetInfoRecommendList rp = null;
        try
        {
            rp = JsonMapper.ToObject<DorterenRPGetInfoRecommendList>(response.DataAsText);
        }
        catch
        {
            Debug.Log("RequestInfoRecommendListCallBack Request Error! " + response.DataAsText);
        }
        _listener.FinishDorterenGetInfoRecommendList(rp);
    }
}
