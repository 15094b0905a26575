using UnityEngine;

/// <summary>
/// The draw window: the item draw (IcLotteryItemUI, paid in gold), the hero draw (IcLotteryJiangUI,
/// paid in gems) and the hero soul exchange that replaces the hero draw (IcLotteryDuiHuanUI).
/// A draw goes on command 1030 with the code its answer carries in r2c_even (113 items, 97 heroes);
/// the answers (ReadRandItem, ReadRandJiang) show what was drawn in the result part and refresh the
/// screens. A single draw is free once its countdown (EPlayerTime_Rand_Item / _Rand_Jiang) is over.
/// </summary>
public class IcLotteryUI : MonoBehaviour
{
    /// <summary>
    /// Sub-codes of command 1030, the same as the r2c_even answers.
    /// </summary>
    private const int RAND_JIANG_CMD = 97;
    private const int RAND_ITEM_CMD = 113;

    /// <summary>
    /// Prices, as the draw screens show them: gold for one and ten items, gems for one and ten
    /// heroes.
    /// </summary>
    private const int ITEM_ONE_GOLD = 10000;
    private const int ITEM_TEN_GOLD = 90000;
    private const int JIANG_ONE_GEM = 188;
    private const int JIANG_TEN_GEM = 1588;

    [SerializeField]
    private IcLotteryItemUI m_itemUI;
    [SerializeField]
    private IcLotteryJiangUI m_jiangUI;
    [SerializeField]
    private IcLotteryDuiHuanUI m_duiHuanUI;
    [SerializeField]
    private GameObject m_itemButton;
    [SerializeField]
    private GameObject m_jiangButton;
    [SerializeField]
    private GameObject m_closeButton;
    /// <summary>
    /// Shows the last draw: one slot per award under m_resultItems.
    /// </summary>
    [SerializeField]
    private GameObject m_resultPart;
    [SerializeField]
    private GameObject m_resultItems;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_resultCloseButton;

    private void Awake()
    {
        if (m_itemButton != null)
        {
            UIEventListener.Get(m_itemButton).onClick = OnClickItemTab;
        }
        if (m_jiangButton != null)
        {
            UIEventListener.Get(m_jiangButton).onClick = OnClickJiangTab;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_resultCloseButton != null)
        {
            UIEventListener.Get(m_resultCloseButton).onClick = OnClickResultClose;
        }
    }

    private void Start()
    {
        if (m_resultPart != null)
        {
            m_resultPart.SetActive(false);
        }
        // The exchange page opens straight away when another screen asked for it.
        if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_Debris_DuiHuan)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
            OpenDuiHuanUI();
        }
        else
        {
            ShowItemUI();
        }
    }

    private void OnClickItemTab(GameObject go)
    {
        ShowItemUI();
    }

    private void OnClickJiangTab(GameObject go)
    {
        ShowJiangUI();
    }

    private void ShowItemUI()
    {
        SetPart(true, false, false);
        if (m_itemUI != null)
        {
            m_itemUI.UpdateInfo(this);
        }
    }

    /// <summary>
    /// The hero draw page (also where the exchange page returns to).
    /// </summary>
    public void ShowJiangUI()
    {
        SetPart(false, true, false);
        if (m_jiangUI != null)
        {
            m_jiangUI.UpdateInfo(this);
        }
    }

    /// <summary>
    /// The hero soul exchange page, on the first fragment.
    /// </summary>
    public void OpenDuiHuanUI()
    {
        SetPart(false, false, true);
        if (m_duiHuanUI != null)
        {
            m_duiHuanUI.UpdateDuiHuan(this, false);
        }
    }

    /// <summary>
    /// An exchange was made: the exchange page shows the new counts (bReturn keeps its fragment).
    /// </summary>
    public void UpdateDuiHuan(bool bReturn)
    {
        if (m_duiHuanUI != null && m_duiHuanUI.gameObject.activeSelf)
        {
            m_duiHuanUI.UpdateDuiHuan(this, bReturn);
        }
    }

    private void SetPart(bool bItem, bool bJiang, bool bDuiHuan)
    {
        if (m_itemUI != null)
        {
            m_itemUI.gameObject.SetActive(bItem);
        }
        if (m_jiangUI != null)
        {
            m_jiangUI.gameObject.SetActive(bJiang);
        }
        if (m_duiHuanUI != null)
        {
            m_duiHuanUI.gameObject.SetActive(bDuiHuan);
        }
    }

    /// <summary>
    /// Draws items: one (free when its countdown is over, else ITEM_ONE_GOLD) or ten
    /// (ITEM_TEN_GOLD); the bag needs a free cell for each.
    /// </summary>
    public void CheckRandItem(eRandItemType eType)
    {
        IcPlayer player = CGameWorld.MainRole();
        bool bTen = eType == eRandItemType.ERandItemType_Ten;
        int iNeedGold = bTen ? ITEM_TEN_GOLD : (player.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item) > 0 ? ITEM_ONE_GOLD : 0);
        if (player.GetSaveAttr((int)ESaveAttr.SA_Money) < iNeedGold)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
            return;
        }
        if (player.GetEmptyItemCount() < (bTen ? 10 : 1))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        SendRand(RAND_ITEM_CMD, (int)eType);
    }

    /// <summary>
    /// Draws heroes: one (free when its countdown is over, else JIANG_ONE_GEM) or ten
    /// (JIANG_TEN_GEM).
    /// </summary>
    public void CheckRandJiang(eRandJiangType eType)
    {
        IcPlayer player = CGameWorld.MainRole();
        bool bTen = eType == eRandJiangType.ERandJiangType_Ten;
        int iNeedGem = bTen ? JIANG_TEN_GEM : (player.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) > 0 ? JIANG_ONE_GEM : 0);
        if (player.GetVipMoney() < iNeedGem)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        SendRand(RAND_JIANG_CMD, (int)eType);
    }

    /// <summary>
    /// Packet: short 1030 (city event), sbyte 113 (items) or 97 (heroes), sbyte draw type.
    /// </summary>
    private void SendRand(int iCmd, int iType)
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
        pPacket.WriteShort(0x406);
        pPacket.WriteByte(iCmd);
        pPacket.WriteByte(iType);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLottery);
        }
    }

    /// <summary>
    /// Answer to an item draw, r2c_even 113: sbyte EToClientMsg, then on OK sbyte count and count x
    /// (int award id, int number): an EAwardType, or minus an item id.
    /// </summary>
    public void ReadRandItem(CG_CmdPacket pPacket)
    {
        if (ReadRandResult(pPacket) && m_itemUI != null && m_itemUI.gameObject.activeSelf)
        {
            m_itemUI.UpdateInfo(this);
        }
    }

    /// <summary>
    /// Answer to a hero draw, r2c_even 97: the layout of ReadRandItem; a hero comes as
    /// EAwardType.eAward_Hero with its creature type id as the number.
    /// </summary>
    public void ReadRandJiang(CG_CmdPacket pPacket)
    {
        if (ReadRandResult(pPacket) && m_jiangUI != null && m_jiangUI.gameObject.activeSelf)
        {
            m_jiangUI.UpdateInfo(this);
        }
    }

    private bool ReadRandResult(CG_CmdPacket pPacket)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
        EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
        if (ret != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(ret);
            return false;
        }

        CUtil.DeleteAllChildren(m_resultItems);
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iAward = pPacket.ReadInt();
            int iNum = pPacket.ReadInt();
            if (m_resultItems == null || m_templateSlot == null)
            {
                continue;
            }
            GameObject goSlot = CUtil.AddChild(m_resultItems, m_templateSlot);
            IcSlot slot = goSlot.GetComponent<IcSlot>();
            if (slot == null || !slot.SetAwardSlot((EAwardType)iAward, iNum, true))
            {
                CUtil.Destroy(goSlot);
            }
        }
        if (m_resultItems != null)
        {
            UIGrid grid = m_resultItems.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }
        if (m_resultPart != null)
        {
            m_resultPart.SetActive(true);
        }
        return true;
    }

    private void OnClickResultClose(GameObject go)
    {
        if (m_resultPart != null)
        {
            m_resultPart.SetActive(false);
        }
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("lotterypanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
}
