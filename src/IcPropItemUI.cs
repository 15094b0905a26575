using UnityEngine;

/// <summary>
/// Detail popup for an item that is not equipment (props, debris): its slot, name, description and
/// the number the role has. Opened from a shop, it also shows the price and a buy button; the buy
/// goes to the black market (shop data of the expedition, gold, courage or contribution shops) or
/// to the VIP limited shop, as in IcEquipItemInfoUi.
/// </summary>
public class IcPropItemUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_nowSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_desc;
    [SerializeField]
    private UILabel m_haveNum;
    /// <summary>
    /// Price and buy button, shown only when the popup comes from a shop.
    /// </summary>
    [SerializeField]
    private GameObject m_heiShiPart;
    [SerializeField]
    private UILabel m_price;
    [SerializeField]
    private GameObject m_buyButton;
    [SerializeField]
    private GameObject m_closeButton;

    private CIsItem m_pNowItem;
    private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;
    /// <summary>
    /// The goods index in the black-market shop, sent with the buy; -1 when not from that shop.
    /// </summary>
    private int m_index = -1;
    private stYuanZhengShopData m_yzShopData;
    private stVipShopData m_vipShopData;

    private void Awake()
    {
        if (m_buyButton != null)
        {
            UIEventListener.Get(m_buyButton).onClick = TriggerBuyButton;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        }
    }

    /// <summary>
    /// Shows pItem with num in its slot. With black-market goods (data, at iBuyIndex of shop type)
    /// the price and buy button show too.
    /// </summary>
    public void SetInfo(CIsItem pItem, int num, EHeiShiType type, int iBuyIndex = -1, stYuanZhengShopData data = null)
    {
        m_heishiType = type;
        m_index = iBuyIndex;
        m_yzShopData = data;
        m_vipShopData = null;
        ShowItem(pItem, num);

        if (data != null)
        {
            ShowPrice(data.m_iPrice, GetMoneyName(type));
        }
        else
        {
            ShowPrice(-1, string.Empty);
        }
    }

    /// <summary>
    /// Shows pItem with num in its slot, with the price and buy button of the VIP shop offer data.
    /// </summary>
    public void SetVipInfo(CIsItem pItem, int num, EHeiShiType type, stVipShopData data)
    {
        m_heishiType = type;
        m_index = -1;
        m_yzShopData = null;
        m_vipShopData = data;
        ShowItem(pItem, num);

        if (data != null)
        {
            string moneyName = (data.m_iMoneyType == EShopMoneyType.EShopMoneyType_RongYu) ? Language.Get("RongYu") : Language.Get("VIP_MONEY");
            ShowPrice(data.m_iNeedMoney, moneyName);
        }
        else
        {
            ShowPrice(-1, string.Empty);
        }
    }

    private void ShowItem(CIsItem pItem, int num)
    {
        m_pNowItem = pItem;
        CUtil.DeleteAllChildren(m_nowSlot);
        if (pItem == null)
        {
            return;
        }

        if (m_nowSlot != null && m_templateSlot != null)
        {
            IcSlot slot = CUtil.AddChild(m_nowSlot, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
                slot.Num = num;
                slot.IsEnable = false;
            }
        }

        if (m_name != null)
        {
            m_name.text = pItem.QualityName;
        }
        if (m_desc != null)
        {
            m_desc.text = pItem.Description;
        }
        if (m_haveNum != null)
        {
            // Debris are counted by the debris manager, other items in the bag.
            int have = pItem.IsDebris() ? CGameWorld.GetDebrisManage().GetDebrisCount(pItem.m_iItemID)
                                        : CGameWorld.MainRole().GetBackPack().Count(pItem.m_iItemID);
            m_haveNum.text = string.Format(Language.Get("FormatHaveNum"), have);
        }
    }

    /// <summary>
    /// A negative price hides the shop part.
    /// </summary>
    private void ShowPrice(int price, string moneyName)
    {
        if (m_heiShiPart != null)
        {
            m_heiShiPart.SetActive(price >= 0);
        }
        if (price >= 0 && m_price != null)
        {
            m_price.text = string.Format("{0} {1}", price, moneyName);
        }
    }

    /// <summary>
    /// The currency of a black-market shop: feng mo stones for the expedition and courage shops,
    /// gold for shop 01, contribution for the others.
    /// </summary>
    private static string GetMoneyName(EHeiShiType type)
    {
        switch (type)
        {
            case EHeiShiType.EHS_HeiShi_YuanZheng:
            case EHeiShiType.EHS_HeiShi_Courage:
                return Language.Get("FengMoShi");
            case EHeiShiType.EHS_HeiShi_01:
                return Language.Get("Gold");
            default:
                return Language.Get("GongXian");
        }
    }

    private void TriggerBuyButton(GameObject go)
    {
        if (m_pNowItem == null)
        {
            return;
        }
        // Debris need no bag cell; anything else needs one empty cell.
        if (m_pNowItem.m_eType != EIsType.EIS_ITEM_DEBRIS && m_pNowItem.m_eType != EIsType.EIS_SEVANT_DEBRIS)
        {
            if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return;
            }
        }

        if (m_yzShopData != null)
        {
            // The balance of the shop's currency (save attributes 20 feng mo stones, 37 courage,
            // 0 gold, 26 contribution) must cover the price.
            int playerMoney;
            switch (m_heishiType)
            {
                case EHeiShiType.EHS_HeiShi_YuanZheng:
                    playerMoney = CGameWorld.MainRole().GetSaveAttr(20);
                    break;
                case EHeiShiType.EHS_HeiShi_Courage:
                    playerMoney = CGameWorld.MainRole().GetSaveAttr(37);
                    break;
                case EHeiShiType.EHS_HeiShi_01:
                    playerMoney = CGameWorld.MainRole().GetSaveAttr(0);
                    break;
                default:
                    playerMoney = CGameWorld.MainRole().GetSaveAttr(26);
                    break;
            }
            if (playerMoney < m_yzShopData.m_iPrice)
            {
                if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                }
                else
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), GetMoneyName(m_heishiType)));
                }
                return;
            }

            CNet pNet = CGameWorld.GetApp().MapNet;
            if (null != pNet)
            {
                CG_CmdPacket pPacket = pNet.BeginWrite();
                if (null != pPacket)
                {
                    // Same buy packet as the equipment popup: command, buy sub-op, shop type as a
                    // short, goods index as one byte.
                    pPacket.WriteShort((short)ECommandID.CMD_LUA2GAME_MYSTERYSHOP);
                    pPacket.WriteByte((sbyte)OperateSecShop.OS_BuyItem);
                    pPacket.WriteShort((short)m_heishiType);
                    pPacket.WriteByte((byte)m_index);
                    pNet.Send(pPacket);
                }
            }
        }
        else if (m_vipShopData != null)
        {
            if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou && CGameWorld.MainRole().GetVipMoney() < m_vipShopData.m_iNeedMoney)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                return;
            }
            CGameWorld.GetItemManager().SendVipBuy(m_vipShopData, 1);
        }
    }

    private void ClosePanel(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
