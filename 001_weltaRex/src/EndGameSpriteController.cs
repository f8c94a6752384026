/*
 * Manages the three ad tiles as one group: it hands them their ads, shows or hides their canvases
 * and tracks which tile has focus. Start subscribes to each tile's events. Pointer events pass
 * through RefreshFocusSprite, which moves the focus animation and raises FocusChanged, and button
 * clicks are passed on. While the group is hidden, focus changes and clicks from the tiles are
 * dropped.
 */
using System;
using UnityEngine;

namespace weltaRex {
    public class EndGameSpriteController : MonoBehaviour {
        public event Action<EndGameSprite> FocusChanged;
        public event Action<EndGameSprite> VideoScaleButtonClicked;
        public event Action<EndGameSprite> TagButtonClicked;

        public Canvas[]     canvases;
        public EndGameSprite leftSprite;
        public EndGameSprite middleSprite;
        public EndGameSprite rightSprite;

        private void Start() {
            AddSprite( leftSprite );
            AddSprite( middleSprite );
            AddSprite( rightSprite );
        }
                
        public void SetAD( AD leftSpriteAD, AD middleSpriteAD, AD rightSpriteAD ) {
            leftSprite.SetAD( leftSpriteAD );
            middleSprite.SetAD( middleSpriteAD );
            rightSprite.SetAD( rightSpriteAD );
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

        /// <summary>
        /// Raises no FocusChanged, so listeners keep their own record of the last focused tile.
        /// </summary>
        public void ClearFocus() {
            if( lastFocusSprite != null ) {
                lastFocusSprite.Unfocus();
                lastFocusSprite = null;
            }
        }

        public void HideAllVideo() {
            leftSprite.HideVideo();
            middleSprite.HideVideo();
            rightSprite.HideVideo();
        }

        public void HideAllVideoLoading() {
            leftSprite.HideVideoLoading();
            middleSprite.HideVideoLoading();
            rightSprite.HideVideoLoading();
        }

        private void AddSprite( EndGameSprite sprite ) {
            sprite.PointerEntered       += Sprite_PointerEntered;
            sprite.PointerExited        += Sprite_PointerExited;
            sprite.VideoScaleButtonClicked  += Sprite_VideoScaleButtonClicked;
            sprite.TagButtonClicked     += Sprite_TagButtonClicked;
        }

        private void Sprite_PointerEntered( EndGameSprite sprite ) {
            RefreshFocusSprite( sprite );
        }

        /// <summary>
        /// An exit from any tile clears focus, whichever tile it came from.
        /// </summary>
        private void Sprite_PointerExited( EndGameSprite sprite ) {
            RefreshFocusSprite( null );
        }

        private void Sprite_VideoScaleButtonClicked( EndGameSprite sprite ) {
            if( isVisible && VideoScaleButtonClicked != null ) {
                VideoScaleButtonClicked( sprite );
            }
        }

        private void Sprite_TagButtonClicked( EndGameSprite sprite ) {
            if( isVisible && TagButtonClicked != null ) {
                TagButtonClicked( sprite );
            }
        }

        private void RefreshFocusSprite( EndGameSprite focusSprite ) {
            // While hidden, lastFocusSprite is left as it was.
            if( !isVisible ) {
                return;
            }

            // Only a real change raises FocusChanged. Entering the left tile focuses it and raises
            // left; moving straight to the middle unfocuses left and raises middle; leaving raises
            // null.
            if( lastFocusSprite != focusSprite ) {
                if( lastFocusSprite != null ) {
                    lastFocusSprite.Unfocus();
                }

                if( focusSprite != null ) {
                    focusSprite.Focus();
                }

                lastFocusSprite = focusSprite;

                if( FocusChanged != null ) {
                    FocusChanged( lastFocusSprite );
                }
            }
        }

        /// <summary>
        /// Starts true, so tile events pass until Hide is first called.
        /// </summary>
        private bool            isVisible = true;
        private EndGameSprite   lastFocusSprite;
    }
}
