using UnityEngine;

public class ClickTwiceToQuitApp : MonoBehaviour {

	public string tip = "再按一次退出影院";

    // The speed controlling the fading effect of the notification box:
    public float fadingSpeed = 0.5f;

	// The label displaying the tip:
	public UILabel tipTextColor;

    // The label displaying the tip bg:
    public UISprite tipBgColor;


    bool fading;
    float startFadingTime;
    Color originalTextColor;
    Color originalBgColor;
    Color transparentTextColor;
    Color transparentBgColor;

    /// <summary>
    /// Keeps the opaque colours and starts label and background fully transparent. Each fade ends
    /// on these transparent copies.
    /// </summary>
    void Start()
    {
        // Get the original color of the text component we need to change:
        originalTextColor = this.tipTextColor.color;
        transparentTextColor = originalTextColor;
        transparentTextColor.a = 0;
        this.tipTextColor.text = tip;
        this.tipTextColor.color = transparentTextColor;

        originalBgColor = this.tipBgColor.color;
        transparentBgColor = originalBgColor;
        transparentBgColor.a = 0;
        this.tipBgColor.color = transparentBgColor;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // If this notification box is not fading:
            if (startFadingTime == 0f)
            {
                NGUITools.SetActive(this.tipBgColor.gameObject, true);
                this.tipTextColor.color = originalTextColor;
                this.tipBgColor.color = originalBgColor;
                startFadingTime = Time.time;
                fading = true;
            }
            // If notification box is about to fade or is fading, or is already faded:
            else
                Application.Quit();


        }

        // If the notification box is in fading proecess:
        if (fading)
        {
            // The Lerp factor reaches 1 after 1 / fadingSpeed seconds, so at 0.5 the tip fades
            // over 2 seconds. With a fadingSpeed of zero it never fades or resets.
            this.tipTextColor.color = Color.Lerp(originalTextColor, transparentTextColor,
                                                    (Time.time - startFadingTime) * fadingSpeed);
            this.tipBgColor.color = Color.Lerp(originalBgColor, transparentBgColor,
                                                    (Time.time - startFadingTime) * fadingSpeed);

            // Below this small alpha the fade counts as finished. Resetting startFadingTime lets
            // the next press show the tip again rather than quit.
            if (this.tipTextColor.color.a < 0.00784313725490196)
            {
                // When the fading effect is completed, need to reset the state:
                this.tipTextColor.color = transparentTextColor;
                this.tipBgColor.color = transparentBgColor;
                startFadingTime = 0f;
                NGUITools.SetActive(this.tipBgColor.gameObject, false);
                fading = false;
            }
        }
    }

}
