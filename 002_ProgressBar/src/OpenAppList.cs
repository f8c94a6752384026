/*
 * Keeps an in-memory list of package names marked as open, reachable through the instance that ran
 * Awake last; IsOpen searches the list linearly.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpenAppList : MonoBehaviour
{

    public static OpenAppList Instance { get; private set; }

    private List<string> m_Apps;

    private void Awake()
    {
        Instance = this;
        m_Apps = new List<string>();
    }

    public void OpenApp(string packageName)
    {
        // Duplicates are kept, and Remove drops only the first match, so a name added twice still
        // counts as open after one CloseApp.
        m_Apps.Add(packageName);
    }

    public bool IsOpen(string packageName)
    {
        return m_Apps.IndexOf(packageName) != -1 ? true : false;
    }

    public void CloseApp(string packageName)
    {
        m_Apps.Remove(packageName);
    }
}
