/*
 * Defines the request carrying a resource id and the reply that adds a play-info type, a video
 * format number and two separate lists of play entries.
 */
using System.Collections.Generic;
using LitJson;

#region DorterenRQGetPlayInfo

/// <summary>
/// DorterenGetPlayInfo的请求类
/// </summary>
public class DorterenRQGetPlayInfo
{
    /// <summary>
    /// 资源ID
    /// </summary>
    public int id;
}
#endregion

#region DorterenRPGetPlayInfo

public class DorterenRPGetPlayInfo : DorterenRPBase
{
    public string playinfo_type;
    public int video_format;
    public List<DorterenPlayInfo> dorteren_data;
    public List<UpplPlayInfo> uppl_data;
}

#endregion
