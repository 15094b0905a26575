using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily login window (meiriqiandao), which the city's daily button opens: one entry a login
/// day (IcMeiRiDengLuItem, day 1 to the last of CItemManager's day awards) with the day's award,
/// and the day's activity (huoyue) beside it. The entries ask it to claim a day's login award
/// (IcCommonUIManager.Qiandaomanager); when the player's login variables change (the server's
/// answer) the entries show their new state.
/// </summary>
public class IcQianDaoManager : MonoBehaviour
{
    /// <summary>
    /// The gift-pack command and its "take a login day's award" request.
    /// </summary>
    private const short CMD_LIBAO = 1009;
    private const sbyte LIBAO_GET_DAY_AWARD = 57;

    [SerializeField]
    private GameObject m_dayItems;
    /// <summary>
    /// A day entry: an IcMeiRiDengLuItem, one per login day under m_dayItems.
    /// </summary>
    [SerializeField]
    private GameObject m_dayTemplate;
    [SerializeField]
    private GameObject m_closeButton;

    private readonly List<IcMeiRiDengLuItem> m_days = new List<IcMeiRiDengLuItem>();
    /// <summary>
    /// The login days and the awards taken (player variables) the entries show; -1 before the
    /// entries are made.
    /// </summary>
    private int m_iShownDays = -1;
    private int m_iShownTaken = -1;

    private void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        // The daily button sends the player here on the activity part; both parts show at once.
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_HuoYue)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        }
        UpdateDays();
    }

    private void Update()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (player == null || m_iShownDays < 0)
        {
            return;
        }
        if (player.GetPlayerVar((int)ePropertyString.EPS_LoginDays) != m_iShownDays
            || player.GetPlayerVar((int)ePropertyString.EPS_LoginAwardGet) != m_iShownTaken)
        {
            RememberShown(player);
            foreach (IcMeiRiDengLuItem item in m_days)
            {
                item.UpdateOnReceive();
            }
        }
    }

    /// <summary>
    /// Makes one entry a login day, in day order.
    /// </summary>
    private void UpdateDays()
    {
        CUtil.DeleteAllChildren(m_dayItems);
        m_days.Clear();
        if (m_dayItems == null || m_dayTemplate == null)
        {
            return;
        }
        CItemManager itemManager = CGameWorld.GetItemManager();
        for (int iDay = 1; iDay <= itemManager.GetDayAwardCount(); ++iDay)
        {
            IcMeiRiDengLuItem item = CUtil.AddChild(m_dayItems, m_dayTemplate).GetComponent<IcMeiRiDengLuItem>();
            if (item != null)
            {
                item.UpdateInfo(iDay, itemManager.GetDayAward(iDay));
                m_days.Add(item);
            }
        }
        UIGrid grid = m_dayItems.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        RememberShown(CGameWorld.MainRole());
    }

    private void RememberShown(IcPlayer player)
    {
        m_iShownDays = player.GetPlayerVar((int)ePropertyString.EPS_LoginDays);
        m_iShownTaken = player.GetPlayerVar((int)ePropertyString.EPS_LoginAwardGet);
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.MEIRI_QIANDAO_PANEL);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// Claims the award of login day iDay (from 1). Packet: short 1009, sbyte 57, sbyte day; answered
    /// by r2c_libao ReceLoginGiftCmd (sbyte result, sbyte day), which closes the wait, after the
    /// player variable of the awards taken.
    /// </summary>
    public void SendGetDayAward(sbyte iDay)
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
        pPacket.WriteShort(CMD_LIBAO);
        pPacket.WriteByte(LIBAO_GET_DAY_AWARD);
        pPacket.WriteByte(iDay);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity, null);
        }
    }
}
