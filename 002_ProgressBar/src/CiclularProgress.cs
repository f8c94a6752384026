/*
 * Animates an Image's fill from 0 to 1 over m_Time seconds in a coroutine. Calling StartProgress
 * again stops the running animation and restarts it from empty.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 环形进度条: StartProgress fills the ring from empty over m_Time seconds.
/// </summary>
public class CiclularProgress : MonoBehaviour
{
    [SerializeField]
    private Image m_Progress;
    [SerializeField]
    private float m_Time = 1.5f;

    public void StartProgress()
    {
        StopAllCoroutines();
        StartCoroutine(ProgressProcess());
    }

    IEnumerator ProgressProcess()
    {
        float timer = 0;
        while (timer < m_Time)
        {
            m_Progress.fillAmount = timer / m_Time;
            timer += Time.deltaTime;
            yield return null;
        }
        // Sets the exact end value, because the last loop step shows less than 1. With m_Time at
        // zero or below, the loop is skipped and the ring fills at once.
        m_Progress.fillAmount = 1;
    }
}
