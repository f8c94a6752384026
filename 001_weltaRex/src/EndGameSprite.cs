/*
 * Displays one ad as a tile with a title, a price, a cover image and a star rating, plus focus and
 * loading animations and an image that the video player can draw into. The tile starts blank;
 * SetAD fills it in and downloads the cover in a coroutine. Pointer and button callbacks are
 * re-raised as events carrying the tile.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace weltaRex {
    public class EndGameSprite : MonoBehaviour {
        public event Action<EndGameSprite> PointerEntered;
        public event Action<EndGameSprite> PointerExited;
        public event Action<EndGameSprite> VideoScaleButtonClicked;
        public event Action<EndGameSprite> TagButtonClicked;

        public Animator focusAnimator;
        public Text     titleText;
        public Text     priceText;
        public RawImage rawImage;
        public Animator videoLoadingAnimator;
        public Image    starImage;
        public Button   tagButton;

        private void Start() {
            // The texture assigned in the scene is kept as the cover that HideVideo restores,
            // until a download replaces it.
            originalTextureOfRawImage = rawImage.texture;

            SetTitle( " " );
            HidePriceText();
            SetRating( 0 );
            Utils.HideButton( tagButton );
        }

        public void SetAD( AD ad ) {
            this.ad = ad;

            SetTitle( ad.GetTitle() );
            ShowPriceText();
            SetImage( ad.GetImage().GetURL() );
            // The rating is truncated, so 4.7 picks star sprite 4. Values outside 0 to 5 leave the
            // current sprite in place.
            SetRating( (int) ad.GetRating() );
        }

        public AD GetAD() {
            return ad;
        }

        public void Focus() {
            focusAnimator.SetBool( "isFocused", true );
        }

        public void Unfocus() {
            focusAnimator.SetBool( "isFocused", false );
        }

        public void ShowVideo() {
            // A null texture marks the video as showing, and DoSetImage checks for it so that it
            // does not overwrite the video.
            rawImage.texture = null;
        }

        public void HideVideo() {
            rawImage.texture = originalTextureOfRawImage;
        }

        public void ShowVideoLoading() {
            videoLoadingAnimator.SetBool( "isLoading", true );
        }

        public void HideVideoLoading() {
            videoLoadingAnimator.SetBool( "isLoading", false );
        }

        public void OnPointerEnter() {
            // The null check skips raising an event that has no subscribers.
            if ( PointerEntered != null ) {
                PointerEntered( this );
            }
        }

        public void OnPointerExit() {
            if ( PointerExited != null ) {
                PointerExited( this );
            }
        }

        public void OnClickVideoScaleButton() {
            if( VideoScaleButtonClicked != null ) {
                VideoScaleButtonClicked( this );
            }
        }

        public void OnClickTagButton() {
            if( TagButtonClicked != null ) {
                TagButtonClicked( this );
            }
        }

        private void SetTitle( string title ) {
            titleText.text = title;
        }

        private void HidePriceText() {
            priceText.enabled = false;
        }

        private void ShowPriceText() {
            priceText.enabled = true;
        }

        private void SetImage( string url ) {
            StartCoroutine( DoSetImage( url ) );
        }

        private void SetRating( int rating ) {
            if( rating >= 0 && rating <= 5 ) {
                starImage.sprite = ResourceManager.GetStarSprite( rating );
            }
        }

        private IEnumerator DoSetImage( string url ) {
            using( WWW www = new WWW( url ) ) {
                yield return www;

                // A download for an earlier ad that ends late is dropped.
                if( url != ad.GetImage().GetURL() ) {
                    yield break;
                }

                if( string.IsNullOrEmpty( www.error ) ) {
                    // LoadImageIntoTexture resizes the 1x1 placeholder to the downloaded image.
                    Texture2D texture = new Texture2D( 1, 1 );
                    www.LoadImageIntoTexture( texture );

                    // The cover downloaded for an earlier ad is released.
                    if( downloadedTexture != null ) {
                        Destroy( downloadedTexture );
                    }
                    downloadedTexture = texture;
                    originalTextureOfRawImage = texture;

                    // While a video is showing, the texture stays null and the new cover appears
                    // only on the next HideVideo.
                    if( rawImage.texture != null ) {
                        rawImage.texture = originalTextureOfRawImage;
                    }

                } else {
                    ADLogger.Instance.E( "failed to download sprite image," + www.error );
                }
            }
        }

        /// <summary>
        /// originalTextureOfRawImage is the cover to show. downloadedTexture holds only textures
        /// created in DoSetImage, so the scene's own texture is not destroyed.
        /// </summary>
        private Texture originalTextureOfRawImage;
        private Texture downloadedTexture;
        private AD      ad;
    }
}
