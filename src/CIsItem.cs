/*
 * Holds the shared, table-driven definition of an item: identity, type, quality, prices, use
 * limits, cooldowns, attribute bonuses and growth ranges, partly filled from CSV rows by
 * LoadSameInfo. Much of its derived data comes from m_eType: CountPart maps it to an equipment
 * part that TryEquip checks, and GetTaoZhuangIndex and GetEnhanceType map it to a set slot and an
 * enhancement kind. Display strings are looked up in Language by item id, and the quality-colored
 * name variants are cached on first read. CIsObject pairs one of these records with its own
 * per-instance CIsData.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 物品，程序和数据库中使用的道具
/// </summary>
public class CIsItem : IcSlotObject
{
    #region public
    /// <summary>
    /// 物品id
    /// </summary>
    public short m_iItemID;
    /// <summary>
    /// 物品类型，在ItemDefine中定义
    /// </summary>
    public EIsType m_eType;
    /// <summary>
    /// 等级
    /// </summary>
    public int m_iSmithingLvl;
    /// <summary>
    /// 售价
    /// </summary>
    public int m_iPrice;
    /// <summary>
    /// 金币售价
    /// </summary>
    public int m_iPriceJinBi;
    /// <summary>
    /// 物品品质，在ItemDefine中定义
    /// </summary>
    public EIsQuality m_eQLvl = EIsQuality.EIS_White;
    /// <summary>
    /// 耐久度（最小值，最大值）
    /// </summary>
    public CMhRange m_oDurability;
    /// <summary>
    /// 数值0
    /// </summary>
    public int m_iVNum0;
    /// <summary>
    /// 数值1
    /// </summary>
    public int m_iVNum1;
    /// <summary>
    /// 数值2
    /// </summary>
    public int m_iVNum2;
    /// <summary>
    /// 使用等级，大于该等级才可以使用
    /// </summary>
    public int m_iUseLvl;
    /// <summary>
    /// 最大等级，小于等于该等级才可以使用
    /// </summary>
    public int m_iUseMaxLvl;
    /// <summary>
    /// 职业限制，需要的职业
    /// </summary>
    public int m_iMetier;
    /// <summary>
    /// Set by LoadSameInfo only when m_eType is EIS_Life, although that CSV column is read for
    /// every row.
    /// </summary>
    public int m_iCoolDown;
    /// <summary>
    /// 套装信息
    /// </summary>
    public stTaoZhuang m_pTaoZhuang;
    /// <summary>
    /// 装备类型。魔装、封装、杰作
    /// </summary>
    public int m_iZhuangBeiType;
    public int m_iDropType;
    public string m_strDropSound;
    public string m_strPickSound;
    public bool m_bUseable;
    public bool m_bSell;
    public bool m_bShop = true;
    public bool m_bUseableCopy;
    public bool m_bUseableGuild;
    /// <summary>
    /// 装备时装备部位（武器、衣服。。。）
    /// </summary>
    public EEquipPart m_ePart;
    /// <summary>
    /// 拆卸时是否有损失
    /// </summary>
    public bool m_bDecompose;
    public int m_iScript;
    public int m_iKillType;
    /// <summary>
    /// 装备强化时增加属性的不同种类。如攻击类的力量和魔力提升
    /// </summary>
    public short m_iRoleAttr1;
    /// <summary>
    /// Second attribute pair: m_iRoleAttr2 indexes CRoleManager.g_oZhanLiFen and m_iAttrNum2 is its
    /// amount, as GetZhanLi uses them.
    /// </summary>
    public short m_iRoleAttr2;
    /// <summary>
    /// 属性增加的多少
    /// </summary>
    public int m_iAttrNum1;
    public int m_iAttrNum2;
    /// <summary>
    /// 限制值
    /// </summary>
    public int m_iXianZhiNum;
    /// <summary>
    /// 公共CD组
    /// </summary>
    public int m_iGongGongCoolDown;
    public int m_iTeShuCoolDown;
    /// <summary>
    /// 使用时间
    /// </summary>
    public int m_iUseTime;
    public int m_iUseNeedType;
    /// <summary>
    /// 生活职业相关
    /// </summary>
    public int m_iLifeXiangGuan;
    /// <summary>
    /// 包裹装得下
    /// </summary>
    public int m_iPackType;
    public int m_iGongJiSudu;
    /// <summary>
    /// 成就ID，没有为0
    /// </summary>
    public short m_iChengJiuId;
    /// <summary>
    /// 成就状态，默认为0
    /// </summary>
    public int m_iChengJiuState;
    /// <summary>
    /// Set by SetPublicSellAddMoney, which LoadSameInfo calls with the sell price it has just read.
    /// </summary>
    public int m_iPublicSellAddMoney;
    public int m_iShowRoman;

    /// <summary>
    /// 副本等级
    /// </summary>
    public int m_iFubenLevel;
    
    /// <summary>
    /// Zero makes CIsObject.GetMingKeEffectLvl report level 0 for every instance of this item.
    /// </summary>
    public int m_iMingKeMax;
    /// <summary>
    /// 出售价格（默认情况）
    /// </summary>
    public int m_iSellPrice;
    /// <summary>
    /// 展示类型
    /// </summary>
    public int m_iShowType;
    /// <summary>
    /// 展示一级分级
    /// </summary>
    public int m_iShowIndex;

    /// <summary>
    /// Defaults to true and is overwritten by LoadSameInfo from its seventh column.
    /// </summary>
    public bool m_bLiKaiBeiBao = true;

    /// <summary>
    /// The Min values of these two ranges feed GetChengZhang; the second range counts only when its
    /// Min is above zero.
    /// </summary>
    public CMhRange m_oRandStrength1 = new CMhRange();
    public CMhRange m_oRandStrength2 = new CMhRange();

    /// <summary>
    /// 可堆叠的物品的总数
    /// </summary>
    public int m_iCapacity = 1;
    
    #endregion

    #region 构造与析构
    public CIsItem()
    {
    }

    ~CIsItem()
    {

    }
    #endregion

    #region IcSlotObject
    /// <summary>
    /// The slot icon is the DisplayPic sprite name; an item definition shows no slot text.
    /// </summary>
    public string IconSprite { get { return DisplayPic; } }

    public string Text { get { return string.Empty; } }

    public eSlotType Type { get { return eSlotType.Item; } }
    #endregion

    #region IcSlotData
    public bool TryEquip()
    {
        // The result depends on m_ePart, which CountPart derives from m_eType, so CountPart must
        // run after m_eType is set for this check to reflect the type.
        if (m_ePart < EEquipPart.EEP_Weapon || m_ePart >= EEquipPart.EEP_ItemCount)
        {
            return false;
        }
        return true;
    }
    #endregion

    public bool IsSmithing()
    {
        if (m_iSmithingLvl > 0)
        {
            return true;
        }
        return false;
    }

    //看不可以卖不
    public bool IsSell()
    {
        return m_bSell;
    }

    public bool IsDecompose()
    {
        return m_bDecompose;
    }

    public bool IsExchange()
    {
        // Always true; no field is consulted.
        return true;
    }

    public void SetQLvl(int num)
    {
        // Values below EIS_White or at or above EIS_QLvlMax fall back to EIS_White instead of
        // being cast, so a table value of -1 yields white. Names already cached by QualityName,
        // TrimQualityName and BracketsName are not rebuilt after this call.
        if (num < (int)EIsQuality.EIS_White || num >= (int)EIsQuality.EIS_QLvlMax)
        {
            m_eQLvl = EIsQuality.EIS_White;
        }
        else
        {
            m_eQLvl = (EIsQuality)num;
        }
    }

    public void CountPart()
    {
        // Paired types share a part (EIS_ZS_Weapon and EIS_Weapon, the two necklace types,
        // EIS_Ride and EIS_PET_EGG), and every unlisted type gets EEP_NULL.
        switch (m_eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_Weapon:
                m_ePart = EEquipPart.EEP_Weapon;
                break;
            case EIsType.EIS_Armor:
                m_ePart = EEquipPart.EEP_Armor;
                break;
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Necklace:
                m_ePart = EEquipPart.EEP_Necklace;
                break;
            case EIsType.EIS_Amulets:
                m_ePart = EEquipPart.EEP_Amulets;
                break;
            case EIsType.EIS_Ring:
                m_ePart = EEquipPart.EEP_Ring;
                break;
            case EIsType.EIS_Huiji:
                m_ePart = EEquipPart.EEP_HuiJi;
                break;
            case EIsType.EIS_SZ_Armor:
                m_ePart = EEquipPart.EEP_SZ_Armor;
                break;
            case EIsType.EIS_Ride:
            case EIsType.EIS_PET_EGG:
                m_ePart = EEquipPart.EEP_Ride;
                break;
            case EIsType.EIS_Wing:
                m_ePart = EEquipPart.EEP_Wing;
                break;
            default:
                m_ePart = EEquipPart.EEP_NULL;
                break;
        }
    }
    /// <summary>
    /// 返回该装备在套装中位置的索引值，不是套装部位时返回-1。
    /// </summary>
    public int GetTaoZhuangIndex()
    {
        // Weapon types give 0, armor 1, necklace types 2, ring 3; any other type logs a message
        // with the item's name and returns -1, which callers must check before indexing.
        int index = -1;
        switch (m_eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_Weapon:
                index = 0;
                break;
            case EIsType.EIS_Armor:
                index = 1;
                break;
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Necklace:
                index = 2;
                break;
            case EIsType.EIS_Ring:
                index = 3;
                break;
            default:
                IcLog.Log(string.Format("{0} 不是套装啊！！！！", this.Name), null);
                index = -1;
                break;

        }
        return index;
    }

    public void SetPublicSellAddMoney(int iMoney)
    {
        // Integer arithmetic takes 5% and truncates, e.g. 250 gives 1250 / 100 = 12.
        m_iPublicSellAddMoney = (iMoney * 5) / 100;
    }

    public bool LoadSameInfo(IcCSVFile csv)
    {
        // Reads eleven integer columns in fixed order from the current CSV position: cooldown,
        // m_iLifeXiangGuan, a value that is discarded, m_iSellPrice, m_iXianZhiNum, m_iPackType,
        // the m_bLiKaiBeiBao flag, m_iPriceJinBi, m_iChengJiuId, m_iChengJiuState and a last value
        // that is discarded. A failed read returns false at once, leaving the fields read so far
        // assigned.
        if (csv == null) return false;
        int itemId = 0;
        int coldDown = 0;

        // The cooldown column is always consumed to keep the cursor aligned but stored only for
        // EIS_Life items, so m_eType must be set before this call.
        if (!csv.TextGetInt(out coldDown, IcCSVFile.NEXTWORD)) { return false; }
        if (this.m_eType == EIsType.EIS_Life)
        {
            this.m_iCoolDown = coldDown;
        }
        if (!csv.TextGetInt(out this.m_iLifeXiangGuan,  IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out this.m_iSellPrice, IcCSVFile.NEXTWORD)) { return false; }
        SetPublicSellAddMoney(this.m_iSellPrice);
        if (!csv.TextGetInt(out m_iXianZhiNum, IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out this.m_iPackType, IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD)) { return false; }
        // A value of 1 sets the flag to true; any other value sets it to false.
        if (itemId == 1)
        {
            this.m_bLiKaiBeiBao = true;
        }
        else
        {
            this.m_bLiKaiBeiBao = false;
        }
        if (!csv.TextGetInt(out this.m_iPriceJinBi, IcCSVFile.NEXTWORD)) { return false; }
        if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD)) { return false; }
        // Narrowed to short; values outside the short range wrap.
        this.m_iChengJiuId = (short)itemId;
        if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD)) { return false; }
        this.m_iChengJiuState = itemId;
        if (!csv.TextGetInt(out itemId, IcCSVFile.NEXTWORD)) { return false; }
        return true;
    }

    #region 功能函数
    /// <summary>
    /// 得到物品的名字
    /// </summary>
    public string Name
    {
        get
        {
            // Looked up from the itemName table on every read, not cached.
            return Language.Get(m_iItemID.ToString(), "itemName");
        }
    }
    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
        get
        {
            return Language.Get(m_iItemID.ToString(), "itemDesc");
        }
    }
    /// <summary>
    /// 显示图片
    /// </summary>
    public string DisplayPic { get; set; }

    /// <summary>
    /// 地表预置
    /// </summary>
    public string GroudPrefab { get; set; }

    /// <summary>
    /// 带颜色的名字
    /// </summary>
    private string mQualityName;
    public string QualityName
    {
        get
        {
            // Built once from the quality color and Name and then kept; later changes to m_eQLvl
            // do not show here.
            if (string.IsNullOrEmpty(mQualityName))
            {
                mQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, Name);
            }
            return mQualityName;
        }
    }

    private string mTrimQualityName;
    /// <summary>
    /// 如果名称里面有[},】之类符号，就会截断里面的内容得到的带颜色名字
    /// </summary>
    public string TrimQualityName
    {
        get
        {
            if (string.IsNullOrEmpty(mTrimQualityName))
            {
                // Drops everything up to and including the first ']' or '】', e.g. "[X]Sword"
                // becomes "Sword", then colors the rest; names with neither character are colored
                // whole. Cached on first read like QualityName.
                char[] SplitChars = { ']', '】' };
                int index = Name.IndexOfAny(SplitChars);
                if (index >= 0)
                {
                    var n = Name.Remove(0, index + 1);
                    mTrimQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, n);
                }
                else
                {
                    mTrimQualityName = CItemDefine.GetColorFormatByQuality(m_eQLvl, Name);
                }
            }
            return mTrimQualityName;
        }
    }

    private string mBracketsName;
    /// <summary>
    /// 得到物品的带[],颜色的名称
    /// </summary>
    public string BracketsName
    {

        get
        {
            // Cached with a null check rather than IsNullOrEmpty, so any returned string, even an
            // empty one, is kept.
            if (mBracketsName == null)
            {
                mBracketsName = CItemDefine.GetColorFormatByQuality(m_eQLvl, string.Format("[{0}]", Name));
            }
            return mBracketsName; 
        }        
    }

    /// <summary>
    /// 将物品加入到临时套装中。
    /// </summary>
    public bool SetTaoZhuang(short iId)
    {
        //套装编号大于1
        if (iId < 1)
        {
            // Ids below 1 mean no set: the item is not registered and the call still reports
            // success.
            return true;
        }
        else
        {
            //加入
            return CGameWorld.GetItemManager().AddTmpTaoZhuang(this, iId);
        }
    }

    public int GetZhanLi()
    {
        // Each amount is weighted by the g_oZhanLiFen entry for its attribute id and divided by
        // 10, each term truncating on its own; e.g. m_iAttrNum1 = 30 with weight 25 gives 750 / 10
        // = 75. Both attribute ids must be valid indices into that table.
        int value = m_iAttrNum1 * CRoleManager.g_oZhanLiFen[(int)m_iRoleAttr1] / 10;
        value += m_iAttrNum2 * CRoleManager.g_oZhanLiFen[(int)m_iRoleAttr2] / 10;

        return value;
    }

    public EEnhanceType GetEnhanceType()
    {
        // EIS_PET_EGG, which CountPart maps to the ride part, falls to the default here and gets
        // EEnhanceType_Max like every unlisted type.
        switch (m_eType)
        {
            case EIsType.EIS_ZS_Weapon:
            case EIsType.EIS_ZS_Necklace:
            case EIsType.EIS_Necklace:
            case EIsType.EIS_Ring:
            case EIsType.EIS_Weapon:
            case EIsType.EIS_Armor:
                {
                    return EEnhanceType.EEnhanceType_Common;//附魔
                }
            case EIsType.EIS_Amulets:
                {
                    return EEnhanceType.EEnhanceType_Amulets;//符咒
                }
            case EIsType.EIS_Huiji:
                {
                    return EEnhanceType.EEnhanceType_Medal;//徽记
                }
            case EIsType.EIS_SZ_Armor:
                {
                    return EEnhanceType.EEnhanceType_Fashion;//时装
                }
            case EIsType.EIS_Wing:
                {
                    return EEnhanceType.EEnhanceType_Wing;//翅膀
                }
            case EIsType.EIS_Ride:
                {
                    return EEnhanceType.EEnhanceType_Ride;//坐骑附魔
                }
            default:
                {
                    return EEnhanceType.EEnhanceType_Max;        //不会附魔
                }
        }
    }

    public string ChuChuDescribe
    {
        get
        {
            return Language.Get(m_iItemID.ToString(), "itemChuChu");
        }
    }

    public float GetChengZhang()
    {
        // With a positive second Min the result is the mean of both Mins over 100, e.g. 120 and 80
        // give 200 / 200 = 1.0; otherwise the first Min alone over 100, e.g. 150 gives 1.5. The
        // int sum is divided as float, so fractions are kept.
        if (m_oRandStrength2.Min > 0)
        {
            return (m_oRandStrength1.Min + m_oRandStrength2.Min) / 200.0f;
        }
        return m_oRandStrength1.Min / 100.0f;
    }

    //检查职业
    public bool CanUseByMetier(CBaseCreature pRole)
    {
        // A null role can never use the item; an m_iMetier of zero or less means no class
        // restriction.
        if (pRole == null)
        {
            return false;
        }

        if (m_iMetier > 0)
        {
            // For types CItemDefine.IsMetierType accepts, the check goes to
            // CItemManager.IsRoleMetier with the role's type id; other types compare m_iMetier
            // directly with the role's ERA_Metier attribute.
            if (CItemDefine.IsMetierType(m_eType))
            {
                if(!CItemManager.IsRoleMetier(this, pRole.GetTypeId()))
                {
                    return false;
                }
            }
            else
            {
                if (pRole.GetAttr((int)ERoleAttr.ERA_Metier) != m_iMetier)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int GetRideMetier()
    {
        // For types accepted by IsMetierType, m_iMetier is used as a creature template id for
        // FindCreatureTP and that creature's ERA_Metier is returned; otherwise, or when no
        // creature is found, m_iMetier itself is returned.
        if(CItemDefine.IsMetierType(m_eType) && m_iMetier > 0)
        {
            var oRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iMetier);
            if(oRole != null)
            {
                return oRole.GetAttr((int)ERoleAttr.ERA_Metier);
            }
        }
        return m_iMetier;
    }
    #endregion

    public bool IsDebris()
    {
        if (m_eType == EIsType.EIS_ITEM_DEBRIS || m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Lets callers write if (item) or if (!item) as a null test, as CIsObject does with m_pItem.
    /// </summary>
    public static implicit operator bool(CIsItem item)
    {
        if (item == null)
        {
            return false;
        }
        return true;
    }
}
