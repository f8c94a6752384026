using LitJson;

#region DorterenRQGetCategoryList

/// <summary>
/// DorterenGetCategoryList的请求类
/// </summary>
public class DorterenRQGetCategoryList
{
    /// <summary>
    /// 分级码
    /// </summary>
    public string menu_code;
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

#region DorterenRPGetCategoryList

/// <summary>
/// LitJson fills fields by name, so field names here must match the keys in the server's JSON.
/// </summary>
public class DorterenRPGetCategoryList : DorterenRPBase
{
    public CategoryInfos data;
}

#endregion
