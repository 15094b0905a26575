/*
 * Represents one concrete item instance, in a bag or dropped in the world, pairing its own CIsData
 * with the shared CIsItem definition found by item id through the item manager. Data slots hold
 * amount (0), strengthening level (1), actual attack and defense (2, 3) and their growth (4, 5).
 * The packet readers fill the instance id and data, resolve m_pItem and return false when the id
 * has no definition. Price, power, strengthening, MingKe and polishing helpers combine the
 * definition's table values with these slots.
 */
using System;

/// <summary>
/// 道具，背包中装的道具数据
/// </summary>
public class CIsObject : IcSlotObject
{
    /// <summary>
    /// Shared definition; may be null until QueryItem or a read method resolves it.
    /// </summary>
    public CIsItem m_pItem;
    /// <summary>
    /// Read from and written to packets as a 32-bit int although declared long.
    /// </summary>
    public long m_oId;
    /// <summary>
    /// IsProtected and IsExist measure elapsed time from this value in the unit of their time
    /// argument.
    /// </summary>
    public float m_dropTime;
    public long m_dropTriggerId;
    public int m_dropServerX;
    public int m_dropServerZ;
    public long m_iHostDataID;
    public long m_iDropDelayId;

    /// <summary>
    /// Created with the object, so QueryData never returns null.
    /// </summary>
    private CIsData m_oData = new CIsData();

    public CIsObject()
    {}

    /// <summary>
    /// 查找物品并存储在其中
    /// </summary>
    public CIsItem QueryItem()
    {
        // Resolves lazily from the data id and keeps the result; if the search fails m_pItem stays
        // null and the lookup is retried on the next call.
        if (! m_pItem)
        {
            short iItemId = QueryData().m_iID;
            m_pItem = CGameWorld.GetItemManager().Search(iItemId);
        }
        return m_pItem;
    }

    public CIsData QueryData()
    {
        return m_oData;
    }

    public bool ReadDataInfo(CG_CmdPacket cmd, short iId = 0)
    {
        // An iId of 1 or more means the caller already has the id, so it is not read from the
        // packet; otherwise the packet's first short is the id.
        if (iId < 1)
        {
            m_oData.m_iID = cmd.ReadShort();
        }
        else
        {
            m_oData.m_iID = iId;
        }

        m_pItem = CGameWorld.GetItemManager().Search(m_oData.m_iID);

        // On an unknown id the rest of the record stays unread in the packet.
        if(!m_pItem)
        {
            IcLog.LogWarning(string.Format("CIsObject::ReadDataInfo itemId({0}) not found", m_oData.m_iID));
            return false;
        }

        return m_oData.ReadDataInfo(cmd, m_pItem.m_eType);
    }

    public bool ReadDBData(CG_CmdPacket cmd)
    {
        m_oData.m_iID = cmd.ReadShort();
        m_pItem = CGameWorld.GetItemManager().Search(m_oData.m_iID);

        if (!m_pItem)
        {
            IcLog.LogWarning(string.Format("CIsObject::ReadDBData itemId({0}) not found", m_oData.m_iID));
            return false;
        }
        
        return m_oData.ReadDBData(cmd);
    }

    public bool IsProtected(float time)
    {
        // Protected while less than 31 units have passed since m_dropTime; IsExist uses 59 the
        // same way, so a drop stops being protected before it stops existing.
        if (time - m_dropTime < 31)
        {
            return true;
        }
        return false;
    }

    public bool IsExist(float time)
    {
        if (time - m_dropTime < 59)
        {
            return true;
        }
        return false;
    }

    public bool ReadSeeInfo(CG_CmdPacket cmd)
    {
        // Field order: int instance id, short item id, short X, short Z, int host data id, int
        // delay id, then for money only a short amount stored in slot 0. An unknown item id
        // returns false before that amount is read.
        m_oId = cmd.ReadInt();
        short itemId = cmd.ReadShort();
        m_dropServerX = cmd.ReadShort();
        m_dropServerZ = cmd.ReadShort();
        m_iHostDataID = cmd.ReadInt();
        m_iDropDelayId = cmd.ReadInt();
        m_pItem = CGameWorld.GetItemManager().Search(itemId);

        if (m_pItem == null) return false;
        if (m_pItem.m_eType == EIsType.EIS_Money)
        {
            short iMoney = cmd.ReadShort();
            m_oData.SetAttr(0, iMoney);
        }

        return true;
    }

    #region IcSlotObject
    public string Name
    {
        get { return m_pItem != null ? m_pItem.Name : string.Empty; }
    }

    public string QualityName
    {
        get { return m_pItem != null ? m_pItem.QualityName : string.Empty; }
    }

    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        //暂时装备都给0
        cmd.WriteByte((sbyte)0);
        cmd.WriteInt((int)m_oId);

        //是否是魔藏
        CIsObject oEqup = CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_oId);
        if (oEqup == null)
        {
            var role = CGameWorld.MainRole().FindServantByItemId((int)m_oId);
            if (role != null)
            {
                cmd.WriteInt(role.m_iDataId);
            }
            else
            {
                cmd.WriteInt(0);
            }            
        }
        //有魔藏
        else
        {
            cmd.WriteInt(0);
        }
    }

    public string IconSprite { get { return m_pItem ? m_pItem.DisplayPic : null; } }

    /// <summary>
    /// Slot text is the amount in data slot 0.
    /// </summary>
    public string Text { get { return m_oData ? m_oData.GetAttr(0).ToString() : "0"; } }

    public eSlotType Type { get { return eSlotType.IsObject; } }

    #endregion

    #region Function

    public int GetZhanLi()
    {
        int value = 0;

        // Weights actual attack and defense by the definition's attribute ids, as
        // CIsItem.GetZhanLi does with its table amounts, then adds CIsData's own value; 0 without
        // a definition.
        if (m_pItem != null && m_oData != null)
        {
            value += m_oData.GetAttr(2) * CRoleManager.g_oZhanLiFen[(int)m_pItem.m_iRoleAttr1] / 10;
            value += m_oData.GetAttr(3) * CRoleManager.g_oZhanLiFen[(int)m_pItem.m_iRoleAttr2] / 10;

            value += m_oData.GetZhanLi();
        }

        return value;
    }

    public int GetBaseZhanLi()
    {
        int value = 0;
        if (m_pItem != null && m_oData != null)
        {
            int iInAttr = m_oData.GetAttr(1);
            // Removes growth gained by strengthening before weighting: slot 2 minus level × slot 4
            // / 100, likewise slots 3 and 5. E.g. level 10, attack growth 150 and attack 115 give
            // 115 - 1500 / 100 = 100.
            value += (m_oData.GetAttr(2) - iInAttr * m_oData.GetAttr(4) / 100) * CRoleManager.g_oZhanLiFen[(int)m_pItem.m_iRoleAttr1] / 10;
            value += (m_oData.GetAttr(3) - iInAttr * m_oData.GetAttr(5) / 100) * CRoleManager.g_oZhanLiFen[(int)m_pItem.m_iRoleAttr2] / 10;
        }
        return value;
    }

    //product of npc
    //获得在npc处出售的价格
    public int GetPrice(bool bOnlyBase = false)
    {
        if ((m_pItem == null) || (m_oData == null)) return 0;

        int value = 0;
        // Types at or below EIS_EnchantStone in enum order with a positive capacity are priced by
        // how full the stack is, capped at the full sell price; others multiply the sell price by
        // the amount. E.g. amount 10 of capacity 20 gives lowBound 50, so a sell price of 200
        // becomes 100.
        if (m_pItem.m_eType <= EIsType.EIS_EnchantStone && m_pItem.m_iCapacity > 0)
        {
            int lowBound = m_oData.GetAttr(0) * 100 / m_pItem.m_iCapacity;
            if (lowBound >= 100)
            {
                value = m_pItem.m_iSellPrice;
            }
            else
            {
                value = m_pItem.m_iSellPrice * lowBound / 100;
            }
        }
        else
        {
            value = m_pItem.m_iSellPrice * m_oData.GetAttr(0);
        }
        
        //只计算基础价格
        if (bOnlyBase)
        {
            return value;
        }

        // Strengthened items add their strengthening cost as computed by the item manager.
        if (m_oData.GetAttr(1) > 0)
        {
            int iNum = 0, iItem = 0;
            value += CGameWorld.GetItemManager().GetStrengthItemConsume(this, ref iNum, ref iItem);
        }

        // The result is cut to 70%, truncated, e.g. 100 becomes 70; bOnlyBase returns before both
        // this cut and the strengthening cost.
        return value * 70 / 100;
    }

    public bool QianghuaItem(int iAddLvl, IcRole pRole = null)
    {
        CIsData pData = QueryData();
        CIsItem pItem = QueryItem();
        if (pData == null || pItem == null)
        {
            return false;
        }

        // A non-positive increase shows the failure message and reports true without changing
        // anything.
        if (iAddLvl < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextStrengthItemFail"));
            return true;
        }

        // With a role, the servant leaves its host and the item leaves the role's equipment before
        // the attributes change, and both attach again afterwards in reverse order, so detaching
        // sees the old values and attaching the new ones.
        if (pRole != null)  //卸载
        {
            //牛逼的操作
            if (pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0)
            {
                pRole.m_pHoster.AttachOrDetachServant(false, pRole);
            }
            pRole.GetEquipBox().PetDetachItem(this);
        }

        //等级，atk，def
        pData.AddAttr(1, iAddLvl);
        //按成长值增加攻防
        pData.AddAttr(2, pData.GetAttr(4) * iAddLvl / 100);
        // Growth is a percentage per level: growth 150 with 2 levels adds 300 / 100 = 3. No level
        // bounds are checked here, unlike AddStrengthLvl.
        pData.AddAttr(3, pData.GetAttr(5) * iAddLvl / 100);

        if (pRole != null)  //装载
        {
            //牛逼的操作
            pRole.GetEquipBox().PetAttachItem(this);
            if (pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0)
            {
                pRole.m_pHoster.AttachOrDetachServant(true, pRole);
            }

            // When this role is the current fight role, its attributes are copied across so the
            // fight role shows the change.
            if (pRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
            {
                CGameWorld.FightRole().CopyAttr(pRole);
            }
        }
        return true;
    }

    public int GetMingKeEffectLvl()
    {
        if (m_pItem == null)
        {
            return 0;
        }
        int iMax = m_pItem.m_iMingKeMax;
        if (iMax == 0)
        {
            return 0;
        }
        if (m_oData.m_iMingKeNum >= iMax)
        {
            return 3;
        }
        // Below the maximum, the fill percentage picks the level: 80% and up gives 2, 50% to 79%
        // gives 1, less gives 0; e.g. 6 of 10 is 60% and gives 1. Reaching the maximum gives 3; a
        // maximum of 0 or no definition gives 0.
        int iPercent = m_oData.m_iMingKeNum * 100 / iMax;
        if (iPercent >= 50)
        {
            if (iPercent >= 80)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 0;
        }
    }

    ///计算根据物品品质计算需要的融合数量
    public int GetMingKeNeedNum()
    {
        // Requires QueryItem to find a definition. White and green need 1, blue 3, every other
        // quality 5.
        EIsQuality eQ = QueryItem().m_eQLvl;
        int iRet = 1;
        if (eQ == EIsQuality.EIS_White || eQ == EIsQuality.EIS_Green)
        {
            iRet = 1;
        }
        else if (eQ == EIsQuality.EIS_Blue)
        {
            iRet = 3;
        }
        else
        {
            iRet = 5;
        }
        return iRet;
    }

    public float GetCompoundNum()
    {
        float now = (float)m_oData.GetAttr(0);
        float need = (float)m_pItem.m_iVNum1;
        // Amount in slot 0 over the definition's m_iVNum1 in floating point, e.g. 3 of 4 gives
        // 0.75; a zero m_iVNum1 yields infinity or NaN rather than an exception.
        return now / need;
    }

    public float GetChengZhang()
    {
        //0 绝对值 1强化等级 2实际攻击 3实际防御 4攻击成长 5防御成长
        if (m_oData.GetAttr(5) > 0)
        {
            // Mean of attack and defense growth over 100 when defense growth is positive, e.g. 120
            // and 80 give 1.0; otherwise attack growth alone over 100.
            return (m_oData.GetAttr(4) + m_oData.GetAttr(5)) / 200.0f;
        }
        return m_oData.GetAttr(4) / 100.0f;
    }

    public int GetChengZhangCompare()
    {
        return (m_oData.GetAttr(4) + m_oData.GetAttr(5));
    }

    public string GetMingKeQualityString(bool bMax = false)
    {
        int iLevel = 0;
        // bMax forces level 3; the level picks both the color and the MingKe_ text key.
        if (bMax)
        {
            iLevel = 3;
        }
        else
        {
            iLevel = GetMingKeEffectLvl();
        }
        return IcColorDB.GetColorFormatStr(CItemDefine.GetColorByMingKeLvl(iLevel), Language.Get("MingKe_" + iLevel));
    }

    public void AddMingKe(short iAddNum)
    {
        // Each added unit also raises actual attack and defense by one point.
        m_oData.m_iMingKeNum += iAddNum;
        //攻防属性同步增加
        m_oData.AddAttr(2, iAddNum);
        m_oData.AddAttr(3, iAddNum);
    }

    public int GetPolishedExp()
    {
        if (m_pItem == null)
        {
            return 0;
        }
        else
        {
            // EIS_POLISHED items give their m_iVNum0; others give 5 × quality - 5 from purple
            // upward and 6 + 2 × quality below it, using the quality enum's numeric value.
            if (m_pItem.m_eType == EIsType.EIS_POLISHED)
            {
                return m_pItem.m_iVNum0;
            }
            else
            {
                if (m_pItem.m_eQLvl >= EIsQuality.EIS_Purple)
                {
                    return -5 + (int)m_pItem.m_eQLvl * 5;
                }
                else
                {
                    return 6 + (int)m_pItem.m_eQLvl * 2;
                }
            }
        }
    }

    public int GetMaxPolishedExp()
    {
        if (m_pItem == null)
        {
            // 1000 is the cap both without a definition and for every quality not listed, white
            // included.
            return 1000;
        }
        
        switch (m_pItem.m_eQLvl)
        {
            case EIsQuality.EIS_Green:
                return 50;
            case EIsQuality.EIS_Blue:
                return 100;
            case EIsQuality.EIS_Purple:
                return 200;
            case EIsQuality.EIS_Orange:
                return 300;
            default:
                return 1000;
        }
    }

    public bool AddStrengthLvl(int iAddLvl)
    {
        if (iAddLvl == 0 || m_oData == null)
        {
            return false;
        }

        int newLvl = m_oData.GetAttr(1);
        newLvl += iAddLvl;
        // Negative increments are allowed, but a zero increment or a result outside 0 to 99 is
        // rejected with no change; e.g. level 98 plus 2 gives 100 and fails.
        if (newLvl < 0 || newLvl >= 100)
        {
            return false;
        }

        m_oData.AddAttr(1, iAddLvl);
        // Attack and defense follow the same percentage-of-growth rule as QianghuaItem.
        m_oData.AddAttr(2, m_oData.GetAttr(4) * iAddLvl / 100);
        m_oData.AddAttr(3, m_oData.GetAttr(5) * iAddLvl / 100);
        return true;
    }

    #endregion

    /// <summary>
    /// Null test shorthand, as used with m_pItem.
    /// </summary>
    public static implicit operator bool(CIsObject obj)
    {
        if (obj == null)
        {
            return false;
        }
        return true;
    }
}
