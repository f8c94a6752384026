/*
 * Fades an Image between an opaque fade color and a fully transparent copy of it over a set
 * duration. Awake builds the transparent copy, and Start paints the image in the full fade color.
 * FadeIn runs toward transparent and FadeOut toward the fade color, each through the BeginFade
 * coroutine. Either call does nothing while BeginFade's mIsFading flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Fade : MonoBehaviour
{
    bool mIsFading = false;


    [SerializeField]
    Image mFadeImage = null;

    [SerializeField]
    Color mFadeColor = Color.black;

    [SerializeField]
    float mFadeDuration = 2;
    Color mFadeOutColor;

    public bool IsFading
    {
        get
        {
            return mIsFading;
        }
    }

    public void Awake()
    {
        mFadeOutColor = mFadeColor;
        mFadeOutColor.a = 0;
        mFadeImage.enabled = true;
    }

    // Use this for initialization
    void Start()
    {
        mFadeImage.color = mFadeColor;
    }

    public void FadeIn()
    {
        if (IsFading)
        {

        }
        else
        {
            StartCoroutine(BeginFade(mFadeColor, mFadeOutColor, mFadeDuration));
        }
    }

    public void FadeOut()
    {
        if (IsFading)
        {

        }
        else
        {
            StartCoroutine(BeginFade(mFadeOutColor, mFadeColor, mFadeDuration));
        }
    }

    IEnumerator BeginFade(Color startColor, Color endColor, float duration)
    {
        mIsFading = true;
        float timer = 0;

        while (timer < duration)
        {
            // timer / duration climbs from 0 toward 1; with a duration of 2, half a second in
            // gives a quarter blend. The last frame usually stops short, so the color is then set
            // to endColor exactly.
            mFadeImage.color = Color.Lerp(startColor, endColor, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }

        mFadeImage.color = endColor;
        mIsFading = false;
    }
}
