/*
 * Inspector settings for the loading scene: ad and position IDs, the game's card details and the
 * first scene to load. The constructor publishes the instance for other scripts, and Start
 * attaches a UserDataCollector carrying the app version.
 */
namespace weltaRex
{
    using UnityEngine;

    public class LoadingConfig : MonoBehaviour
    {
        public string AD_ID;
        public string Position_ID;
        public Sprite AppImage;
        public string AppTitle = "Game Title";
        public string AppProvider = "Game Studio";
        public string AppRelease = "15 Jun, 2016 Released";
        public string AppVersion = "1.0";
        public string FirstSceneName;

        internal static LoadingConfig Instance = null;
        private LoadingConfig()
        {
            Instance = this;
        }

        void Start()
        {
            UserDataCollector udc = gameObject.AddComponent<UserDataCollector>();
            udc.appVersion = AppVersion;

        }
    }
}
