using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A black-market shop's goods (the expedition shop tab, and the black-market window heishipanel): one
/// row of labels per item for sale and the time to the next refresh, filled from the shop data. A
/// click on a row opens the goods' information with its buy button (IcEquipItemInfoUi, black-market
/// mode), which buys it with OperateSecShop.OS_BuyItem. On the operating activities' fortune wheel
/// the goods are also laid out on the wheel's slots (IcOpActivityManager.ShowWheelItems).
/// </summary>
public class IcActivityYuanZhengShopUI : MonoBehaviour
{
    public UILabel[] m_itemLabels = new UILabel[0];
    public UILabel m_leftTime = null;
    /// <summary>
    /// The goods' information popup (prefab/equipiteminfo).
    /// </summary>
    [SerializeField]
    private GameObject m_itemInfo = null;
    /// <summary>
    /// True when the list is the black-market window itself: it asks for its goods when it opens, asks
    /// again when the refresh comes, and closes with m_closeButton. As a tab of another window, that
    /// window asks for them.
    /// </summary>
    [SerializeField]
    private bool m_bWindow = false;
    [SerializeField]
    private GameObject m_closeButton = null;

    /// <summary>
    /// Seconds to the next refresh, counted down here once a second.
    /// </summary>
    private int m_iLeftTime;
    private float m_fSecond;

    private void Awake()
    {
        for (int i = 0; i < m_itemLabels.Length; ++i)
        {
            if (m_itemLabels[i] != null)
            {
                UIEventListener.Get(m_itemLabels[i].gameObject, i).onClickIndex += OnClickGoods;
            }
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        if (m_bWindow)
        {
            sendGetDatas();
        }
    }

    private void Update()
    {
        if (m_iLeftTime <= 0)
        {
            return;
        }
        m_fSecond += Time.deltaTime;
        if (m_fSecond < 1f)
        {
            return;
        }
        m_fSecond = 0f;
        --m_iLeftTime;
        ShowLeftTime();
        if (m_iLeftTime == 0 && m_bWindow)
        {
            sendGetDatas();
        }
    }

    public void SetShopInfo()
    {
        IcYuanZhengShopDataManager data = CGameWorld.GetYZShopDataManage();
        List<stYuanZhengShopData> items = data.GetAllYuanZhengList();
        for (int i = 0; i < m_itemLabels.Length; ++i)
        {
            if (m_itemLabels[i] == null)
                continue;
            m_itemLabels[i].gameObject.SetActive(i < items.Count);
            if (i < items.Count)
                UpdateBuySuccess(i, items[i]);
        }
        m_iLeftTime = data.GetLeftTime();
        m_fSecond = 0f;
        ShowLeftTime();
        // The fortune wheel of the operating activities lays the same goods out on its slots.
        if (CGameWorld.GetUIDataManager().HeiShiType == EHeiShiType.EHS_HeiShi_ZhuanPan && IcCommonUIManager.Instance.OpActivityManage != null)
        {
            IcCommonUIManager.Instance.OpActivityManage.ShowWheelItems(items);
        }
    }

    private void ShowLeftTime()
    {
        if (m_leftTime != null)
            m_leftTime.text = CUtil.GetFromTimeNum(m_iLeftTime, false);
    }

    /// <summary>
    /// Asks for the goods of the black-market shop the window opened (LorviVanDataManager.HeiShiType).
    /// Packet: short 1030, sbyte Command.ERE_BLACKMARKET_INFO, short shop id; answered by r2c_even
    /// ERE_BLACKMARKET_INFO, which fills the shop data this window shows.
    /// </summary>
    public void sendGetDatas()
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
        pPacket.WriteShort((short)ECommandID.CMD_LUA2GAME_MYSTERYSHOP);
        pPacket.WriteByte((sbyte)Command.ERE_BLACKMARKET_INFO);
        pPacket.WriteShort((short)CGameWorld.GetUIDataManager().HeiShiType);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLookHeiShi, null);
        }
    }

    public void UpdateBuySuccess(int index, stYuanZhengShopData item)
    {
        if (index < 0 || index >= m_itemLabels.Length || m_itemLabels[index] == null || item == null)
            return;
        CIsItem info = CGameWorld.GetItemManager().Search(item.m_iItemId);
        string name = info != null ? info.Name : item.m_iItemId.ToString();
        m_itemLabels[index].text = string.Format("{0} x{1}  {2}  {3}/{4}", name, item.m_iItemNum, item.m_iPrice, item.m_iMyNum, item.m_iBuyNum);
    }

    /// <summary>
    /// The index-th goods' information, in black-market mode: its buy button buys that goods of the
    /// shop the window shows.
    /// </summary>
    private void OnClickGoods(GameObject go, int index)
    {
        List<stYuanZhengShopData> items = CGameWorld.GetYZShopDataManage().GetAllYuanZhengList();
        if (index < 0 || index >= items.Count || m_itemInfo == null)
        {
            return;
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(items[index].m_iItemId);
        if (pItem == null)
        {
            return;
        }
        GameObject infoObj = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemInfo);
        infoObj.transform.localPosition = new Vector3(0, 0, -500.0f);
        IcEquipItemInfoUi pInfo = infoObj.GetComponent<IcEquipItemInfoUi>();
        if (pInfo != null)
        {
            pInfo.InitDebrisData(pItem, true, false, true, CGameWorld.GetUIDataManager().HeiShiType, index, items[index]);
        }
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.HEISHI_PANEL);
        CGameWorld.GetUIDataManager().CloseShowPanel(LorviVanDefine.HEISHI_PANEL);
    }
}
