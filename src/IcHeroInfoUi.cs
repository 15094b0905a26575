/*
 * Shows the stats of a chosen creature and handles breaking an IcRole down into materials.
 * UpdateRole writes the base attributes, critical rate, eight elemental values, attack and element
 * categories and the detail text, and keeps the role for decomposition. Decomposing goes from
 * TriggerFenJieButton to OnFenJie. OnFenJie calls GetRoleFenJieItemCount, which records the
 * expected money, m_fengMoShi amount and items before the request is sent. AwardDecompose later
 * shows those recorded figures, so it relies on that earlier call.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcHeroInfoUi : MonoBehaviour
{
    private const int MAX_ID_TXT_ATTR_NUM = 7;

    private const int ID_TXT_ICON_FIRE_ATT = 0;
    private const int ID_TXT_ICON_FIRE_DEF = 1;
    private const int ID_TXT_ICON_ICE_ATT = 2;
    private const int ID_TXT_ICON_ICE_DEF = 3;
    private const int ID_TXT_ICON_LIGHTNING_ATT = 4;
    private const int ID_TXT_ICON_LIGHTNING_DEF = 5;
    private const int ID_TXT_ICON_POISON_ATT = 6;
    private const int ID_TXT_ICON_POISON_DEF = 7;
    private const int MAX_ID_TXT_ICON_NUM = 8;

    private const int ID_TEXT_ATTACK_INDEX = 0;
    private const int ID_TEXT_ELEMENT_INDEX = 1;
    private const int MAX_CATEGORY_INDEX = 2;

    //分解需要消耗的限制星级
    private const int FENJIE_LIMIT_STAR = 2;

    [SerializeField]
    private UILabel m_geDangAttr = null;
    [SerializeField]
    private UILabel m_attackType = null;
    [SerializeField]
    private UILabel[] m_oAttrLabel = new UILabel[MAX_ID_TXT_ATTR_NUM];
    [SerializeField]
    private UILabel[] m_oIconLabel = new UILabel[MAX_ID_TXT_ICON_NUM];
    [SerializeField]
    private UILabel m_roleDetail = null;                     //详细介绍
    [SerializeField]
    private UILabel[] m_categoryLabel = new UILabel[MAX_CATEGORY_INDEX];
    /// <summary>
    /// The creature shown; m_role holds the same object cast to IcRole, null for any other type,
    /// and every decomposition step works on m_role.
    /// </summary>
    private CBaseCreature m_selRole;
    [SerializeField]
    private GameObject m_fenjieButton = null;               //分解
    private IcRole m_role;
    private int m_money;
    private int m_fengMoShi;
    /// <summary>
    /// Item id mapped to the total count expected from decomposing m_role, filled by
    /// GetRoleFenJieItemCount.
    /// </summary>
    Dictionary<int, int> m_iItemInfo = new Dictionary<int, int>();
    private string GeDangAttr
    {
        set
        {
            if (null != m_geDangAttr)
            {
                m_geDangAttr.text = value;
            }
        }
    }
    /// <summary>
    /// Checks the serialized label arrays and logs only the first empty entry of each.
    /// </summary>
    void Start()
    {
        for (var i = 0; i < MAX_ID_TXT_ATTR_NUM; ++i)
        {
            if (null == m_oAttrLabel[i])
            {
                IcLog.LogError(string.Format("{0}is not be quoted", "m_oAttrLabel[" + i + "]"));
                break;
            }
        }
        for (var i = 0; i < MAX_ID_TXT_ICON_NUM; ++i)
        {
            if (null == m_oIconLabel[i])
            {
                IcLog.LogError(string.Format("{0}is not be quoted", "m_oIconLabel[" + i + "]"));
                break;
            }
        }
        for (var i = 0; i < MAX_CATEGORY_INDEX; ++i)
        {
            if (null == m_categoryLabel[i])
            {
                IcLog.LogError(string.Format("{0}is not be quoted", "m_categoryLabel[" + i + "]"));
                break;
            }
        }
    }
    private string RoleDetail
    {
        set
        {
            if (null != m_roleDetail)
            {
                m_roleDetail.text = value;
            }
        }
    }
    public void UpdateRole(CBaseCreature pRole)
    {
        m_selRole = pRole;
        m_role = pRole as IcRole;
        // Both fields are set before this return, so a null creature also clears the decomposition
        // target.
        if (pRole == null) return;
        int quality = pRole.GetShowQuality();
        int attrLevel = pRole.GetAttr(CRoleDefine.ATTR_LEVEL);
        int attrExp = pRole.GetAttr(CRoleDefine.ATTR_EXP);
        int expLVl = CGameWorld.GetRoleManager().GetLevelExe(attrLevel);
        int favorLvl = pRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);

        int attr;
        for (var i = 0; i < MAX_ID_TXT_ATTR_NUM; ++i)
        {
            attr = CRoleDefine.g_iCountAttrIndex[i];
            // The magic attack slot shows the integer mean of magic and physical attack, so 101
            // and 90 give 95, and also sets the attack type label.
            if (attr == CRoleDefine.ATTR_MATTACK)
            {
                m_attackType.text = CRoleDefine.GetRoleAttrString(attr);
                m_oAttrLabel[i].text = string.Format("{0}", (pRole.GetValidAttr(attr) + pRole.GetValidAttr(CRoleDefine.ATTR_PATTACK)) / 2);          //取平均值
            }
            else
            {
                m_oAttrLabel[i].text = string.Format("{0}", pRole.GetValidAttr(attr));

            }
        }
        attr = CRoleDefine.ATTR_CRITICAL_SUCCESS_RATE;
        int crit = pRole.GetValidAttr(attr);
        // The raw value is divided by 10 for display, so 125 shows as 12.5%.
        float critCent = pRole.GetValidAttr(attr) / 10f;
        GeDangAttr = string.Format("{0}%", critCent);

        m_oIconLabel[ID_TXT_ICON_FIRE_ATT].text = pRole.GetValidAttr(CRoleDefine.FIRE_ATTACK).ToString();
        m_oIconLabel[ID_TXT_ICON_FIRE_DEF].text = pRole.GetValidAttr(CRoleDefine.FIRE_DEFENCE).ToString();
        m_oIconLabel[ID_TXT_ICON_ICE_ATT].text = pRole.GetValidAttr(CRoleDefine.ICE_ATTACK).ToString();
        m_oIconLabel[ID_TXT_ICON_ICE_DEF].text = pRole.GetValidAttr(CRoleDefine.ICE_DEFENCE).ToString();
        m_oIconLabel[ID_TXT_ICON_LIGHTNING_ATT].text = pRole.GetValidAttr(CRoleDefine.LIGHTING_ATTACK).ToString();
        m_oIconLabel[ID_TXT_ICON_LIGHTNING_DEF].text = pRole.GetValidAttr(CRoleDefine.LIGHTING_DEFENCE).ToString();
        m_oIconLabel[ID_TXT_ICON_POISON_ATT].text = pRole.GetValidAttr(CRoleDefine.NATURE_ATTACK).ToString();
        m_oIconLabel[ID_TXT_ICON_POISON_DEF].text = pRole.GetValidAttr(CRoleDefine.NATURE_DEFENCE).ToString();

        m_categoryLabel[ID_TEXT_ATTACK_INDEX].text = (pRole.GetMagicDamage() ? Language.Get("ATTACK_ATTR_MAG") : Language.Get("ATTACK_ATTR_PHY"));
        int eElem = pRole.GetAttr(CRoleDefine.ATTR_CLASS);
        // The element text is looked up by appending the class value to a key, and is coloured by
        // that class.
        m_categoryLabel[ID_TEXT_ELEMENT_INDEX].text = IcColorDB.GetColorFormatStr(CRoleDefine.GetAttrColor(eElem),
            Language.Get("ATTACK_ATTR_" + eElem.ToString()));

        RoleDetail = string.Format("    {0}", pRole.GetTopInfo());
    }
    #region Operation TouchButtton
    private void InitButtons()
    {
        UIEventListener.Get(m_fenjieButton).onClick = TriggerFenJieButton;
    }
    /// <summary>
    /// Does nothing without an IcRole. A role in the main role's formation cannot be decomposed and
    /// gets a notice. Above FENJIE_LIMIT_STAR stars the player is sent to another panel aimed at
    /// decomposition; at or below it, decomposition starts here.
    /// </summary>
    private void TriggerFenJieButton(GameObject go)
    {
        if (m_role == null) return;
        if (CGameWorld.MainRole().IsZhenServant(m_role))
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightHeroDis"));
        }
        else
        {
            int star = m_role.GetAttr(CRoleDefine.ATTR_STAR);
            if (star > FENJIE_LIMIT_STAR)
            {
                IcCommonUIManager.Instance.DeleteWindow("attributepanel");
                IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie;
            }
            else
            {
                OnFenJie();
            }
        }
    }

    private void OnFenJie()
    {
        // The bag needs one empty slot per distinct material item; otherwise an error message
        // shows and nothing is sent.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < GetRoleFenJieItemCount(m_role))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }

        // The send result is not checked. The item-change flag is then cleared until
        // AwardDecompose sets it again.
        SendDecomposeServant();

        //改变判断条件
        IcCommonUIManager.Instance.IsShowItemChange = false;
    }
    /// <summary>
    /// Resets and refills the expected rewards for the role's star level and returns the number of
    /// distinct item ids, not their total quantity. Ids the item manager cannot find are skipped
    /// and repeats are summed: ids A, A, B with counts 2, 3, 1 give A 5 and B 1, so it returns 2.
    /// </summary>
    private int GetRoleFenJieItemCount(IcRole pRole)
    {
        m_money = 0;
        m_fengMoShi = 0;
        m_iItemInfo.Clear();
        int star = pRole.GetAttr(CRoleDefine.ATTR_STAR);
        stDecomposeInfo decomposeInfo = CGameWorld.GetRoleManager().GetRoleDecompose(star);
        m_money += decomposeInfo.m_iMoney;
        m_fengMoShi += decomposeInfo.m_iFengMoShi;
        for (int i = 0; i < stDecomposeInfo.MATERIAL_NUM; i++)
        {
            if (CGameWorld.GetItemManager().Search(decomposeInfo.m_iItemId[i]) == null)
            {
                continue;
            }
            if (!m_iItemInfo.ContainsKey(decomposeInfo.m_iItemId[i]))
            {
                m_iItemInfo.Add(decomposeInfo.m_iItemId[i], decomposeInfo.m_iItemNum[i]);
            }
            else
            {
                m_iItemInfo[decomposeInfo.m_iItemId[i]] += decomposeInfo.m_iItemNum[i];
            }
        }
        int offset = m_iItemInfo.Count;
        return offset;
    }
    /// <summary>
    /// Returns false when there is no connection or packet, otherwise the result of Send. The
    /// request carries the command number, the logic subtype, a byte of 1 and the role's data id.
    /// </summary>
    public bool SendDecomposeServant()
    {
        CNet app = CGameWorld.GetApp().MapNet;
        if (app != null)
        {
            CG_CmdPacket packet = app.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(1013);
                packet.WriteByte((sbyte)EILogicUi.ELU_Decompose);
                packet.WriteByte((sbyte)1);
                packet.WriteInt(m_role.m_iDataId);
                return app.Send(packet);
            }
        }
        return false;
    }
    /// <summary>
    /// Shows the recorded rewards in consecutive award slots from 0: money if non-zero, then the
    /// m_fengMoShi amount under type 6, then each item with its id negated. With money and two
    /// items but no m_fengMoShi, the slots are 0, 1 and 2. It then refreshes the hero list with the
    /// decomposed role and sets the item-change flag back to true.
    /// </summary>
    public void AwardDecompose()
    {
        IcGetAward pGetAward = IcGetAward.CreateInstance();
        if (pGetAward != null)
        {
            int index = -1;
            if (m_money != 0)
            {
                index++;
                pGetAward.SetAward(index, (int)EItemUnitType.EIUT_PRIVIATE_MONEY, m_money);
            }


            if (m_fengMoShi != 0)
            {
                index++;
                pGetAward.SetAward(index, 6, m_fengMoShi);
            }
            foreach (KeyValuePair<int, int> item in m_iItemInfo)
            {
                index++;
                pGetAward.SetAward(index, -item.Key, item.Value);
            }
            pGetAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }

        //刷新英雄列表
        if(IcCommonUIManager.Instance.HeroUiManage != null)
        {
            IcCommonUIManager.Instance.HeroUiManage.SetNewRole(m_role);
        }

        IcCommonUIManager.Instance.IsShowItemChange = true;
    }
    #endregion
}
