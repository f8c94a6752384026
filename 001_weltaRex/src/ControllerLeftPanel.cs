namespace weltaRex
{
    using UnityEngine;

    /// <summary>
    /// Left panel of the 360 ad overlay: shows loading until CompleteLoading.
    /// </summary>
    public class ControllerLeftPanel : MonoBehaviour
    {
        public CanvasGroup canvas;
        public GameObject loadingIndicator;
        public GameObject loadedIndicator;

        public void CompleteLoading()
        {
            loadingIndicator.SetActive(false);
            loadedIndicator.SetActive(true);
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
