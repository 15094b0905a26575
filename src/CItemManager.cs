using System.Collections.Generic;

/// <summary>
/// The item tables: every item by id, the equipment sets, the black-market shop settings, the top-up
/// packages and the level awards. Each table is read from otherdata/attrres as a "yinku,count" row
/// followed by count data rows.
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
    private readonly List<stLevelAward> m_pLvlAwardList = new List<stLevelAward>();

    /// <summary>
    /// Reads the sets before the items, since an item row names its set. Stops at the first table
    /// that fails.
    /// </summary>
    public bool InitAll()
    {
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
}
