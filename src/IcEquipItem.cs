/*
 * Drives one row of an item list: UpdateItemInfo fills in the icon slot, name and price, then
 * either compares the item's growth value against what the role has equipped or shows a
 * description. It also sorts the object into one of three kinds in m_itemIndex and sets up the
 * checkbox and operate button. Row clicks and checkbox changes are passed with the stored
 * CIsObject to delegates on IcCommonUIManager.Instance. The operate button branches on m_itemIndex
 * to equip, use a prop (switch window, spawn a panel or call UseItem), or send a compose packet.
 * isUseProp links that button to a later SetUseProp call, which refreshes the remaining count.
 * UpdateItemInfo must run first, because the handlers read m_Cobj and m_itemIndex.
 */
using UnityEngine;

public class IcEquipItem : MonoBehaviour {

    /// <summary>
    /// Kind codes kept in m_itemIndex; InitButton and OnTriggerOperateButton switch on them, and
    /// InitButton ignores any value outside 0 to 2.
    /// </summary>
    private const int EQUIP_WEAPON_NUM = 0;
    private const int EQUIP_PROPS_NUM = 1;
    private const int EQUIP_DEBRIS_NUM = 2;

    [SerializeField]
    private UILabel m_itemName = null;

    [SerializeField]
    private UILabel m_itemFight = null;

    [SerializeField]
    private UISprite m_itemFightSymple = null; //判断加力还是掉力

    [SerializeField]
    private IcRichText m_itemDesc = null;

    [SerializeField]
    private UILabel m_itemPrice = null; //价格

    [SerializeField]
    private GameObject m_itemFightObj = null; //战斗力显示

    [SerializeField]
    private GameObject m_itemDescObj = null;  //描述文字显示

    [SerializeField]
    private GameObject m_templateSlot = null;//用于克隆格子

    [SerializeField]
    private GameObject m_itemSlot = null; //物品图标

    //这个man暂时没有用处，为了提示可以穿，不然可以穿怎么区分

    private IcRole m_pNowRole;
    //用来传递给其他的，因为格子里面用了梯子的，所以都放在一起

    private CIsObject m_Cobj;
    //碎片种类数量
    private int debrisAllNum = 0;

    /// <summary>
    /// UpdateItemInfo sets only its starting state through InitCheckBox, while SetCheckBox changes
    /// its live state.
    /// </summary>
    [SerializeField]
    private UICheckbox m_checkbox = null;

    [SerializeField]
    private GameObject m_operateButton = null;

    /// <summary>
    /// Not serialized; the ButtonText setter finds it among the operate button's children on first
    /// use and then keeps it.
    /// </summary>
    private UILabel m_buttonText = null;
	
	/// <summary>
	/// Shown in place of the operate button while a debris item has fewer pieces than it needs.
	/// </summary>
	[SerializeField]
	private UILabel m_debrisText = null;
	
	[SerializeField]
    private GameObject m_specialiPropPanel = null;//特殊道具使用界面
	
	
	/// <summary>
	/// Set by the operate button when a prop is used; SetUseProp treats it as a pending refresh and
	/// clears it.
	/// </summary>
	private bool isUseProp = false;
	/// <summary>
	/// Stays -1 until UpdateItemInfo picks a kind, and InitButton does nothing while it is -1.
	/// </summary>
	private int m_itemIndex = -1;
    /// <summary>
    /// Compared against debrisAllNum in InitButton to decide whether composing is allowed.
    /// </summary>
    private int debrisHasNum = -1;
    /// <summary>
    /// Each setter below writes to a widget only if it was assigned in the inspector, and does
    /// nothing otherwise.
    /// </summary>
    private string ItemName
    {
        set
        {
            if (null != m_itemName)
                m_itemName.text = value;
        }
    }

    private string ItemFightNum
    {
        set
        {
            if (null != m_itemFight)
                m_itemFight.text = value;
        }
    }

    private bool ItemFightSympleEnable
    {
        set
        {
            if(m_itemFightSymple!=null)
            {
                m_itemFightSymple.enabled = value;
            }
        }
    }

    private Color ItemFightSympleColor
    {
        set
        {
            if (m_itemFightSymple != null)
            {
                m_itemFightSymple.color = value;
            }
        }
    }

    private string ItemDesc
    {
        set
        {
            if(m_itemDesc != null)
            {
                m_itemDesc.text = value;
            }
        }
    }

    private string ItemPrice
    {
        set
        {   
            if(null != m_itemPrice)
                m_itemPrice.text = value;
        }
    }

    /// <summary>
    /// Role and object are stored before the null checks, so click handlers still have m_Cobj when
    /// the method returns early with the display untouched.
    /// </summary>
    public void UpdateItemInfo(IcRole role,CIsObject pObj,bool isSelected,bool isProp = false)
    {
        m_pNowRole = role;
        m_Cobj = pObj;
        CIsItem item = pObj.QueryItem();
        if (item == null)
            return;

        CIsData data = pObj.QueryData();
        if (data == null)
            return;
        
      
        // Removes the previous icon before cloning the template, so refilling a reused row shows
        // one slot rather than stacking them.
        CUtil.DeleteAllChildren(m_itemSlot);
        
        IcSlot iSlot = NGUITools.AddChild(m_itemSlot, m_templateSlot).GetComponent<IcSlot>();
        if(null != iSlot)
            iSlot.ServedObj = pObj;
        
        string szName = item.QualityName;
       
        // When m_iMetier is positive, the name goes through the "FormatMetierAttr" pattern
        // together with the metier string from GetRideMetier; otherwise only the quality name is
        // shown.
        if(item.m_iMetier > 0)
            ItemName = string.Format(Language.Get("FormatMetierAttr"),CRoleDefine.GetRoleMetierString(item.GetRideMetier()),szName);
        else
            ItemName = szName;
          
        ItemPrice = pObj.GetPrice(false).ToString();

        // Equip and BaoWu types get the growth comparison, and every other type shows a
        // description instead.
        if (CItemDefine.IsOwnEquipType(item.m_eType) || CItemDefine.IsBaoWuType(item.m_eType))
        {
            m_itemIndex = EQUIP_WEAPON_NUM;
            if(m_itemFightObj != null)
                m_itemFightObj.SetActive(true);

            // The role's equip box is indexed by this item's part, so the comparison is against
            // whatever is worn in the same part.
            CIsObject pEquipObj = role.GetEquipBox().m_PetItem[(int)item.m_ePart];
            if (pEquipObj == null)
            {
                ItemFightSympleEnable = false;
                ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
            }
            else
            {
                CIsItem polItem = pEquipObj.QueryItem();
                if (polItem == null)
                    return;
                
                // Equipped value minus this item's value: equipped 3.50 and this 4.20 give -0.70,
                // which shows a green arrow with its Y scale made positive. The label always shows
                // this item's own value to two decimals, so only the arrow tells gain from loss.
                float chengzhang = pEquipObj.GetChengZhang() - pObj.GetChengZhang();
                if (chengzhang < 0)//加力
                {
                    ItemFightSympleEnable = true;
                    ItemFightSympleColor = Color.green;
                    if(m_itemFightSymple!=null)
                    {
                        Vector3 up = m_itemFightSymple.cachedTransform.localScale;
                        m_itemFightSymple.cachedTransform.localScale = new Vector3(up.x, Mathf.Abs(up.y), up.z);
                    }
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white,pObj.GetChengZhang().ToString("F2"));
                }
                else if (chengzhang == 0)
                {
                    // Equal values hide the arrow and show the plain number.
                    ItemFightSympleEnable = false;
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white, pObj.GetChengZhang().ToString("F2"));
                }
                else
                {
                    ItemFightSympleEnable = true;
                    ItemFightSympleColor = Color.red;
                    if(m_itemFightSymple!=null)
                    {
                        Vector3 fight = m_itemFightSymple.cachedTransform.localScale;
                        // The arrow sprite is reused for the red case by flipping its Y scale, so
                        // it points down. The green case sets it upright again, so repeated
                        // refreshes keep the arrow pointing the right way.
                        m_itemFightSymple.cachedTransform.localScale = new Vector3(fight.x, -Mathf.Abs(fight.y), fight.z);
                    }                   
                    ItemFightNum = IcColorDB.GetColorFormatStr(Color.white,pObj.GetChengZhang().ToString("F2"));
                }
            }
        }
        else
        {
            if (m_itemDescObj != null)
                m_itemDescObj.SetActive(true);

            // For debris, m_iVNum1 is the piece count later required by InitButton, and m_iVNum0
            // is looked up as the item named in the exchange text.
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                m_itemIndex = EQUIP_DEBRIS_NUM;
                debrisAllNum = item.m_iVNum1;
                CIsItem compoundItem = CGameWorld.GetItemManager().Search(item.m_iVNum0);
                // If the lookup fails, no description is written for this item.
                if (compoundItem != null)
                {
                    ItemDesc = string.Format(Language.Get("FormatDuiHuan"), item.m_iVNum1, compoundItem.QualityName);
                }
            }
            else
            {
                m_itemIndex = EQUIP_PROPS_NUM;
                string szDesc = item.Description;
                // Only the text after the last CItemDefine.SPLIT separator is kept; with no
                // separator, Split returns the whole string as its single element.
                if (item.m_eType == EIsType.EIS_TeShu)
                {
                    string[] strDesc = szDesc.Split(CItemDefine.SPLIT);
                    szDesc = strDesc[strDesc.Length - 1];
                }
                    
                // Length is measured in the server encoding, and anything over 72 is cut down with
                // CutString using 62.
                if (CUtil.GetServerEncodingLength(szDesc) > 72)
                    szDesc = CGameWorld.GetUIDataManager().CutString(szDesc, 62);

                ItemDesc = szDesc;
            }
            
            // Read for every non-equip item, though only the debris case of InitButton uses it.
            debrisHasNum = pObj.QueryData().GetAttr((int)CHero.EHero.EHero_Num);

        }

        // Runs after m_itemIndex is set, because InitButton chooses the button text and visibility
        // from it.
        InitCheckBox(isSelected);
        InitButton(debrisHasNum, debrisAllNum);

    }

    /// <summary>
    /// Ignored while CGameWorld.CanClick is false; otherwise this row's GameObject and its object
    /// go to the shared OnSlotSelected delegate, so a listener can tell which row was picked.
    /// </summary>
    private void OnClick()
    {
        if (!CGameWorld.CanClick)
            return;

        //因为很多地方都任用了
        if (null != IcCommonUIManager.Instance.OnSlotSelected)
            IcCommonUIManager.Instance.OnSlotSelected(this.gameObject, m_Cobj);
     
    }

    private void InitCheckBox(bool isStartChecked)
    {
        if(m_checkbox != null)
        {
            m_checkbox.startsChecked = isStartChecked;
        }
    }

    public void SetCheckBox(bool isChecked)
    {
        if (m_checkbox != null)
        {
            m_checkbox.isChecked = isChecked;
        }
    }

    public CIsObject GetCurrectObj()
    {
        return m_Cobj;
    }

    /// <summary>
    /// Passes the checkbox state and this row's object to the OnCisObjected delegate, if one is
    /// set.
    /// </summary>
    private void OnActivate(bool selected)
    {
        if(null != IcCommonUIManager.Instance.OnCisObjected)
            IcCommonUIManager.Instance.OnCisObjected(m_Cobj,selected);     
    }

    private string ButtonText
    {
        set
        {
            // Looks up the label only once, and only when the operate button exists.
            if(m_buttonText == null && m_operateButton != null)
            {
                m_buttonText = m_operateButton.GetComponentInChildren<UILabel>();
            }

            if(m_buttonText != null)
            {
                m_buttonText.text = value;
            }
        }
    }
    
    /// <summary>
    /// 只有灵煜有碎片数量
    /// </summary>
    private void InitButton(int debHasNum,int debAllNum)
    {
        // Guards against rows that were never classified.
        if (m_itemIndex < 0 || m_itemIndex > 2)
            return;
        
        
        if(m_operateButton!=null && m_Cobj != null)
        {
            // Assigning onClick replaces any earlier handler, so refreshing the row does not stack
            // handlers.
            UIEventListener.Get(m_operateButton).onClick = OnTriggerOperateButton;

            switch(m_itemIndex)
            {
                case EQUIP_WEAPON_NUM:
                    ButtonText = Language.Get("Hero_Equip");
                    break;
                case EQUIP_PROPS_NUM:
                    ButtonText = Language.Get("Hero_Use");
                    break;
                case EQUIP_DEBRIS_NUM:

                    if (m_debrisText != null)
                    {
                        // With 3 of 5 pieces the button is hidden and the debris text shown; with
                        // 5 of 5 the button appears as "Hero_Compound". If no debris text widget
                        // is assigned, the button stays hidden.
                        if (debHasNum < debAllNum)
                        {
                            m_operateButton.SetActive(false);
                            m_debrisText.enabled = true;
                        }
                        else
                        {
                            m_operateButton.SetActive(true);
                            m_debrisText.enabled = false;
                            ButtonText = Language.Get("Hero_Compound");
                        }
                    }
                    else
                    {
                        m_operateButton.SetActive(false);
                    }
                   
                    break;
                default:
                    break;
            }
        }
    }



    /// <summary>
    /// Linear scan of CItemDefine.NoPropType that returns true on the first matching entry.
    /// </summary>
    private bool IsBelongNoProp(EIsType type)
    {
        for (int i = 0; i < CItemDefine.NoPropType.Length; ++i)
        {
            if (CItemDefine.NoPropType[i] == type)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Acts when a prop use is pending on this row or when the given object is this row's own. If
    /// the stored object's count falls below 1, the equip manager is told to rebuild; otherwise the
    /// icon's number is updated in place.
    /// </summary>
    public void SetUseProp(CIsObject pObj)
    {
        if(isUseProp || (pObj==m_Cobj))
        {
			isUseProp = false;
            int useItemNum = m_Cobj.QueryData().GetAttr((int)CHero.EHero.EHero_Num); 
            if (useItemNum < 1)
            {
                if (null != IcCommonUIManager.Instance.HeroEquipManage)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCompulsive();
                }
            }
            else
            {
                IcSlot pSlot = m_itemSlot.GetComponentInChildren<IcSlot>();
                if (null != pSlot)
                {
                    pSlot.Num = useItemNum;
                }
            }
        }
    }

    private void OnTriggerOperateButton(GameObject go)
    {
        if (!CGameWorld.CanClick)
            return;

        if (m_Cobj != null)
        {
            switch(m_itemIndex)
            {
                case EQUIP_WEAPON_NUM:
                    // Equip items are handed to the equip manager together with the selected
                    // object.
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateItemByOperateClick(m_Cobj);
                    break;
                case EQUIP_PROPS_NUM://道具
                    CIsItem items = m_Cobj.m_pItem;
                    if (items == null)
                        return;
					
					// Set before the type switch, so it stays set even when a level check below
					// returns early.
					this.isUseProp = true;
                    switch (items.m_eType)
                    {
                        case EIsType.EIS_FAVOR:
                            // Each gated type asks the role manager for the level that unlocks its
                            // panel. A main role below that level gets a message naming the level,
                            // and no window changes.
                            int favorDefLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(
                                  EMaterialDefault.EMD_RoleMeiLi);
                            if (CGameWorld.MainRole().GetLevel() < favorDefLevel)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), favorDefLevel));
                                return;
                            }

                            // The equip panel is closed before the target window opens, and
                            // gotoTarget then tells that window which section to show.
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("peiyangpanel");
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi;
                            break;
                        case EIsType.EIS_STRENGTH:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                            break;
                        case EIsType.EIS_POLISHED:
                            favorDefLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(
                                                  EMaterialDefault.EMD_MakeXiLian);
                            if (CGameWorld.MainRole().GetLevel() < favorDefLevel)
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("Open_XiLian_Level"), favorDefLevel));
                                return;
                            }
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeXiLian;
                            break;
                        case EIsType.EIS_MINGKE:
                             favorDefLevel = CGameWorld.GetRoleManager().GetLevelLimitByPanel(
                                                EMaterialDefault.EMD_MakeMingKe);
                             if (CGameWorld.MainRole().GetLevel() < favorDefLevel)
                             {
                                 IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MingKe_Level"), favorDefLevel));
                                 return;
                             }
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("makenewpanel");
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeMingKe;
                            break;
                        case EIsType.EIS_SEVANT_QUALITY:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("attributepanel");
                            break;
                        case EIsType.EIS_USE_EXP:

                            IcHeroEquipManage hem = IcCommonUIManager.Instance.HeroEquipManage;
                            if(hem!=null)
                            {
                                // The exp-use panel is cloned under the equip manager's object at
                                // local z -25, filled with this row's object, and the new-guide
                                // manager is notified.
                                GameObject specialPropPanel = CUtil.AddChild(hem.gameObject, m_specialiPropPanel) as GameObject;
                                specialPropPanel.transform.localPosition = new Vector3(0f,0f, -25f);
                                IcSpecialItemUseUI specialUI = specialPropPanel.GetComponent<IcSpecialItemUseUI>();
                                if (specialUI != null)
                                    specialUI.UpdateServantData(m_Cobj);
                            
                                if(IcNewGuideManagerUI.Instance != null)
                                    IcNewGuideManagerUI.Instance.HandleGuild();
                            }

                            break;
                        case EIsType.EIS_ZhaoMuEye:
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("lotterypanel");
                            break;
                        case EIsType.EIS_ALMIGHTY_DEBRIS:
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Debris_DuiHuan;
                            IcCommonUIManager.Instance.DeleteWindow("equippanel");
                            IcCommonUIManager.Instance.ShowWindow("lotterypanel");
                            break;
                        default:
                            // Types with no special handling are used one at a time through the
                            // item manager.
                            CGameWorld.GetItemManager().UseItem(m_Cobj,1);
                            break;
                    }
                    break;

                case EQUIP_DEBRIS_NUM:// 碎片合成

                    // Composing needs at least one free backpack slot; otherwise the full-bag
                    // message is shown and nothing is sent.
                    if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                        return;
                    }

                    CNet pNet = CGameWorld.GetApp().MapNet;
                    if (pNet != null && m_Cobj.m_pItem != null)
                    {
                        // The packet holds the module id as a short, the mall sub-id as a signed
                        // byte and the item id as an int. The wait state starts only if Send
                        // reports success.
                        CG_CmdPacket pCmdPacket = pNet.BeginWrite();
                        if (pCmdPacket != null)
                        {
                           
                            pCmdPacket.WriteShort((short)ENetModule.Net_Mall);
                            pCmdPacket.WriteByte((sbyte)EMallID.EMA_COMPOSE_CURRENCY_DEBRIS);
                            pCmdPacket.WriteInt(m_Cobj.m_pItem.m_iItemID);
                            if (pNet.Send(pCmdPacket))
                            {
                                if(IcCommonUIManager.Instance.HeroEquipManage)
                                    IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
                            }
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }  
}
