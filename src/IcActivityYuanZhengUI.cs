using UnityEngine;

/// <summary>
/// The expedition (yuan zheng, "conquer the domain") screen: the stages won so far out of
/// MAX_LEVEL (save attribute 24, which the fight success screen also reads), a button that asks the
/// server to begin the next fight and one that asks it to reset the expedition. The server's begin
/// answer opens the team choice (ShowYuanZhengSelect), whose start button enters the expedition map.
/// Both requests go on command 977 with the code the answer (r2c_new_2_even) carries.
/// </summary>
public class IcActivityYuanZhengUI : MonoBehaviour
{
    /// <summary>
    /// Stages of an expedition; at this many wins no further fight is offered.
    /// </summary>
    private const int MAX_LEVEL = 15;

    /// <summary>
    /// The expedition's fight map (map table, subtype 1 expedition); the server mirrors the stage's
    /// opponents into it.
    /// </summary>
    private const int YUANZHENG_MAP_ID = 5001;

    private const short CMD_LOGIC_UI = 977;

    [SerializeField]
    private UILabel m_lvlLabel;
    [SerializeField]
    private GameObject m_beginButton;
    [SerializeField]
    private GameObject m_resetButton;
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private IcActivityYuanZhengSelectUI m_selectUI;

    private void Awake()
    {
        if (m_beginButton != null)
        {
            UIEventListener.Get(m_beginButton).onClick = OnClickBegin;
        }
        if (m_resetButton != null)
        {
            UIEventListener.Get(m_resetButton).onClick = OnClickReset;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(false);
        }
        UpdateLvlInfo();
    }

    private int GetWonLevel()
    {
        return CGameWorld.MainRole().GetSaveAttr(24);
    }

    /// <summary>
    /// Shows the stages won, "won/15", and the next stage to fight.
    /// </summary>
    public void UpdateLvlInfo()
    {
        int iWon = GetWonLevel();
        if (m_lvlLabel != null)
        {
            m_lvlLabel.text = string.Format(Language.Get("FormatYuanZhengLevel"), iWon, MAX_LEVEL);
        }
    }

    /// <summary>
    /// The server let the fight begin: the team choice opens for the expedition map.
    /// </summary>
    public void ShowYuanZhengSelect()
    {
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(true);
            m_selectUI.ShowYuanZhengInfo(YUANZHENG_MAP_ID);
        }
    }

    public void AddRoleToFightList(IcRole pRole)
    {
        if (m_selectUI != null)
        {
            m_selectUI.UpdateChuZhanData(pRole);
        }
    }

    private void OnClickBegin(GameObject go)
    {
        if (GetWonLevel() >= MAX_LEVEL)
        {
            IcMessageQueue.PushMessage(Language.Get("IsYuanZhengMax"));
            return;
        }
        Send((sbyte)Command.EV_YUANZHENGBEGIN, EWaitType.EWaitTypeYuanZhengBegin);
    }

    private void OnClickReset(GameObject go)
    {
        Send((sbyte)Command.EV_YUANZHENGTIME, EWaitType.EWaitTypeYuanZhengReset);
    }

    /// <summary>
    /// Packet: short 977, sbyte code (Command.EV_YUANZHENGBEGIN or EV_YUANZHENGTIME); the answer
    /// carries the same code.
    /// </summary>
    private void Send(sbyte code, EWaitType eWait)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort(CMD_LOGIC_UI);
        pPacket.WriteByte(code);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(eWait);
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
