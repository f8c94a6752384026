/*
 * Shows the game's card and a loading animation while the next scene loads, then swaps them for a
 * pulsing start button. Start fills the image and texts from LoadingConfig.Instance and hides the
 * dots and button. StartUpdateLoadingStatus launches two coroutines that loop while
 * continueUpdateLoadingStatus is true. StopUpdateLoadingStatus clears that flag so they exit after
 * their current wait, hides the status parts and shows the button. The button shows only when it
 * was made visible and the canvas alpha is nonzero, so SetAlpha and SetStartButtonVisible both go
 * through RefreshStartButton.
 */
namespace weltaRex
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    public class GameLoadingCanvas : MonoBehaviour
    {
        public Image          gameImage;
        public Text           gameTitleText;
        public Text           gameProviderText;
        public Text           gameReleaseText;
        public CanvasGroup    canvas;
        public Image          loadingIndicatorImage;
        public CanvasGroup    loadingStatusCanvas;
        public RawImage[]     loadingDots;
        public Button         startButton;
        public CanvasGroup    startButtonGlow;

        /// <summary>
        /// Checked by both animation coroutines on every loop, so clearing it ends them after their
        /// current wait.
        /// </summary>
        bool continueUpdateLoadingStatus = false;
        bool isStartButtonVisible = false;
        
        void Start()
        {
            gameImage.sprite = LoadingConfig.Instance.AppImage;
            gameTitleText.text = LoadingConfig.Instance.AppTitle;
            gameProviderText.text = LoadingConfig.Instance.AppProvider;
            gameReleaseText.text = LoadingConfig.Instance.AppRelease;

            HideLoadingDots();
            SetStartButtonVisible(false);
        }

        public virtual void SetAlpha(float alpha)
        {
            canvas.alpha = alpha;
            // Re-evaluated here because the start button's visibility also depends on the canvas
            // alpha.
            RefreshStartButton();
        }

        public virtual void StartUpdateLoadingStatus()
        {
            continueUpdateLoadingStatus = true;
            StartCoroutine(UpdateLoadingIndicatorImage());
            StartCoroutine(UpdateLoadingDots());
        }

        public virtual void StopUpdateLoadingStatus()
        {
            continueUpdateLoadingStatus = false;
            HideLoadingStatusCanvas();
            HideLoadingIndicator();
            SetStartButtonVisible(true);
            StartCoroutine(ShowStartButtionGlow());
        }

        IEnumerator UpdateLoadingIndicatorImage()
        {
            // The frame index wraps by the sprite count, so the indicator cycles through the sheet
            // at about 30 frames a second.
            int loadingIndicatorImageSpriteLength = ResourceManager.GetLoadingIndicatorImageSpriteLength();
            WaitForSeconds updateInterval = new WaitForSeconds(0.0333f);

            int step = 0;
            while (continueUpdateLoadingStatus)
            {
                loadingIndicatorImage.sprite = ResourceManager.GetLoadingIndicatorImageSprite(step % loadingIndicatorImageSpriteLength);
                ++step;

                yield return updateInterval;
            }
        }

        IEnumerator UpdateLoadingDots()
        {
            // Dots appear only after this one-second delay; if loading stops before then the loop
            // never runs and the dots stay hidden.
            yield return new WaitForSeconds(1.0f);

            Texture dotTexture0 = ResourceManager.GetDotTexture0();
            Texture dotTexture1 = ResourceManager.GetDotTexture1();

            WaitForSeconds updateInterval = new WaitForSeconds(0.5f);
            int step = 0;
            while (continueUpdateLoadingStatus)
            {
                // Steps 1 to 3 reveal the dots one at a time, lighting each new dot and dimming
                // the previous one; from step 4 on, step%3 picks the lit dot: 4 gives dot 0, 5
                // gives dot 1, 6 gives dot 2, and so on.
                switch (++step)
                {
                    case 1:
                        loadingDots[0].enabled = true;
                        loadingDots[0].texture = dotTexture1;
                        break;

                    case 2:
                        loadingDots[0].texture = dotTexture0;
                        loadingDots[1].enabled = true;
                        loadingDots[1].texture = dotTexture1;
                        break;

                    case 3:
                        loadingDots[1].texture = dotTexture0;
                        loadingDots[2].enabled = true;
                        loadingDots[2].texture = dotTexture1;
                        break;

                    default:
                        switch (step%3)
                        {
                            case 1:
                                loadingDots[0].texture = dotTexture1;
                                loadingDots[1].texture = dotTexture0;
                                loadingDots[2].texture = dotTexture0;
                                break;

                            case 2:
                                loadingDots[0].texture = dotTexture0;
                                loadingDots[1].texture = dotTexture1;
                                loadingDots[2].texture = dotTexture0;
                                break;

                            default:
                                loadingDots[0].texture = dotTexture0;
                                loadingDots[1].texture = dotTexture0;
                                loadingDots[2].texture = dotTexture1;
                                break;
                        }
                        break;
                }
                yield return updateInterval;
            }
        }
        
        void HideLoadingStatusCanvas()
        {
            loadingStatusCanvas.alpha = 0;
        }

        void HideLoadingIndicator()
        {
            loadingIndicatorImage.enabled = false;
        }

        void HideLoadingDots()
        {
            foreach (RawImage image in loadingDots)
            {
                image.enabled = false;
            }
        }

        IEnumerator ShowStartButtionGlow()
        {
            WaitForSeconds updateInterval = new WaitForSeconds(0.0333f);
            // Thirty alpha values shown at 0.0333 s each, so the glow pulses about once a second;
            // the loop has no exit and runs until the component stops or is destroyed.
            float[] alphaTable = {0, 0.03f, 0.21f, 0.41f, 0.53f, 0.60f, 0.65f, 0.69f, 0.71f, 0.73f, 0.74f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.74f, 0.73f, 0.71f, 0.69f, 0.65f, 0.60f, 0.53f, 0.41f, 0.19f, 0.03f, 0, 0};
            for (int frame = 0;; ++frame)
            {
                startButtonGlow.alpha = alphaTable[frame%alphaTable.Length];
                yield return updateInterval;
            }
        }

        void SetStartButtonVisible(bool isVisible)
        {
            isStartButtonVisible = isVisible;
            RefreshStartButton();
        }

        void RefreshStartButton()
        {
            // Hiding when the canvas is fully transparent keeps the start button out of view while
            // the canvas is faded out.
            if (false == isStartButtonVisible || canvas.alpha == 0)
            {
                Utils.HideButton(startButton);
            }
            else
            {
                Utils.ShowButton(startButton);
            }
        }
    }
}
