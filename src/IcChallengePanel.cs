/*
 * Drives the challenge panel through three views: a start view with the current Monday-to-Sunday
 * span and the challenge count, a wait view with a seconds counter, and a selection view that
 * shows both players' servant picks row by row. Start wires each button by its index, subscribes
 * ShowServantSelectUI to IcCommonUIManager.OnObj (removed again in OnDestroy) and opens the start
 * view. ShowPiPei, BeginSelect, UpdateSelectInfo and CloseSelectInfo are public so other code can
 * switch views. The start and wait-close buttons only send join or exit requests through the
 * challenge manager.
 */
using UnityEngine;

public class IcChallengePanel : MonoBehaviour
{ 
    /// <summary>
    /// The values double as button indices. m_buttons[i] is wired with index i, so the inspector
    /// order of m_buttons must follow this declaration order.
    /// </summary>
    private enum eBtnType
    {
        eBtnType_Help,
        eBtnType_duihuan,
        eBtnType_rank, 
        eBtnType_start,
        eBtnType_closeBegin,
        eBtnType_closePiPei,
        eBtnType_Max ,
    }

    private const int MAX_BUTTON_NUM = (int)eBtnType.eBtnType_Max;

    [SerializeField]
    private GameObject m_beginObject;
    [SerializeField]
    private UILabel m_lableDayNum;
    [SerializeField]
    private UILabel m_lableStarEnd;

    [SerializeField]
    private GameObject m_waitObject;//等待
    [SerializeField]
    private UILabel m_lableWaitTxt;
    private bool m_bPiPei;
    private int m_iDownTime;
    private float m_fTmpTime;

    [SerializeField]
    private GameObject m_selectObject;//选择
    [SerializeField]
    private UILabel m_lableMyName;
    [SerializeField]
    private UILabel m_lableTarName;
    [SerializeField]
    private IcServantSelect m_selectServant;

    [SerializeField]
    private GameObject[] m_buttons = new GameObject[MAX_BUTTON_NUM];
    [SerializeField]
    private IcChallengeServant[] m_servants = new IcChallengeServant[3];

	void Start ()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (null != m_buttons[i])
            {
                // The index given here comes back in ClickButton and is cast to eBtnType.
                UIEventListener.Get(m_buttons[i], i).onClickIndex += ClickButton;
            }
        }
        IcCommonUIManager.Instance.OnObj += ShowServantSelectUI;

        UpdateInfo();
	}

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OnObj -= ShowServantSelectUI;
    }

    void ClickButton(GameObject go, int iIndex)
    {
        switch ((eBtnType)iIndex)
        {
            case eBtnType.eBtnType_Help:
                {
                    IcRuleCheck pRule = IcRuleCheck.CreateInstance();
                    if (pRule != null)
                    {
                        // The rule type is set only when a rule window instance was actually
                        // created.
                        CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_Challenge;
                    }
                }
                break;
            case eBtnType.eBtnType_duihuan:
                LookDuiHuan();
                break;
            case eBtnType.eBtnType_rank:
                LookRank();
                break;
            case eBtnType.eBtnType_start:
                CGameWorld.GetChallengeManage().SendJoinChallenge();
                break;
            case eBtnType.eBtnType_closeBegin:
                ClosePanel();
                break;
            case eBtnType.eBtnType_closePiPei:
                CGameWorld.GetChallengeManage().SendExitChallenge();
                break;
            default:
                break;
        }
    }

    public void ClosePanel()
    {
        CUtil.Destroy(gameObject);
    }

    void Clear()
    {
        m_beginObject.SetActive(false);
        m_waitObject.SetActive(false);
        m_selectObject.SetActive(false);
    }

    void UpdateInfo()
    {
        // Hides all three views first, so only the start view is left visible.
        Clear();
        m_beginObject.SetActive(true);

        SetTime();
    }

    void SetTime()
    {
        System.DateTime dtime = CGameWorld.GetApp().GetServerTime();
        // DayOfWeek counts Sunday as 0. Remapping it to 7 makes Monday 1 and Sunday 7, so the
        // offsets below span Monday to Sunday of the current week. Example: on a Wednesday iDay is
        // 3, the start is two days back and the end is four days ahead.
        int iDay = (int)dtime.DayOfWeek;
        if (iDay == 0)
        {
            iDay = 7;
        }
        System.DateTime dStart = dtime.AddDays(1 - iDay);
        System.DateTime dEnd = dtime.AddDays(7 - iDay);
        m_lableStarEnd.text = string.Format(Language.Get("FormatNowSaiJi"), dStart.Year, dStart.Month, dStart.Day, dEnd.Year, dEnd.Month, dEnd.Day);
        int iNum = CGameWorld.GetChallengeManage().GetChallengeNum();
        m_lableDayNum.text = string.Format(Language.Get("FormatChallengeNum"), iNum);
    }

    void LookDuiHuan()
    {
        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
    }

    void LookRank()
    {
        CGameWorld.GetArenaDataManage().ShowRankIndex = 5;
        IcCommonUIManager.Instance.DeleteWindow("activitypanel");
        IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
    }

    public void ShowPiPei(bool bShow)
    {
        m_waitObject.SetActive(bShow);
        m_iDownTime = 0;
        m_fTmpTime = 0;
        m_bPiPei = bShow;
    }

    /// <summary>
    /// Returns a point from which the segment a-b is seen under the angle |fAngle| in radians. The
    /// point lies on the perpendicular bisector, at distance halfChord / tan(|fAngle|/2) from the
    /// midpoint. A positive angle gives one side, and a negative angle mirrors it through the
    /// midpoint. Example: a=(0,0), b=(2,0), fAngle=pi/2 give half chord 1, distance 1 and (1,1);
    /// -pi/2 gives (1,-1). Coinciding points make cc zero and the result NaN.
    /// </summary>
    public Vector2 GetPointPostion( Vector2 aPoint, Vector2 bPoint, float fAngle)
    {
        float cha = (bPoint.x - aPoint.x)/2;
        float chb = (aPoint.y - bPoint.y)/2;
        float cc = Mathf.Sqrt(cha*cha + chb*chb);
        float fL = cc / Mathf.Tan(Mathf.Abs(fAngle) / 2);
        Vector2 pVA;
        pVA.x = (aPoint.x + bPoint.x) / 2;
        pVA.y = (aPoint.y + bPoint.y) / 2;

        Vector2 rPoint;
        // (chb, cha)/cc is a unit vector perpendicular to b minus a, which is (2cha, -2chb).
        rPoint.y = cha * fL / cc + pVA.y;
        rPoint.x = chb * fL / cc + pVA.x;
        if (fAngle > 0)
        {
            return rPoint;
        }

        return new Vector2(2*pVA.x - rPoint.x, 2*pVA.y - rPoint.y);
    }

    void Update()
    {
        // Each time more than one second has built up, the counter goes up by one and the label
        // shows it. The leftover fraction over one second is discarded.
        if (m_bPiPei)
        {
            m_fTmpTime += Time.deltaTime;
            if (m_fTmpTime > 1.0f)
            {
                m_fTmpTime = 0;
                ++m_iDownTime;
                m_lableWaitTxt.text = string.Format(Language.Get("FormatPiPei"), m_iDownTime);
            }
        }
    }

    public void BeginSelect()
    {
        m_selectObject.SetActive(true);
        UpdateSelectInfo();
        m_beginObject.SetActive(false);
        m_waitObject.SetActive(false);
    }

    public void CloseSelectInfo()
    {
        UpdateInfo();
    }

    public void UpdateSelectInfo()
    {
        ClearServant();
        IcChallengeDataMange pData = CGameWorld.GetChallengeManage();
        if (pData == null)
        {
            return;
        }

        // Only rows up to the current pick index are shown, capped at the three servant rows.
        // Index 1 shows rows 0 and 1.
        for (int i=0; i<=pData.m_iNowSelectIndex && i < 3; ++i)
        {
            m_servants[i].gameObject.SetActive(true);
        }

        // Remaining selection time: the pick deadline minus the current server time, handed to
        // every row for its countdown.
        int iTime = pData.m_iEndSelectTime - CGameWorld.GetApp().serverTime;
        bool bMy = pData.IsMySelect;
        stChallengePlayer pMyPlayer = pData.GetPlayerInfo(true);
        m_lableMyName.text = string.Format("{0}[ffff00]Lvl.{1}", pMyPlayer.m_szName, pMyPlayer.m_iLevel);
        // Each shown row is filled twice, once with the own servant and once with the target's.
        // IcChallengeServant routes each call to its own or target item.
        for (int i = 0; i <= pData.m_iNowSelectIndex && i < 3; ++i)
        {
            m_servants[i].UpdateInfo(pMyPlayer.m_pServant[i], true, iTime, bMy);
        }

        stChallengePlayer pTarPlayer = pData.GetPlayerInfo(false);
        m_lableTarName.text = string.Format("{0}[ffff00]Lvl.{1}", pTarPlayer.m_szName, pTarPlayer.m_iLevel);
        for (int i = 0; i <= pData.m_iNowSelectIndex && i < 3; ++i)
        {
            m_servants[i].UpdateInfo(pTarPlayer.m_pServant[i], false, iTime, bMy);
        }
    }

    void ClearServant()
    {
        m_lableMyName.text = string.Empty;
        m_lableTarName.text = string.Empty;
        for (int i = 0; i < 3; ++i)
        {
            m_servants[i].gameObject.SetActive(false);
        }

        m_selectServant.gameObject.SetActive(false);
    }

    public void ShowServantSelectUI(object obj)
    {
        // Raised through IcCommonUIManager.OnObj, which IcChallengeServantItem invokes when the
        // own side's pick effect is clicked.
        m_selectServant.SelectType = EServantSelectType.Type_Challenge;
        m_selectServant.gameObject.SetActive(true);
    }
}
