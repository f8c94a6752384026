/// <summary>
/// 视频信息: what a list hands to the player and what favourites keep.
/// </summary>
public class VideoInfo
{
    /// <summary>
    /// 资源ID, the id of content/getplayinfo
    /// </summary>
    public int id;
    public string title;
    /// <summary>
    /// 1 IMAX, 2 3D, 3 360, 4 360 stereo (see MEDIA_TYPE)
    /// </summary>
    public int video_format;
    /// <summary>
    /// 上次播放到的秒数
    /// </summary>
    public int record_time;
    /// <summary>
    /// 来源 -1 list, 1 last, 2 favourite, 3 recent search
    /// </summary>
    public int from;
}
