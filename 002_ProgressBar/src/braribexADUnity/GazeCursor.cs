/*
 * Drives a gaze cursor on the UI. One image fills to show progress, and the cursor image grows to
 * 65×65 over 0.25 seconds while it hovers something interactive, then shrinks back to 30×30. Awake
 * publishes the component through a static property so other code can call it without holding a
 * reference.
 */
namespace braribexADUnity
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;

    internal class GazeCursor : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so the last object to wake replaces any earlier one.
        /// </summary>
        public static GazeCursor instance { get; private set; }

        public Image progressImage;

        public Image cursorImage;

        private void Awake()
        {
            instance = this;
        }

        // Use this for initialization
        void Start()
        {
            progressImage.fillAmount = 0;

            cursorImage.rectTransform.sizeDelta = new Vector2(30, 30);
        }

        /// <summary>
        /// Clamps the input, so 1.4 becomes 1 and -0.2 becomes 0. NaN fails both checks and passes
        /// through unchanged.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progress < 0)
                progress = 0;
            else if (progress > 1)
                progress = 1;

            progressImage.fillAmount = progress;
        }

        public void Selected()
        {

        }

        public void Hover(bool isInteractive)
        {
            cursorImage.DOKill();

            if (isInteractive)
            {
                cursorImage.rectTransform.DOSizeDelta(new Vector2(65, 65), 0.25f);
            }
            else
            {
                cursorImage.rectTransform.DOSizeDelta(new Vector2(30, 30), 0.25f);
            }
        }

        public void UnHover()
        {
            cursorImage.DOKill();

            cursorImage.rectTransform.DOSizeDelta(new Vector2(30, 30), 0.25f);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                // On resume the cursor snaps to 20×20 with no tween, which is smaller than the
                // 30×30 resting size. The next Hover or UnHover animates it from there.
                cursorImage.rectTransform.sizeDelta = new Vector2(20, 20);
            }
        }
    }
}
