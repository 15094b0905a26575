/// <summary>
/// Drives a panel that raises an item's MingKe count by one or ten steps. A caller passes a role
/// and an item to SetInfo, which fills the labels, builds the item and material slots on first use,
/// and through SetStrengthMat sets the per-step gold cost from the item's quality. A button click
/// reaches MingKeItem, which checks the selection, gold, the cap and item 20019 in the backpack,
/// then sends a CG_MakeItem packet and tells the make-panel manager to wait. The server reply
/// arrives at MingKeReturn, which applies the new count to the item, reattaches it to the role and
/// plays the success effects.
/// </summary>
public class IcNewTransferUI : UnityEngine.MonoBehaviour {
    #region 按钮
    private enum Button_Type
    {
        BT_MingKe,          //铭刻

        BT_MingKe_Ten,      //批量强化10次

        BT_Max
    }
    /// <summary>
    /// Sizes m_allButtons and bounds the loops that add and remove click handlers, so a Button_Type
    /// value is also an index into that array.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;

    /// <summary>
    /// Set only by SetInfo(role, cobj); a null m_selCobj makes MingKeItem and MingKeReturn do
    /// nothing.
    /// </summary>
    private IcRole m_selRole = null;
    private CIsObject m_selCobj = null;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] m_allButtons = new UnityEngine.GameObject[MAX_BUTTON_NUM];

    [UnityEngine.SerializeField]
    private UILabel m_itemName;                             // 物品名称
    [UnityEngine.SerializeField]
    private UILabel m_itemMingKeVal;
    [UnityEngine.SerializeField]
    private UILabel m_itemMingKeMaxVal;

    [UnityEngine.SerializeField]
    private UILabel m_itemAttr;                             // 物品属性
    [UnityEngine.SerializeField]
    private UILabel m_itemMatNum;                           // 所需精炼材料
    
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_slotSelParent;        // 选择物品的格子
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_slotMatParent;        // 精炼材料的格子
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_slotPrefab;

    [UnityEngine.SerializeField]
    private UILabel m_needMoney;
    /// <summary>
    /// Gold for one step, taken from CONST_MINGKE_NEED_MONEY in SetStrengthMat; it stays 0 until
    /// that method has run for an item.
    /// </summary>
    private int m_iNeedMoney = 0;

    /// <summary>
    /// Both slots are created once on first use and reused afterwards; SetInfo() only empties them
    /// and never destroys them.
    /// </summary>
    private IcSlot m_selItemSlot;
    private IcSlot m_matSlot;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_propInfoPrefab;

    [UnityEngine.SerializeField]
    private IcMakePanelManage m_makePanelManage;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_materialDefaultParent;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_materialDefaultPrefab;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_effectPrefab;
    /// <summary>
    /// Holds the last spawned success effect, so a new effect can replace it and DestoryCor can
    /// remove it.
    /// </summary>
    private UnityEngine.GameObject m_effect;
    #endregion
    #region 铭刻
    // 等级对应的需要金币
    static private int[] CONST_MINGKE_NEED_MONEY = 
    { 
        31908, 95724, 159540, 319080, 398850
    };
    #endregion

    #region Mono构造
    void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// Each button is registered with its array index, and OnTriggerButton turns that index back
    /// into a Button_Type; null entries are skipped.
    /// </summary>
    void InitButtons()
    {
        for (int idx = 0; idx < MAX_BUTTON_NUM; idx++)
        {
            if (null != m_allButtons[idx])
            {
                UIEventListener.Get(m_allButtons[idx], idx).onClickIndex += this.OnTriggerButton;
            }
        }
    }

    /// <summary>
    /// Removes the same handlers with the same indices that InitButtons added, so the listeners
    /// keep no reference to a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        for (int idx = 0; idx < MAX_BUTTON_NUM; idx++)
        {
            if (null != m_allButtons[idx])
            {
                UIEventListener.Get(m_allButtons[idx], idx).onClickIndex -= this.OnTriggerButton;
            }
        }
    }

    void OnTriggerButton(UnityEngine.GameObject go, int index)
    {
        Button_Type btnType = (Button_Type)index;

        // Index 0 asks for a single step, and any other index asks for ten.
        switch (btnType)
		{
            case Button_Type.BT_MingKe:
                MingKeItem(1);
                break;
            default:
                MingKeItem(10);
                break;
		}

    }
    #endregion

    #region 铭刻
    /// <summary>
    /// Checks run in a fixed order and each failure returns with at most one message: no selection,
    /// clicks blocked, not enough gold, count already at its cap, too little material. Only after
    /// all of them pass is the request sent.
    /// </summary>
    void MingKeItem(int iNum)
    {
        if (m_selCobj == null)
        {
            return;
        }

        if (!CGameWorld.CanClick)
        {
            return;
        }

        // Keeps the count within 1 to 10, which also keeps it inside the signed byte written into
        // the packet.
        if (iNum < 1)
        {
            iNum = 1;
        }
        else if (iNum > 10)
        {
            iNum = 10;
        }

        // For example, an item whose quality gives 95724 gold per step needs 957240 gold when the
        // ten-step button is used.
        int needMoney = m_iNeedMoney * iNum;
        if (!CGameWorld.MainRole().TryUseTongBan(needMoney))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        // Compares the current MingKe count with the item's m_iMingKeMax.
        if (m_selCobj.QueryData().m_iMingKeNum >= m_selCobj.QueryItem().m_iMingKeMax)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullMingKe);
            return;
        }

        int iNeedMatNum = m_selCobj.GetMingKeNeedNum();
        // The material need grows with the step count: if one step takes 3, ten steps need 30 of
        // item 20019 in the backpack.
        if (CGameWorld.MainRole().GetBackPack().Count(20019) < iNum * iNeedMatNum)
        {
            ////并显示出材料
            IcMaterialDefaultUI mdui;
            // When a material-default entry exists for 20019, a panel for it is opened; otherwise
            // only an item error message is shown.
            if (CGameWorld.GetItemManager().GetMaterialDefault(20019).m_iId > 0)
            {
                if (null != m_materialDefaultParent && null != m_materialDefaultPrefab)
                {
                    UnityEngine.GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    mdui = go.GetComponent<IcMaterialDefaultUI>();
                    if (null != mdui)
                    {
                        mdui.SetMaterialDeafault(20019, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }

            return;
        }

        // Packet layout: short command, signed byte make type, int object id, int role data id (0
        // when no role is set), and signed byte step count.
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket bag = net.BeginWrite();
            if (bag != null)
            {
                bag.WriteShort((short)ECGCmdType.CG_MakeItem);
                bag.WriteByte((sbyte)(EMakeItemType.EMakeItem_MingKe));
                bag.WriteInt((int)m_selCobj.m_oId);

                if (m_selRole != null)
                {
                    bag.WriteInt(m_selRole.m_iDataId);
                }
                else
                {
                    bag.WriteInt(0);
                }

                bag.WriteByte((sbyte)iNum);
                // The wait state starts only when Send reports success.
                if (net.Send(bag))
                {
                    if ( m_makePanelManage != null )
                    {
                        m_makePanelManage.BeginWait();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// These setters write to their label only when it is assigned, so a panel with an unbound
    /// label still works.
    /// </summary>
    private string ItemName
    {
        set
        {
            if (m_itemName != null)
            {
                m_itemName.text = value;
            }
        }
    }

    private string ItemMingKeVal
    {
        set
        {
            if (m_itemMingKeVal != null)
            {
                m_itemMingKeVal.text = value;
            }
        }
    }

    private string ItemMingKeMaxVal
    {
        set
        {
            if (m_itemMingKeMaxVal != null)
            {
                m_itemMingKeMaxVal.text = value;
            }
        }
    }

    private string ItemAttr
    {
        set
        {
            if (m_itemAttr != null)
            {
                m_itemAttr.text = value;
            }
        }
    }

    private string ItemMatNum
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
    /// Resets the panel to its empty state: blank labels, a material count of "0", and both slots
    /// emptied and showing the "TextNone" text.
    /// </summary>
    public void SetInfo()
    {
        ItemName = string.Empty;
        ItemAttr = string.Empty;
        ItemMingKeVal = string.Empty;
        ItemMingKeMaxVal = string.Empty;
        ItemMatNum = "0";

        if (null != m_selItemSlot)
        {
            m_selItemSlot.ServedObj = null;
            m_selItemSlot.staticLable = Language.Get("TextNone");
        }
        if (null!=m_matSlot)
        {
            m_matSlot.ServedObj = null;
            m_matSlot.staticLable = Language.Get("TextNone");
        }
    }

    /// <summary>
    /// Stores the role and item first, because SetItemInfo and the later packet code read them from
    /// these fields.
    /// </summary>
    public void SetInfo(IcRole role, CIsObject cobj)
    {
        Clear();

        m_selRole = role;
        m_selCobj = cobj;
        if (m_selCobj == null)
        {
            SetInfo();
        }
        else
        {
            SetItemInfo();
        }
    }

    private void Clear()
    {
    }

    /// <summary>
    /// Needs both a role and an item. The labels are filled before the slot check, so they still
    /// update when the slot parents or prefab are unassigned.
    /// </summary>
    private void SetItemInfo()
    {
        if (m_selRole == null || m_selCobj == null)
        {
            return;
        }

        ItemName = m_selCobj.QualityName;
        ItemMingKeVal = m_selCobj.QueryData().m_iMingKeNum.ToString();
        ItemMingKeMaxVal = "(" + m_selCobj.m_pItem.m_iMingKeMax.ToString() + ")";

        int iAttr = m_selCobj.QueryItem().m_iRoleAttr1;
        int iValues = 0;
        // When the item's first and second role attributes are 20 and 21, the shown value is half
        // of GetAttrSum(); for example, a sum of 150 shows 75. Otherwise GetAttr(2) is shown. Both
        // forms add the MingKe count in brackets.
        if (iAttr == 20 && m_selCobj.QueryItem().m_iRoleAttr2 == 21)
        {
            iValues = m_selCobj.QueryData().GetAttrSum() / 2;
            this.ItemAttr = string.Format("{0}:{1}({2})",
               CRoleDefine.GetRoleAttrString(iAttr),
               iValues,
               m_selCobj.QueryData().m_iMingKeNum);
        }
        else
        {
            iValues = m_selCobj.QueryData().GetAttr(2);
            this.ItemAttr = string.Format("{0}:{1}({2})",
                CRoleDefine.GetRoleAttrString(iAttr),
                iValues,
                m_selCobj.QueryData().m_iMingKeNum);
        }

        if (null == m_slotSelParent || null == m_slotMatParent || null == m_slotPrefab)
        {
            return;
        }

        // The item slot and its click handler are created only once, so repeated SetInfo calls do
        // not add more handlers.
        if (null == m_selItemSlot)
        {
            UnityEngine.GameObject go = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            go.transform.localPosition = new UnityEngine.Vector3(241f,165f,0f);
            m_selItemSlot = go.GetComponent<IcSlot>();

            // A click on the item slot opens the detail popup for the current item.
            UIEventListener.Get(go, -1).onClick += this.ShowItemInfoDetail;
        }

        if (null != m_selItemSlot)
        {
            m_selItemSlot.ServedObj = m_selCobj;
        }

        // 精炼材料
        this.SetStrengthMat();
    }

    private void ShowItemInfoDetail(UnityEngine.GameObject go)
    {
        if (m_selCobj == null)
        {
            return;
        }
        // Spawns the detail popup under this panel's parent, with a z of -500 so it sits apart
        // from the panel.
        UnityEngine.GameObject go1 = CUtil.AddChild( transform.parent.gameObject, m_propInfoPrefab);
        go1.transform.localPosition = new UnityEngine.Vector3(0f,0f, -500);
        IcEquipItemInfoUi icEii = go1.GetComponent<IcEquipItemInfoUi>();
        icEii.InitItemData(m_selCobj.QueryItem(), true, false, false, false, null);
    }


    /// <summary>
    /// Refreshes the material slot, the held/needed material label and the gold label. Nothing
    /// changes when item 20019 is not found by the item manager.
    /// </summary>
    private void SetStrengthMat()
    {
        if (null == m_slotMatParent || null == m_slotPrefab)
        {
            return;
        }

        if (m_selCobj != null)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(20019);
            if (pItem != null)
            {
                if (null == m_matSlot)
                {
                    UnityEngine.GameObject go = CUtil.AddChild(m_slotMatParent, m_slotPrefab);
                    go.transform.localPosition = new UnityEngine.Vector3(-185f, -45f, 0f);

                    m_matSlot = go.GetComponent<IcSlot>();
                    if (null != m_matSlot)
                    {
                        m_matSlot.SlotScale = true;
                    }
                }

                if (null != m_matSlot)
                {
                    m_matSlot.SetAwardSlot((EAwardType)(-20019), 0, true);

                    int iNeedMatNum = m_selCobj.GetMingKeNeedNum();
                    int iHave = CGameWorld.MainRole().GetBackPack().Count(20019);
                    // The held material count shows green when it covers one step and red
                    // otherwise.
                    UnityEngine.Color color = iHave >= iNeedMatNum ? UnityEngine.Color.green : UnityEngine.Color.red;

                    this.ItemMatNum = string.Concat(IcColorDB.GetColorFormatStr(color, iHave.ToString()), "/", iNeedMatNum.ToString());
                }

                // The quality value minus one is the index into the table, so quality 1 costs
                // 31908 per step and quality 5 costs 398850.
                m_iNeedMoney = CONST_MINGKE_NEED_MONEY[(int)m_selCobj.QueryItem().m_eQLvl-1];
                int iSaveAttr = CGameWorld.MainRole().GetSaveAttr(0);

                // The held amount comes from GetSaveAttr(0) and shows green when it covers one
                // step; "N0" adds group separators to both numbers.
                UnityEngine.Color color1 = iSaveAttr >= m_iNeedMoney ? UnityEngine.Color.green : UnityEngine.Color.red;
                m_needMoney.text = m_iNeedMoney.ToString("N0") + "/" + IcColorDB.GetColorFormatStr(color1, iSaveAttr.ToString("N0"));
            }
        }
    }

    // 铭刻返回信息
    public void MingKeReturn(CG_CmdPacket pPacket)
    {
        // Replies that arrive when no item or role is selected are ignored and the packet is not
        // read.
        if (m_selCobj == null || m_selRole == null)
        {
            return;
        }

        EToClientMsg bSuccess = (EToClientMsg)pPacket.ReadSByte();
        if (bSuccess == EToClientMsg.eToClientMsg_OK)
        {
            int iType = pPacket.ReadSByte();// 成功还是失败，大于0表示失败
            // The short is the new total MingKe count, not the amount added.
            short iNum = pPacket.ReadShort();

            // 为了兼容原来的插件调用
            short iMingKeNum = m_selCobj.QueryData().m_iMingKeNum;

            // 成功，原来可能被其他插件修改MingKeNum
            short iAddNum = (short)(iNum - iMingKeNum);
            // The change is the difference from the local count; for example, a local 3 and a
            // reply of 5 give 2. A difference of zero or less shows MingKe_Msg instead.
            if (iAddNum > 0)
            {
                // When the role is attached to a hoster with a help index of 0 or more, it is
                // detached from the hoster as well, and it is reattached after the item.
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
                    m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
                }
                else
                {
                    m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
                }

                m_selCobj.AddMingKe(iAddNum);         //应放于初始化加成显示之前,否则不会初次加成不会显示

                m_selRole.GetEquipBox().PetAttachItem(m_selCobj);

                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
                }


                // 进行成功效果

                // = 物品显示 =
                if (m_selRole.IsCanShowItem(m_selCobj.QueryItem(), m_selRole.GetPlayerType() == ERoleType.EROLE_PLAYER) == true)
                {
                    // The item's display is updated from its new MingKe effect level.
                    m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl(), false);
                }

                this.ShowEffect(true);

                SetAttrEffect(iAddNum);

                if (m_selRole != null && m_selRole.IsCanShowItem(m_selCobj.QueryItem(), false))
                {
                    m_selRole.SetShowItemType(m_selCobj.QueryItem(), m_selCobj.GetMingKeEffectLvl(), false);
                }
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("MingKe_Msg"));
            }

            // Refreshes the player's item info for both outcomes of a successful reply.
            if ( m_makePanelManage != null )
            {
                m_makePanelManage.RefreshPlayerItemInfo(null);
            }
        }
        else if (bSuccess == EToClientMsg.Msg_Err_Item)
        {
            //材料不足
            
            int iMatId = 20019;
            IcMaterialDefaultUI mdui;
            // This repeats the pre-send material handling: it opens the material-default panel for
            // 20019 when one exists, and otherwise shows the server's code as a message.
            if (CGameWorld.GetItemManager().GetMaterialDefault(iMatId).m_iId > 0)
            {
                if (null != m_materialDefaultParent && null != m_materialDefaultPrefab)
                {
                    UnityEngine.GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    mdui = go.GetComponent<IcMaterialDefaultUI>();
                    if (null != mdui)
                    {
                        mdui.SetMaterialDeafault(iMatId, "makenewpanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(bSuccess);
            }
        }
        else
        {
            // Every other result code is shown to the player as it was received.
            Language.ShowToClientMsg(bSuccess);
        }
    }

    

    #region 成功效果

    /// <summary>
    /// Only the success case does anything: it replaces the previous effect with a new one over the
    /// item slot and plays a UI sound.
    /// </summary>
    private void ShowEffect(bool bSuccess)
    {
        if (bSuccess)
        {
            if (null != m_effectPrefab)
            {
                if (m_effect != null)
                {
                    CUtil.Destroy(m_effect);
                }
                m_effect = CUtil.AddChild(m_slotSelParent, m_effectPrefab);

                m_effect.transform.localPosition = new UnityEngine.Vector3(241f, 165f, -100f);

                // Each success starts its own removal coroutine.
                StartCoroutine(DestoryCor());
            }

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"), 1f, false, eAudioType.SoundUI);
        }
    }

    /// <summary>
    /// After one second it destroys whatever m_effect refers to at that moment.
    /// </summary>
    System.Collections.IEnumerator DestoryCor()
    {
        yield return new UnityEngine.WaitForSeconds(1.0f);

        if (m_effect != null)
        {
            CUtil.Destroy(m_effect);
        }
    }

    /// <summary>
    /// Reused between calls and cleared at the start of each SetAttrEffect, so it holds at most one
    /// entry.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> m_newDict = new System.Collections.Generic.Dictionary<int, int>();
    // 设置属性的提示效果
    private void SetAttrEffect(int iAddMingKeNum)
    {
        m_newDict.Clear();
        if (m_selCobj != null)
        {
            int itemAttrType = m_selCobj.m_pItem.m_iRoleAttr1;
            if (m_newDict.ContainsKey(itemAttrType))
            {
                m_newDict[itemAttrType] += iAddMingKeNum;
            }
            else
            {
                m_newDict.Add(itemAttrType, iAddMingKeNum);
            }
        }

        System.Collections.Generic.List<string> listAttr = new System.Collections.Generic.List<string>();
        foreach (System.Collections.Generic.KeyValuePair<int, int> kvp in m_newDict)
        {
            UnityEngine.Color color = UnityEngine.Color.green;
            // With an added count of 2, each line reads "<attribute name>: +2" in green.
            string strContext = string.Format("{0}: +{1}", CRoleDefine.GetRoleAttrString(kvp.Key), kvp.Value);
            listAttr.Add(IcColorDB.GetColorFormatStr(color, strContext));
        }


        // The popup is shown only when the text-effect manager exists.
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(listAttr, -1);
        }
    }
    #endregion
}
