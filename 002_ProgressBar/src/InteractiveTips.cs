/*
 * Shows a text tip by activating its base and fading its CanvasGroup to full opacity over 0.3
 * seconds with DOTween. Hiding sets alpha to zero, pauses tweens and deactivates the base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InteractiveTips : MonoBehaviour
{
    [SerializeField]
    private Transform mTipsBase;
    [SerializeField]
    private Text mText;

    public void ShowTips(string msg)
    {
        mTipsBase.gameObject.SetActive(true);
        mTipsBase.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        mText.fontSize = 14;
        mText.text = msg;
    }

    public void HideTips()
    {
        if (mTipsBase.gameObject.activeSelf)
        {
            CanvasGroup group = mTipsBase.GetComponent<CanvasGroup>();
            // Alpha is set back to 0 so the next ShowTips fades in from transparent.
            group.alpha = 0;
            group.DOPause();
            mTipsBase.gameObject.SetActive(false);
        }
    }
}
