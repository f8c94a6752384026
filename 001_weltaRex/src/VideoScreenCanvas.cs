using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace weltaRex
{
    /// <summary>
    /// Applicable to VideoScreenCanvas prefab.
    /// </summary>
    public class VideoScreenCanvas: MonoBehaviour
    {
        public CanvasGroup canvas;

        /// <summary>
        /// Reused on every update and only x changes, so the bar stretches horizontally from 0
        /// (empty) to 1 (full).
        /// </summary>
        private Vector3 progressImageScale = new Vector3(0f, 1f, 1f);

        public Image progressImage;

        public Text currentTimeText;

        public Text totalTimeText;

        public Button skipADButton;

        public CanvasGroup thisIsAD;

        public MeshRenderer videoQuad;

        /// <summary>
        /// Starts hidden so the panel, quad and skip button stay invisible until Show is called.
        /// </summary>
        void Start()
        {
            Hide();
        }

        /// <summary>
        /// Displays the video screen canvas.
        /// </summary>
        public void Show()
        {
            canvas.alpha = 1f;
            videoQuad.enabled = true;
        }

        /// <summary>
        /// Hides the video screen canvas.
        /// </summary>
        public void Hide()
        {
            canvas.alpha = 0f;
            Utils.HideButton(skipADButton);
            videoQuad.enabled = false;
        }

        /// <summary>
        /// Updates the video progress.
        /// </summary>
        /// <param name="currentTime">Current time.</param>
        /// <param name="totalTime">Total time.</param>
        public void UpdateVideoProgress(float currentTime, float totalTime)
        {
            // A zero or negative total would divide to infinity or NaN, so the bar is drawn empty
            // instead.
            if (totalTime <= 0f)
            {
                progressImageScale.x = 0f;
            }
            else
            {
                // 30 s of a 120 s video gives 0.25, a quarter-width bar.
                progressImageScale.x = currentTime / totalTime;
            }

            progressImage.rectTransform.localScale = progressImageScale;

            // Minutes and seconds are truncated, not rounded. For example, 125.7 s shows "02:05".
            currentTimeText.text = string.Format("{0:d2}:{1:d2}", (int)(currentTime/60f), (int)(currentTime%60f));
            totalTimeText.text = string.Format("{0:d2}:{1:d2}", (int)(totalTime/60f), (int)(totalTime%60f));
        }

        /// <summary>
        /// Shows the skip ad button.
        /// </summary>
        public void ShowSkipADButton()
        {
            Utils.ShowButton(skipADButton);
        }

        /// <summary>
        /// Hides the 'This is AD' text and icon.
        /// </summary>
        public void HideThisIsAD()
        {
            StartCoroutine(DoHideThisIsAD());
        }

        IEnumerator DoHideThisIsAD()
        {
            // A single wait object is allocated once and reused for every fade step.
            WaitForSeconds updateInterval = new WaitForSeconds(0.0333f);

            float alpha = 1f;
            // Each step lowers alpha by 0.0333 and waits 0.0333 s, so the fade takes 31 steps,
            // about one second. The last step goes slightly negative, and Max clamps it to 0.
            while (alpha > 0f)
            {
                alpha -= 0.0333f;
                thisIsAD.alpha = Mathf.Max(alpha, 0f);
                yield return updateInterval;
            }
        }
    }
}
