namespace weltaRex
{
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Plays the loading screen's video ad on the VideoScreenCanvas: progress and times, the
    /// "this is AD" fade, the skip button once loading is done and the ad allows it, and the
    /// started, completed and skip trackers. The listener hears when the ad plays and when it is
    /// over; a skip while the scene still loads ends the ad when loading completes.
    /// </summary>
    internal class LoadingADPlayerVideo
    {
        const string TAG = "[LoadingADPlayerVideo]";

        internal LoadingControllerBase loadingController;
        internal ILoadingADPlayerListener listener;
        internal VideoScreenCanvas videoScreenCanvas;
        internal GameLoadingCanvas gameLoadingCanvas;
        internal VideoTexture videoTexture;

        /// <summary>
        /// "This is AD" stays this long before it fades.
        /// </summary>
        const float kThisIsADSeconds = 3f;

        AD ad;
        float playedTime = 0f;
        bool isLoadingCompleted = false;
        bool isSkipped = false;
        bool isFinished = false;
        bool isSkipADButtonShown = false;
        Coroutine playCoroutine;
        WaitForSeconds checkInterval = new WaitForSeconds(0.1f);

        internal float GetADPlayedTime()
        {
            return playedTime;
        }

        internal void PlayAD(AD ad)
        {
            this.ad = ad;
            playCoroutine = loadingController.StartCoroutine(DoPlayAD());
        }

        IEnumerator DoPlayAD()
        {
            videoTexture.LoadVideo(ad.GetVideo().GetURL(), true);

            while (!videoTexture.IsVideoStart() && !videoTexture.IsVideoError())
            {
                yield return checkInterval;
            }

            if (videoTexture.IsVideoError())
            {
                ADLogger.Instance.W(TAG + " failed to play ad video");
                Finish();
                yield break;
            }

            ADLogger.Instance.I(TAG + " ad video started");
            videoScreenCanvas.Show();
            ad.FireVideoStartedTracking();
            listener.OnPlayingAD();

            float totalTime = videoTexture.GetVideoLength() / 1000f;
            bool isThisIsADVisible = true;
            int skipOffset = ad.GetSkipOffset();
            while (!videoTexture.IsVideoEnd())
            {
                playedTime = videoTexture.GetVideoCurrentTime() / 1000f;
                videoScreenCanvas.UpdateVideoProgress(playedTime, totalTime);

                if (isThisIsADVisible && playedTime >= kThisIsADSeconds)
                {
                    isThisIsADVisible = false;
                    videoScreenCanvas.HideThisIsAD();
                }
                if (!isSkipADButtonShown && isLoadingCompleted && skipOffset >= 0 && playedTime >= skipOffset)
                {
                    isSkipADButtonShown = true;
                    videoScreenCanvas.ShowSkipADButton();
                    loadingController.skipADControllers.ForEach(delegate(ISkipADController controller)
                    {
                        controller.SetActive(true);
                    });
                }
                yield return checkInterval;
            }

            playedTime = videoTexture.GetVideoCurrentTime() / 1000f;
            videoScreenCanvas.UpdateVideoProgress(playedTime, totalTime);
            ADLogger.Instance.I(TAG + " ad video completed, " + playedTime + " seconds");

            VideoADTracker tracker = ad.GetVideoADTracker();
            if (tracker != null)
            {
                ADTracker completedTracker = tracker.GetCompletedTracker();
                if (completedTracker != null)
                {
                    completedTracker.SetParameter(ADTrackerParameterType.AD_TRACKER_PARAMETER_TYPE_WATCH_TIME, playedTime.ToString());
                    ad.FireVideoCompletedTracking();
                }
            }
            Finish();
        }

        /// <summary>
        /// Fires the ad's "skip" action tracker with the played time.
        /// </summary>
        internal void FireSkipTracker(float playTime)
        {
            VideoADTracker tracker = (ad != null ? ad.GetVideoADTracker() : null);
            int index = 0;
            VideoADActionTracker skipTracker = null;
            if (tracker != null && tracker.FindActionTracker(VideoADAction.SKIP, ref index, ref skipTracker))
            {
                skipTracker.SetParameter(ADTrackerParameterType.AD_TRACKER_PARAMETER_TYPE_WATCH_TIME, playTime.ToString());
                skipTracker.Fire();
            }
        }

        /// <summary>
        /// A skip before loading completes stops the ad now; the listener hears of it once loading
        /// is done.
        /// </summary>
        internal void OnSkipAD()
        {
            isSkipped = true;
            StopPlaying();
            videoScreenCanvas.Hide();
        }

        internal void OnLoadingComplete()
        {
            isLoadingCompleted = true;
            if (isSkipped || isFinished)
            {
                listener.OnFinishedPlayingAD();
            }
        }

        internal void OnDestroy()
        {
            StopPlaying();
        }

        void Finish()
        {
            isFinished = true;
            playCoroutine = null;
            videoScreenCanvas.Hide();
            listener.OnFinishedPlayingAD();
        }

        void StopPlaying()
        {
            if (playCoroutine != null)
            {
                loadingController.StopCoroutine(playCoroutine);
                playCoroutine = null;
            }
            if (ad != null)
            {
                videoTexture.Stop();
            }
        }
    }
}
