// Stand-in for the native web view plugin: remembers the page and whether it is shown.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    bool m_visible;
    int[] m_margins = new int[4];

    public string Url { get; private set; }

    public int[] Margins { get { return m_margins; } }

    /// <summary>
    /// Init does nothing in this stub; the plugin's creates the native view and keeps the
    /// callbacks.
    /// </summary>
    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        m_margins = new[] { left, top, right, bottom };
    }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("WebView LoadURL " + url);
    }

    public void SetVisibility(bool v)
    {
        m_visible = v;
    }

    public bool GetVisibility()
    {
        return m_visible;
    }
}
