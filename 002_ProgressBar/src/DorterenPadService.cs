using UnityEngine;

/// <summary>
/// 头显触摸板: a tap (the pad's click, mouse button 0) raises m_ClickDelegate; the pad's back key is
/// Escape. Created on first use and kept across scenes.
/// </summary>
public class DorterenPadService : MonoBehaviour
{
    public enum KeyCode
    {
        Back
    }

    public delegate void ClickDelegate(int fingerID);

    public event ClickDelegate m_ClickDelegate;

    private static DorterenPadService _instance;

    public static DorterenPadService Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DorterenPadService");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DorterenPadService>();
            }
            return _instance;
        }
    }

    public bool IsKeyDown(KeyCode key)
    {
        return key == KeyCode.Back && Input.GetKeyDown(UnityEngine.KeyCode.Escape);
    }

    void Update()
    {
        if (m_ClickDelegate != null && Input.GetMouseButtonDown(0))
        {
            m_ClickDelegate(0);
        }
    }
}
