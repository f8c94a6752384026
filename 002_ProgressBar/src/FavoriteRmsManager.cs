using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 本地收藏: favourites kept across runs as JSON in PlayerPrefs, one entry per video id, in the order
/// they were added.
/// </summary>
public class FavoriteRmsManager
{
    const string RMS_KEY = "RMSFavoriteInfos";

    private static FavoriteRmsManager _instance;

    public static FavoriteRmsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FavoriteRmsManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Read from the store on each call, so a change is seen at once.
    /// </summary>
    public RMSFavoriteInfos GetRmsFavoriteInfos()
    {
        string json = PlayerPrefs.GetString(RMS_KEY, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return new RMSFavoriteInfos();
        }
        RMSFavoriteInfos infos = JsonMapper.ToObject<RMSFavoriteInfos>(json);
        if (infos.rmsdata == null)
        {
            infos.rmsdata = new List<VideoInfo>();
        }
        return infos;
    }

    private void Save(RMSFavoriteInfos infos)
    {
        PlayerPrefs.SetString(RMS_KEY, JsonMapper.ToJson(infos));
    }

    /// <summary>
    /// 取一页收藏: page counts from 1; isNewFirst lists the latest favourite first. Past the end the
    /// list is empty.
    /// </summary>
    public List<VideoInfo> GetCurrentPageItemInfo(int page, int perPage, bool isNewFirst)
    {
        List<VideoInfo> all = GetRmsFavoriteInfos().rmsdata;
        if (isNewFirst)
        {
            all.Reverse();
        }
        int start = (page - 1) * perPage;
        if (start < 0 || start >= all.Count)
        {
            return new List<VideoInfo>();
        }
        return all.GetRange(start, Mathf.Min(perPage, all.Count - start));
    }

    public bool CheckItemIsCollect(VideoInfo info)
    {
        return GetRmsFavoriteInfos().rmsdata.Exists(item => item.id == info.id);
    }

    public void AddItemToFavorite(VideoInfo info)
    {
        RMSFavoriteInfos infos = GetRmsFavoriteInfos();
        infos.rmsdata.Add(info);
        Save(infos);
    }

    public void DelItemFormFavorite(VideoInfo info)
    {
        RMSFavoriteInfos infos = GetRmsFavoriteInfos();
        infos.rmsdata.RemoveAll(item => item.id == info.id);
        Save(infos);
    }
}
