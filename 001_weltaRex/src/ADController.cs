namespace weltaRex
{
    using UnityEngine;

#if !UNITY_EDITOR && UNITY_ANDROID
    using AndroidJavaClass = UnityEngine.AndroidJavaClass;
    using AndroidJavaObject = UnityEngine.AndroidJavaObject;
#endif

    internal enum VRPlatform : int
    {
      CardBoard,
      DayDream,
      GearVR,
      Unknown,
    }

    internal enum GameEngineType : int
    {
      GAME_ENGINE_TYPE_UNITY,
      GAME_ENGINE_TYPE_UNREAL
    }

    internal enum ADTrackerParameterType : int
    {
      AD_TRACKER_PARAMETER_TYPE_WATCH_TIME,
      AD_TRACKER_PARAMETER_TYPE_EVENT_NAME,
      AD_TRACKER_PARAMETER_TYPE_OBJECT_NAME
    }

    public enum ADFetcherErrorType : int
    {
      ADFETCHER_ERROR_TYPE_UNKNOWN = -1,
      ADFETCHER_ERROR_TYPE_OK,
      ADFETCHER_ERROR_TYPE_ERRORPARAMETERS,
      ADFETCHER_ERROR_TYPE_NOINTERNET,
      ADFETCHER_ERROR_TYPE_NOCONNECTION,
      ADFETCHER_ERROR_TYPE_NOAD,
      ADFETCHER_ERROR_TYPE_FETCHFAILED,
    }

    public enum ADType : int
    {
      AD_TYPE_UNKNOWN = -1,
      AD_TYPE_BANNER,
      AD_TYPE_PLACEMENT,
      AD_TYPE_VIDEO,
      AD_TYPE_360VIDEO,
      AD_TYPE_ENDGAME,
      AD_TYPE_3DMODEL,
      AD_TYPE_3DPLACEMENT,
      AD_TYPE_MIXED,
      AD_TYPE_EXPANDADINSCENE,
      AD_TYPE_EXPANDADINAPP
    }

    public enum ADCampaignType : int
    {
      AD_CAMPAIGN_TYPE_UNKNOWN = -1,
      AD_CAMPAIGN_TYPE_STORE = 0,
      AD_CAMPAIGN_TYPE_LINK
    }

    public enum ColorSpace : int
    {
        Gamma,
        Linear
    }
}
