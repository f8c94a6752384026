/*
 * Looks up the play information for one resource id and forwards the parsed reply to a listener.
 * RequestPlayInfo stores the listener on the shared singleton and sends a GET to
 * content/getplayinfo with only the id. RequestPlayInfoCallBack parses the response text into the
 * reply type and calls the stored listener, passing null when there is no response or the JSON
 * cannot be read. A new request before the reply replaces the listener.
 */
using BestHTTP;
using LitJson;
using UnityEngine;

/// <summary>
/// 获取播放信息
/// </summary>
public class DorterenGetPlayInfoManager
{
    private static DorterenGetPlayInfoManager _instance;

    private DorterenGetPlayInfoListener _listener;

    public static DorterenGetPlayInfoManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DorterenGetPlayInfoManager();
            }
            return _instance;
        }
    }

    public DorterenGetPlayInfoListener Listener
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

    public void RequestPlayInfo(DorterenGetPlayInfoListener listener, int id)
    {
        _listener = listener;
        DorterenRQGetPlayInfo content = new DorterenRQGetPlayInfo();
        content.id = id;
        GEHttpUtils.getInstance().UrlPost("content/getplayinfo", content, RequestPlayInfoCallBack, HTTPMethods.Get);
    }

    // 返回主界面结果
    public void RequestPlayInfoCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response == null)
        {
            _listener.FinishDorterenGetPlayInfo(null);
            return;
        }
        DorterenRPGetPlayInfo rp = null;
        try
        {
            rp = JsonMapper.ToObject<DorterenRPGetPlayInfo>(response.DataAsText);
        }
        catch
        {
            Debug.Log("Request Error! " + response.DataAsText);
        }
        _listener.FinishDorterenGetPlayInfo(rp);
    }
}
