using System.Collections.Generic;
using System.Text;

/// <summary>
/// The item tables: every item by id, the item attributes, the equipment sets and extra attributes,
/// enhancement costs, advance steps, recommendations, the aide entries, the black-market shop
/// settings, the top-up packages and the first top-up gift, VIP packages, the activity, sign-in,
/// arena rank and level awards; and the mall quota offers the server sends. Each table
/// is read from otherdata/attrres as a "yinku,count" row followed by count data rows. In award
/// columns a type is 0 for none, 1 to 16 for an EAwardType, or minus the id of an item, which must
/// exist.
/// </summary>
public class CItemManager
{
    /// <summary>
    /// Top-up packages by package id (m_iPId).
    /// </summary>
    public Dictionary<int, stVipChargeData> m_pVipChargeDict = new Dictionary<int, stVipChargeData>();

    private readonly Dictionary<int, CIsItem> m_pItemDict = new Dictionary<int, CIsItem>();
    private readonly Dictionary<int, stTaoZhuang> m_pTaoZhuangDict = new Dictionary<int, stTaoZhuang>();
    /// <summary>
    /// The items of each set by set id, in table order.
    /// </summary>
    private readonly Dictionary<int, List<CIsItem>> m_pTmpTaoZhuang = new Dictionary<int, List<CIsItem>>();
    private readonly Dictionary<int, stHeiShiConfig> m_pHeiShiDict = new Dictionary<int, stHeiShiConfig>();
    /// <summary>
    /// The level awards in table order.
    /// </summary>
    public List<stLevelAward> m_pLvlAwardList = new List<stLevelAward>();
    /// <summary>
    /// The growth plan steps in table order.
    /// </summary>
    public List<stConsumeAwardData> m_growthPlanDataList = new List<stConsumeAwardData>();
    /// <summary>
    /// The consecutive-purchase tiers in table order.
    /// </summary>
    public List<stConBuyInfo> m_conBuyItems = new List<stConBuyInfo>();
    /// <summary>
    /// The collection exchanges in table order.
    /// </summary>
    public List<stCollExchangeInfo> m_collExchangeItems = new List<stCollExchangeInfo>();
    /// <summary>
    /// The arena rank award tiers in table order (best ranks first).
    /// </summary>
    public List<stPvpAwardInfo> m_allPvpAward = new List<stPvpAwardInfo>();
    /// <summary>
    /// The seven-day sign-in days in day order: m_iDay the day (1 to 7) and its awards.
    /// </summary>
    public List<stQiRiQianDao> m_qiriQianDaoDays = new List<stQiRiQianDao>();
    /// <summary>
    /// The seven-day sign-in bonus chests in table order: m_iDay the days signed in that a chest
    /// needs, and its awards.
    /// </summary>
    public List<stQiRiQianDao> m_qiriQianDaoAward = new List<stQiRiQianDao>();

    /// <summary>
    /// Consume award kinds, the first column of consumeaward.csv.
    /// </summary>
    private const int CONSUME_DAY = 0;
    private const int CONSUME_GROWTH_PLAN = 1;
    private const int CONSUME_7DAY = 2;
    private const int CONSUME_DAILY_CHARGE = 3;
    /// <summary>
    /// Item ask command and its use sub-command: short CMD_ITEM, sbyte ITEMASK_USE, int object id,
    /// short count, int data id of the role it is used on (0 for the main role). The server answers
    /// in r2c_update_item 23.
    /// </summary>
    private const short CMD_ITEM = 1006;
    private const sbyte ITEMASK_USE = 23;
    /// <summary>
    /// Item operation that asks for the mall quota offers, answered by r2c_shop_item 23.
    /// </summary>
    private const sbyte ITEMOPERATION_MALL_QUOTA = 23;

    private readonly Dictionary<int, CIsObjectAttr> m_pObjectAttrDict = new Dictionary<int, CIsObjectAttr>();
    /// <summary>
    /// The extra attributes of each item by item id, in table order.
    /// </summary>
    private readonly Dictionary<int, List<stOtherAttr>> m_pEnhanceOtherDict = new Dictionary<int, List<stOtherAttr>>();
    /// <summary>
    /// Enhancement cost by item quality.
    /// </summary>
    private readonly Dictionary<int, stNewEnhanceInfo> m_pEnhanceDict = new Dictionary<int, stNewEnhanceInfo>();
    private readonly List<stEquipTuiJian> m_pEquipTuiJianList = new List<stEquipTuiJian>();
    private readonly List<stLueDuoInfo> m_pLueDuoList = new List<stLueDuoInfo>();
    private readonly List<stHeroShiLianInfo> m_pShiLianList = new List<stHeroShiLianInfo>();
    private readonly Dictionary<int, stMaterialDefault> m_pMaterialDefaultDict = new Dictionary<int, stMaterialDefault>();
    private readonly List<stOnlineGift> m_pOnlineGiftList = new List<stOnlineGift>();
    private readonly List<stConsumeAwardData> m_pDayConsumeList = new List<stConsumeAwardData>();
    private readonly List<stConsumeAwardData> m_p7DayConsumeList = new List<stConsumeAwardData>();
    private readonly List<stConsumeAwardData> m_pDailyChargeList = new List<stConsumeAwardData>();
    /// <summary>
    /// The daily login awards in day order: entry 0 is the award of the first day logged in.
    /// </summary>
    private readonly List<stDayAward> m_pDayAwardList = new List<stDayAward>();
    /// <summary>
    /// The VIP packages indexed by VIP level from 0.
    /// </summary>
    private readonly List<stVipLvlPkg> m_pVipLvlPkgList = new List<stVipLvlPkg>();
    /// <summary>
    /// What each VIP level takes, indexed by VIP level from 0.
    /// </summary>
    private readonly List<stVipLevel> m_pVipPowerList = new List<stVipLevel>();
    /// <summary>
    /// The VIP shop offers in table order.
    /// </summary>
    private readonly List<stVipShopData> m_pVipShopList = new List<stVipShopData>();
    /// <summary>
    /// The mall quota offers as the server last sent them.
    /// </summary>
    private readonly List<stVipShopData> m_pLimitShopList = new List<stVipShopData>();
    /// <summary>
    /// The advance step of each item by item id.
    /// </summary>
    private readonly Dictionary<int, stItemAdvance> m_pItemAdvanceDict = new Dictionary<int, stItemAdvance>();
    /// <summary>
    /// The aide entries in table order.
    /// </summary>
    private readonly List<stAideInfo> m_pAideList = new List<stAideInfo>();
    /// <summary>
    /// The first top-up gift's items in table order: an item id, negative when the item's info
    /// popup is off.
    /// </summary>
    private readonly List<int> m_pChargeItems = new List<int>();
    /// <summary>
    /// Aide categories, the first four pages of the aide window: 0 to MAX_AIDE_CATEGORY - 1.
    /// </summary>
    private const int MAX_AIDE_CATEGORY = 4;
    /// <summary>
    /// Seven-day sign-in row kinds, the first column of qiriqiandao.csv.
    /// </summary>
    private const int QIANDAO_DAY = 0;
    private const int QIANDAO_CHEST = 1;

    /// <summary>
    /// Reads the sets before the items, since an item row names its set. Stops at the first table
    /// that fails.
    /// </summary>
    public bool InitAll()
    {
        if (!LoadObjectAttr())
        {
            IcLog.LogError("objectattr table error.");
            return false;
        }
        if (!LoadTaoZhuang())
        {
            IcLog.LogError("taozhuang table error.");
            return false;
        }
        if (!LoadItems())
        {
            IcLog.LogError("item table error.");
            return false;
        }
        if (!LoadEnhanceOther())
        {
            IcLog.LogError("enhanceother table error.");
            return false;
        }
        if (!LoadEnhance())
        {
            IcLog.LogError("enhance table error.");
            return false;
        }
        if (!LoadItemAdvance())
        {
            IcLog.LogError("itemadvance table error.");
            return false;
        }
        if (!LoadAide())
        {
            IcLog.LogError("aide table error.");
            return false;
        }
        if (!LoadEquipTuiJian())
        {
            IcLog.LogError("equiptuijian table error.");
            return false;
        }
        if (!LoadLueDuo())
        {
            IcLog.LogError("lueduo table error.");
            return false;
        }
        if (!LoadShiLian())
        {
            IcLog.LogError("shilian table error.");
            return false;
        }
        if (!LoadMaterialDefault())
        {
            IcLog.LogError("materialdefault table error.");
            return false;
        }
        if (!LoadVipPower())
        {
            IcLog.LogError("vippower table error.");
            return false;
        }
        if (!LoadHeiShi())
        {
            IcLog.LogError("heishi table error.");
            return false;
        }
        if (!LoadVipCharge())
        {
            IcLog.LogError("vip_charge table error.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the award tables, whose rows name items, so it must run after InitAll.
    /// </summary>
    public bool InitAward()
    {
        if (!LoadLevelAward())
        {
            IcLog.LogError("level_award table error.");
            return false;
        }
        if (!LoadOnlineGift())
        {
            IcLog.LogError("onlinegift table error.");
            return false;
        }
        if (!LoadConsumeAward())
        {
            IcLog.LogError("consumeaward table error.");
            return false;
        }
        if (!LoadVipLvlPkg())
        {
            IcLog.LogError("viplvlpkg table error.");
            return false;
        }
        if (!LoadVipShop())
        {
            IcLog.LogError("vipshop table error.");
            return false;
        }
        if (!LoadConBuy())
        {
            IcLog.LogError("conbuy table error.");
            return false;
        }
        if (!LoadCollExchange())
        {
            IcLog.LogError("collexchange table error.");
            return false;
        }
        if (!LoadPvpAward())
        {
            IcLog.LogError("pvpaward table error.");
            return false;
        }
        if (!LoadChargeItems())
        {
            IcLog.LogError("firstcharge table error.");
            return false;
        }
        if (!LoadQiRiQianDao())
        {
            IcLog.LogError("qiriqiandao table error.");
            return false;
        }
        if (!LoadDayAward())
        {
            IcLog.LogError("dayaward table error.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The item with this id, or null.
    /// </summary>
    public CIsItem Search(int iId)
    {
        CIsItem pItem;
        m_pItemDict.TryGetValue(iId, out pItem);
        return pItem;
    }

    /// <summary>
    /// The black-market shop settings with this id, or null.
    /// </summary>
    public stHeiShiConfig GetHeiShi(int iId)
    {
        stHeiShiConfig pHeiShi;
        m_pHeiShiDict.TryGetValue(iId, out pHeiShi);
        return pHeiShi;
    }

    /// <summary>
    /// Links the item to set iId and records it among the set's items. Fails when the set is
    /// unknown or the item is not a set piece (weapon, armor, necklace or ring).
    /// </summary>
    public bool AddTmpTaoZhuang(CIsItem pItem, short iId)
    {
        stTaoZhuang pTaoZhuang;
        if (pItem == null || !m_pTaoZhuangDict.TryGetValue(iId, out pTaoZhuang))
        {
            IcLog.LogError(string.Format("taozhuang {0} not found.", iId));
            return false;
        }
        if (pItem.GetTaoZhuangIndex() < 0)
        {
            return false;
        }
        pItem.m_pTaoZhuang = pTaoZhuang;
        List<CIsItem> pItems;
        if (!m_pTmpTaoZhuang.TryGetValue(iId, out pItems))
        {
            pItems = new List<CIsItem>();
            m_pTmpTaoZhuang[iId] = pItems;
        }
        pItems.Add(pItem);
        return true;
    }

    /// <summary>
    /// For a metier-typed item, whose m_iMetier is a creature template id: whether a role of
    /// template iTypeId may use it.
    /// </summary>
    public static bool IsRoleMetier(CIsItem pItem, int iTypeId)
    {
        return pItem != null && pItem.m_iMetier == iTypeId;
    }

    /// <summary>
    /// The item attribute with this objectattr id, or null.
    /// </summary>
    public CIsObjectAttr FindObjectAttr(int iId)
    {
        CIsObjectAttr pAttr;
        m_pObjectAttrDict.TryGetValue(iId, out pAttr);
        return pAttr;
    }

    /// <summary>
    /// The extra attributes of the item, each opening at its enhancement level; null when it has
    /// none.
    /// </summary>
    public List<stOtherAttr> GetEnhanceOther(int iItemId)
    {
        List<stOtherAttr> pList;
        m_pEnhanceOtherDict.TryGetValue(iItemId, out pList);
        return pList;
    }

    /// <summary>
    /// The extra attributes of the item that are still closed at enhancement level iLvl (those that
    /// open above it), in table order; an empty list when there are none.
    /// </summary>
    public List<stOtherAttr> GetNotOpenOtherAttr(int iItemId, int iLvl)
    {
        List<stOtherAttr> pNotOpen = new List<stOtherAttr>();
        List<stOtherAttr> pList = GetEnhanceOther(iItemId);
        if (pList != null)
        {
            foreach (stOtherAttr pAttr in pList)
            {
                if (pAttr.m_iOpenLvl > iLvl)
                {
                    pNotOpen.Add(pAttr);
                }
            }
        }
        return pNotOpen;
    }

    /// <summary>
    /// The items of set iId by set position (CIsItem.GetTaoZhuangIndex): always four lists, weapon,
    /// armor, necklace, ring, each in table order and empty where the set has no piece.
    /// </summary>
    public List<List<CIsItem>> GetTaoZhuangItem(short iId)
    {
        List<List<CIsItem>> pPositions = new List<List<CIsItem>>();
        for (int i = 0; i < 4; ++i)
        {
            pPositions.Add(new List<CIsItem>());
        }
        List<CIsItem> pItems;
        if (m_pTmpTaoZhuang.TryGetValue(iId, out pItems))
        {
            foreach (CIsItem pItem in pItems)
            {
                pPositions[pItem.GetTaoZhuangIndex()].Add(pItem);
            }
        }
        return pPositions;
    }

    /// <summary>
    /// For an EIS_Player entry, which stands for the item of the main role's metier: m_iVNum0,
    /// m_iVNum1 and m_iVNum2 are the item ids for metiers 1, 2 and 3. Null without a main role or for
    /// another metier.
    /// </summary>
    public CIsItem GetPlayerItem(CIsItem pItem)
    {
        if (pItem == null || CGameWorld.MainRole() == null)
        {
            return null;
        }
        switch (CGameWorld.MainRole().GetAttr(CRoleDefine.ATTR_METIER))
        {
            case 1:
                return Search(pItem.m_iVNum0);
            case 2:
                return Search(pItem.m_iVNum1);
            case 3:
                return Search(pItem.m_iVNum2);
            default:
                return null;
        }
    }

    /// <summary>
    /// The items recommended instead of item iItemId for its equip part and metier, the item itself
    /// left out; an empty list when there are none.
    /// </summary>
    public List<int> GetEquipTuiJianItems(int iItemId, int iPart, int iMetier)
    {
        List<int> pItems = new List<int>();
        foreach (stEquipTuiJian pTuiJian in m_pEquipTuiJianList)
        {
            if (pTuiJian.m_iEquipType == iPart && pTuiJian.m_iRoleType == iMetier)
            {
                foreach (int iId in pTuiJian.m_items)
                {
                    if (iId != iItemId)
                    {
                        pItems.Add(iId);
                    }
                }
            }
        }
        return pItems;
    }

    /// <summary>
    /// All plunder entries (debris by page) in table order.
    /// </summary>
    public List<stLueDuoInfo> GetLueDuoList()
    {
        return m_pLueDuoList;
    }

    /// <summary>
    /// The plunder entry that gives debris iItemId, or null.
    /// </summary>
    public stLueDuoInfo GetLueDuoByItemId(int iItemId)
    {
        foreach (stLueDuoInfo pInfo in m_pLueDuoList)
        {
            if (pInfo.m_iItemId == iItemId)
            {
                return pInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Asks the map server to use iNum of the bag item on the role with data id iRoleDataId (0 the
    /// main role; packet: see CMD_ITEM) and waits for its answer. False when the item or count is
    /// wrong or nothing was sent.
    /// </summary>
    public bool UseItem(CIsObject pObj, int iNum, int iRoleDataId = 0)
    {
        if (pObj == null || pObj.QueryItem() == null || iNum < 1)
        {
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return false;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_ITEM);
        pPacket.WriteByte(ITEMASK_USE);
        pPacket.WriteInt((int)pObj.m_oId);
        pPacket.WriteShort((short)iNum);
        pPacket.WriteInt(iRoleDataId);
        if (!pNet.Send(pPacket))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUseItem);
        return true;
    }

    /// <summary>
    /// Buys iNum of a VIP shop offer (stVipShopData.SendBuyVipShopItem), if the main role's VIP level
    /// reaches the offer's.
    /// </summary>
    public bool SendVipBuy(stVipShopData pData, int iNum)
    {
        if (pData == null || iNum < 1)
        {
            return false;
        }
        if (CGameWorld.MainRole().GetVipLv() < pData.m_iNeedLv)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_16"));
            return false;
        }
        return pData.SendBuyVipShopItem(iNum);
    }

    /// <summary>
    /// What enhancing the item to its current level (data 1) cost, by the row of its quality:
    /// returns the gold, level l to l + 1 costing (l + 1) times the coefficient; iItem is the
    /// material item (0 for none) and iNum its count over all levels, m_iItemCount a level.
    /// </summary>
    public int GetStrengthItemConsume(CIsObject pObj, ref int iNum, ref int iItem)
    {
        iNum = 0;
        iItem = 0;
        if (pObj == null || pObj.QueryItem() == null)
        {
            return 0;
        }
        stNewEnhanceInfo pInfo;
        if (!m_pEnhanceDict.TryGetValue((int)pObj.QueryItem().m_eQLvl, out pInfo))
        {
            return 0;
        }
        int iLvl = pObj.QueryData().GetAttr(1);
        iItem = pInfo.m_iItemId;
        iNum = iItem > 0 ? pInfo.m_iItemCount * iLvl : 0;
        return pInfo.m_iCoef * iLvl * (iLvl + 1) / 2;
    }

    /// <summary>
    /// The enhancement cost row of the item: the row of its quality, whatever level iLvl it is
    /// enhanced from (the gold of a level grows with the level, see GetStrengthNeed); null for no
    /// item, a level below 0 or a quality without a row.
    /// </summary>
    public stNewEnhanceInfo GetNewEnhanceInfo(CIsItem pItem, int iLvl)
    {
        if (pItem == null || iLvl < 0)
        {
            return null;
        }
        stNewEnhanceInfo pInfo;
        m_pEnhanceDict.TryGetValue((int)pItem.m_eQLvl, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// What enhancing the item iNum levels up from its current level (data 1) costs, by the row of
    /// its quality: returns the gold, level l to l + 1 costing (l + 1) times the coefficient; iItem
    /// is the material item (0 for none) and iItemNum its count for the iNum levels, m_iItemCount a
    /// level (m_iValue for a purple enhanceable piece). 0 and no material without a row.
    /// </summary>
    public int GetStrengthNeed(CIsObject pObj, ref int iItem, ref int iItemNum, int iNum)
    {
        iItem = 0;
        iItemNum = 0;
        CIsItem pItem = pObj != null ? pObj.QueryItem() : null;
        if (pItem == null || iNum < 1)
        {
            return 0;
        }
        int iLvl = pObj.QueryData().GetAttr(1);
        stNewEnhanceInfo pInfo = GetNewEnhanceInfo(pItem, iLvl);
        if (pInfo == null)
        {
            return 0;
        }
        if (pInfo.m_iItemId > 0)
        {
            iItem = pInfo.m_iItemId;
            int iPerLvl = (CItemDefine.IsStrengthType(pItem.m_eType) && pItem.m_eQLvl == EIsQuality.EIS_Purple) ? pInfo.m_iValue : pInfo.m_iItemCount;
            iItemNum = iPerLvl * iNum;
        }
        // (iLvl + 1) + ... + (iLvl + iNum) times the coefficient.
        return pInfo.m_iCoef * iNum * (2 * iLvl + iNum + 1) / 2;
    }

    /// <summary>
    /// The advance step of item iItemId (what it turns into and what that takes), or null when the
    /// item does not advance.
    /// </summary>
    public stItemAdvance FindItemAdvance(int iItemId)
    {
        stItemAdvance pAdvance;
        m_pItemAdvanceDict.TryGetValue(iItemId, out pAdvance);
        return pAdvance;
    }

    /// <summary>
    /// The aide entries of category iCategory (0 to 3, the aide window's first four pages), in
    /// table order; an empty list for another category.
    /// </summary>
    public List<stAideInfo> GetCategoryAides(int iCategory)
    {
        return m_pAideList.FindAll(p => p.m_iCategory == iCategory);
    }

    /// <summary>
    /// The first top-up gift's items in table order: the item id, negative when the item's info
    /// popup is off.
    /// </summary>
    public List<int> GetChargeItems()
    {
        return m_pChargeItems;
    }

    /// <summary>
    /// The arena award tier whose rank range holds iRank, or null.
    /// </summary>
    public stPvpAwardInfo GetPvpAwardByRank(int iRank)
    {
        return m_allPvpAward.Find(p => iRank >= p.m_iRank.Min && iRank <= p.m_iRank.Max);
    }

    /// <summary>
    /// Appends " name x count" for an award: iId 1 to 16 is an EAwardType, any other id an item.
    /// </summary>
    public static void AppendStringBuilder(StringBuilder sb, int iId, int iNum)
    {
        if (sb == null)
        {
            return;
        }
        string szName;
        if (iId >= (int)EAwardType.eAward_Money && iId <= (int)EAwardType.EAwardItem)
        {
            szName = IcSlot.GetAwardName((EAwardType)iId);
        }
        else
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(iId);
            szName = pItem != null ? pItem.QualityName : iId.ToString();
        }
        sb.AppendFormat(" {0}x{1}", szName, iNum);
    }

    /// <summary>
    /// The login award of day iDay (from 1, the days logged in it needs), or null.
    /// </summary>
    public stDayAward GetDayAward(int iDay)
    {
        return iDay >= 1 && iDay <= m_pDayAwardList.Count ? m_pDayAwardList[iDay - 1] : null;
    }

    public int GetDayAwardCount()
    {
        return m_pDayAwardList.Count;
    }

    public int GetLvlAwardCount()
    {
        return m_pLvlAwardList.Count;
    }

    /// <summary>
    /// The online gift at this index (they are claimed in order), or null.
    /// </summary>
    public stOnlineGift GetOnlineGift(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_pOnlineGiftList.Count ? m_pOnlineGiftList[iIndex] : null;
    }

    public int GetOnlineGiftCount()
    {
        return m_pOnlineGiftList.Count;
    }

    /// <summary>
    /// The daily spending award at this step, or null.
    /// </summary>
    public stConsumeAwardData GetDayConsumeData(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_pDayConsumeList.Count ? m_pDayConsumeList[iIndex] : null;
    }

    public int GetDayConsumeDataCount()
    {
        return m_pDayConsumeList.Count;
    }

    /// <summary>
    /// The growth plan step, or null: iAwardId[0] is the role level it needs, iAwardNum[0] its award
    /// type and iNeedConsumeVipMoney the amount given.
    /// </summary>
    public stConsumeAwardData GetGrowthPlanData(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_growthPlanDataList.Count ? m_growthPlanDataList[iIndex] : null;
    }

    public int GetGrowthPlanDataCount()
    {
        return m_growthPlanDataList.Count;
    }

    /// <summary>
    /// The seven-day spending award at this step, or null.
    /// </summary>
    public stConsumeAwardData Get7DayConsumeData(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_p7DayConsumeList.Count ? m_p7DayConsumeList[iIndex] : null;
    }

    public int Get7DayConsumeDataCount()
    {
        return m_p7DayConsumeList.Count;
    }

    /// <summary>
    /// The daily top-up award for iDay days topped up (the row's need), or null.
    /// </summary>
    public stConsumeAwardData GetDailyChargeData(int iDay)
    {
        return m_pDailyChargeList.Find(p => p.iNeedConsumeVipMoney == iDay);
    }

    /// <summary>
    /// The package of VIP level iLvl, or null.
    /// </summary>
    public stVipLvlPkg GetVipLvlPkg(int iLvl)
    {
        return iLvl >= 0 && iLvl < m_pVipLvlPkgList.Count ? m_pVipLvlPkgList[iLvl] : null;
    }

    /// <summary>
    /// The number of VIP packages, one a VIP level from 0.
    /// </summary>
    public int GetVipLvlPkgCount()
    {
        return m_pVipLvlPkgList.Count;
    }

    /// <summary>
    /// What VIP level iLvl takes and gives, or null.
    /// </summary>
    public stVipLevel GetVipPower(int iLvl)
    {
        return iLvl >= 0 && iLvl < m_pVipPowerList.Count ? m_pVipPowerList[iLvl] : null;
    }

    /// <summary>
    /// The hero trial stages of trial type iType, by difficulty.
    /// </summary>
    public List<stHeroShiLianInfo> GetShiLianList(int iType)
    {
        List<stHeroShiLianInfo> pList = m_pShiLianList.FindAll(p => p.m_iType == iType);
        pList.Sort((a, b) => a.m_iDifficulty.CompareTo(b.m_iDifficulty));
        return pList;
    }

    /// <summary>
    /// Where material iId is got by default; an entry with id -1 (none set) when the table has none.
    /// </summary>
    public stMaterialDefault GetMaterialDefault(int iId)
    {
        stMaterialDefault pInfo;
        if (!m_pMaterialDefaultDict.TryGetValue(iId, out pInfo))
        {
            pInfo = new stMaterialDefault();
        }
        return pInfo;
    }

    /// <summary>
    /// The VIP shop offers paid in eMoneyType, in table order.
    /// </summary>
    public List<stVipShopData> GetVipShopList(EShopMoneyType eMoneyType)
    {
        return m_pVipShopList.FindAll(p => p.m_iMoneyType == eMoneyType);
    }

    /// <summary>
    /// The VIP shop or mall quota offer with offer index iIndex (the index a buy names), or null.
    /// </summary>
    public stVipShopData GetVipShopItem(int iIndex)
    {
        stVipShopData pData = m_pVipShopList.Find(p => p.m_iIndex == iIndex);
        return pData ?? m_pLimitShopList.Find(p => p.m_iIndex == iIndex);
    }

    public List<stVipShopData> GetAllLimitShopData()
    {
        return m_pLimitShopList;
    }

    /// <summary>
    /// Asks the map server for the mall quota offers: short CMD_LUA2GAME_ITEMOPERATION, int 0, sbyte
    /// ITEMOPERATION_MALL_QUOTA. The answer comes to ReadLimitShopData.
    /// </summary>
    public void SendGetMallQuotaData()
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
        pPacket.WriteShort((short)ECommandID.CMD_LUA2GAME_ITEMOPERATION);
        pPacket.WriteInt(0);
        pPacket.WriteByte(ITEMOPERATION_MALL_QUOTA);
        pNet.Send(pPacket);
    }

    /// <summary>
    /// The mall quota offers anew (r2c_shop_item 23). Packet: offers as stVipShopData.ReadData reads
    /// them, ended by an offer index of -1. The activity window's list is shown again when open.
    /// </summary>
    public void ReadLimitShopData(CG_CmdPacket pPacket)
    {
        m_pLimitShopList.Clear();
        while (true)
        {
            stVipShopData pData = new stVipShopData();
            int iIndex;
            if (!pData.ReadData(pPacket, out iIndex))
            {
                break;
            }
            m_pLimitShopList.Add(pData);
        }
        if (IcCommonUIManager.Instance.OpActivityManage != null)
        {
            IcCommonUIManager.Instance.OpActivityManage.ShowMallQuotaItems();
        }
    }

    /// <summary>
    /// Row: id, hu dong num, then three bonuses of role attribute id and value.
    /// </summary>
    private bool LoadTaoZhuang()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/taozhuang", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stTaoZhuang pTaoZhuang = new stTaoZhuang();
            if (!p.TextGetInt(out pTaoZhuang.m_iId, IcCSVFile.NEXTWORD) || pTaoZhuang.m_iId < 1 || pTaoZhuang.m_iId > short.MaxValue)
            {
                return false;
            }
            if (!p.TextGetInt(out pTaoZhuang.m_iHuoDongNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < pTaoZhuang.m_pInfo.Length; ++j)
            {
                CIsAttrData pAttr = new CIsAttrData();
                if (!p.TextGetInt(out pAttr.m_iIndex, IcCSVFile.NEXTWORD) || pAttr.m_iIndex < 0 || pAttr.m_iIndex >= CRoleDefine.ATTR_COUNT)
                {
                    return false;
                }
                if (!p.TextGetInt(out pAttr.m_iValid, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pTaoZhuang.m_pInfo[j] = pAttr;
            }
            if (m_pTaoZhuangDict.ContainsKey(pTaoZhuang.m_iId))
            {
                return false;
            }
            m_pTaoZhuangDict[pTaoZhuang.m_iId] = pTaoZhuang;
            p.NextLine();
        }
        return true;
    }

    private bool LoadItems()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/item", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            CIsItem pItem = new CIsItem();
            if (!LoadItem(p, pItem))
            {
                IcLog.LogError(string.Format("item table row {0} error.", i + 1));
                return false;
            }
            if (m_pItemDict.ContainsKey(pItem.m_iItemID))
            {
                IcLog.LogError(string.Format("item {0} listed twice.", pItem.m_iItemID));
                return false;
            }
            m_pItemDict[pItem.m_iItemID] = pItem;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: id, type, quality, use level, metier, price, capacity, value 0 to 2, role attribute 1
    /// and its amount, role attribute 2 and its amount, growth 1 min and max, growth 2 min and max,
    /// ming ke max, set id (0 for none), icon, then the columns CIsItem.LoadSameInfo reads.
    /// </summary>
    private bool LoadItem(IcCSVFile p, CIsItem pItem)
    {
        int iValue;
        int iValue2;
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue < 1 || iValue > short.MaxValue) { return false; }
        pItem.m_iItemID = (short)iValue;
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue < 0) { return false; }
        pItem.m_eType = (EIsType)iValue;
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue < 0 || iValue >= (int)EIsQuality.EIS_QLvlMax) { return false; }
        pItem.SetQLvl(iValue);
        if (!p.TextGetInt(out pItem.m_iUseLvl, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out pItem.m_iMetier, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out pItem.m_iPrice, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out pItem.m_iCapacity, IcCSVFile.NEXTWORD) || pItem.m_iCapacity < 1) { return false; }
        if (!p.TextGetInt(out pItem.m_iVNum0, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out pItem.m_iVNum1, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out pItem.m_iVNum2, IcCSVFile.NEXTWORD)) { return false; }
        // Both attribute ids index the combat power weights, so they must be role attribute ids.
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue < 0 || iValue >= CRoleDefine.ATTR_COUNT) { return false; }
        pItem.m_iRoleAttr1 = (short)iValue;
        if (!p.TextGetInt(out pItem.m_iAttrNum1, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || iValue < 0 || iValue >= CRoleDefine.ATTR_COUNT) { return false; }
        pItem.m_iRoleAttr2 = (short)iValue;
        if (!p.TextGetInt(out pItem.m_iAttrNum2, IcCSVFile.NEXTWORD)) { return false; }
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iValue2, IcCSVFile.NEXTWORD)) { return false; }
        pItem.m_oRandStrength1.Range(iValue, iValue2);
        if (!p.TextGetInt(out iValue, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iValue2, IcCSVFile.NEXTWORD)) { return false; }
        pItem.m_oRandStrength2.Range(iValue, iValue2);
        if (!p.TextGetInt(out pItem.m_iMingKeMax, IcCSVFile.NEXTWORD)) { return false; }
        int iTaoZhuang;
        if (!p.TextGetInt(out iTaoZhuang, IcCSVFile.NEXTWORD) || iTaoZhuang < 0 || iTaoZhuang > short.MaxValue) { return false; }
        string szIcon;
        if (!p.TextGetString(out szIcon, IcCSVFile.NEXTWORD) || szIcon.Length == 0) { return false; }
        pItem.DisplayPic = szIcon;
        pItem.CountPart();
        if (!pItem.LoadSameInfo(p)) { return false; }
        return pItem.SetTaoZhuang((short)iTaoZhuang);
    }

    /// <summary>
    /// Row: id, refresh time, money refresh count, gem refresh count, refreshes per group, pay type,
    /// group count, icon path.
    /// </summary>
    private bool LoadHeiShi()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/heishi", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stHeiShiConfig pHeiShi = new stHeiShiConfig();
            if (!p.TextGetInt(out pHeiShi.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pHeiShi.m_iRefreshTime, IcCSVFile.NEXTWORD) || pHeiShi.m_iRefreshTime < 0
                || !p.TextGetInt(out pHeiShi.m_iMoneyRefreshNum, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pHeiShi.m_iGemRefreshNum, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pHeiShi.m_iRefreshNumPerGroup, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pHeiShi.m_iPayType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pHeiShi.m_iGroupNum, IcCSVFile.NEXTWORD)
                || !p.TextGetString(out pHeiShi.m_iPath, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_pHeiShiDict.ContainsKey(pHeiShi.m_iId))
            {
                return false;
            }
            m_pHeiShiDict[pHeiShi.m_iId] = pHeiShi;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: package id, name, price, type, w price, diamonds, product code, base, first.
    /// </summary>
    private bool LoadVipCharge()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/vip_charge", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stVipChargeData pData = new stVipChargeData();
            if (!p.TextGetInt(out pData.m_iPId, IcCSVFile.NEXTWORD)
                || !p.TextGetString(out pData.m_strPName, IcCSVFile.NEXTWORD)
                || !p.TextGetFloat(out pData.m_iPrice, IcCSVFile.NEXTWORD) || pData.m_iPrice < 0
                || !p.TextGetInt(out pData.m_iType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iWPrice, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iDiamond, IcCSVFile.NEXTWORD) || pData.m_iDiamond < 0
                || !p.TextGetString(out pData.m_strPCode, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iBase, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iFirst, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_pVipChargeDict.ContainsKey(pData.m_iPId))
            {
                return false;
            }
            m_pVipChargeDict[pData.m_iPId] = pData;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: index, needed level, then three awards of type and value. Type 0 is an empty award, a
    /// positive type is an EAwardType and a negative type is minus the id of an item, which must
    /// exist.
    /// </summary>
    private bool LoadLevelAward()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/level_award", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stLevelAward pAward = new stLevelAward();
            if (!p.TextGetInt(out pAward.m_iIndex, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pAward.m_iNeedLvl, IcCSVFile.NEXTWORD) || pAward.m_iNeedLvl < 1)
            {
                return false;
            }
            for (int j = 0; j < pAward.m_iAwardType.Length; ++j)
            {
                if (!p.TextGetInt(out pAward.m_iAwardType[j], IcCSVFile.NEXTWORD)
                    || !p.TextGetInt(out pAward.m_iAwardValue[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (pAward.m_iAwardType[j] < 0 && Search(-pAward.m_iAwardType[j]) == null)
                {
                    IcLog.LogError(string.Format("level award {0} names unknown item {1}.", pAward.m_iIndex, -pAward.m_iAwardType[j]));
                    return false;
                }
            }
            m_pLvlAwardList.Add(pAward);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Whether an award column's type is 0 (none), an EAwardType (1 to 16) or minus a known item id.
    /// </summary>
    private bool IsAwardType(int iType)
    {
        if (iType < 0)
        {
            return Search(-iType) != null;
        }
        return iType <= (int)EAwardType.EAwardItem;
    }

    /// <summary>
    /// Row: id, level, max level, group, role attribute id, value min, value max, attr info
    /// (EAttrInfo number).
    /// </summary>
    private bool LoadObjectAttr()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/objectattr", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iId, iLvl, iMaxLvl, iGroup, iMin, iMax, iInfo;
            CIsObjectAttr pAttr = new CIsObjectAttr();
            if (!p.TextGetInt(out iId, IcCSVFile.NEXTWORD) || iId < 1 || iId > short.MaxValue
                || !p.TextGetInt(out iLvl, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iMaxLvl, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iGroup, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pAttr.m_iIndex, IcCSVFile.NEXTWORD) || pAttr.m_iIndex < 0 || pAttr.m_iIndex >= CRoleDefine.ATTR_COUNT
                || !p.TextGetInt(out iMin, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iMax, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iInfo, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_pObjectAttrDict.ContainsKey(iId))
            {
                return false;
            }
            pAttr.m_iId = (short)iId;
            pAttr.m_iLvl = (short)iLvl;
            pAttr.m_iMaxLvl = (short)iMaxLvl;
            pAttr.m_iGroup = (short)iGroup;
            pAttr.m_iAttrNum.Range(iMin, iMax);
            pAttr.m_eAttrInfo = (EAttrInfo)iInfo;
            m_pObjectAttrDict[iId] = pAttr;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: item id, open level (the enhancement level it opens at; 1 or less is open at once),
    /// objectattr id, value. An item's rows keep their order.
    /// </summary>
    private bool LoadEnhanceOther()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/enhanceother", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iItemId;
            stOtherAttr pAttr = new stOtherAttr();
            if (!p.TextGetInt(out iItemId, IcCSVFile.NEXTWORD) || Search(iItemId) == null
                || !p.TextGetInt(out pAttr.m_iOpenLvl, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pAttr.m_iAttrId, IcCSVFile.NEXTWORD) || FindObjectAttr(pAttr.m_iAttrId) == null
                || !p.TextGetInt(out pAttr.m_iAttrNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            List<stOtherAttr> pList;
            if (!m_pEnhanceOtherDict.TryGetValue(iItemId, out pList))
            {
                pList = new List<stOtherAttr>();
                m_pEnhanceOtherDict[iItemId] = pList;
            }
            pList.Add(pAttr);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: item quality, material item id (0 for none), material count a level, value (the count
    /// for purple refined items), gold coefficient, base luck.
    /// </summary>
    private bool LoadEnhance()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/enhance", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iQuality;
            stNewEnhanceInfo pInfo = new stNewEnhanceInfo();
            if (!p.TextGetInt(out iQuality, IcCSVFile.NEXTWORD) || iQuality < 0 || iQuality >= (int)EIsQuality.EIS_QLvlMax
                || !p.TextGetInt(out pInfo.m_iItemId, IcCSVFile.NEXTWORD) || (pInfo.m_iItemId != 0 && Search(pInfo.m_iItemId) == null)
                || !p.TextGetInt(out pInfo.m_iItemCount, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iValue, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iCoef, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iBaseLuck, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_pEnhanceDict.ContainsKey(iQuality))
            {
                return false;
            }
            m_pEnhanceDict[iQuality] = pInfo;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: equip part (EEquipPart number), metier, count, then count item ids.
    /// </summary>
    private bool LoadEquipTuiJian()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/equiptuijian", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stEquipTuiJian pTuiJian = new stEquipTuiJian();
            if (!p.TextGetInt(out pTuiJian.m_iEquipType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pTuiJian.m_iRoleType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pTuiJian.m_iCount, IcCSVFile.NEXTWORD) || pTuiJian.m_iCount < 0)
            {
                return false;
            }
            for (int j = 0; j < pTuiJian.m_iCount; ++j)
            {
                int iItemId;
                if (!p.TextGetInt(out iItemId, IcCSVFile.NEXTWORD) || Search(iItemId) == null)
                {
                    return false;
                }
                pTuiJian.m_items.Add(iItemId);
            }
            m_pEquipTuiJianList.Add(pTuiJian);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: plunder id, page, debris item id, count.
    /// </summary>
    private bool LoadLueDuo()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/lueduo", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stLueDuoInfo pInfo = new stLueDuoInfo();
            if (!p.TextGetInt(out pInfo.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iPage, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iItemId, IcCSVFile.NEXTWORD) || Search(pInfo.m_iItemId) == null
                || !p.TextGetInt(out pInfo.m_iItemNum, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_pLueDuoList.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: stage id, trial type, difficulty (0 the lowest), open level, map id.
    /// </summary>
    private bool LoadShiLian()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/shilian", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stHeroShiLianInfo pInfo = new stHeroShiLianInfo();
            if (!p.TextGetInt(out pInfo.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iDifficulty, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iOpenLvl, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iMapId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_pShiLianList.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: material id, activity id, mall id (-1 for none); the tip is the language sheet
    /// materialDefaultTip by material id.
    /// </summary>
    private bool LoadMaterialDefault()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/materialdefault", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stMaterialDefault pInfo = new stMaterialDefault();
            if (!p.TextGetInt(out pInfo.m_iId, IcCSVFile.NEXTWORD) || pInfo.m_iId < 1
                || !p.TextGetInt(out pInfo.m_iActivityId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iMallId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (m_pMaterialDefaultDict.ContainsKey(pInfo.m_iId))
            {
                return false;
            }
            m_pMaterialDefaultDict[pInfo.m_iId] = pInfo;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row per VIP level from 0 in order: VIP level, top-up money that reaches it, role level it
    /// needs, free fortune-wheel spins a day.
    /// </summary>
    private bool LoadVipPower()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/vippower", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iLvl;
            stVipLevel pLevel = new stVipLevel();
            if (!p.TextGetInt(out iLvl, IcCSVFile.NEXTWORD) || iLvl != i
                || !p.TextGetInt(out pLevel.m_iMoney, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pLevel.m_iNeedLevel, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pLevel.m_iZhuanPanNum, IcCSVFile.NEXTWORD) || pLevel.m_iZhuanPanNum < 0)
            {
                return false;
            }
            m_pVipPowerList.Add(pLevel);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row, in claim order: online seconds needed, then three awards of type and count.
    /// </summary>
    private bool LoadOnlineGift()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/onlinegift", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stOnlineGift pGift = new stOnlineGift();
            if (!p.TextGetInt(out pGift.iNeedTime, IcCSVFile.NEXTWORD) || pGift.iNeedTime < 0
                || !ReadAwards(p, pGift.iAwardId, pGift.iAwardNum))
            {
                return false;
            }
            m_pOnlineGiftList.Add(pGift);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row, in step order within each kind: kind (0 daily spending, 1 growth plan, 2 seven-day
    /// spending, 3 daily top-up), need, then three awards of type and count. The need is the VIP
    /// money spent, for daily top-up the days topped up (the step's key). A growth plan row instead
    /// gives its need as an amount of the award type in its first count, once the role reaches the
    /// level in its first type.
    /// </summary>
    private bool LoadConsumeAward()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/consumeaward", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iKind;
            stConsumeAwardData pData = new stConsumeAwardData();
            if (!p.TextGetInt(out iKind, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.iNeedConsumeVipMoney, IcCSVFile.NEXTWORD) || pData.iNeedConsumeVipMoney < 0)
            {
                return false;
            }
            if (iKind == CONSUME_GROWTH_PLAN)
            {
                int iLevel, iType, iUnused;
                if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel < 1
                    || !p.TextGetInt(out iType, IcCSVFile.NEXTWORD) || iType < 1 || !IsAwardType(iType))
                {
                    return false;
                }
                pData.iAwardId[0] = iLevel;
                pData.iAwardNum[0] = iType;
                // The other two award columns of a growth plan row are unused.
                for (int j = 2; j < pData.iAwardId.Length * 2; ++j)
                {
                    if (!p.TextGetInt(out iUnused, IcCSVFile.NEXTWORD))
                    {
                        return false;
                    }
                }
            }
            else if (!ReadAwards(p, pData.iAwardId, pData.iAwardNum))
            {
                return false;
            }
            switch (iKind)
            {
                case CONSUME_DAY:
                    m_pDayConsumeList.Add(pData);
                    break;
                case CONSUME_GROWTH_PLAN:
                    m_growthPlanDataList.Add(pData);
                    break;
                case CONSUME_7DAY:
                    m_p7DayConsumeList.Add(pData);
                    break;
                case CONSUME_DAILY_CHARGE:
                    if (GetDailyChargeData(pData.iNeedConsumeVipMoney) != null)
                    {
                        return false;
                    }
                    m_pDailyChargeList.Add(pData);
                    break;
                default:
                    return false;
            }
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row per VIP level from 0 in order: VIP level needed, original price, current price, then
    /// four awards of type and value.
    /// </summary>
    private bool LoadVipLvlPkg()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/viplvlpkg", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stVipLvlPkg pPkg = new stVipLvlPkg();
            if (!p.TextGetInt(out pPkg.m_iNeedLvl, IcCSVFile.NEXTWORD) || pPkg.m_iNeedLvl != i
                || !p.TextGetInt(out pPkg.m_originalPrice, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pPkg.m_currentPrice, IcCSVFile.NEXTWORD) || pPkg.m_currentPrice < 0
                || !ReadAwards(p, pPkg.m_iItemType, pPkg.m_iItemValue))
            {
                return false;
            }
            m_pVipLvlPkgList.Add(pPkg);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: offer index, award type (EAwardType, or minus an item id), count, VIP level needed,
    /// currency (EShopMoneyType number), price, shop page, place on its page (show index), limit
    /// kind (buy type: 0 a day, 1 in all), premise (-1 none, else listed while the bought count is
    /// at most it), the player variable that counts the buys (-1 no limit) and its decimal digit,
    /// the describe text (a gold offer's bonus gold), then the limit at each VIP level 0 to 15.
    /// </summary>
    private bool LoadVipShop()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/vipshop", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iMoneyType;
            stVipShopData pData = new stVipShopData();
            if (!p.TextGetInt(out pData.m_iIndex, IcCSVFile.NEXTWORD) || pData.m_iIndex < 0 || GetVipShopItem(pData.m_iIndex) != null
                || !p.TextGetInt(out pData.m_iItemId, IcCSVFile.NEXTWORD) || pData.m_iItemId == 0 || !IsAwardType(pData.m_iItemId)
                || !p.TextGetInt(out pData.m_iNum, IcCSVFile.NEXTWORD) || pData.m_iNum < 1
                || !p.TextGetInt(out pData.m_iNeedLv, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iMoneyType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iNeedMoney, IcCSVFile.NEXTWORD) || pData.m_iNeedMoney < 0
                || !p.TextGetInt(out pData.m_iPage, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_showIndex, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iBuyType, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iBuyPremise, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iValueIndex, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pData.m_iVarNumIndex, IcCSVFile.NEXTWORD) || pData.m_iVarNumIndex < 0 || pData.m_iVarNumIndex > 9
                || !p.TextGetString(out pData.m_strDescribe, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            for (int j = 0; j < pData.m_iBuyNumMax.Length; ++j)
            {
                if (!p.TextGetInt(out pData.m_iBuyNumMax[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            pData.m_iMoneyType = (EShopMoneyType)iMoneyType;
            m_pVipShopList.Add(pData);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: tier, old price, current price, award count, then count awards of type and count.
    /// </summary>
    private bool LoadConBuy()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/conbuy", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iAwardCount;
            stConBuyInfo pInfo = new stConBuyInfo();
            if (!p.TextGetInt(out pInfo.m_iCeng, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iOldPrise, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iNowPrise, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out iAwardCount, IcCSVFile.NEXTWORD) || iAwardCount < 0)
            {
                return false;
            }
            for (int j = 0; j < iAwardCount; ++j)
            {
                stItemInfo pAward = new stItemInfo();
                if (!p.TextGetInt(out pAward.m_iItemId, IcCSVFile.NEXTWORD) || pAward.m_iItemId == 0 || !IsAwardType(pAward.m_iItemId)
                    || !p.TextGetInt(out pAward.m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_awardItems.Add(pAward);
            }
            m_conBuyItems.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: exchange index, item given, then four needed items of id (0 for none) and count.
    /// </summary>
    private bool LoadCollExchange()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/collexchange", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stCollExchangeInfo pInfo = new stCollExchangeInfo();
            if (!p.TextGetInt(out pInfo.iIndex, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.iGiveItemId, IcCSVFile.NEXTWORD) || Search(pInfo.iGiveItemId) == null)
            {
                return false;
            }
            for (int j = 0; j < pInfo.itemInfos.Length; ++j)
            {
                stItemInfo pNeed = new stItemInfo();
                if (!p.TextGetInt(out pNeed.m_iItemId, IcCSVFile.NEXTWORD) || (pNeed.m_iItemId != 0 && Search(pNeed.m_iItemId) == null)
                    || !p.TextGetInt(out pNeed.m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.itemInfos[j] = pNeed;
            }
            m_collExchangeItems.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: item id, step (1 for the first advance), item it turns into, material item id,
    /// material count, tier (1 to 5; above 5 the item is at the top and does not advance). One row
    /// an item.
    /// </summary>
    private bool LoadItemAdvance()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/itemadvance", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iItemId;
            stItemAdvance pAdvance = new stItemAdvance();
            if (!p.TextGetInt(out iItemId, IcCSVFile.NEXTWORD) || Search(iItemId) == null || m_pItemAdvanceDict.ContainsKey(iItemId)
                || !p.TextGetInt(out pAdvance.m_iLvl, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pAdvance.m_iNextItemId, IcCSVFile.NEXTWORD) || Search(pAdvance.m_iNextItemId) == null
                || !p.TextGetInt(out pAdvance.m_iNeedItemId, IcCSVFile.NEXTWORD) || Search(pAdvance.m_iNeedItemId) == null
                || !p.TextGetInt(out pAdvance.m_iNeedItemNum, IcCSVFile.NEXTWORD) || pAdvance.m_iNeedItemNum < 1
                || !p.TextGetInt(out pAdvance.m_iDiffent, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_pItemAdvanceDict[iItemId] = pAdvance;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: aide id, category (0 to MAX_AIDE_CATEGORY - 1), stars, level it opens at. The name and
    /// text are the language sheets aideInfoName and aideInfoDesc by "id_category".
    /// </summary>
    private bool LoadAide()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/aide", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            stAideInfo pInfo = new stAideInfo();
            if (!p.TextGetInt(out pInfo.m_iId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iCategory, IcCSVFile.NEXTWORD) || pInfo.m_iCategory < 0 || pInfo.m_iCategory >= MAX_AIDE_CATEGORY
                || !p.TextGetInt(out pInfo.m_iStar, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iOpenLvl, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            m_pAideList.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: best rank, worst rank, gems, gold, honour, then two items of id (0 for none) and count.
    /// </summary>
    private bool LoadPvpAward()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/pvpaward", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iFrom, iTo;
            stPvpAwardInfo pInfo = new stPvpAwardInfo();
            if (!p.TextGetInt(out iFrom, IcCSVFile.NEXTWORD) || iFrom < 1
                || !p.TextGetInt(out iTo, IcCSVFile.NEXTWORD) || iTo < iFrom
                || !p.TextGetInt(out pInfo.m_iVipMoney, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iMoney, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iPvpMoney, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            pInfo.m_iRank.Range(iFrom, iTo);
            foreach (stItemInfo pItem in pInfo.m_Item)
            {
                if (!p.TextGetInt(out pItem.m_iItemId, IcCSVFile.NEXTWORD) || (pItem.m_iItemId != 0 && Search(pItem.m_iItemId) == null)
                    || !p.TextGetInt(out pItem.m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_allPvpAward.Add(pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row, in the gift's order: item id, negative when the item's info popup is off.
    /// </summary>
    private bool LoadChargeItems()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/firstcharge", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iItemId;
            if (!p.TextGetInt(out iItemId, IcCSVFile.NEXTWORD) || Search(System.Math.Abs(iItemId)) == null)
            {
                return false;
            }
            m_pChargeItems.Add(iItemId);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row: kind (0 a sign-in day, 1 a bonus chest), day (a day's number from 1 in order; a chest's
    /// days signed in), award count, then count awards of type and count.
    /// </summary>
    private bool LoadQiRiQianDao()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/qiriqiandao", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iKind, iAwards;
            stQiRiQianDao pInfo = new stQiRiQianDao();
            if (!p.TextGetInt(out iKind, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out pInfo.m_iDay, IcCSVFile.NEXTWORD) || pInfo.m_iDay < 1
                || !p.TextGetInt(out iAwards, IcCSVFile.NEXTWORD) || iAwards < 0)
            {
                return false;
            }
            for (int j = 0; j < iAwards; ++j)
            {
                stItemInfo pAward = new stItemInfo();
                if (!p.TextGetInt(out pAward.m_iItemId, IcCSVFile.NEXTWORD) || !IsAwardType(pAward.m_iItemId)
                    || !p.TextGetInt(out pAward.m_iItemNum, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                pInfo.m_awardItems.Add(pAward);
            }
            if (iKind == QIANDAO_DAY && pInfo.m_iDay == m_qiriQianDaoDays.Count + 1)
            {
                m_qiriQianDaoDays.Add(pInfo);
            }
            else if (iKind == QIANDAO_CHEST)
            {
                m_qiriQianDaoAward.Add(pInfo);
            }
            else
            {
                return false;
            }
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Row, in day order: days logged in needed (the day's number from 1), then three awards of type
    /// and count.
    /// </summary>
    private bool LoadDayAward()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/dayaward", out iCount);
        if (p == null)
        {
            return false;
        }
        for (int i = 0; i < iCount; ++i)
        {
            int iDay;
            stDayAward pAward = new stDayAward();
            if (!p.TextGetInt(out iDay, IcCSVFile.NEXTWORD) || iDay != m_pDayAwardList.Count + 1
                || !ReadAwards(p, pAward.m_iAwardType, pAward.m_iAwardValue))
            {
                return false;
            }
            m_pDayAwardList.Add(pAward);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Reads one award of type and count for each slot of the arrays.
    /// </summary>
    private bool ReadAwards(IcCSVFile p, int[] iTypes, int[] iNums)
    {
        for (int j = 0; j < iTypes.Length; ++j)
        {
            if (!p.TextGetInt(out iTypes[j], IcCSVFile.NEXTWORD) || !IsAwardType(iTypes[j])
                || !p.TextGetInt(out iNums[j], IcCSVFile.NEXTWORD))
            {
                return false;
            }
        }
        return true;
    }
}
