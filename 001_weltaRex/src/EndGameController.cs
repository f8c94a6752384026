/*
 * Runs the end-of-game scene: it fetches three ads and shows them as tiles, plays the video of the
 * tile that gains focus, and moves on to the next scene from the back button. Start wires the tile
 * and video-screen events. DoStart then waits for the first Update, begins loading the next scene
 * without activating it and asks ADController for the ads, with this object as listener.
 * OnFetchCompleted fills the tiles and moves the state from FetchingAD to Sprites. Focus events
 * start PlayVideo, the video scale button switches to Video, and the back button either activates
 * the loaded scene or returns from Video to Sprites.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace weltaRex {
    public class EndGameController : MonoBehaviour, IFetchADListener {
        public EndGameSpriteController  spriteController;
        public EndGameVideoScreen       videoScreen;
        public ADLocalizedText          backButtonText;
        public GameObject               sceneObject;

        /// <summary>
        /// On an error, or with fewer than kAdCount ads, the method returns early and the state
        /// stays FetchingAD; the back button still leads on from there. Ads 0, 1 and 2 go to the
        /// left, middle and right tiles.
        /// </summary>
        public void OnFetchCompleted( ADFetcherResponse response ) {
            if( response.GetError() != ADFetcherErrorType.ADFETCHER_ERROR_TYPE_OK ) {
                ADLogger.Instance.E( "[EndGameController] OnFetchCompleted() error:" + response.GetError() );
                return;
            }

            int adCount = response.GetADCount();

            if( adCount < kAdCount ) {
                ADLogger.Instance.W( "[EndGameController] OnFetchCompleted() no enough ad?! " + adCount );
                return;
            }

            AD leftSpriteAD   = response.GetAD( 0 );
            AD middleSpriteAD = response.GetAD( 1 );
            AD rightSpriteAD  = response.GetAD( 2 );
            spriteController.SetAD( leftSpriteAD, middleSpriteAD, rightSpriteAD );
            ChangeToState( EndGameState.Sprites );
        }

        private void Start() {
            // Init spriteController
            spriteController.FocusChanged               += SpriteController_FocusChanged;
            spriteController.VideoScaleButtonClicked    += SpriteController_VideoScaleButtonClicked;
            spriteController.TagButtonClicked           += SpriteController_TagButtonClicked;

            // Init videoScreen
            videoScreen.TagButtonClicked += VideoScreen_TagButtonClicked;

            // Fetch AD & Load next scene
            ChangeToState( EndGameState.FetchingAD );
            ADController.Instance.Init( EndGameConfig.Instance.AD_ID.Trim() );
            StartCoroutine( PlaceSceneObject() );
            StartCoroutine( DoStart() );
        }

        private IEnumerator PlaceSceneObject() {
            yield return null;

            // After changing scene, camera rotation is keep the same. We need to rotate the scene object.
            Vector3 rotation = new Vector3( 0, Camera.main.transform.rotation.eulerAngles.y, 0 );
            sceneObject.transform.Rotate( rotation, Space.Self );
        }

        /// <summary>
        /// The do-while waits at least one 0.1 s interval, then keeps polling until Update has set
        /// isSceneVisible.
        /// </summary>
        private IEnumerator DoStart() {
            do {
                yield return checkInterval;

            } while( !isSceneVisible );

            ADLogger.Instance.I( "[EndGameController] DoStart()" );

            string nextSceneName = EndGameConfig.Instance.NextSceneName;

            if( string.IsNullOrEmpty( nextSceneName ) ) {
                ADLogger.Instance.E( "[EndGameController] next scene name is not set in EndGameConfig" );

            } else {
                // With allowSceneActivation false, the next scene loads in the background without
                // switching over; ActivateNextScene releases it. If no name is set,
                // loadingOperation stays null and the back button quits the app instead.
                loadingOperation = SceneManager.LoadSceneAsync( nextSceneName );
                loadingOperation.allowSceneActivation = false;
            }

            ADController.Instance.FetchEndGame( EndGameConfig.Instance.Position_ID.Trim(), kAdCount, this );
        }

        private void Update() {
            isSceneVisible = true; // In this scene, all sprites are initially disable. We mark a variable after the first update function so we can start the pipeline.
            ADController.Instance.Update();
        }

        private void OnDestroy() {
            ADController.Instance.Deinit();
        }

        public void OnClickBackButton() {
            ADLogger.Instance.I( "[EndGameController] back button clicked, current state is " + currentState );

            if( currentState == EndGameState.FetchingAD ) {
                ActivateNextScene();

            } else if( currentState == EndGameState.Sprites ) {
                ActivateNextScene();

            } else if( currentState == EndGameState.Video ) {
                ChangeToState( EndGameState.Sprites );
            }
        }

        private void SpriteController_FocusChanged( EndGameSprite sprite ) {
            ADLogger.Instance.I( "[EndGameController] focus changed, " + ( sprite != null ? sprite.name : "null" ) );

            // A null focus, sent when the pointer leaves the tiles, is ignored, so the video keeps
            // playing. Focusing the tile that is already playing does not restart it, even after
            // ClearFocus, because playingSprite is left unchanged.
            if( sprite != null && playingSprite != sprite ) {
                playingSprite = sprite;

                AD playingSpriteAD = playingSprite.GetAD();

                // Without an ad, as before the fetch completes, the tile is still remembered but
                // nothing plays.
                if( playingSpriteAD != null ) {
                    videoScreen.SetGameTitle( playingSpriteAD.GetTitle() );

                    string videoURL = playingSpriteAD.GetVideo().GetURL();
                    PlayVideo( videoURL );
                }
            }
        }

        private void SpriteController_VideoScaleButtonClicked( EndGameSprite sprite ) {
            ADLogger.Instance.I( "[EndGameController] sprite's video scale button clicked, " + sprite.name );
            ChangeToState( EndGameState.Video );
        }

        private void SpriteController_TagButtonClicked( EndGameSprite sprite ) {
            ADLogger.Instance.I( "[EndGameController] sprite's tag button clicked, " + sprite.name );
        }

        private void VideoScreen_TagButtonClicked() {
            ADLogger.Instance.I( "[EndGameController] video screen's tag button clicked, " + playingSprite.name );
        }

        /// <summary>
        /// Each state sets the back label ID and decides which of the tiles and the video screen is
        /// shown. Only Video uses the Back label.
        /// </summary>
        private void ChangeToState( EndGameState state ) {
            if( state == EndGameState.FetchingAD ) {
                backButtonText.localizedID = "ID_EndGame_Controller_Close";
                backButtonText.LocalizeText();

                spriteController.Hide();
                videoScreen.Hide();

            } else if( state == EndGameState.Sprites ) {
                backButtonText.localizedID = "ID_EndGame_Controller_Close";
                backButtonText.LocalizeText();

                spriteController.Show();
                videoScreen.Hide();

            } else if( state == EndGameState.Video ) {
                backButtonText.localizedID = "ID_EndGame_Controller_Back";
                backButtonText.LocalizeText();

                spriteController.Hide();
                // ClearFocus drops the focused tile without raising FocusChanged. As a result, the
                // next pointer entry on any tile counts as a change when the tiles return.
                spriteController.ClearFocus();
                videoScreen.Show();
            }

            currentState = state;
        }

        private void ActivateNextScene() {
            if( loadingOperation == null ) {
                ADLogger.Instance.I( "[EndGameController] no next scene, close app" );
                Application.Quit();

            } else {
                loadingOperation.allowSceneActivation = true;
            }
        }

        /// <summary>
        /// Stopping the running DoPlayVideo before starting a new one keeps a single playback loop
        /// alive. Its reads of playingSprite then belong to the tile just chosen.
        /// </summary>
        private void PlayVideo( string videoURL ) {
            if( playVideoCoroutine != null ) {
                StopCoroutine( playVideoCoroutine );
                playVideoCoroutine = null;
            }

            playVideoCoroutine = StartCoroutine( DoPlayVideo( videoURL ) );
        }

        private IEnumerator DoPlayVideo( string videoURL ) {
            // Prepare
            spriteController.HideAllVideo();
            spriteController.HideAllVideoLoading();
            videoScreen.HideVideoLoading();
            videoScreen.UpdateVideoProgress( 0, 0 );

            if( updateVideoProgressCoroutine != null ) {
                StopCoroutine( updateVideoProgressCoroutine );
                updateVideoProgressCoroutine = null;
            }

            // The previous player component is destroyed, and a new one is added on this
            // GameObject that draws into both the video screen and the playing tile.
            if( videoTexture != null ) {
                Destroy( videoTexture );
                videoTexture = null;
            }

            // Create new video texture player
            videoTexture            = gameObject.AddComponent<VideoTexture>();
            videoTexture.colorSpace = videoScreen.colorSpace;
            videoTexture.associatedRawImages = new [] {
                videoScreen.rawImage,
                playingSprite.rawImage,
            };

            yield return null;
            videoTexture.LoadVideo( videoURL, true );
            playingSprite.ShowVideoLoading();
            videoScreen.ShowVideoLoading();

            // Wait for video starting to play
            while( !videoTexture.IsVideoStart() ) {
                yield return checkInterval;
            }

            // Play video
            AD playingSpriteAD = playingSprite.GetAD();

            ADLogger.Instance.I( "[EndGameController] video started" );
            playingSpriteAD.FireVideoStartedTracking();
            playingSprite.ShowVideo();
            playingSprite.HideVideoLoading();
            videoScreen.HideVideoLoading();

            updateVideoProgressCoroutine = StartCoroutine( UpdateVideoProgress() );

            // Wait for video end
            while( !videoTexture.IsVideoEnd() ) {
                yield return checkInterval;
            }

            // Video end
            float playedTimeBySecond = videoTexture.GetVideoCurrentTime() / 1000f;

            ADLogger.Instance.I( "[EndGameController] finish playing video, video is played for " + playedTimeBySecond );

            VideoADTracker tracker = playingSpriteAD.GetVideoADTracker();
            if( tracker != null ) {
                ADTracker completedTracker = tracker.GetCompletedTracker();
                if( completedTracker != null ) {
                    completedTracker.SetParameter( ADTrackerParameterType.AD_TRACKER_PARAMETER_TYPE_WATCH_TIME, playedTimeBySecond.ToString() );
                    playingSpriteAD.FireVideoCompletedTracking();
                }
            }
        }

        private IEnumerator UpdateVideoProgress() {
            float currentTime   = 0;
            // The total is read once, when playback starts. Both values are converted from
            // milliseconds and refreshed every 0.1 s until the video ends.
            float totalTime     = videoTexture.GetVideoLength() / 1000f;

            while( !videoTexture.IsVideoEnd() ) {
                currentTime = videoTexture.GetVideoCurrentTime() / 1000f;
                videoScreen.UpdateVideoProgress( currentTime, totalTime );
                yield return checkInterval;
            }
        }

        private enum EndGameState {
            FetchingAD,
            Sprites,
            Video
        }

        /// <summary>
        /// Passed to FetchEndGame as the count: one ad for each of the three tiles.
        /// </summary>
        private const int kAdCount = 3;

        /// <summary>
        /// One WaitForSeconds instance is shared by DoStart, DoPlayVideo and UpdateVideoProgress.
        /// </summary>
        private WaitForSeconds checkInterval = new WaitForSeconds( 0.1f );

        /// <summary>
        /// Defaults to FetchingAD, the enum's first member.
        /// </summary>
        private EndGameState    currentState;
        private EndGameSprite   playingSprite;
        private VideoTexture    videoTexture;
        private Coroutine       playVideoCoroutine;
        private Coroutine       updateVideoProgressCoroutine;
        private AsyncOperation  loadingOperation;
        /// <summary>
        /// Set by Update and awaited by DoStart.
        /// </summary>
        private bool            isSceneVisible;
    }
}
