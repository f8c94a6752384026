/// <summary>
/// 控制方式: head gaze or the hand-held controller
/// </summary>
public enum ControlState
{
    HEAD,
    HAND
}

/// <summary>
/// 提示类型 of the loading tip panels
/// </summary>
public enum TipType
{
    HIDE_ALL,
    READ_321,
    READ_PLAY,
    NORMAL_TIP
}

/// <summary>
/// 手持播放栏 hidden or shown
/// </summary>
public enum HandPlayState
{
    HIDE,
    DISPLAY
}

/// <summary>
/// 影片类型: the values are the server's video_format (1 IMAX, 2 side-by-side 3D, 3 360, 4 360
/// stereo), which the player casts to this.
/// </summary>
public enum MEDIA_TYPE
{
    MEDIA_IMAX = 1,
    MEDIA_3D,
    MEDIA_360IMAX,
    MEDIA_360VR
}

/// <summary>
/// 场景层
/// </summary>
public enum Layer
{
    INTERACTIVE = 8
}

/// <summary>
/// 桌面的菜单与内容类型
/// </summary>
public class enumType
{
    public enum MENU_TYPE
    {
        None,
        LocalAPP,
        LocalGame,
        VooleVideo
    }

    public enum CONTENT_TYPE
    {
        APP,
        GAME,
        MOVIE,
        PHOTO,
        HOME
    }
}
