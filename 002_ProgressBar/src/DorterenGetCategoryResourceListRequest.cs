using LitJson;

#region DorterenRQGetCategoryResourceList

/// <summary>
/// gevek上平台列表的请求类
/// </summary>
public class DorterenRQGetCategoryResourceList
{
    /// <summary>
    /// 分级id
    /// </summary>
    public int category_id;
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

#region DorterenRPGetCategoryResourceList

/// <summary>
/// LitJson fills fields by name; data keeps its default of null if the reply has no such key.
/// </summary>
public class DorterenRPGetCategoryResourceList : DorterenRPBase
{
    public CategoryResourceInfos data;
}

#endregion
