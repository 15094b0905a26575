using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero encounter (qi yuan) screen: the hero chosen for it (LorviVanDataManager.SelectRole,
/// picked from the role's heroes listed here), the tries left today (3 a day; the tens digit of
/// save attribute 12 counts those used, as the activity panel reads it) and a start button that
/// sends the chosen hero. The server's answer (r2c_even ERE_UPDATE_QIYUAN, read by
/// IcActivityPanelManager.ReadQiYuan) gives the encounter that happened and the tries left
/// (QiYuanReturn); encounter n is told by the text "QiYuan_n".
/// </summary>
public class IcActivityQiYuanUI : MonoBehaviour
{
    private const int MAX_TIMES = 3;

    [SerializeField]
    private IcSlot m_roleSlot;
    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_timesLabel;
    [SerializeField]
    private UILabel m_resultLabel;
    [SerializeField]
    private GameObject m_servants;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_startButton;
    [SerializeField]
    private GameObject m_closeButton;

    private void Awake()
    {
        if (m_startButton != null)
        {
            UIEventListener.Get(m_startButton).onClick = OnClickStart;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        // Removed in OnDestroy: the manager outlives this screen.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;

        if (m_resultLabel != null)
        {
            m_resultLabel.text = string.Empty;
        }
        ShowServants();
        UpdateSelectedRole();
        ShowTimes(GetLeftTimes());
    }

    private void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        }
    }

    private int GetLeftTimes()
    {
        // Example: attribute 12 at 125 gives 2 used, so 1 left.
        int curNum = CGameWorld.MainRole().GetSaveAttr(12);
        return MAX_TIMES - ((curNum % 100) / 10);
    }

    private void ShowTimes(int iTimes)
    {
        if (m_timesLabel == null)
        {
            return;
        }
        m_timesLabel.text = (iTimes > 0) ? string.Format(Language.Get("FormatDaySurplus"), iTimes) : Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
    }

    private void ShowServants()
    {
        CUtil.DeleteAllChildren(m_servants);
        if (m_servants == null || m_templateSlot == null)
        {
            return;
        }
        List<IcRole> servants = CGameWorld.MainRole().GetServantRoleList(true);
        for (int i = 0; i < servants.Count; ++i)
        {
            IcSlot slot = CUtil.AddChild(m_servants, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = servants[i];
            }
        }
        UIGrid grid = m_servants.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnSelectedSlot(GameObject go, object pObj)
    {
        // Only the heroes listed by this screen choose the encounter's hero.
        IcRole role = pObj as IcRole;
        if (role == null || m_servants == null || go == null || go.transform.parent != m_servants.transform)
        {
            return;
        }
        CGameWorld.GetUIDataManager().SelectRole = role;
        UpdateSelectedRole();
    }

    /// <summary>
    /// Shows the chosen hero (LorviVanDataManager.SelectRole), or an empty slot.
    /// </summary>
    public void UpdateSelectedRole()
    {
        IcRole role = CGameWorld.GetUIDataManager().SelectRole;
        if (m_roleSlot != null)
        {
            m_roleSlot.ServedObj = role;
        }
        if (m_roleName != null)
        {
            m_roleName.text = (role != null) ? role.GetName() : string.Empty;
        }
    }

    /// <summary>
    /// The encounter iServantId happened and iTimes tries are left today.
    /// </summary>
    public void QiYuanReturn(int iServantId, int iTimes)
    {
        if (m_resultLabel != null)
        {
            m_resultLabel.text = Language.Get(string.Format("QiYuan_{0}", iServantId));
        }
        ShowTimes(iTimes);
    }

    /// <summary>
    /// Packet: short 1030 (city event), sbyte Command.ERE_UPDATE_QIYUAN, int the hero's data id;
    /// answered by r2c_even ERE_UPDATE_QIYUAN (sbyte status, then on OK sbyte encounter, sbyte tries
    /// left).
    /// </summary>
    private void OnClickStart(GameObject go)
    {
        if (GetLeftTimes() <= 0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return;
        }
        if (CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan) > 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextQiYuanDownTime"));
            return;
        }
        IcRole role = CGameWorld.GetUIDataManager().SelectRole;
        if (role == null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSelectHero"));
            return;
        }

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
        pPacket.WriteShort(0x406);
        pPacket.WriteByte((sbyte)Command.ERE_UPDATE_QIYUAN);
        pPacket.WriteInt(role.m_iDataId);
        if (pNet.Send(pPacket) && IcCommonUIManager.Instance.ActivityManage != null)
        {
            IcCommonUIManager.Instance.ActivityManage.BeginWait();
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
