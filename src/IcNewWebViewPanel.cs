using UnityEngine;

/// <summary>
/// A panel that shows a web page (the game's page, its forum) in a native web view; setting weburl
/// loads the page. The close button removes the panel.
/// </summary>
public class IcNewWebViewPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_closeButton;

    private WebViewObject m_webView;
    private string m_url = string.Empty;

    /// <summary>
    /// The page shown; setting it loads it.
    /// </summary>
    public string weburl
    {
        get { return m_url; }
        set
        {
            m_url = value ?? string.Empty;
            LoadUrl();
        }
    }

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void LoadUrl()
    {
        if (string.IsNullOrEmpty(m_url))
        {
            return;
        }
        if (m_webView == null)
        {
            m_webView = gameObject.AddComponent<WebViewObject>();
            m_webView.Init();
        }
        m_webView.SetVisibility(true);
        m_webView.LoadURL(m_url);
    }

    private void OnClickClose(GameObject go)
    {
        if (m_webView != null)
        {
            m_webView.SetVisibility(false);
        }
        CUtil.Destroy(gameObject);
    }
}
