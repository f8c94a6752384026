/*
 * Shows a progress value as a row of images, highlighting the first share of them and giving the
 * rest the color the first image had on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorProgressAble : MonoBehaviour,ProgressAbleInterface
{

    //改变颜色的列表
    [Tooltip("改变列表")]
    [SerializeField]
    private Image[] m_Images;
    [Tooltip("高亮颜色")]
    [SerializeField]
    private Color m_HighLight;
    [Tooltip("普通状态颜色")]
    private Color m_Normal;

    void Awake()
    {
        if (m_Images.Length > 0)
        {
            m_Normal = m_Images[0].color;
        }
    }

    public void SetProgress(float value)
    {
        if (m_Images.Length == 0) return;

        // Counts the images to highlight, e.g. 4 images at value 0.6 gives 2.4, rounded to 2.
        int index = Mathf.RoundToInt(m_Images.Length * value);
        for (int i = 0, max = m_Images.Length; i < max; i++)
        {
            m_Images[i].color = i < index ? m_HighLight : m_Normal;
        }

    }
}
