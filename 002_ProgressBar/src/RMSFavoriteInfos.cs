/// <summary>
/// RMS的返回数据对象
/// </summary>
using System.Collections.Generic;

public class RMSFavoriteInfos
{
    /// <summary>
    /// Created empty so the list is never null before data is added.
    /// </summary>
    public List<VideoInfo> rmsdata = new List<VideoInfo>();
}
