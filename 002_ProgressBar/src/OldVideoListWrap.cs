using System;
using UnityEngine;

/// <summary>
/// Response shape with errno, errmsg and a data array; field names match the JSON keys that LitJson
/// maps.
/// </summary>
[Serializable]
public class OldVideoListWrap
{
    /// <summary>
    /// RequestProcess treats a nonzero errno as an error and hands errmsg to the callback.
    /// </summary>
    public int errno;
    public string errmsg;
    public OldVideoInfo[] data;
}

[Serializable]
public class OldVideoInfoWrap
{
    public int errno;
    public string errmsg;
    public OldVideoInfo data;
}

/// <summary>
/// Every field is a string, including counts and sizes, so callers must parse numbers themselves.
/// </summary>
[Serializable]
public class OldVideoInfo {
    /// <summary>
    /// 视频id
    /// </summary>
    public string id;

    /// <summary>
    /// 排序
    /// </summary>
    public string sort;

    public string allow;

    /// <summary>
    /// 视频标题
    /// </summary>
    public string title;

    /// <summary>
    /// 上传时间
    /// </summary>
    public string update_time;

    /// <summary>
    /// 载入时间
    /// </summary>
    public string all_time;

    /// <summary>
    /// 播放次数
    /// </summary>
    public string play_count;

    /// <summary>
    /// 视频大小
    /// </summary>
    public string video_size;

    /// <summary>
    /// 分类
    /// </summary>
    public string classify;

    /// <summary>
    /// 类型
    /// </summary>
    public string type;

    /// <summary>
    /// 格式分类
    /// </summary>
    public string format_classify;

    /// <summary>
    /// 是否双屏
    /// </summary>
    public string doublescreen;

    public string is_down;

    public string is_home;

    public string contid;

    /// <summary>
    /// 封面地址
    /// </summary>
    public string icon;

    /// <summary>
    /// 视频播放地址
    /// </summary>
    public string downurl;

    /// <summary>
    /// 评星
    /// </summary>
    public string star;

    /// <summary>
    /// 视频播放地址
    /// </summary>
    public string downurl2;
}
