using System.Collections.Generic;

// The content API's reply types. LitJson fills public fields by name, so the names are the
// JSON keys; any code other than 2000 is an error.

#region DorterenRPBase

public class DorterenRPBase
{
    public int code;
    public string msg;
}

#endregion

#region 分页列表

/// <summary>
/// data of content/getcategorylist: the page's categories (brands or columns)
/// </summary>
public class CategoryInfos
{
    public int total;
    public int per_page;
    public int current_page;
    public List<CategoryItemInfo> result_set;
}

public class CategoryItemInfo
{
    public int id;
    public string icon;
    public string title;
}

/// <summary>
/// data of content/getrecommendlist; type 2 is a video, ref_id its resource id
/// </summary>
public class RecommendInfos
{
    public int total;
    public int per_page;
    public int current_page;
    public List<RecommendItemInfo> result_set;
}

public class RecommendItemInfo
{
    public int ref_id;
    public string title;
    public int type;
    public string pic;
}

/// <summary>
/// data of content/getcategoryresourcelist: the videos of a category
/// </summary>
public class CategoryResourceInfos
{
    public int total;
    public int per_page;
    public int current_page;
    public List<CategoryResourceItemInfo> result_set;
}

public class CategoryResourceItemInfo
{
    public int id;
    public string title;
    public string pic;
    public int video_format;
}

#endregion

#region 播放信息

/// <summary>
/// playinfo_type of content/getplayinfo: dorteren_data gives the address, uppl_data the partner
/// ids that UPSdk turns into one.
/// </summary>
public enum PlayInfoType
{
    dorteren,
    uppl
}

public class DorterenPlayInfo
{
    public string url;
}

public class UpplPlayInfo
{
    public int mid;
    public int sid;
    public string fid;
    public string mtype;
}

#endregion
