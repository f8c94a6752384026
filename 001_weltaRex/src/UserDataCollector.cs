namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// Added by LoadingConfig at Start; holds the app version that the SDK reports with its data.
    /// </summary>
    public class UserDataCollector : MonoBehaviour
    {
        public string appVersion;

        void Start()
        {
            ADLogger.Instance.I("[UserDataCollector] app version " + appVersion);
        }
    }
}
