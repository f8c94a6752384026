/*
 * Keeps the service roots, app credentials, endpoint paths and list codes as static strings;
 * URL_ROOT alone is writable, so it can be switched at runtime, while all others are compile-time
 * constants.
 */
using UnityEngine;

/// <summary>
/// 此类中定义了所有接口的URL
/// 每次添加新接口都必须在此处添加URL
/// </summary>
public class NetConstString
{
    /// <summary>
    /// Empty until assigned, so an endpoint path joined to it before then stays relative.
    /// </summary>
    public static string URL_ROOT = string.Empty;

    public const string APP_ID = "YOUR_APP_ID";
    public const string APP_SECRET = "YOUR_APP_SECRET";

    //路径www前缀
    public const string DEBUG_URL_ROOT       = @"http://dev.api.videoservice.example/vrworldapi/api/v1/";
    public const string ONLINE_URL_ROOT     = @"http://api.videoservice.example/vrworldapi/api/v1/";
    public const string BETA_URL_ROOT = @"http://beta.api.videoservice.example/vrworldapi/api/v1/";

    /// <summary>
    /// 二级栏目列表
    /// </summary>
    public const string GET_PART_RECOMMEND_LIST_URL = "content/getcategorylist";

    /// <summary>
    /// 信息流列表
    /// </summary>
    public const string GET_INFO_RECOMMEND_LIST_URL = "content/getrecommendlist";

    /// <summary>
    /// 二级栏目下的视频列表
    /// </summary>
    public const string GET_CATEGORY_RESOURCE_LIST_URL = "content/getcategoryresourcelist";

    /// <summary>
    /// 手持播放器播放信息
    /// </summary>
    public const string GET_PLAY_INFO_URL = "content/getplayinfo";

    /// <summary>
    /// 首页列表
    /// </summary>
    public const string CODE_RECOMMEND_LIST = "SY01";

    /// <summary>
    /// 推荐列表
    /// </summary>
    public const string CODE_PLAY_RECOMMEND_LIST = "SP01";

    /// <summary>
    /// 缓存路径
    /// </summary>
    public const string CACHE_PATH = "";
}
