/*
 * Runs the loading scene: it loads the first game scene in the background, fetches one video ad
 * and plays it, then activates the scene when the player starts the game, skips after loading is
 * done, or the ad ends. Start wires up the ad player and initializes ADController. DoStart waits
 * for the first Update, then starts the scene load and the fetch. Update pumps ADController so
 * fetch results arrive through OnFetchCompleted on the main thread. UpdateLoadingStatus waits for
 * both the load and the fetch outcome, then activates the scene at once on fetch failure or shows
 * the start controls.
 */
namespace weltaRex
{
    using UnityEngine;
    using System.Collections;

    public class LoadingController : LoadingControllerBase, IFetchADListener, ILoadingADPlayerListener
    {
        const string TAG = "[LoadingController]";

        public VideoScreenCanvas    videoScreenCanvas;
        public GameLoadingCanvas    gameLoadingCanvas;
        public VideoTexture         videoTexture;

        private LoadingADPlayerVideo adPlayer;
        AD                          targetAD = null;
        private WaitForSeconds      checkInterval = new WaitForSeconds(0.1f);

        bool isSceneVisible = false;
        bool isADSkipped = false;
        bool isGameStarted = false;
        bool isFetchADFailed = false;
        /// <summary>
        /// Saved in Start because Start lowers the global background loading priority, which
        /// OnDestroy puts back.
        /// </summary>
        ThreadPriority originalBackgroundLoadingPriority = 0;

        
        public override void OnSkipAD()
        {
            // The flag makes repeated skips do nothing, so the skip tracker fires only once.
            if (false == isADSkipped)
            {
                isADSkipped = true;
                float playTime = adPlayer.GetADPlayedTime();

                ADLogger.Instance.I(TAG + " skip ad, ad is played for " + playTime + " seconds");
                adPlayer.FireSkipTracker(playTime);

                // With loading done the scene activates at once; otherwise the skip is passed to
                // the ad player and the scene is left unactivated here.
                if (IsLoadingCompleted())
                {
                    ActivateNextScene();
                }
                else
                {
                    adPlayer.OnSkipAD();
                }
            }
        }

        public override void OnStartGame()
        {
            if (false == isGameStarted)
            {
                isGameStarted = true;
                string msg = TAG + " start game";
                // The played time is added to the log only when the ad was not skipped.
                if (false == isADSkipped)
                {
                    msg += ", video is played for " + adPlayer.GetADPlayedTime() + " seconds";
                }
                ADLogger.Instance.I(msg);

                ActivateNextScene();
            }
        }

        public void OnFetchCompleted(ADFetcherResponse response)
        {
            // An error, a missing first ad or an ad without video each set isFetchADFailed, which
            // sends UpdateLoadingStatus straight to the scene; only GetAD(0) is looked at,
            // matching the fetch count of 1.
            if (response.GetError() != ADFetcherErrorType.ADFETCHER_ERROR_TYPE_OK)
            {
                ADLogger.Instance.E(TAG + " OnFetchCompleted() error:" + response.GetError());
                isFetchADFailed = true;
            }
            else
            {
                AD ad = response.GetAD(0);
                if (null == ad)
                {
                    ADLogger.Instance.W(TAG + " OnFetchCompleted() no ad?!");
                    isFetchADFailed = true;
                }
                else if (null == ad.GetVideo())
                {
                    ADLogger.Instance.W(TAG + " OnFetchCompleted() no ad video?!");
                    isFetchADFailed = true;
                }
                else
                {
                    targetAD = ad;

                    adPlayer.PlayAD(targetAD); 
                }
            }
        }

        public void OnPlayingAD()
        {
        }

        /// <summary>
        /// The ad ending activates the scene; ActivateNextScene does nothing if no scene load was
        /// started.
        /// </summary>
        public void OnFinishedPlayingAD()
        {
            ActivateNextScene();
        }

        void Start()
        {
            ADLogger.Instance.I(TAG + " Start()");

            // init ad player
            adPlayer = new LoadingADPlayerVideo();
            adPlayer.loadingController = this;
            adPlayer.listener = this;
            adPlayer.videoScreenCanvas = this.videoScreenCanvas;
            adPlayer.gameLoadingCanvas = this.gameLoadingCanvas;
            adPlayer.videoTexture = this.videoTexture;

            // Background loading runs at low priority for the whole loading scene; the original
            // value is kept for OnDestroy.
            originalBackgroundLoadingPriority = Application.backgroundLoadingPriority;
            Application.backgroundLoadingPriority = ThreadPriority.Low;


            // Surrounding whitespace is trimmed from the configured ID before it reaches the SDK.
            ADController.Instance.Init(LoadingConfig.Instance.AD_ID.Trim());

            StartCoroutine(DoStart());
        }

        IEnumerator DoStart()
        {
            // Polls every 0.1 s until Update has run once, so the scene load and the fetch start
            // only after the first frame.
            do
            {
                yield return checkInterval;
            }
            while (false == isSceneVisible);

            ADLogger.Instance.I(TAG + " DoStart()");
            LoadScene(LoadingConfig.Instance.FirstSceneName);
            // Asks for a single ad; the result comes back through OnFetchCompleted once Update
            // drains ADController's queue.
            ADController.Instance.FetchVideo(LoadingConfig.Instance.Position_ID.Trim(), 1, this);
            StartCoroutine(UpdateLoadingStatus());
        }

        void Update()
        {
            // Marks the scene as shown for DoStart, then dispatches any fetch results queued by
            // the Java listener.
            isSceneVisible = true;
            ADController.Instance.Update();
        }

        void OnDestroy()
        {
            adPlayer.OnDestroy();
            ADController.Instance.Deinit();

            // reset back
            Application.backgroundLoadingPriority = originalBackgroundLoadingPriority;
        }

        IEnumerator UpdateLoadingStatus()
        {
            gameLoadingCanvas.StartUpdateLoadingStatus();

            // Polled every 0.1 s until loading is done and the fetch has answered. This never ends
            // if LoadScene was given an empty name, since loadingOperation stays null.
            while (false == IsLoadingCompleted() || (null == targetAD && false == isFetchADFailed))
            {
                yield return checkInterval;
            }

            // On fetch failure the scene activates without waiting for the player; on success the
            // loading animation stops, the ad player learns loading is complete, and every
            // start-game control becomes active.
            if (isFetchADFailed)
            {
                ADLogger.Instance.W(TAG + " loading completed, but failed to fetch ad, activate next scene directly");
                ActivateNextScene();
            }
            else
            {
                gameLoadingCanvas.StopUpdateLoadingStatus();
                adPlayer.OnLoadingComplete();
                startGameControllers.ForEach(delegate(IStartGameController controller)
                {
                    controller.SetActive(true);
                });
            }
        }
    }

    /// <summary>
    /// Holds the async scene load and the registered UI controllers; LoadScene must run before
    /// IsLoadingCompleted can return true, and the loaded scene stays inactive until
    /// ActivateNextScene.
    /// </summary>
    public abstract class LoadingControllerBase : MonoBehaviour
    {
        AsyncOperation  loadingOperation;
        
        float           loadingBeginTime;
        /// <summary>
        /// Seconds, taken from the SDK's loading milliseconds: 2500 ms gives 2.5 s.
        /// </summary>
        float           minimumLoadingTime;

        internal System.Collections.Generic.List<ISkipADController> skipADControllers = new System.Collections.Generic.List<ISkipADController>();
        internal System.Collections.Generic.List<IStartGameController> startGameControllers = new System.Collections.Generic.List<IStartGameController>();
        internal System.Collections.Generic.List<IPointerController> pointerControllers = new System.Collections.Generic.List<IPointerController>();

        public virtual void AddSkipADController(ISkipADController skipADController)
        {
            this.skipADControllers.Add(skipADController);
        }

        public virtual void AddStartGameController(IStartGameController startGameController)
        {
            this.startGameControllers.Add(startGameController);
        }

        public virtual void AddPointerController(IPointerController pointerController)
        {
            this.pointerControllers.Add(pointerController);
        }

        internal virtual void OnAction(string action)
        {
        }
        
        public abstract void OnSkipAD();
        
        public abstract void OnStartGame();

        internal void LoadScene(string sceneName)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                ADLogger.Instance.E("[LoadingControllerBase] invalid scene name");
                return;
            }

            loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
            // Holding activation keeps the loaded scene from replacing this one until
            // ActivateNextScene allows it.
            loadingOperation.allowSceneActivation = false;

            loadingBeginTime = Time.timeSinceLevelLoad;

            minimumLoadingTime = ADController.Instance.GetLoadingMillisecond() / 1000.0f;
        }

        internal bool IsLoadingCompleted()
        {
            // With activation held, Unity's async progress stops at 0.9, so above 0.89 means the
            // load is ready; the minimum time must also pass, e.g. begun at 1.0 s with a 2.5 s
            // minimum, true only after 3.5 s.
            return (loadingOperation != null) && (Time.timeSinceLevelLoad - loadingBeginTime > minimumLoadingTime) && (loadingOperation.progress > 0.89f);
        }
        
        internal void ActivateNextScene()
        {
            if (loadingOperation != null)
            {
                loadingOperation.allowSceneActivation = true;
            }
        }
    }
}
