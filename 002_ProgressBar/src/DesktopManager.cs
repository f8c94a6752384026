using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 桌面管理: the launcher's desktops ("Desktop0".."DesktopN", index = last digit). Desktops are placed
/// in slots around the viewer; swiping trades places with the next shown one, new desktops take
/// hidden ones.
/// </summary>
public class DesktopManager : MonoBehaviour
{
    public static int MainDesktopIndex = 0;

    public static DesktopManager Instance { get; private set; }

    [SerializeField]
    private Desktop[] m_Desktops;
    [SerializeField]
    private float m_MaxScale = 1.5f;

    private List<int> m_Order = new List<int>();
    private Vector3[] m_SlotPos;
    private Quaternion[] m_SlotRot;
    private Vector3[] m_Scale;

    void Awake()
    {
        Instance = this;
        m_SlotPos = new Vector3[m_Desktops.Length];
        m_SlotRot = new Quaternion[m_Desktops.Length];
        m_Scale = new Vector3[m_Desktops.Length];
        // Slots run from left to right, whatever the desktops' indexes.
        m_Order.AddRange(Enumerable.Range(0, m_Desktops.Length).OrderBy(i => m_Desktops[i].transform.localPosition.x));
        for (int i = 0; i < m_Desktops.Length; i++)
        {
            m_SlotPos[i] = m_Desktops[m_Order[i]].transform.localPosition;
            m_SlotRot[i] = m_Desktops[m_Order[i]].transform.localRotation;
            m_Scale[i] = m_Desktops[i].transform.localScale;
        }
    }

    public int ShowCount
    {
        get { return m_Desktops.Count(d => d.gameObject.activeSelf); }
    }

    public void AddDesktop()
    {
        Desktop desktop = System.Array.Find(m_Desktops, d => !d.gameObject.activeSelf);
        if (desktop == null)
        {
            Debug.Log("桌面已满");
            return;
        }
        desktop.gameObject.SetActive(true);
    }

    public void RemoveDesktop(int index)
    {
        m_Desktops[index].gameObject.SetActive(false);
    }

    public void SwipeLeft(int index)
    {
        Swipe(index, -1);
    }

    public void SwipeRight(int index)
    {
        Swipe(index, 1);
    }

    /// <summary>
    /// Trades slots with the nearest shown desktop in that direction; at the end nothing moves.
    /// </summary>
    private void Swipe(int index, int step)
    {
        int slot = m_Order.IndexOf(index);
        int other = slot + step;
        while (other >= 0 && other < m_Order.Count && !m_Desktops[m_Order[other]].gameObject.activeSelf)
        {
            other += step;
        }
        if (other < 0 || other >= m_Order.Count)
        {
            return;
        }
        m_Order[slot] = m_Order[other];
        m_Order[other] = index;
        Place(m_Order[slot], slot);
        Place(index, other);
    }

    private void Place(int index, int slot)
    {
        m_Desktops[index].transform.localPosition = m_SlotPos[slot];
        m_Desktops[index].transform.localRotation = m_SlotRot[slot];
    }

    public void MaxScreen(int index)
    {
        m_Desktops[index].transform.localScale = m_Scale[index] * m_MaxScale;
    }

    public void RestoreScreen(int index)
    {
        m_Desktops[index].transform.localScale = m_Scale[index];
    }
}
