/*
 * Runs the panel for polishing a selected item by feeding it materials from the backpack.
 * UpdateInfo comes first: it stores the role and item, shows the item's end attributes (plus
 * locked ones for strengthening types), decides through m_iMsg whether polishing is allowed, and
 * rebuilds the material list. Material widgets call ChangeMaterial to add or remove selections in
 * m_Materials, which moves the experience slider and recomputes the cost in m_iNeedMoney. The
 * polish button checks the state, asks for confirmation and sends one request packet. XiLianReturn
 * then reads the server reply, applies the attribute gains and the new experience, and refreshes
 * the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcNewPolishedUI : MonoBehaviour
{
    /// <summary>
    /// The button index given to each listener is cast straight to this enum, so the order of
    /// m_allButtons in the inspector must match these values.
    /// </summary>
    private enum Button_Type
    {
        BT_XiLian,
        BT_Select,
        BT_Max,
    };

    private const int MAX_BUTTON_NUM = 2; // 按钮个数

    /// <summary>
    /// Indexed by the item's quality value minus one and charged once per full experience bar, so
    /// quality value 3 costs 10000 per bar.
    /// </summary>
    private static int[] POLISHED_NEED_MONEY = new int[] { 0, 5000, 10000, 20000, 40000 };                  // 洗练花费的太极豆
    /// <summary>
    /// Stays a failure until UpdateInfo finds an end attribute below its maximum and sets it to OK,
    /// or sets Msg_Err_NoEndAttr when none can grow. SendCheckPolishedItem shows this message and
    /// refuses to send unless it is OK.
    /// </summary>
    private EToClientMsg m_iMsg = EToClientMsg.Msg_Fail;
    private IcRole m_selRole;               // 操作角色
    private CIsObject m_selCobj;            // 操作物品

    /// <summary>
    /// Filled by UpdateMaterial with one widget per backpack material and emptied by ClearMaterial.
    /// ClickAllMaterial walks it to auto-select every material.
    /// </summary>
    private List<IcPolishedItem> m_pAllMaterial = new List<IcPolishedItem>();         //列表内所有材料

    private GameObject m_effect;            // 洗练成功特效

    #region

    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM]; // 按钮

    [SerializeField]
    private GameObject m_propInfoPrefab; // 点击物品弹出界面

    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private UILabel m_itemMatNum;

    [SerializeField]
    private GameObject m_slotSelParent; // 选中物品
    [SerializeField]
    private GameObject m_slotMatParent; // 洗练材料
    [SerializeField]
    private GameObject m_slotPrefab;

    private IcSlot m_selItemSlot;
    private IcSlot m_matSlot;
    

    [SerializeField]
    private UILabel[] m_oRoleAttr = new UILabel[4];
    [SerializeField]
    private GameObject[] m_oRoleAttrEffBg = new GameObject[4];

    [SerializeField]
    private GameObject m_MaterialsObj; // 材料

    [SerializeField]
    private GameObject m_templateItem; // 材料模板

    [SerializeField]
    private UISlider m_slider; // 滑动进度条

    [SerializeField]
    private UILabel m_polishedExp; // 洗练进度文本

    [SerializeField]
    private UILabel m_needMoney;
    /// <summary>
    /// Recomputed by UpdateSlider on every selection change; it is written into the request packet
    /// as the amount to spend.
    /// </summary>
    private int m_iNeedMoney;

    private int m_iSumMaterialExp;
    /// <summary>
    /// Starts as the item's experience within its current bar and grows or shrinks by each selected
    /// or removed material's polishing experience.
    /// </summary>
    private int m_tmpMaterialExp;
    /// <summary>
    /// Maps each selected material object to the number of times it was clicked. The request packet
    /// sends each count as a short.
    /// </summary>
    private Dictionary<CIsObject, int> m_Materials = new Dictionary<CIsObject, int>();

    /// <summary>
    /// Set when no end attribute can grow; UpdateSlider then shows a full bar and "(max)" in place
    /// of the experience numbers.
    /// </summary>
    private bool m_bPolishedMax;

    [SerializeField]
    private IcMakePanelManage m_makePanelManage;

    #endregion

    #region 拆除代码

    [SerializeField]
    private GameObject m_materialDefaultParent; // 工作台材料的父结点 @add
    [SerializeField]
    private GameObject m_materialDefaultPrefab; // 工作台材料的预设 @add

    #endregion

    [SerializeField]
    private GameObject m_effectPrefab;

	// Use this for initialization
	private void Start () {
        
        InitButtons();
	}

    // 默认按钮添加委托
    private void InitButtons()
    {
        // Each button is registered with its own index, which is how OnTriggerButton tells the
        // buttons apart.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += new UIEventListener.VoidDelegateIndex(OnTriggerButton);
        }
    }

    /// <summary>
    /// 当析构时移除添加的委托
    /// </summary>
    private void OnDestroy()
    {
        // Removing a new delegate instance works because delegates built from the same target and
        // method compare equal.
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= new UIEventListener.VoidDelegateIndex(OnTriggerButton);
        }
    }

    // 按钮的处理
    private void OnTriggerButton(GameObject go, int index)
    {
        Button_Type btType = (Button_Type)index;
        switch (btType)
        {
            case Button_Type.BT_XiLian:
                {
                    SendCheckPolishedItem(EPolishedType.POLISHED_COMMAN);
                }
                break;

            case Button_Type.BT_Select:
                {
                    ClickAllMaterial();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 发送洗练界面到服务器
    /// </summary>
    private void SendCheckPolishedItem(EPolishedType iType)
    {
        // The global click gate comes first, so a blocked click never shows an error message.
        if (!CGameWorld.CanClick)
        {
            return;
        }
        if (m_selCobj == null)
            return;

        if (m_iMsg != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(m_iMsg);
            return;
        }

        // Nothing is sent until at least one material is selected.
        if (m_Materials.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseSelectMat"));
            return;
        }

        // The limit counts distinct material objects, not the total of their clicked counts.
        if (m_Materials.Count > 100)
        {
            IcMessageQueue.PushMessage(Language.Get("TextChooseTooMore"));
            return;
        }

        // 检测玩家是否有足够的洗练费用
        if (m_iNeedMoney > 0)
        {
            // The player's currency is checked before the confirmation box appears; failing this
            // check shows the gold error and stops.
            if (!CGameWorld.MainRole().TryUseTongBan(m_iNeedMoney))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
                return;
            }

            // On OK the box calls confirmPolish, which may still ask a second question before
            // sending.
            IcMessageBox.ShowMessage(string.Format(Language.Get("TextPolishTips"), m_iNeedMoney),
                Language.Get("OK"), Language.Get("Cancel"), confirmPolish);
        }
        else
        {
            // With no cost, both confirmations are skipped and the request goes out at once.
            SendPolishedItems(null);
        }
    }

    private void confirmPolish(object prm)
    {
        // The first qualifying material is enough to ask again, and that box sends on
        // confirmation; if none qualifies, the request is sent directly.
        foreach (CIsObject o in m_Materials.Keys)
        {
            // A second confirmation is only asked for when a material other than item 20016 has
            // green quality or higher.
            if (o != null && o.QueryItem() != null
                && o.QueryItem().m_iItemID != 20016
                && o.QueryItem().m_eQLvl >= EIsQuality.EIS_Green)
            {
                IcMessageBox.ShowMessage(Language.Get("TextAskPolished"), SendPolishedItems);
                return;
            }
        }
        SendPolishedItems(null);
    }

    /// <summary>
    /// 发送洗练命令包
    /// </summary>
    private void SendPolishedItems(object[] args)
    {
        // Sends the request in this order: short command id, byte operate type, int item id, int
        // role data id or 0 when no role is set, int cost, byte number of entries, then an int
        // object id and a short count for each material.
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet == null)
        {
            return;
        }
        CG_CmdPacket packet = mapNet.BeginWrite();
        if (packet == null)
        {
            return;
        }
        packet.WriteShort((short)CG_CmdID.C2LS_REQUEST_GAME_OPERATE);
        packet.WriteByte((sbyte)EGameOperate_Type.GameOperate_Polished);
        packet.WriteInt((int)m_selCobj.m_oId);
        packet.WriteInt(m_selRole == null ? 0 : m_selRole.m_iDataId);
        packet.WriteInt(m_iNeedMoney);
        packet.WriteByte((sbyte)m_Materials.Count);
        foreach (KeyValuePair<CIsObject, int> kvp in m_Materials)
        {
            packet.WriteInt((int)kvp.Key.m_oId);
            packet.WriteShort((short)kvp.Value);
        }
        // The panel manager waits for a reply only if the send succeeds; XiLianReturn handles that
        // reply.
        if (mapNet.Send(packet))
        {
            if (m_makePanelManage != null)
            {
                m_makePanelManage.BeginWait();
            }
        }
    }

    /// <summary>
    /// Resets the labels, slots, carried experience and selection, but keeps m_selRole, m_selCobj
    /// and m_iMsg.
    /// </summary>
    public void ClearInfo()
    {
        ClearAttr();

        ItemName = string.Empty;
        ItemMatNum = "0";

        m_tmpMaterialExp = 0;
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
        m_bPolishedMax = false;
        ClearMaterial();
        
    }

    void ShowItemInfoDetail(GameObject go)
    {
        // Opens the item detail popup under this panel's parent; the z of -500 places it in front
        // of the panel.
        GameObject go_item = CUtil.AddChild(transform.parent.gameObject, m_propInfoPrefab);
        go_item.transform.localPosition = new Vector3(0, 0, -500);
        IcEquipItemInfoUi equipItemUI = go_item.GetComponent<IcEquipItemInfoUi>();
        equipItemUI.InitItemData(m_selCobj.QueryItem());
    }

    public void UpdateInfo(IcRole role, CIsObject cobj)
    {
        ClearInfo();

        if (role == null || cobj == null)
            return;

        m_selRole = role;
        m_selCobj = cobj;
        // Only experience inside the current bar is carried: stored experience 250 with a bar of
        // 100 starts the slider at 50.
        m_tmpMaterialExp = cobj.QueryData().GetAttr(EAttribute.Exp) % cobj.GetMaxPolishedExp();

        ItemName = m_selCobj.QualityName;

        // Without these three references the slots and attribute rows are not built, and m_iMsg
        // keeps whatever value it had before.
        if (m_slotSelParent == null || m_slotMatParent == null || m_slotPrefab == null)
            return;

        // The selected-item slot is created once and reused by later calls. Its click handler
        // opens the detail popup.
        if (m_selItemSlot == null)
        {
            GameObject go_slotSel = CUtil.AddChild(m_slotSelParent, m_slotPrefab);
            go_slotSel.transform.localPosition = new Vector3(102, 151, 0);
            m_selItemSlot = go_slotSel.GetComponent<IcSlot>();
            UIEventListener.Get(go_slotSel).onClick += ShowItemInfoDetail;
        }
     
        if (m_selItemSlot != null)
        {
            m_selItemSlot.ServedObj = m_selCobj;
        }

        CIsItem cItem = m_selCobj.QueryItem();
        CIsData cData = m_selCobj.QueryData();
        CIsAttrData attrData = null;
        
        CItemManager cManager = CGameWorld.GetItemManager();
        string str = string.Empty;

        // End attributes fill the four label rows from the top, so each index is used both for
        // cm_endAttr and for the label arrays.
        int baseAttrCount = cData.m_iCountEndAttr;
        int addEndCount = 0;

        if (baseAttrCount > 0)
        {
            for (int i = 0; i < baseAttrCount; i++)
            {
                attrData = cData.m_endAttr[i];
                if (null != m_oRoleAttr[i] && attrData.m_iIndex > 0)
                {
                    str = string.Format("{0}",attrData.m_iValid);
                    m_oRoleAttrEffBg[i].SetActive(true);
                    // An attribute below its maximum allows polishing and shows current and
                    // maximum values; one at its maximum uses the max format.
                    if (attrData.m_iValid < attrData.m_pAttr.m_iAttrNum.Max)
                    {
                        m_iMsg = EToClientMsg.eToClientMsg_OK;
                        ++addEndCount;
                        m_oRoleAttr[i].text = string.Format(Language.Get("TextPolishFormatlbl"),
                                                                        CRoleDefine.GetRoleAttrString(attrData.m_iIndex),
                                                                        str, attrData.m_pAttr.m_iAttrNum.Max);
                    }
                    else
                    {
                        m_oRoleAttr[i].text = string.Format(
                                                        Language.Get("TextPolishFormatMax"),
                                                        CRoleDefine.GetRoleAttrString(attrData.m_iIndex),
                                                        str
                                                        );
                    }
                }
            }
        }
        else
        {
            m_oRoleAttr[0].text = Language.Get("TextPolishNone");
        }

        // 显示未开放的属性
        int lockAttrCount = 0;
        // Only strengthening item types list the attributes that are not yet open, in gray, in the
        // rows left after the end attributes.
        if (CItemDefine.IsStrengthType(cItem.m_eType))
        {
            List<stOtherAttr> notOpenAttrs = cManager.GetNotOpenOtherAttr(cItem.m_iItemID, cData.GetAttr(EAttribute.Lvl));
            if (notOpenAttrs != null && notOpenAttrs.Count > 0)
            {
                CIsObjectAttr objAttr = null;
                stOtherAttr otherAttr = null;
                // The loop stops at row 4: with 2 end attributes and 3 locked ones, rows 2 and 3
                // show the first two locked ones.
                for (int i = baseAttrCount; i < (notOpenAttrs.Count + baseAttrCount) && i < 4; ++i)
                {
                    otherAttr = notOpenAttrs[i - baseAttrCount];
                    if (otherAttr == null)
                    {
                        continue;
                    }
                    objAttr = cManager.FindObjectAttr(otherAttr.m_iAttrId);
                    if (objAttr == null)
                    {
                        continue;
                    }
                    ++lockAttrCount;
                    str = string.Format("{0}:{1}({2})",
                                            CRoleDefine.GetRoleAttrString(objAttr.m_iIndex),
                                            otherAttr.m_iAttrNum,
                                            string.Format(Language.Get("StrengthOpenLvl"), otherAttr.m_iOpenLvl));
                    m_oRoleAttr[i].text = IcColorDB.GetColorFormatStr(IcColorDB.gray, str);
                }
            }
        }

        // When no attribute can still grow, polishing is blocked and the slider is pinned at full.
        if (addEndCount <= 0)
        {
            m_iMsg = EToClientMsg.Msg_Err_NoEndAttr;
            m_bPolishedMax = true;
        }

        UpdateMaterial();
    }

    /// <summary>
    /// Both properties are write-only and do nothing when their label is not assigned.
    /// </summary>
    string ItemName { set { if (m_itemName != null)
                            {   m_itemName.text = value; } } }

    string ItemMatNum { set {
                            if (m_itemMatNum != null)
                            {
                                m_itemMatNum.text = value;
                            } } }

    private void ClearAttr()
    {
        // Assumes all four labels and backgrounds are assigned.
        for (int i = 0; i < 4; i++)
        {
            m_oRoleAttr[i].text = string.Empty;
            m_oRoleAttrEffBg[i].SetActive(false);
        }
    }

    #region

    /// <summary>
    /// 列出所有的洗练物品
    /// </summary>
    private void UpdateMaterial()
    {
        ClearMaterial();

        // 添加洗练物品
        IcPolishedItem temp = null;
        // Material candidates are taken from the main role's backpack by the polishing item types
        // and sorted with ComparerPolished before widgets are made.
        List<CIsObject> items = CGameWorld.MainRole().GetBackPack().GetItemByTypes(CItemDefine.PolishedType);
        items.Sort(ComparerPolished);

        for (int i = 0; i < items.Count; i++)
        {
            temp = CUtil.AddChild(m_MaterialsObj, m_templateItem).GetComponent<IcPolishedItem>();
            if (null != temp)
            {
                m_pAllMaterial.Add(temp);
                temp.UpdateInfo(items[i], this);
                // Only the first, best-ranked material widget gets the function guide marker.
                if (0 == i)
                {
                    IcFunctionGuideUI functionGuide = temp.gameObject.AddComponent<IcFunctionGuideUI>();
                    if (null != functionGuide)
                    {
                        functionGuide.m_type = EFunctionGuideType.EFT_XiLianCaiLiao;
                        functionGuide.m_keyId = 2;
                        functionGuide.Init();
                    }
                }
            }
        }

        // With no materials at all, the current function guide is removed.
        if (items.Count == 0)
        {
            IcNewGuideManagerUI.Instance.DeleteFunctionGuide();
        }

        // The grid and draggable panel must be repositioned after the children are rebuilt, or the
        // new widgets keep stale positions.
        m_MaterialsObj.GetComponent<UIGrid>().Reposition();
        m_MaterialsObj.GetComponent<UIDraggablePanel>().ResetRelative();

        m_Materials.Clear();
        // A zero step redraws the slider, experience text and cost from the carried experience
        // alone.
        UpdateSlider(0);
    }

    private void ClickAllMaterial()
    {
        // Same block as in ChangeMaterial: when no attribute can grow, auto-selection is refused
        // with a message.
        if (m_iMsg == EToClientMsg.Msg_Err_NoEndAttr)
        {
            IcMessageQueue.PushMessage(Language.Get("TextPolishedNum"));
            return;
        }
        for (int i = 0; i < m_pAllMaterial.Count; i++)
        {
            m_pAllMaterial[i].AutoClick();
        }
    }

    /// <summary>
    /// Sort order: nulls first, then items of type EIS_POLISHED before other types, then higher
    /// quality first. A polished-type item of quality 1 comes before a non-polished item of quality
    /// 5.
    /// </summary>
    public static int ComparerPolished(CIsObject x, CIsObject y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else if (y == null)
        {
            return 1;
        }
        else if (EIsType.EIS_POLISHED == x.m_pItem.m_eType & EIsType.EIS_POLISHED != y.m_pItem.m_eType)
        {
            return -1;
        }
        else if (EIsType.EIS_POLISHED == y.m_pItem.m_eType & EIsType.EIS_POLISHED != x.m_pItem.m_eType)
        {
            return 1;
        }
        int qx = (int)x.m_pItem.m_eQLvl;
        int qy = (int)y.m_pItem.m_eQLvl;
        if (qx > qy)
        {
            return -1;
        }
        else if (qx < qy)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 清除界面中已选的洗练材料
    /// </summary>
    private void ClearMaterial()
    {
        // Destroys every material widget and clears both the selection and the widget list. It
        // then shows the select button in place of the polish button.
        CUtil.DeleteAllChildren(m_MaterialsObj);
        m_slider.sliderValue = 0;
        m_polishedExp.text = string.Empty;
        m_Materials.Clear();
        m_pAllMaterial.Clear();
        ShowSelect(true);
    }

    /// <summary>
    /// 全选/全部取消按钮转换
    /// 全选与取消对应
    /// </summary>
    /// <param name="bShow"></param>
    private void ShowSelect(bool bShow)
    {
        // The two buttons are always toggled together, so exactly one of them is visible.
        m_allButtons[(int)Button_Type.BT_XiLian].SetActive(!bShow);
        m_allButtons[(int)Button_Type.BT_Select].SetActive(bShow);
    }

    /// <summary>
    /// 添加或减少洗练材料
    /// 减少与点击物品摆放位置对应
    /// </summary>
    /// <param name="pObject"></param>
    /// <param name="bAdd"></param>
    public bool ChangeMaterial(CIsObject pObject, bool bAdd)
    {
        if (pObject == null || pObject.QueryData() == null || pObject.QueryItem() == null)
        {
            return false;
        }
        ShowEffect(false);
        if (bAdd)
        {
            if (m_iMsg == EToClientMsg.Msg_Err_NoEndAttr)
            {
                IcMessageQueue.PushMessage(Language.Get("TextPolishedNum"));
                return false;
            }
            // Adding is refused once more than 100 distinct materials are held. Repeated clicks on
            // the same material only raise its count.
            if (m_Materials.Count > 100)
            {
                return false;
            }
            if (m_Materials.ContainsKey(pObject))
            {
                m_Materials[pObject] += 1;
            }
            else
            {
                m_Materials.Add(pObject, 1);
            }
        }
        else
        {
            // Removing a material that is not selected is refused; a count of 1 or less drops the
            // entry, so no zero counts remain in the map.
            int count = 0;
            if (!m_Materials.TryGetValue(pObject, out count))
            {
                return false;
            }
            if (count <= 1)
            {
                m_Materials.Remove(pObject);
            }
            else
            {
                m_Materials[pObject] -= 1;
            }
        }

        // The polish button appears as soon as one material is selected, and the select button
        // returns when the map is empty.
        ShowSelect((m_Materials.Count < 1));

        UseMaterial(pObject, bAdd);

        return true;
    }

    private void UseMaterial(CIsObject pObj, bool bAdd)
    {
        if (pObj == null)
        {
            return;
        }
        // A material with zero polishing experience still changes the selection counts but leaves
        // the slider and cost unchanged.
        int iAddNum = pObj.GetPolishedExp();
        if (iAddNum == 0)
            return;

        if (bAdd)
        {
            UpdateSlider(iAddNum);
        }
        else
        {
            UpdateSlider(-iAddNum);
        }
    }

    private void UpdateSlider(int iAddNum = 0)
    {
        if (m_selCobj == null)
            return;

        // When the item is at its maximum, only the slider and text are set; m_iNeedMoney and the
        // cost label keep their last values.
        if (m_bPolishedMax)
        {
            if (null != m_slider)
            {
                m_slider.sliderValue = 1;
            }
            m_polishedExp.text = "(max)";
        }
        else
        {
            int iMaxPolishedExp = m_selCobj.GetMaxPolishedExp();

            m_tmpMaterialExp += iAddNum;
            // The slider is clamped to 0..1 while the text shows the raw total, so 250 with a bar
            // of 100 shows a full slider and "250/100".
            float fValue = Mathf.Clamp01((float)m_tmpMaterialExp / (float)iMaxPolishedExp);
            if (null != m_slider)
            {
                m_slider.sliderValue = fValue;
            }

            
            m_polishedExp.text = string.Format("{0}/{1}", m_tmpMaterialExp, iMaxPolishedExp);

            // Integer division gives the number of whole bars: 250 / 100 = 2, so a quality-3 item
            // costs 10000 × 2 = 20000.
            int num = m_tmpMaterialExp / iMaxPolishedExp;

            if (num > 0)
            {
                m_iNeedMoney = POLISHED_NEED_MONEY[(int)m_selCobj.QueryItem().m_eQLvl - 1] * num;
            }
            else
            {
                m_iNeedMoney = 0;
            }

            // The player's gold is shown green when it covers the cost and red otherwise.
            int money = CGameWorld.MainRole().GetSaveAttr((int)EAttribute.Gold);
            Color color = money >= m_iNeedMoney ? Color.green : Color.red;
            m_needMoney.text = string.Format("{0}/{1}",
                              m_iNeedMoney.ToString("N0"),
                              IcColorDB.GetColorFormatStr(color, money.ToString("N0")));
        }
    }

    public void XiLianReturn(CG_CmdPacket pPacket)
    {
        if (m_selCobj == null || m_selCobj.QueryData() == null)
            return;

        // Reply layout: sbyte result, int role id, int item id, sbyte end count; if the count is
        // positive, entries of sbyte status, sbyte index and short gain until a non-OK status;
        // then int new experience. An early return leaves the rest of the packet unread.
        EToClientMsg type = (EToClientMsg)pPacket.ReadSByte();
        if (type != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(type);
            return;
        }
        int roleId = pPacket.ReadInt();
        int itemId = pPacket.ReadInt();
        // Replies for any other item are ignored, so an item switched while the reply was pending
        // is not changed.
        if (itemId != m_selCobj.m_oId)
            return;

        var cData = m_selCobj.QueryData();

        sbyte endCount = pPacket.ReadSByte();
        if (endCount > 0)
        {
            if (m_selRole != null)
            {
                if (roleId != m_selRole.m_iDataId)
                    return;

                // The item is taken off the role, and the servant off its host, before the
                // attributes change; both are put back afterwards in reverse order.
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);
                }
                m_selRole.GetEquipBox().PetDetachItem(m_selCobj);
            }
            List<string> lstEndAttr = new List<string>();
            while (true)
            {
                type = (EToClientMsg)pPacket.ReadSByte();
                if (type != EToClientMsg.eToClientMsg_OK)
                {
                    break;
                }

                sbyte index = pPacket.ReadSByte();
                int value = pPacket.ReadShort();
                // Each gain is added to the end attribute at the index the server sent, and is
                // also listed as green popup text.
                cData.m_endAttr[index].AddAttr(value);
                lstEndAttr.Add(IcColorDB.GetColorFormatStr(Color.green, string.Format("{0}: +{1}",
                    CRoleDefine.GetRoleAttrString(cData.m_endAttr[index].m_iIndex), value)));
            } // while
            if (m_selRole != null)
            {
                m_selRole.GetEquipBox().PetAttachItem(m_selCobj);
                if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
                {
                    m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
                }
                // When the polished role is the current fighting role, its attributes are copied
                // across to the fight role.
                if (m_selRole.m_iDataId == CGameWorld.FightRole().m_iDataId)
                {
                    CGameWorld.FightRole().CopyAttr(m_selRole);
                }
            }
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(lstEndAttr);
            }
            UpdateEndAttr();
        }
        // The new experience is stored whether or not any attribute grew; the material list is
        // then rebuilt from the backpack.
        int exp = pPacket.ReadInt();
        cData.SetAttr(EAttribute.Exp, exp);
        if (m_makePanelManage != null)
        {
            m_makePanelManage.RefreshPlayerItemInfo(null);
        }
        ShowEffect(true);
        UpdateMaterial();
    }
    /// <summary>
    /// 刷新物品的显示
    /// </summary>
    private void UpdateEndAttr()
    {
        // Redraws the end attribute rows after a successful polish, showing values at their
        // maximum in green with NGUI color tags.
        if (m_selCobj == null)
            return;

        IcCommonUIManager.Instance.PlaySingleSound(IcAudioData.Query("qiang03"));

        var cData = m_selCobj.QueryData();
        CIsAttrData attrData = null;
        string str = string.Empty;
        for (int i = 0; i < cData.m_iCountEndAttr; i++)
        {
            attrData = cData.m_endAttr[i];
            if (null != m_oRoleAttr[i] && attrData.m_iIndex > 0)
            {
                if (attrData.m_iValid >= attrData.m_pAttr.m_iAttrNum.Max)
                {
                    str = string.Format("[00ff00]{0}[-]", attrData.m_iValid);
                }
                else
                {
                    str = string.Format("{0}", attrData.m_iValid);
                }
                
                m_oRoleAttr[i].text = string.Format("{0}:{1}",
                                                    CRoleDefine.GetRoleAttrString(attrData.m_iIndex),
                                                   str);
            }
        }
    }

    /// <summary>
    /// Only the success case does anything. Any earlier effect is destroyed first so that just one
    /// plays, and a coroutine removes it after one second.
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
                m_effect.transform.localPosition = new Vector3(102, 151, -100);
                StartCoroutine(DestoryCor());
            }
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang03"));
        }
    }

    /// <summary>
    /// Destroys whatever object m_effect holds one second after it is started.
    /// </summary>
    IEnumerator DestoryCor()
    {
        yield return new WaitForSeconds(1.0f);
        if (m_effect != null)
        {
            CUtil.Destroy(m_effect);
        }
    }
    #endregion
}
