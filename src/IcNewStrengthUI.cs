/*
 * Drives an equipment-strengthening panel. It shows the selected item's name, level, before and
 * after attribute values and the next cost. It checks the level cap, money and materials, then
 * sends the strengthen request over the map network. SetInfo(role, item) must run first, because
 * every later check and request reads the item through m_selCobj. Buttons 0 and 2 start a batch
 * over the role's equipment slots, while any other index strengthens the shown item after a
 * confirmation box. A batch sends one request per pass, and SetStrengthSuccess resumes it 0.25
 * seconds later through a coroutine, with m_selCobj repointed at each slot's item along the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcNewStrengthUI : MonoBehaviour
{
    /// <summary>
    /// Values are the click indices InitButtons gives to m_allButtons; BT_Strength_End (1) has no
    /// case in OnTriggerButton, so it takes the single-item path.
    /// </summary>
    enum Button_Type
    {
        BT_Strenght = 0,
        BT_Strength_End,
        BT_Strength_AllAddOne,
        BT_Max
    };
    /// <summary>
    /// Equals the number of entries before BT_Max; InitButtons and OnDestroy walk exactly this many
    /// slots of m_allButtons.
    /// </summary>
    const int MAX_BUTTON_NUM = 3;

    /// <summary>
    /// Per-slot done flags for the current batch, sized by StrengthAll to Eq_Count for own-equip
    /// items or 3 otherwise; a slot turns true once it is sent, rejected, unaffordable or empty, so
    /// later passes skip it.
    /// </summary>
    bool[] m_isAllStrength;
    /// <summary>
    /// True while a batch runs; StrengthCorator only resumes StrengthByOrder when this is set, and
    /// the single-item button path clears it.
    /// </summary>
    bool m_isStrengthAllEquip = false;
    /// <summary>
    /// Picks the per-slot amount in a batch: true asks GetStrengOneLvl for one level, false asks
    /// GetCanStrengLvl for as many affordable levels as possible.
    /// </summary>
    bool m_isStrengthAllOneLvl = false;

    [SerializeField]
    IcMakePanelManage m_makePanelManage;
    [SerializeField]
    GameObject m_materialDefaultParent;
    [SerializeField]
    GameObject m_materialDefaultPrefab;

    /// <summary>
    /// Opened end-attribute count of the item when the last request was sent; SetStrengthSuccess
    /// subtracts it to report newly opened ones.
    /// </summary>
    int m_iOldEndNum;
    /// <summary>
    /// Written by GetClientMsg when materials are short and read by PushAllStrength to name the
    /// missing material.
    /// </summary>
    int m_needItemId;

    /// <summary>
    /// Role whose equip box a batch walks and whose data id goes into the request packet.
    /// </summary>
    IcRole m_selRole = null;
    /// <summary>
    /// Item that every check and request acts on; set by SetInfo and overwritten by StrengthByOrder
    /// with each slot's item.
    /// </summary>
    CIsObject m_selCobj = null;

    /// <summary>
    /// Item from the last SetInfo call, used to restore m_selCobj when a batch meets an empty slot.
    /// </summary>
    CIsObject m_saveCobj = null;

    [SerializeField]
    UILabel m_itemName;
    [SerializeField]
    UILabel m_itemStrengthLvl;

    [SerializeField]
    UILabel m_itemAttr;
    [SerializeField]
    UILabel m_itemAttrB;
    [SerializeField]
    UILabel m_itemAttrA;

    [SerializeField]
    UILabel m_itemMatNum;

    [SerializeField]
    GameObject m_slotSelParent;
    [SerializeField]
    GameObject m_slotMatParent;
    [SerializeField]
    GameObject m_slotPrefab;

    IcSlot m_selItemSlot = null;
    IcSlot m_matSlot = null;

    [SerializeField]
    GameObject m_propInfoPrefab = null;

    [SerializeField]
    GameObject m_Effect = null;

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

    /// <summary>
    /// Set by StrengthAll from the selected item's type: true walks slots 0..Eq_Count-1, false
    /// walks 3 slots starting at Eq_BaseCount.
    /// </summary>
    private bool m_isBaseType = true;
    /// <summary>
    /// Stays true until a base-type batch sends a request; PushAllStrength only shows a failure tip
    /// while it is still true.
    /// </summary>
    private bool m_isNeedStrengthTip = true;

    /// <summary>
    /// Reason from GetClientMsg for the most recently checked non-empty base slot; PushAllStrength
    /// turns it into the batch's failure tip.
    /// </summary>
    private EToClientMsg m_eToMsg = EToClientMsg.eToClientMsg_OK;

    void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// Each non-null button is registered with its array index, so OnTriggerButton receives 0, 1 or
    /// 2 and casts it to Button_Type; OnDestroy removes the same handlers.
    /// </summary>
    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; ++i)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
    }

    void OnTriggerButton(GameObject go, int index)
    {
        // Global click gate; every press is ignored while it is false.
        if (!CGameWorld.CanClick)
        {
            return;
        }

        Button_Type ePage = (Button_Type)index;
        switch (ePage)
        {
            case Button_Type.BT_Strenght:
                // Full batch: each slot is raised by as many levels as gold and backpack materials
                // allow.
                m_isStrengthAllEquip = true;
                m_isStrengthAllOneLvl = false;
                StrengthAll();
                break;
            case Button_Type.BT_Strength_AllAddOne:
                // Batch that raises each slot by one level; the guide manager is advanced after
                // the first pass.
                m_isStrengthAllEquip = true;
                m_isStrengthAllOneLvl = true;
                StrengthAll();
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            default:
                // Single item: clearing the batch flag keeps StrengthCorator from resuming a batch
                // after this request succeeds.
                m_isStrengthAllEquip = false;
                int iNeedMoney = 0;
                int iAddLvl = GetCanStrengLvl(out iNeedMoney);
                // Only -1 (no item) is refused. Zero affordable levels still opens the box, and
                // CheckStrength later raises 0 to 1 and reports the shortage. Example: level 5
                // with 2 affordable levels shows target level 7 and the cost of both levels.
                if (iAddLvl >= 0)
                {
                    int iLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl) + iAddLvl;
                    // The trailing iAddLvl comes back to confirmStrength as pras[0] when the
                    // player confirms.
                    IcMessageBox.ShowMessage(string.Format(Language.Get("TextStrengTip"), iNeedMoney, iLvl), Language.Get("OK"), Language.Get("Cancel"), confirmStrength, null, iAddLvl);
                }
                break;
        }
    }

    void confirmStrength(object[] pras)
    {
        int iAddLvl = (int)pras[0];
        // Narrowed to short to match CheckStrength's parameter.
        CheckStrength((short)iAddLvl);
    }

    /// <summary>
    /// Starts a batch: sizes and clears the done flags, resets the tip flag and stored reason, then
    /// runs the first pass. Returns without a selected item, since that item's type decides which
    /// slot range is walked.
    /// </summary>
    private void StrengthAll()
    {
        const int iPossessCount = 3;

        if (m_selCobj == null)
        {
            return;
        }
        if (CItemDefine.IsOwnEquipType(m_selCobj.m_pItem.m_eType))
        {
            m_isBaseType = true;
            // One flag per equipment slot index 0..Eq_Count-1.
            m_isAllStrength = new bool[(int)EHorseEquip.Eq_Count];
        }
        else
        {
            m_isBaseType = false;
            m_isAllStrength = new bool[iPossessCount];
        }
        for (int i = 0; i < m_isAllStrength.Length; ++i)
        {
            m_isAllStrength[i] = false;
        }

        m_isNeedStrengthTip = true;
        m_eToMsg = EToClientMsg.eToClientMsg_OK;

        StrengthByOrder();
    }

    /// <summary>
    /// One pass of a batch: walks unmarked slots in order, sends at most one strengthen request,
    /// then breaks, leaving later slots to the pass StrengthCorator runs after the success
    /// callback. Example: slot 0 done, slot 1 empty, slot 2 affordable, so slot 1 is marked, slot 2
    /// gets a request and the loop stops.
    /// </summary>
    private void StrengthByOrder()
    {
        const int iPossessCount = 3;

        if (m_isBaseType)
        {
            for (int i = 0; i < (int)EHorseEquip.Eq_Count; ++i)
            {
                // The loop only reaches the last index if no earlier slot sent a request in this
                // pass; the tip runs here, before that last slot is checked.
                if (i == (int)EHorseEquip.Eq_Count - 1)
                {
                    PushAllStrength();
                }
                if (m_isAllStrength[i])
                {
                    continue;
                }

                m_selCobj = m_selRole.GetEquipBox().m_PetItem[i];
                int iNeedMoney = 0;
                if (m_selCobj != null)
                {
                    // Records why one more level would fail for this slot, for the tip at the end
                    // of the batch.
                    m_eToMsg = GetClientMsg();

                    int iAddLvl = -1;

                    if (m_isStrengthAllOneLvl)
                    {
                        iAddLvl = GetStrengOneLvl();
                    }
                    else
                    {
                        iAddLvl = GetCanStrengLvl(out iNeedMoney);
                    }

                    if (iAddLvl > 0)
                    {
                        // A rejected request still marks the slot so the pass moves on;
                        // CheckStrength has already shown its own message.
                        if (!CheckStrength((short)iAddLvl))
                        {
                            m_isAllStrength[i] = true;
                            continue;
                        }

                        m_isAllStrength[i] = true;
                        // A request was sent in this batch, so PushAllStrength will show no
                        // failure tip.
                        m_isNeedStrengthTip = false;
                        break;
                    }
                    else
                    {
                        m_isAllStrength[i] = true;
                    }
                }
                else
                {
                    // Empty slot: point back at the SetInfo item so m_selCobj is not left null.
                    m_selCobj = m_saveCobj;
                    m_isAllStrength[i] = true;
                    continue;
                }
            }
        }
        else
        {
            // Other item types use the 3 slots after the base range; this branch neither records
            // m_eToMsg nor ends with PushAllStrength.
            for (int i = 0; i < iPossessCount; ++i)
            {
                if (m_isAllStrength[i])
                {
                    continue;
                }

                int iNeedMoney = 0;
                m_selCobj = m_selRole.GetEquipBox().m_PetItem[i + (int)EHorseEquip.Eq_BaseCount];
                if (m_selCobj != null)
                {
                    int iAddLvl = -1;
                    if (m_isStrengthAllOneLvl)
                    {
                        iAddLvl = GetStrengOneLvl();
                    }
                    else
                    {
                        iAddLvl = GetCanStrengLvl(out iNeedMoney);
                    }

                    if (iAddLvl > 0)
                    {
                        if (!CheckStrength((short)iAddLvl))
                        {
                            m_isAllStrength[i] = true;
                            continue;
                        }

                        m_isAllStrength[i] = true;
                        break;
                    }
                    else
                    {
                        m_isAllStrength[i] = true;
                    }
                }
                else
                {
                    m_selCobj = m_saveCobj;
                    m_isAllStrength[i] = true;
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Shows one tip for a batch that sent nothing. Gold and max-level reasons use the standard
    /// message. A material shortage names the item found by m_needItemId, or uses the standard
    /// message if the lookup fails. Any other reason shows nothing.
    /// </summary>
    private void PushAllStrength()
    {
        if (m_isNeedStrengthTip)
        {
            switch (m_eToMsg)
            {
                case EToClientMsg.Msg_Err_Gold:
                case EToClientMsg.Msg_Err_MaxLvl:
                    Language.ShowToClientMsg((EToClientMsg)m_eToMsg);
                    break;
                case EToClientMsg.Msg_Err_Item:
                    CIsItem pstItem = CGameWorld.GetItemManager().Search(m_needItemId);
                    if (pstItem != null)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMaterialNotEnough"), pstItem.QualityName));
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)m_eToMsg);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Validates and sends one strengthen request for m_selCobj. The level count is clamped to at
    /// least 1 and at most the remaining levels: level 8, cap 10, iNum 5 becomes 2, while level 10
    /// at cap 10 becomes 0 and fails. Returns false with a message for a missing item, the cap,
    /// money or materials. True means the checks passed, whether or not the packet went out.
    /// </summary>
    private bool CheckStrength(short iNum = 1)
    {
        if (m_selCobj == null)
        {
            return false;
        }

        if (iNum < 1)
        {
            iNum = 1;
        }
        int iCurEquipStrengthLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl);
        //检查最高强化等级是限制
        int iStrengthMaxlvl = CGameWorld.GetStrengthMaxlvl();
        if (iCurEquipStrengthLvl + iNum > iStrengthMaxlvl)
        {
            iNum = (short)(iStrengthMaxlvl - iCurEquipStrengthLvl);
        }
        if (iNum < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return false;
        }

        int iNeedItemId = 0;
        int iNeedItemNum = 0;
        //装备金钱不足提示
        int iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iNeedItemId, ref iNeedItemNum, iNum);

        // A zero cost skips the money check; the comparison uses CharAttr_Money.
        if (iNeedMoney > 0 && iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)enumCharAttr.CharAttr_Money))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return false;
        }
        //材料不足
        if (iNeedItemId > 0 && iNeedItemNum > 0 && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(iNeedItemId) < iNeedItemNum)
        {
            // When a material-default entry exists for the missing material, its panel is opened
            // under m_materialDefaultParent instead of the plain error message.
            stMaterialDefault pstItem = CGameWorld.GetItemManager().GetMaterialDefault(iNeedItemId);
            if (pstItem.m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject goMatUI = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);

                    IcMaterialDefaultUI matDeafultUI = goMatUI.GetComponent<IcMaterialDefaultUI>();

                    if (matDeafultUI != null)
                    {
                        matDeafultUI.SetMaterialDeafault(iNeedItemId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }
            
            return false;
        }
        
        // Stored before sending so SetStrengthSuccess can compare opened end attributes after the
        // level-up.
        m_iOldEndNum = m_selCobj.QueryData().m_iCountEndAttr;
        CNet pNetWork = CGameWorld.GetApp().MapNet;
        if (pNetWork != null)
        {
            // Packet layout: message id, enhance sub-type, item object id, role data id (0 when
            // m_selRole evaluates false), level count.
            CG_CmdPacket pPacket = pNetWork.BeginWrite();
            if (pPacket != null)
            {
                pPacket.WriteShort((short)enumMSG_ID.ID_MCG_NOTIFY_ITEMMSG);
                pPacket.WriteByte((sbyte)enum_PlayerMsg_Mask.PlayerMsg_ItemEnhance);
                pPacket.WriteInt((int)m_selCobj.m_oId);
                pPacket.WriteInt(m_selRole ? m_selRole.m_iDataId : 0);
                pPacket.WriteShort(iNum);
                if (pNetWork.Send(pPacket))
                {
                    // Only after a successful send: the make panel waits for the result and UI
                    // tasks are rechecked.
                    if (IcCommonUIManager.Instance.MakePanelManage != null)
                    {
                        IcCommonUIManager.Instance.MakePanelManage.BeginWait();
                    }
                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                }
            }
        }

        //引导
        if (IcNewGuideManagerUI.Instance != null)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }

        return true;
    }

    /// <summary>
    /// Returns 1 when the item is below the cap and the cost of one level fits the player's gold
    /// and backpack count, 0 otherwise, and -1 without an item. Example: level 10 at cap 10 gives
    /// iSycTimes 0, so the check is skipped and 0 is returned.
    /// </summary>
    private int GetStrengOneLvl()
    {
        if (m_selCobj == null)
        {
            return -1;
        }

        int iNeedItemId = 0;
        int iNeedItemNum = 0;
        int iNeedMoney = 0;
        IcPlayer pPlayer = CGameWorld.MainRole();
        int iMoney = pPlayer.GetSaveAttr((int)enumCharAttr.CharAttr_Gold);
        //检查最高强化等级是限制
        int iStrengthMaxlvl = CGameWorld.GetStrengthMaxlvl();
        //表内已强化的等级数
        int iCurEquipStrengthLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl);
        //新数据计算次数
        int iSycTimes = iStrengthMaxlvl - iCurEquipStrengthLvl;
        //实际强化等级
        int iLvl = 0;

        if (iLvl < iSycTimes)
        {
            iNeedItemId = 0;
            iNeedItemNum = 0;
            iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iNeedItemId, ref iNeedItemNum, iLvl + 1);

            if (iNeedMoney <= iMoney && pPlayer.GetBackPack().Count(iNeedItemId) >= iNeedItemNum)
            {
                iLvl = 1;
            }
        }

        return iLvl;
    }

    /// <summary>
    /// Counts how many levels in a row can be paid for. It tries 1, 2, … up to the remaining
    /// levels, asks GetStrengthNeed for that many levels, and stops at the first count gold or
    /// backpack cannot cover. Example: level 5, cap 10, needs 100, 250, 450 for 1–3 levels, gold
    /// 300: returns 2 with needmoney 250. needmoney stays 0 when nothing fits; -1 means no item.
    /// </summary>
    private int GetCanStrengLvl(out int needmoney)
    {
        if (m_selCobj == null)
        {
            needmoney = 0;
            return -1;
        }

        int iNeedItemId = 0;
        int iNeedItemNum = 0;
        int iNeedMoney = 0;
        needmoney = iNeedMoney;
        IcPlayer pPlayer = CGameWorld.MainRole();
        int iMoney = pPlayer.GetSaveAttr((int)enumCharAttr.CharAttr_Gold);
        //检查最高强化等级是限制
        int iStrengthMaxlvl = CGameWorld.GetStrengthMaxlvl();
        //表内已强化的等级数
        int iCurEquipStrengthLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl);
        //新数据计算次数
        int iSycTimes = iStrengthMaxlvl - iCurEquipStrengthLvl;
        //实际强化等级
        int iLvl = 0;

        for (; iLvl < iSycTimes; iLvl++)
        {
            iNeedItemId = 0;
            iNeedItemNum = 0;
            iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iNeedItemId, ref iNeedItemNum, iLvl + 1);

            //不满足一下两个条件跳出
            if (iNeedMoney > iMoney || pPlayer.GetBackPack().Count(iNeedItemId) < iNeedItemNum)
            {
                break;
            }
            needmoney = iNeedMoney; 
        }

        return iLvl;
    }

    /// <summary>
    /// Runs CheckStrength's cap, money and material checks for one more level, but only returns the
    /// reason, showing and sending nothing. A material shortage also stores the id in m_needItemId
    /// for PushAllStrength.
    /// </summary>
    private EToClientMsg GetClientMsg()
    {
        if (m_selCobj == null)
        {
            return EToClientMsg.eToClientMsg_OK;
        }
        int iNum = 1;
        int iCurEquipStrengthLvl = m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl);
        //检查最高强化等级是限制
        int iStrengthMaxlvl = CGameWorld.GetStrengthMaxlvl();
        if (iCurEquipStrengthLvl + iNum > iStrengthMaxlvl)
        {
            iNum = (short)(iStrengthMaxlvl - iCurEquipStrengthLvl);
        }
        if (iNum < 1)
        {
            return EToClientMsg.Msg_Err_MaxLvl;
        }

        int iNeedItemId = 0;
        int iNeedItemNum = 0;
        //装备金钱不足提示
        int iNeedMoney = CGameWorld.GetItemManager().GetStrengthNeed(m_selCobj, ref iNeedItemId, ref iNeedItemNum, iNum);

        if (iNeedMoney > 0 && iNeedMoney > CGameWorld.MainRole().GetSaveAttr((int)enumCharAttr.CharAttr_Money))
        {
            return EToClientMsg.Msg_Err_Gold;
        }
        //材料不足
        if (iNeedItemId > 0 && iNeedItemNum > 0 && CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK).Count(iNeedItemId) < iNeedItemNum)
        {
            m_needItemId = iNeedItemId;
            return EToClientMsg.Msg_Err_Item;
        }

        return EToClientMsg.eToClientMsg_OK;
    }

    /// <summary>
    /// Empty state: blanks every label, shows 0 materials and clears both slots to the none text.
    /// </summary>
    public void SetInfo()
    {
        ItemName = string.Empty;
        ItemAttr = string.Empty;
        ItemAttrB = string.Empty;
        ItemAttrA = string.Empty;
        ItemStrengthLvl = string.Empty;
        ItemMatNum = "0";
        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get("TextNone");
        }
        if (m_matSlot != null)
        {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get("TextNone");
        }
    }

    /// <summary>
    /// Entry point for a new selection; both m_selCobj and m_saveCobj take the item so a batch can
    /// fall back to it.
    /// </summary>
    public void SetInfo(IcRole role, CIsObject cobj)
    {
        Clear();

        m_selRole = role;
        m_selCobj = cobj;
        m_saveCobj = cobj;
        if (m_selCobj == null)
        {
            SetInfo();
        }
        else
        {
            SetItemInfo();
        }
    }

    /// <summary>
    /// Hides the success effect left from the previous item.
    /// </summary>
    private void Clear()
    {
        if (null != m_Effect)
        {
            m_Effect.SetActive(false);
        }
    }

    /// <summary>
    /// These label setters do nothing when the label is unassigned.
    /// </summary>
    string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }
    string ItemStrengthLvl
    {
        set
        {
            if (m_itemStrengthLvl != null)
            {
                m_itemStrengthLvl.text = value;
            }
        }
    }
    string ItemAttr
    {
        set
        {
            if (m_itemAttr != null)
            {
                m_itemAttr.text = value;
            }
        }
    }
    string ItemAttrB
    {
        set
        {
            if (m_itemAttrB != null)
            {
                m_itemAttrB.text = value;
            }
        }
    }
    string ItemAttrA
    {
        set
        {
            if (m_itemAttrA != null)
            {
                m_itemAttrA.text = value;
            }
        }
    }
    string ItemMatNum
    {
        set
        {
            if (m_itemMatNum != null)
            {
                m_itemMatNum.text = value;
            }
        }
    }

    /// <summary>
    /// Fills the labels for m_selCobj and makes sure the item slot exists; needs both role and
    /// item. The level shows as current/cap, with the cap read from the fighting role's
    /// StrengthenLevelMAX.
    /// </summary>
    private void SetItemInfo()
    {
        const int iItemBaseAttr = 2;

        if (m_selRole == null || m_selCobj == null)
        {
            return;
        }

        ItemName = m_selCobj.QualityName;
        ItemStrengthLvl = string.Format("{0}/{1}", m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl), CGameWorld.FightRole().GetAttr((int)PeProperty.StrengthenLevelMAX));

        int iRoleAttr1 = m_selCobj.QueryItem().m_iRoleAttr1;
        int iAttr1 = 0;
        int iAttr2 = 0;
        // Items giving both physical and magic attack show one averaged value: attribute sum 200
        // and enhance sum 60 show 100 before and 130 after.
        if (iRoleAttr1 == (int)enumCharAttr.CharAttr_PhysicalPA && m_selCobj.QueryItem().m_iRoleAttr2 == (int)enumCharAttr.CharAttr_MagicPA)
        {
            iAttr1 = m_selCobj.QueryData().GetAttrSum() / 2;
            iAttr2 = (m_selCobj.QueryData().GetAttrSum() + m_selCobj.QueryData().GetEnhanceSum()) / 2;
            ItemAttr = string.Format("{0}", CRoleDefine.GetRoleAttrString(iRoleAttr1));
            ItemAttrB = iAttr1.ToString();
            ItemAttrA = iAttr2.ToString();
        }
        else
        {
            // Other items show attribute 2 before and add ItemLvlAdd/100 after: 50 with ItemLvlAdd
            // 1250 shows 50 and 62 under integer division.
            iAttr1 = m_selCobj.QueryData().GetAttr(iItemBaseAttr);
            iAttr2 = m_selCobj.QueryData().GetAttr(iItemBaseAttr) + m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvlAdd) / 100;
            ItemAttr = string.Format("{0}", CRoleDefine.GetRoleAttrString(iRoleAttr1));
            ItemAttrB = iAttr1.ToString();
            ItemAttrA = iAttr2.ToString();
        }

        // All three slot references must be set before the slots are built or the material cost is
        // shown.
        if (m_slotSelParent == null || m_slotMatParent == null || m_slotPrefab == null)
        {
            return;
        }

        // The selection slot is created once and reused for later items; clicking it opens the
        // detail panel.
        if (m_selItemSlot == null)
        {
            GameObject slotObj = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            slotObj.transform.localPosition = new Vector3(250f, 140f, 0f);
            m_selItemSlot = slotObj.GetComponent<IcSlot>();
            UIEventListener.Get(slotObj).onClick += ShowItemInfoDetail;
        }

        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = m_selCobj;
        }

        SetStrengthMat();
    }

    private void ShowItemInfoDetail(GameObject go)
    {
        if (m_selCobj == null)
        {
            return;
        }
        // Spawns the detail panel under this panel's parent at z -500.
        GameObject infoObj = CUtil.AddChild(transform.parent.gameObject, m_propInfoPrefab);
        infoObj.transform.localPosition = new Vector3(0f, 0f, -500f);
        IcEquipItemInfoUi itemInfo = infoObj.GetComponent<IcEquipItemInfoUi>();
        itemInfo.InitItemData(m_selCobj.QueryItem(), true, false);
    }

    /// <summary>
    /// Shows the cost of the next level from the enhance entry for the item and its current level.
    /// If the entry's item id matches no item, the cost is money. Otherwise the cost is that
    /// material, and the slot shows the material itself.
    /// </summary>
    private void SetStrengthMat()
    {
        if (m_slotMatParent == null || m_slotPrefab == null)
        {
            return;
        }
        if (m_selCobj != null)
        {
            CItemManager pItemManger = CGameWorld.GetItemManager();

            stNewEnhanceInfo pInfo = pItemManger.GetNewEnhanceInfo(m_selCobj.m_pItem, m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl));
            CIsItem selfItem = m_selCobj.m_pItem;
            if (pInfo != null)
            {
                EAwardType eType = EAwardType.eAward_None;
                CIsItem matItem = null;

                matItem = pItemManger.Search(pInfo.m_iItemId);
                int matItemNum = 0;
                if (matItem == null)
                {
                    eType = EAwardType.eAward_Money;
                }
                else
                {
                    // Material award types are the negated item id.
                    eType = (EAwardType)(-pInfo.m_iItemId);
                    matItemNum = pInfo.m_iItemCount;

                    // Purple items of a strength type take the count from m_iValue instead of
                    // m_iItemCount.
                    if (CItemDefine.IsStrengthType(selfItem.m_eType) && selfItem.m_eQLvl == EIsQuality.EIS_Purple)
                    {
                        matItemNum = pInfo.m_iValue;
                    }
                }
                // The material slot is built once, scaled, and reused.
                if (m_matSlot == null)
                {
                    GameObject slotObj = CUtil.AddChild(m_slotMatParent, m_slotPrefab);
                    slotObj.transform.localPosition = new Vector3(-125f, 0f, 0f);
                    m_matSlot = slotObj.GetComponent<IcSlot>();

                    if (m_matSlot != null)
                    {
                        m_matSlot.SlotScale = true;
                    }
                }

                if (m_matSlot != null)
                {
                    if (eType == EAwardType.eAward_Money)
                    {
                        m_matSlot.ServedObj = null;
                        m_matSlot.SetAwardSlot(eType, 0, true);
                    }
                    else
                    {
                        m_matSlot.ServedObj = matItem;
                    }

                    if (eType == EAwardType.eAward_Money)
                    {
                        if (pInfo.m_iCoef > 0)
                        {
                            // Money cost grows with the target level: level 4 with coefficient 50
                            // costs (4+1)*50 = 250. A non-positive coefficient leaves the count
                            // label unchanged.
                            int iCostNum = (m_selCobj.QueryData().GetAttr((int)enumCharAttr.CharAttr_ItemLvl) + 1) * pInfo.m_iCoef;

                            int iHave = CGameWorld.MainRole().GetSaveAttr((int)enumCharAttr.CharAttr_Money);

                            Color matColor = iHave >= iCostNum ? Color.green : Color.red;

                            // Reads cost/held, with the held amount green when it covers the cost
                            // and red otherwise.
                            ItemMatNum = string.Format("{0}/{1}", iCostNum, IcColorDB.GetColorFormatStr(matColor, iHave.ToString()));
                        }
                    }
                    else
                    {
                        int iHave = CGameWorld.MainRole().GetBackPack().Count(pInfo.m_iItemId);

                        Color matColor = iHave >= matItemNum ? Color.green : Color.red;

                        ItemMatNum = string.Format("{0}/{1}", matItemNum, IcColorDB.GetColorFormatStr(matColor, iHave.ToString()));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Result handler for a strengthened object; any object other than m_selCobj is ignored. Amulet
    /// and Huiji items report how many end attributes opened since the request, so 3 before and 5
    /// now gives 2. Then it plays the effect, shows gains for iAddLvl and schedules the next batch
    /// pass.
    /// </summary>
    public void SetStrengthSuccess(CIsObject pObject, int iAddLvl)
    {
        if (m_selCobj.m_oId != pObject.m_oId)
        {
            return;
        }
        CIsItem pItem = pObject.QueryItem();

        if (pItem.m_eType == EIsType.EIS_Amulets || pItem.m_eType == EIsType.EIS_Huiji)
        {
            int iOpen = pObject.QueryData().m_iCountEndAttr - m_iOldEndNum;
            if (iOpen > 0)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenEndAttr"), iOpen));
            }
        }
        ShowEffect(true);
        SetAttrEffect(pObject, iAddLvl);
        StartCoroutine(StrengthCorator());
    }

    IEnumerator StrengthCorator()
    {
        //强化成功后，更新
        yield return new WaitForSeconds(0.25f);
        // The 0.25 s delay lets the feedback play before the next pass; without the batch flag
        // nothing more happens.
        if (m_isStrengthAllEquip)
        {
            StrengthByOrder();
        }
    }

    private void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_Effect)
            {
                // Turning the effect off first makes re-enabling restart it even if it is still
                // active.
                m_Effect.SetActive(false);
                m_Effect.SetActive(true);
            }

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false, eAudioType.SoundUI);
        }
    }

    /// <summary>
    /// Reused map from attribute id to gained value, cleared on every SetAttrEffect call.
    /// </summary>
    Dictionary<int, int> m_newDict = new Dictionary<int, int>();
    /// <summary>
    /// Builds the gain popups. Each added level adds ItemLvlAdd/100, or ItemLvlMagicAdd/100 for
    /// magic, so ItemLvlAdd 1250 over 2 levels shows +25. Dual physical/magic items show the
    /// average of both gains under the first attribute. A null object yields an empty list.
    /// </summary>
    private void SetAttrEffect(CIsObject cObj, int iAddLvl)
    {
        m_newDict.Clear();
        if (cObj != null)
        {
            CIsData pData = cObj.QueryData();
            int iType1 = pData.GetAttr((int)enumCharAttr.CharAttr_ItemLvlAdd) * iAddLvl / 100;
            int iType2 = pData.GetAttr((int)enumCharAttr.CharAttr_ItemLvlMagicAdd) * iAddLvl / 100;
            int iRoleAttr1 = cObj.m_pItem.m_iRoleAttr1;
            if (cObj.m_pItem.m_iRoleAttr1 == (int)enumCharAttr.CharAttr_PhysicalPA && cObj.m_pItem.m_iRoleAttr2 == (int)enumCharAttr.CharAttr_MagicPA)
            {
                if (m_newDict.ContainsKey(iRoleAttr1))
                {
                    m_newDict[iRoleAttr1] += (iType1 + iType2) / 2;
                }
                else
                {
                    m_newDict.Add(iRoleAttr1, (iType1 + iType2) / 2);
                }
            }
            else
            {
                if (m_newDict.ContainsKey(iRoleAttr1))
                {
                    m_newDict[iRoleAttr1] += iType1;
                }
                else
                {
                    m_newDict.Add(iRoleAttr1, iType1);
                }
            }
        }

        List<string> strList = new List<string>();
        foreach (var item in m_newDict)
        {
            Color matColor = new Color(0.0f, 0.7f, 0.1f, 1.0f);
            string strTemp = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(item.Key), item.Value);
            strList.Add(IcColorDB.GetColorFormatStr(matColor, strTemp));
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(strList, -1);
        }
    }
}
