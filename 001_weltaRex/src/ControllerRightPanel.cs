/*
 * Drives the skip area and progress display of the 360 ad overlay. The caller feeds the remaining
 * skip seconds until it calls ActivateSkipAD, which clears the countdown and reveals the button
 * hidden at Start. Playback times set the bar width and both clock texts. Show and Hide change
 * only the canvas alpha, so the panel stays active.
 */
namespace weltaRex
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Right panel of the 360 ad overlay: the skip countdown, then the skip button, and the video
    /// progress with mm:ss times.
    /// </summary>
    public class ControllerRightPanel : MonoBehaviour
    {
        public CanvasGroup canvas;
        public Text skipADRemainText;
        public Button skipADButton;
        public Image progressImage;
        public Text currentTimeText;
        public Text totalTimeText;

        /// <summary>
        /// y and z stay at 1, so only the bar's width changes.
        /// </summary>
        private Vector3 progressImageScale = new Vector3(0f, 1f, 1f);

        void Start()
        {
            Utils.HideButton(skipADButton);
        }

        public void SetSkipADRemainSecond(int remainSecond)
        {
            skipADRemainText.text = remainSecond.ToString();
        }

        public void ActivateSkipAD()
        {
            skipADRemainText.text = string.Empty;
            Utils.ShowButton(skipADButton);
        }

        public void UpdateVideoProgress(float currentTime, float totalTime)
        {
            // A zero or negative total gives 0 instead of dividing by zero.
            progressImageScale.x = (totalTime <= 0f ? 0f : currentTime / totalTime);
            progressImage.rectTransform.localScale = progressImageScale;

            // Example: 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
            currentTimeText.text = string.Format("{0:d2}:{1:d2}", (int)(currentTime / 60f), (int)(currentTime % 60f));
            totalTimeText.text = string.Format("{0:d2}:{1:d2}", (int)(totalTime / 60f), (int)(totalTime % 60f));
        }

        public void Show()
        {
            canvas.alpha = 1;
        }

        public void Hide()
        {
            canvas.alpha = 0;
        }
    }
}
