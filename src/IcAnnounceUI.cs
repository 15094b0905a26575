/*
 * Downloads a notice menu from a URL built from the current config and parses it into stWebFig
 * entries, each holding a page URL and a name. A button is then built per entry from a template,
 * and the selected entry's page is shown in a native web view fitted between two anchor objects.
 * Control runs from Start to the WWWWebFig coroutine, then onComplete, which parses, builds
 * buttons and highlights the first one. Outside the Windows editor, ShowWebFirst then measures
 * margins, creates the web view and loads entry 0. m_oWebFig and m_MainBtn are parallel by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
 
public class IcAnnounceUI : MonoBehaviour {
    private string Url;
    private WebViewObject webViewObject;

    [SerializeField]
    UiClickButton m_CloseBtn;
    [SerializeField]
    GameObject m_anchorTopLeft;
    [SerializeField]
    GameObject m_anchorDownRight;
    [SerializeField]
    UILabel m_txtTitle;

    CConfig m_pCurConfig;

    /// <summary>
    /// Default margins in pixels; InitMargin replaces them when both anchors and the UI camera
    /// exist.
    /// </summary>
    private int m_margin_left = 205;
    private int m_margin_top = 140;
    private int m_margin_right = 214;
    private int m_margin_bottom = 65;

    /// <summary>
    /// Holds the button for entry idx at position idx; it can hold null when the template lacks
    /// UiClickButton.
    /// </summary>
    private List<UiClickButton> m_MainBtn = new List<UiClickButton>(8);
    [SerializeField]
    private GameObject m_SrcBase;
    private Vector3 mStartPos;
    private Transform mSrcParent = null;

    List<stWebFig> m_oWebFig = new List<stWebFig>();
    void Awake()
    {
        // The close handler is attached in Awake, so it works even when Start returns early.
        m_CloseBtn.AddOnClick(ClickCloseBtn, -1);
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("announce start time:" + Time.realtimeSinceStartup);
        m_pCurConfig = CGameWorld.GetGameConfig().GetCurConfig();
        // With no config no request is made and the panel stays empty.
        if (m_pCurConfig == null)
            return;
        string strUrl = string.Format("http://notice.example/activity/notice_menu.aspx?fgame={0}&typeid={1}", m_pCurConfig.m_strUrlArea, m_pCurConfig.m_iNoticeId);
        StartCoroutine(WWWWebFig(strUrl));
    }

    IEnumerator WWWWebFig(string strUrl)
    {
        WWW www = new WWW(strUrl);
        // Suspends until the download finishes; on error only a warning is logged and no buttons
        // are built.
        yield return www;
        if (www.error != null)
        {
            IcLog.LogWarning("WWWWebFig error is :" + www.error);
            yield break;
        }
        // 得到站点地图具体内容
        onComplete(www.text);
    }
    void onComplete(string result)
    {
        // The return value is ignored, so rows parsed before a failure still get buttons.
        ParseWebFig(result);

        Transform trans = m_SrcBase.transform;
        // The template's position and parent are captured before it is reused as the first button,
        // so every button is placed relative to them.
        mStartPos = trans.localPosition;
        mSrcParent = trans.parent;

        for (int idx = 0; idx < m_oWebFig.Count; ++idx)
        {
            AddMainBtn(m_oWebFig[idx], idx);
        }

        if(m_MainBtn.Count > 0)
            clickbutton(m_MainBtn[0].gameObject);

        // 模拟器无法跑webview
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            StartCoroutine(ShowWebFirst());
        }
        return;
    }

    IEnumerator ShowWebFirst()
    {
        // Waits one frame before measuring anchors and creating the web view.
        yield return null;
        InitMargin();
        InitWebView();
        ShowWebView(0);
    }

    bool ParseWebFig(string result)
    {
        m_oWebFig.Clear();
        // Removes a single space after each newline so each line starts at its first field.
        result = result.Replace("\n ", "\n");
        IcCSVFile csv = new IcCSVFile(result);
        if (null == csv)
            return false;
        // Data begins after the keyword; the integer read next gives the number of rows, each
        // holding a URL then a name.
        if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            return false;
        int nCountNum = 0;
        if (!csv.TextGetInt(out nCountNum, IcCSVFile.NEXTLINE))
            return false;

        int i = 0;
        stWebFig webFig = null;
        for (i = 0; i < nCountNum; ++i)
        {
            webFig = new stWebFig();
            if (!csv.TextGetString(out webFig.strUrl, IcCSVFile.NEXTWORD))
                return false;
            if (!csv.TextGetString(out webFig.szName, IcCSVFile.NEXTWORD))
                return false;

            m_oWebFig.Add(webFig);

            csv.NextLine();
        }

        if (i != nCountNum)
            return false;

        return true;
    }

    private void AddMainBtn(stWebFig webFig, int iIdx)
    {
        GameObject newButton = null;
        // Entry 0 reuses the template object itself and later entries are copies, so no unused
        // template remains.
        if (iIdx == 0)
        {
            newButton = m_SrcBase;
        }
        else
        {
            newButton = Instantiate(m_SrcBase) as GameObject;
        }
        CUtil.AddChild(mSrcParent, newButton.transform, mStartPos, iIdx, 85, true);
        // For example, index 0 with name News gives Web01-News.
        newButton.name = string.Format("Web{0:D2}-{1}", iIdx + 1, webFig.szName);

        UiClickButton subButton = newButton.GetComponent<UiClickButton>();
        if (null != subButton)
        {
            subButton.SetBtnLbl(webFig.szName);
            // The index handed back on click matches the entry's position in both lists.
            subButton.AddOnClick(ClickMainBtn, iIdx);
        }

        m_MainBtn.Add(subButton);
    }

    private void clickbutton(GameObject go)
    {
        UISprite sprite;
        for (int i = 0; i < m_MainBtn.Count; ++i)
        {
            sprite = m_MainBtn[i].gameObject.GetComponentInChildren<UISprite>();
            if (sprite != null)
            {
                // Every button is reset to the unselected sprite, then the clicked one gets the
                // selected sprite.
                sprite.spriteName = "icon_002";
            }
        }

        sprite = go.GetComponentInChildren<UISprite>();
        sprite.spriteName = "icon_003";
    }

    void InitWebView()
    {
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init(null);
        webViewObject.SetMargins(m_margin_left, m_margin_top, m_margin_right, m_margin_bottom);
        webViewObject.SetVisibility(true);
        webViewObject.MakeTransparentWebViewBackground();
        Vector3 vAnthorPos = webViewObject.transform.localPosition;
        // After setup, the web view's z position is set to -10 while x and y are kept.
        webViewObject.transform.localPosition = new Vector3(vAnthorPos.x, vAnthorPos.y, -10f);
    }

    void ShowWebView(int iWAIdx)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;
        // Checked against m_oWebFig; m_MainBtn has the same count because one button is added per
        // entry.
        if (iWAIdx < 0 || iWAIdx >= m_oWebFig.Count)
            return;

        UiClickButton clickButton = m_MainBtn[iWAIdx];
        if (null != clickButton)
            m_txtTitle.text = clickButton.GetBtnLbl();

        LoadWebView(m_oWebFig[iWAIdx]);
    }

    void LoadWebView(stWebFig webFig)
    {
        if (null == webViewObject)
            return;
        Url = webFig.strUrl;
        // Platforms not listed store the URL but load nothing.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                webViewObject.LoadURL(Url);
                break;

            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                webViewObject.LoadURL(Url);
                break;
        }
    }

    void ClickMainBtn(int iBtnIdx)
    {
        ShowWebView(iBtnIdx);
        clickbutton(m_MainBtn[iBtnIdx].gameObject);
    }

    void ClickCloseBtn(int iBtnIdx)
    {
        IcCommonUIManager.Instance.DeleteWindow("announcepanel");
        // The map window is reshown only if the UI manager holds it.
        if (CGameWorld.GetUIManager().IsHasWindow(IcCommonUIManager.Instance.GetMapType()))
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }

    void InitMargin()
    {
        Camera uiCamera = CGameWorld.GetCameraManager().uiCamera;
        if (null == m_anchorTopLeft || null == m_anchorDownRight || null == uiCamera)
            return;

        Vector3 vScreenPosLT = uiCamera.WorldToScreenPoint(m_anchorTopLeft.transform.position);
        Vector3 vScreenPosDR = uiCamera.WorldToScreenPoint(m_anchorDownRight.transform.position);
        // Margins are distances from each screen edge, and screen y grows upward: with
        // Screen.height 720 and the top-left anchor at y 580, the top margin is 140, while the
        // bottom margin is the bottom-right anchor's y itself.
        m_margin_left = (int)vScreenPosLT.x;
        m_margin_top = Screen.height - (int)vScreenPosLT.y;
        m_margin_right = Screen.width - (int)vScreenPosDR.x;
        m_margin_bottom = (int)vScreenPosDR.y;
    }
}
 
/// <summary>
/// Holds one menu row, the page URL and the button label, both starting as empty strings.
/// </summary>
public class stWebFig
{
    public string strUrl = string.Empty;
    public string szName = string.Empty;
};
