/*
 * Builds a panel for advancing one item held by a role into the next item of its advance chain,
 * and applies the server's answer. SetInfo clears the panel and then fills it: the current item,
 * the advance entry found for it, the item it becomes, the growth and attribute values before and
 * after, and the required material with the backpack count. It stores the selected role, object
 * and advance entry, and OnClickAdvance and ReturnAdvance read them, so SetInfo must run before
 * either does anything. OnClickAdvance checks the material and sends a request packet.
 * ReturnAdvance reads the reply, re-equips the updated item, shows the attribute gains and calls
 * SetInfo again.
 */
using UnityEngine;
using System.Collections.Generic;


public class IcAdvanceItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_advanceBtn;

    [SerializeField]
    private GameObject m_templateItem;

    [SerializeField]
    private GameObject m_selectItem;

    [SerializeField]
    private GameObject m_matireItem;

    [SerializeField]
    private UILabel m_lableTipName;

    [SerializeField]
    private UILabel m_lableName;

    [SerializeField]
    private UILabel m_lableNameAfter;

    [SerializeField]
    private UILabel m_lableAttr0;

    [SerializeField]
    private UILabel m_lableAttrValue0;

    [SerializeField]
    private UILabel m_lableAttr1;

    [SerializeField]
    private UILabel m_lableAttrValue1;

    [SerializeField]
    private GameObject m_doingObj;

    [SerializeField]
    private UILabel m_lableMaterialNum;

    [SerializeField]
    private GameObject m_propInfoPrefab;

    /// <summary>
    /// Selection state: set together by SetInfo and set back to null by Clear.
    /// </summary>
    IcRole m_selRole;

    CIsObject m_selCobj;

    /// <summary>
    /// Advance entry for the selected item; OnClickAdvance reads its material id and amount.
    /// </summary>
    stItemAdvance m_pNowAdvance;

    /// <summary>
    /// Clear hides this effect; ShowEffect and ReturnAdvance turn it on again.
    /// </summary>
    [SerializeField]
    GameObject m_Effect;

    void Start()
    {
        if (null != m_advanceBtn)
        {
            UIEventListener.Get(m_advanceBtn).onClick = OnClickAdvance;
        }
    }

    /// <summary>
    /// Spawns the detail prefab beside this panel under the same parent, at z -500, for the object
    /// stored by the last SetInfo.
    /// </summary>
    void ShowItemInfoDetail(GameObject go)
    {
        GameObject go_prop = CUtil.AddChild(transform.parent.gameObject, m_propInfoPrefab);
        go_prop.transform.localPosition = new Vector3(0f, 0f,-500);
        IcEquipItemInfoUi itemInfoUi = go_prop.GetComponent<IcEquipItemInfoUi>();
        itemInfoUi.InitItemData(m_selCobj.QueryItem(), true, false);
    }

    public void SetInfo(IcRole role, CIsObject cobj)
    {
        // Clear runs first, so a null role or object leaves an empty panel and null state, and the
        // click handler then returns at once.
        Clear();

        if (role == null || cobj == null)
            return;

        m_selRole = role;
        m_selCobj = cobj;

        CIsItem pItem = cobj.QueryItem();
        m_lableTipName.text = pItem.QualityName;
        m_lableName.text = pItem.Name;
        GameObject slotobj = CUtil.AddChild(m_selectItem, m_templateItem);
        if (null != slotobj)
        {
            IcSlot slot = slotobj.GetComponent<IcSlot>();
            // Clear deletes the old slot objects, so each SetInfo adds this handler to a new
            // object and handlers do not pile up.
            UIEventListener.Get(slotobj).onClick += ShowItemInfoDetail;
            if (null != slot)
            {
                slot.ServedObj = cobj;
            }
        }

        m_pNowAdvance = CGameWorld.GetItemManager().FindItemAdvance(pItem.m_iItemID);
        // With no entry, or m_iDiffent above 5, the panel shows the top-level text; m_doingObj
        // stays hidden and no next-item details appear.
        if (m_pNowAdvance == null || m_pNowAdvance.m_iDiffent > 5)
        {
            m_lableNameAfter.text = "已经进阶到顶点了！";
            return;
        }

        m_doingObj.SetActive(true);

        // If the next item is not found, the after-name, attribute and material parts all stay
        // empty.
        CIsItem afterItem = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNextItemId);
        if (afterItem == null)
            return;

        m_lableNameAfter.text = afterItem.Name;

        // Growth values use two decimals, for example 1.5 shows as "1.50".
        m_lableAttr1.text = string.Format(Language.Get("FormatChengZhang"), pItem.GetChengZhang().ToString("F2"));
        m_lableAttrValue1.text = string.Format("{0}", afterItem.GetChengZhang().ToString("F2"));

        // Attribute slot 1 of the object data is used as a percentage that scales the random
        // strength minimums below.
        int iztq = cobj.QueryData().GetAttr(1);
        // 合并灵气和敏捷
        if (pItem.m_iRoleAttr1 == (int)ERoleAttr.EROLEATTR_LINGQI && pItem.m_iRoleAttr2 == (int)ERoleAttr.EROLEATTR_MINJIE)
        {
            // Before the advance this shows half of GetAttrSum. After the advance it shows
            // m_iMingKeNum plus half of (num1 + num2 + (min1 + min2) * iztq / 100), using integer
            // division. For example, with 10, 20, 4, 6 and iztq 50, this gives (30 + 5) / 2 = 17.
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), cobj.QueryData().GetAttrSum() / 2);   //进阶前
            m_lableAttrValue0.text = string.Format("{0}", cobj.QueryData().m_iMingKeNum
                + (afterItem.m_iAttrNum1 + afterItem.m_iAttrNum2
                + (afterItem.m_oRandStrength1.Min + afterItem.m_oRandStrength2.Min) * iztq / 100) / 2);    //进阶后
        }
        else
        {
            m_lableAttr0.text = string.Format("{0}:{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1), cobj.QueryData().GetAttr(2));   // 进阶前
            // Single-attribute case: for example, num1 30, min1 8 and iztq 75 give 30 + 600 / 100
            // = 36.
            m_lableAttrValue0.text = string.Format("{0}", afterItem.m_iAttrNum1 + afterItem.m_oRandStrength1.Min * iztq / 100);   // 进阶后
        }


        // 材料
        CIsItem needItem = CGameWorld.GetItemManager().Search(m_pNowAdvance.m_iNeedItemId);
        if (needItem != null)
        {
            // The material slot is display-only: it is disabled, scaled, and labelled with the
            // material's quality name.
            slotobj = CUtil.AddChild(m_matireItem,m_templateItem);
            if (null != slotobj)
            {
                IcSlot slot = slotobj.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = needItem;
                    slot.Name = needItem.QualityName;
                    slot.IsEnable=false;
                    slot.SlotScale = true;
                }
            }

            // The label reads owned/needed, such as "3/5". It is red when short and green once the
            // count reaches the need.
            int count = CGameWorld.MainRole().GetBackPack().Count(m_pNowAdvance.m_iNeedItemId);
            m_lableMaterialNum.text = string.Format("{0}/{1}", count, m_pNowAdvance.m_iNeedItemNum);
            if( count < m_pNowAdvance.m_iNeedItemNum)
            {
                m_lableMaterialNum.color = Color.red;
            }
            else
            {
                m_lableMaterialNum.color = Color.green;
            }
        }
    }

    /// <summary>
    /// Empties every label, hides the progress and effect objects, and deletes both slot
    /// containers' children. The null state makes the click handler do nothing until the next
    /// SetInfo.
    /// </summary>
    void Clear()
    {

        m_selRole = null;
        m_selCobj = null;
        m_pNowAdvance = null;
        m_lableTipName.text = string.Empty;
        m_lableName.text = string.Empty;
        m_lableNameAfter.text = string.Empty;
        m_lableAttr0.text = string.Empty;
        m_lableAttrValue0.text = string.Empty;
        m_lableAttr1.text = string.Empty;
        m_lableAttrValue1.text = string.Empty;
        m_lableMaterialNum.text = string.Empty;
        m_doingObj.SetActive(false);
        if (m_Effect != null)
        {
            m_Effect.SetActive(false);
        }
        CUtil.DeleteAllChildren(m_selectItem);
        CUtil.DeleteAllChildren(m_matireItem);
    }

    /// <summary>
    /// 发送装备进阶
    /// </summary>
    void OnClickAdvance(GameObject go)
    {

        if (!CGameWorld.CanClick)
            return;

        if (m_pNowAdvance == null || m_selCobj == null || m_selRole == null)
            return;

        // Runs the same backpack check as SetInfo at click time, because the count may have
        // changed since the panel was filled.
        if (CGameWorld.MainRole().GetBackPack().Count(m_pNowAdvance.m_iNeedItemId) < m_pNowAdvance.m_iNeedItemNum)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }

        CNet oNet = CGameWorld.GetApp().MapNet;
        if (oNet == null)
            return;

        // Packet layout: a short command code, the advance sub-command byte, the object id, and
        // the role data id (0 if the role reference tests false).
        CG_CmdPacket cmdPacket = oNet.BeginWrite();
        if (cmdPacket != null)
        {
            // 发送进阶上的物品请求
            cmdPacket.WriteShort(1006);
            cmdPacket.WriteByte((sbyte)Command_CG_ITEM.ITEMASK_ADVANCE);
            cmdPacket.WriteInt((int)m_selCobj.m_oId);
            cmdPacket.WriteInt(m_selRole ? m_selRole.m_iDataId : 0);
            // The wait state starts only when Send reports success.
            if (oNet.Send(cmdPacket))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMakeItem, null);
            }
        }
    }

    /// <summary>
    /// Turning the effect off before turning it on restarts it when it is already active. Passing
    /// false does nothing.
    /// </summary>
    void ShowEffect(bool bSuccess)
    {
        // 强化效果
        if (bSuccess)
        {
            if (null != m_Effect)
            {
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1.0f, false, eAudioType.SoundUI);
        }
    }
    // 进阶返回
    public void ReturnAdvance(CG_CmdPacket pPacket)
    {
        // Fields must be read in this order: error sbyte, role data id, object id, then the item
        // data consumed by ReadDataInfo.
        EToClientMsg eError = (EToClientMsg)pPacket.ReadSByte();
        if (eError != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(eError);
            return;
        }
        if (m_selRole == null)
        {
            return;
        }
        // 播放提示
        ShowEffect(true);
        // 判断归属
        int dataid = pPacket.ReadInt();
        // Replies for another role or another object end here, after the effect and sound have
        // already played.
        if (dataid != m_selRole.m_iDataId)
            return;

        // 判断要强化的装备是否还在
        int itemid = pPacket.ReadInt();
        if (itemid != m_selCobj.m_oId)
            return;

        // 解析属性，升星前的属性与升星后的属性进行对比
        int[] iAtteCurl = new int[(int)ERoleAttr.EROLEATTR_MAX];
        for (int i = 0; i < (int)ERoleAttr.EROLEATTR_MAX; ++i)
        {
            iAtteCurl[i] = m_selRole.GetValidAttr(i);
        }
        // 如果是召唤师助手,先卸下
        if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
            m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
        // The item is detached, then overwritten from the packet, then attached again, so the
        // equip box removes the old stats and applies the new ones.
        m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
        m_selCobj.ReadDataInfo(pPacket, 0);
        m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
        // 如果是召唤师助手，重新添加属性
        if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
            m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
        if (m_selRole.IsCanShowItem(m_selCobj.QueryItem(), m_selRole.GetPlayerType() == ERoleType.EROLE_PLAYER))
        {
            m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl());
        }
        // Keeps the fight role's copy in sync when it is the same data id.
        if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
            CGameWorld.FightRole().CopyAttr(m_selRole);

        //相同属性抵消
        List<string> accNumlist = new List<string>();
        // Only increases are listed: for example, 100 before and 112 after shows "+12" in green,
        // and decreases are left out.
        for (int i = 0; i < (int)ERoleAttr.EROLEATTR_MAX; i++)
        {
            int accNum = m_selRole.GetValidAttr(i) - iAtteCurl[i];
            if (accNum > 0)
            {
                accNumlist.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(i), accNum)));
            }
        }
        // SetInfo calls Clear, which hides m_Effect, so the effect is turned on again right after.
        SetInfo(m_selRole, m_selCobj);
        if (null != m_Effect)
        {
            m_Effect.SetActive(true);
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(accNumlist);
        }
    }
}
