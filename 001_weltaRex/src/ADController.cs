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

    /// <summary>
    /// Front of the ad SDK's Java side. Fetch results arrive on a Java thread and are queued; Update,
    /// called from the scene's controller every frame, hands them to the listeners on the main
    /// thread.
    /// </summary>
    public class ADController
    {
        const string TAG = "[ADController]";
        const string SDK_CLASS = "com.weltarex.vrad.ADSDK";
        const string LISTENER_INTERFACE = "com.weltarex.vrad.ADFetcherListener";

        static ADController instance = null;

        public static ADController Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new ADController();
                }
                return instance;
            }
        }

        AndroidJavaObject javaObject = null;
        readonly System.Collections.Generic.Queue<System.Action> completedFetches = new System.Collections.Generic.Queue<System.Action>();

        private ADController()
        {
        }

        public void Init(string adId)
        {
            if (null == javaObject)
            {
                javaObject = new AndroidJavaObject(SDK_CLASS);
            }
            javaObject.Call("init", adId);
            ADLogger.Instance.I(TAG + " Init() " + adId);
        }

        public void Deinit()
        {
            if (null != javaObject)
            {
                javaObject.Call("deinit");
                javaObject = null;
            }
            lock (completedFetches)
            {
                completedFetches.Clear();
            }
        }

        public void FetchVideo(string positionId, int count, IFetchADListener listener)
        {
            javaObject.Call("fetchVideo", positionId, count, new FetchListener(this, listener));
        }

        public void FetchEndGame(string positionId, int count, IFetchADListener listener)
        {
            javaObject.Call("fetchEndGame", positionId, count, new FetchListener(this, listener));
        }

        public void Update()
        {
            while (true)
            {
                System.Action completed;
                lock (completedFetches)
                {
                    if (completedFetches.Count == 0)
                    {
                        return;
                    }
                    completed = completedFetches.Dequeue();
                }
                completed();
            }
        }

        public float GetVideo360ControlAngle()
        {
            return javaObject.Call<float>("getVideo360ControlAngle");
        }

        public int GetVideo360ControlMillisecond()
        {
            return javaObject.Call<int>("getVideo360ControlMillisecond");
        }

        public int GetLoadingMillisecond()
        {
            return javaObject.Call<int>("getLoadingMillisecond");
        }

        class FetchListener : AndroidJavaProxy
        {
            readonly ADController controller;
            readonly IFetchADListener listener;

            internal FetchListener(ADController controller, IFetchADListener listener)
                : base(LISTENER_INTERFACE)
            {
                this.controller = controller;
                this.listener = listener;
            }

            void onFetchCompleted(AndroidJavaObject response)
            {
                ADFetcherResponse fetcherResponse = new ADFetcherResponse(response);
                lock (controller.completedFetches)
                {
                    controller.completedFetches.Enqueue(() => listener.OnFetchCompleted(fetcherResponse));
                }
            }
        }
    }
}
