/*
 * Hosts a native web view inside a screen rectangle bounded by two anchor objects. InitMargin
 * turns the anchors' on-screen positions into pixel margins, and InitWebView creates the
 * WebViewObject with them. Start builds the view once, ShowWebUrl creates it on demand and then
 * loads the address, and the close button destroys the whole panel. Nothing is created in the
 * Windows editor.
 */
using UnityEngine;

public class IcWebviewPanel : MonoBehaviour
{
    private string Url;
    private WebViewObject webViewObject;

    [SerializeField]
    private UiClickButton m_CloseBtn;

    [SerializeField]
    private GameObject m_anchorTopLeft;
    [SerializeField]
    private GameObject m_anchorDownRight;

    /// <summary>
    /// Fallback margins, kept when an anchor or the UI camera is missing.
    /// </summary>
    private int m_margin_left   = 205;
    private int m_margin_top    = 140;
    private int m_margin_right  = 214;
    private int m_margin_bottom = 65;


    void Start()
    {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick += OnClosePanel;

        if (webViewObject == null)
        {
            InitMargin();
            InitWebView();
        }
    }

    void OnClosePanel(GameObject go)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Screen y grows upward, while the top margin is measured from the top. On a 1280×720 screen
    /// with the top-left anchor at (205, 580), left becomes 205 and top becomes 720 − 580 = 140.
    /// Right is the width minus the lower-right x, and bottom is the lower-right y.
    /// </summary>
    void InitMargin()
    {
        var cam = CGameWorld.GetCameraManager().uiCamera;
        if (m_anchorTopLeft == null || m_anchorDownRight == null || cam == null)
        {
            return;
        }

        Vector3 uiAnchorTopLeft  = cam.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 uiAnchorDownRight  = cam.WorldToScreenPoint(m_anchorDownRight.transform.position);

        m_margin_left   = (int)uiAnchorTopLeft.x;
        m_margin_top    = Screen.height - (int)uiAnchorTopLeft.y;
        m_margin_right  = Screen.width  - (int)uiAnchorDownRight.x;
        m_margin_bottom = (int)uiAnchorDownRight.y;
    }

    /// <summary>
    /// In the Windows editor this returns early, leaving webViewObject null; ShowWebUrl and
    /// LoadWebView both account for that. Local z is set to -10.
    /// </summary>
    void InitWebView()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        webViewObject = (WebViewObject)gameObject.AddComponent<WebViewObject> ();
        webViewObject.Init ();
        //native   left, top, right, bottom
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();

        //set depth
        Vector3 pos = webViewObject.transform.localPosition;
        webViewObject.transform.localPosition = new Vector3(pos.x, pos.y, -10.0f);
    }

    public void ShowWebUrl(string url)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        if (webViewObject == null)
        {
            InitMargin();
            InitWebView();
        }
        webViewObject.SetVisibility(true);
        LoadWebView(url);
    }



    /// <summary>
    /// Stores the address and loads it only on the listed platforms; other platforms do nothing.
    /// </summary>
    private void LoadWebView(string urlstr)
    {
        if (null == webViewObject)
        {
           return;
        }

        Url = urlstr;
        switch(Application.platform) {
        case RuntimePlatform.OSXEditor:
        case RuntimePlatform.OSXPlayer:
        case RuntimePlatform.IPhonePlayer:
        case RuntimePlatform.Android:
            webViewObject.LoadURL (Url);
            break;
        case RuntimePlatform.OSXWebPlayer:
        case RuntimePlatform.WindowsWebPlayer:
            webViewObject.LoadURL (Url);
            break;
        }
    }
}
