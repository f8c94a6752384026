/*
 * Builds a URL by appending name=value pairs to a base address.
 */
using UnityEngine;

struct UrlHelper
{
    string m_Url;
    bool m_IsParam;

    /// <summary>
    /// Pass isParam true when baseUrl already has a query, so the first AddParam joins with &amp;
    /// instead of ?.
    /// </summary>
    public UrlHelper(string baseUrl, bool isParam = false)
    {
        m_IsParam = isParam;
        m_Url = baseUrl;
    }

    public string Url
    {
        get { return m_Url; }
    }

    public void Reset(string baseUrl, bool isParam = false)
    {
        m_Url = baseUrl;
        m_IsParam = isParam;
    }


    /// <summary>
    /// For example, base "a/b" then AddParam("x","1") and AddParam("y",2) gives "a/b?x=1&amp;y=2";
    /// being a struct, a copy keeps its own URL.
    /// </summary>
    public void AddParam(string name, string value)
    {
        var separator = "&";
        if (!m_IsParam)
        {
            separator = "?";
            m_IsParam = true;
        }
        m_Url += (separator + name + '=' + value);
    }

    public void AddParam(string name, int value)
    {
        AddParam(name, value.ToString());
    }
}
