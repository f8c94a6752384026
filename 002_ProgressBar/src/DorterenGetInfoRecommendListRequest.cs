using LitJson;

#region DorterenRQGetInfoRecommendList

/// <summary>
/// DorterenGetInfoRecommendList的请求类
/// </summary>
public class DorterenRQGetInfoRecommendList
{
    ///<summary>
    /// MenuCode分级码
    /// 说明：
    /// 取“id,name,resource_type,poster_2,icon,poster_3,poster_4,poster_5“五个字段。
    /// 海报取中，优先显示poster_4，其次poster3，最后icon。
    /// 这些数据用来做最近播放。
    /// </summary>
    public string code;
    /// <summary>
    /// 每页条数
    /// </summary>
    public int per_page;
    /// <summary>
    /// 页数
    /// </summary>
    public int page;
}
#endregion

#region DorterenRPGetInfoRecommendList

/// <summary>
/// Field names must match the JSON keys; data stays null when the reply omits it.
/// </summary>
public class DorterenRPGetInfoRecommendList : DorterenRPBase
{
    public RecommendInfos data;
}

#endregion
