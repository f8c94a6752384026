/*
 * Drives the full-size video panel: it toggles its canvases and shows the game title, a loading
 * animation and a progress bar with mm:ss times. It raises TagButtonClicked only while visible.
 * EndGameController reads colorSpace and rawImage when it builds the video player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace weltaRex {
    public class EndGameVideoScreen : MonoBehaviour {
        public event Action TagButtonClicked;

        public Canvas[]     canvases;
        public RawImage     rawImage;
        public Image        progressImage;
        public Text         currentTimeText;
        public Text         totalTimeText;
        public Text         gameTitleText;
        public Animator     videoLoadingAnimator;
        public Button       tagButton;

        public ColorSpace   colorSpace = ColorSpace.Linear;

        private void Start() {
            Utils.HideButton( tagButton );
        }

        public virtual void Hide() {
            isVisible = false;

            foreach( Canvas canvas in canvases ) {
                canvas.enabled = false;
            }
        }

        public virtual void Show() {
            isVisible = true;

            foreach( Canvas canvas in canvases ) {
                canvas.enabled = true;
            }
        }

        public void SetGameTitle( string gameTitle ) {
            gameTitleText.text = gameTitle;
        }

        public void UpdateVideoProgress( float currentTime, float totalTime ) {
            // Update progress image
            progressImageScale.x = ( totalTime <= 0 ? 0 : currentTime / totalTime );
            progressImage.rectTransform.localScale = progressImageScale;

            // Update time
            currentTimeText.text    = string.Format( "{0:d2}:{1:d2}", (int) currentTime / 60, (int) currentTime % 60 );
            totalTimeText.text      = string.Format( "{0:d2}:{1:d2}", (int) totalTime / 60, (int) totalTime % 60 );
        }

        public void ShowVideoLoading() {
            videoLoadingAnimator.SetBool( "isLoading", true );
        }

        public void HideVideoLoading() {
            videoLoadingAnimator.SetBool( "isLoading", false );
        }

        public void OnClickTagButton() {
            if( isVisible && TagButtonClicked != null ) {
                TagButtonClicked();
            }
        }

        private bool    isVisible               = true;
        /// <summary>
        /// Reused on every update; only x changes, while y and z stay 1.
        /// </summary>
        private Vector3 progressImageScale      = new Vector3( 0, 1, 1 );
    }
}
