/*
 * Fills an NGUI item-detail popup for one item or owned object, and turns its buttons into
 * actions: equipping, using, compounding or plundering debris, forging, sharing to chat, selling,
 * buying from shop lists, and jumping to the screens an item is obtained from. Callers pick an
 * entry point: InitItemData for a bare item; InitData for an owned object, which calls
 * InitItemData first, then overwrites labels with the object's own values and runs JudgeIsEquip;
 * or InitDebrisData/InitVipDebrisData for shop and plunder views, which also store the purchase
 * context that TriggerBuyButton reads. State written during a fill (m_pNowItem, m_pNowObject,
 * m_itemIndex, m_hechengOrQiangDuoIndex, m_fenJieOrSellIndex, m_chuchustr) is what the click
 * handlers read, so a fill has to come before the clicks that depend on it. Handlers are bound in
 * OnEnable and Start. ClosePanel hides or destroys the popup according to the isDestory flag from
 * the last fill.
 */
using UnityEngine;

/// <summary>
/// 装备默认弹出页面
/// </summary>
public class IcEquipItemInfoUi : MonoBehaviour
{
		#region 内部结构体定义

		//道具说明名称所占的位置
		private const int ID_TXT_ITEM_NAME								= 0;	// 名称
		/// <summary>
		/// Indices into m_oItemLabel. MAX_ID_TXT_ITEM_NUM sizes that array and bounds the clearing
		/// loop in ClearAll, so any new label index must stay below it.
		/// </summary>
		private const int ID_TXT_ITEM_ZHANLI							= 1;	// 战斗力
		private const int ID_TXT_ITEM_TUIJIAN							= 2;	// 推荐
		private const int ID_TXT_ITEM_METIRE							= 3;	// 是否可用
        private const int ID_TXT_ITEM_MINGKE                            = 4;    // 铭刻信息
        private const int MAX_ID_TXT_ITEM_NUM = 5;

        /// <summary>
        /// Sizes the two base-attribute value labels, and doubled, the four end-attribute value
        /// labels. The name array is three times as large (6): slot 0 holds the first base
        /// attribute name, and slots 2 to 5 hold end-attribute names, written as index + 2.
        /// </summary>
        private const int MAX_ITEM_ATTR_NUM = 2;

        /// <summary>
        /// Values of m_hechengOrQiangDuoIndex. HandleDebrisEvent chooses one by comparing owned and
        /// needed debris counts, and OnTriggerHeChengButton reads it. The initial -1 matches
        /// neither, so a click does nothing.
        /// </summary>
        private const int HECHENG_INDEX                                  = 0;   // 合成
        private const int QIANGDUO_INDEX                                 = 1;   // 抢夺

        /// <summary>
        /// Values of m_itemIndex set by JudgeIsEquip. TriggetEquipButton acts only on values 0 to 2
        /// and switches on them to equip, use or compound.
        /// </summary>
        private const int EQUIP_WEAPON_NUM                               = 0;   // 当前可穿
        private const int EQUIP_PROPS_NUM                                = 1;   // 当前不可穿
        private const int EQUIP_DEBRIS_NUM                               = 2;   // 碎片

		/// <summary>
		/// Indices into m_operateButtons, which MAX_BUTTON_NUM sizes. IsOperateButtonsNull checks
		/// only indices 0 through SELL_BUTTON_NUM before InitOperateButtons binds nine click
		/// handlers; COLLIDER_NUM gets none. The three CHUCHU entries pair with m_chuchustr slots 0
		/// to 2.
		/// </summary>
		private const int EQUIP_BUTTON_NUM								= 0;
		private const int MAKE_BUTTON_NUM								= 1;
		private const int SHOW_BUTTON_NUM								= 2;
		private const int SELL_BUTTON_NUM								= 3;
		private const int COLLIDER_NUM									= 4;
		private const int CHUCHU_01										= 5;
		private const int CHUCHU_02										= 6;
		private const int CHUCHU_03										= 7;
		private const int CHUCHU_CLOSE									= 8;
		private const int TIJIANJIAN_SWITCH								= 9;	// 带推荐件切换按钮
        private const int MAX_BUTTON_NUM = 10;

		/// <summary>
		/// Number of source entries the source panel can show. It sizes m_chuchuLabs and
		/// m_chuchustr and bounds the index accepted by TriggerChuChuButton.
		/// </summary>
		private const int MAX_CHUCHU_NUM								= 3;
		#endregion

		#region 公共变量定义



		#endregion 变量定义

		#region 私有变量定义

		/// <summary>
		/// The two views toggled by TriggerSwitchTuiJian; m_equipIndex starts at INFO_EQUIP.
		/// </summary>
		private const int INFO_EQUIP									= 0;	// 装备信息
		private const int TUIJIAN_EQUIP									= 1;	// 推荐件

		#endregion

		#region 外部面板引用定义
#pragma warning disable 649
		// 物品插槽
		[SerializeField]
		private GameObject 	m_templateSlot;
		[SerializeField]
		private GameObject 	m_nowSlot;
		/// <summary>
		/// Slot component created once from m_templateSlot under m_nowSlot. It persists across
		/// refills and is rebuilt only when the reference is null.
		/// </summary>
		private IcSlot		m_nowItemSlot;

		/// <summary>
		/// m_pNowItem is the item behind the popup; in the debris case it is the debris item
		/// itself. m_pNowObject is the owned instance and is set only by InitData. ClearAll nulls
		/// both at the start of every fill.
		/// </summary>
		private CIsItem		m_pNowItem;
		private CIsObject	m_pNowObject;
		/// <summary>
		/// Written by every Init call. ClosePanel hides the popup when this is false and destroys
		/// it when true.
		/// </summary>
		private bool		m_isDestory;	// 隐藏的要保留

#pragma warning restore 649
		[SerializeField]
		private UILabel[]     m_oItemLabel                                 = new UILabel[MAX_ID_TXT_ITEM_NUM];
        [SerializeField]
        private UILabel[]     m_oattrnameLabel                             = new UILabel[MAX_ITEM_ATTR_NUM * 3];
        [SerializeField]
        private UILabel[]     m_oAttrLabel                                 = new UILabel[MAX_ITEM_ATTR_NUM];
        [SerializeField]
        private UILabel[]     m_oEndAttrLabel                              = new UILabel[MAX_ITEM_ATTR_NUM * 2];
        /// <summary>
        /// Stays -1 until HandleDebrisEvent picks compound or plunder.
        /// </summary>
        private int           m_hechengOrQiangDuoIndex                     = -1;
        /// <summary>
        /// JudgeIsEquip sets this to SELL_BUTTON_NUM or SHOW_BUTTON_NUM for items below EIS_Widh
        /// quality. TriggerSellButton sends it as one byte, and only when it equals one of the two
        /// EPutOutResult values it checks.
        /// </summary>
        private sbyte         m_fenJieOrSellIndex                          = -1;
        private Color         m_pCol                                       = new Color(0.94f, 0.05f, 0.05f, 1);
        /// <summary>
        /// Equip-button mode, one of the EQUIP_*_NUM values. At -1, TriggetEquipButton ignores
        /// clicks.
        /// </summary>
        private int           m_itemIndex                                  = -1;

        #region 原有装备通用信息界面
        [SerializeField]
        private GameObject m_normalInfo;
#pragma warning disable 649
        [SerializeField]
        private GameObject[] m_operateButtons     = new GameObject[MAX_BUTTON_NUM];
        [SerializeField]
        private GameObject m_jiHuoInfo;
	    [SerializeField]
	    private GameObject m_taoZhuangInfo;
	    [SerializeField]
		private UILabel	m_itemType;
	    
		// 合成按钮
		[SerializeField]
		private GameObject	m_heChengButton;
        [SerializeField]
		private BoxCollider m_heChengCollider;
        [SerializeField]
        private UISprite    m_heChengBg;
		[SerializeField]
		private UILabel 	m_hechengOrqiangduo;
		[SerializeField]
		private GameObject 	m_heiShiPart;
#pragma warning restore 649
		/// <summary>
		/// Shop context stored by InitDebrisData and InitVipDebrisData. TriggerBuyButton uses
		/// m_heishiType to pick the currency and writes both values into the buy packet, m_index as
		/// a single byte.
		/// </summary>
		private EHeiShiType m_heishiType = EHeiShiType.EHS_HeiShi_YuanZheng;
		private int 		m_index	=-1;
	
		[SerializeField]
		private GameObject	m_pCloseButton;
	

        // 角色实例
        private IcRole m_pNowRole;
		/// <summary>
		/// After either shop entry point, at most one of these is non-null, because each entry
		/// point clears the other. TriggerBuyButton runs the branch for whichever one is set.
		/// </summary>
		private stYuanZhengShopData	m_yzShopData;
		private stVipShopData		m_vipShopData;
		[SerializeField]
		private GameObject			m_buyButton;
        #endregion 外部面板引用定义

		#region 除出部分
		[SerializeField]
		private GameObject		m_chuChuButton;			// 除出按钮
	    [SerializeField]
		private GameObject		m_chuchuPart;
		[SerializeField]
		private UILabel[]		m_chuchuLabs = new UILabel[MAX_CHUCHU_NUM];
		// 碎片除出
		private string[]		m_chuchustr	= new string[MAX_CHUCHU_NUM];
		[SerializeField]
		private UILabel			m_suiPianName;
		[SerializeField]
		private UISprite		m_suiPianIcon;
		[SerializeField]
		private GameObject		m_chuChuSlotParent;
		/// <summary>
		/// Item whose sources were last shown. The dig-treasure jump maps its id to a land.
		/// </summary>
		private CIsItem			m_chuChuItem;
		#endregion

		#region 装备推荐件部分
	    [SerializeField]
	    private GameObject m_equipInfoPart;
	    [SerializeField]
	    private GameObject m_equipTuiJianPart;
	    [SerializeField]
		private UILabel m_tuiJianLab;
	    /// <summary>
	    /// Current view of the recommend toggle.
	    /// </summary>
	    private int m_equipIndex = (int)INFO_EQUIP;
	    [SerializeField]
	    private GameObject m_tuiJianPrefab;
	    /// <summary>
	    /// Rows spawned by InitTuiJianPart, kept so the next fill can destroy them before adding
	    /// new ones.
	    /// </summary>
	    private System.Collections.Generic.List<GameObject> m_tuiJianRows = new System.Collections.Generic.List<GameObject>();
		#endregion

#pragma warning restore 649


		#endregion 外部面板引用定义

        /// <summary>
        /// 清空界面上的数据
        /// </summary>
        private void ClearAll()
        {
            // Empties the text fields, then drops item, role and object so nothing from the
            // previous fill remains. InitItemData relies on this running before it writes
            // anything.
            for (int index = 0; index < MAX_ID_TXT_ITEM_NUM; index++)
            {
                m_oItemLabel[index].text = string.Empty;
            }

            for (int index = 0; index < MAX_ITEM_ATTR_NUM; index++)
            {
                m_oAttrLabel[index].text = string.Empty;
            }

            ClearDataAttr();
            m_pNowItem = null;
            m_pNowRole = null;
            m_pNowObject = null;
        }

        /// <summary>
        /// 清空自定义属性列表的显示
        /// </summary> 
        private void ClearDataAttr()
        {
            // Four passes match the four end-attribute value labels and name slots 2 to 5. Name
            // slot 0 is left for UpdateBaseAttr to overwrite.
            for (int index = 0; index < 4; index++)
            {
                m_oEndAttrLabel[index].text = string.Empty;
                m_oattrnameLabel[index + 2].text = string.Empty;
            }
        }

	    /// <summary>
	    /// 初始化碎片数据
	    /// </summary>
	    /// <param name="pItem"></param>
	    /// <param name="isDestory"></param>
	    public void InitDebrisData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, int iBuyIndex = -1, stYuanZhengShopData data = null)
	    {
			// Shop context is stored before the fill. InitItemData never touches these fields, so
			// TriggerBuyButton still sees them later.
			m_heishiType = type;
			m_index	=	iBuyIndex;
			m_yzShopData = data;
			m_vipShopData = null;

		    bool isDebris = false;
			int debrisVNumOne = 0;
		    // A debris item is displayed as the full item found by its m_iVNum0. The debris itself
		    // is passed along, becomes m_pNowItem, and drives the compound or plunder button in
		    // HandleDebrisEvent.
		    if (pItem.IsDebris())
		    {
				isDebris = true;
			    debrisVNumOne = pItem.m_iItemID;
				CIsItem showItem = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
			    InitItemData(showItem, isDestory, bIsLueDuo, bIsHeiShi, isDebris, pItem);
		    }
		    else
		    {
			    InitItemData(pItem, isDestory, bIsLueDuo, bIsHeiShi);
		    }
		}
        
        /// <summary>
        /// 初始化VIP 碎片 数据
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="isDestory"></param>
        public void InitVipDebrisData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, EHeiShiType type = EHeiShiType.EHS_HeiShi_YuanZheng, stVipShopData data = null)
        {
            // Works like InitDebrisData, except that it keeps the VIP shop data and clears the
            // expedition shop data, so a buy click takes the VIP branch.
            m_heishiType = type;
            m_vipShopData = data;
            m_yzShopData = null;

            bool isDebris = false;
            int debrisVNumOne = 0;
            if (pItem.IsDebris())
            {
                isDebris = true;
                debrisVNumOne = pItem.m_iItemID;
                CIsItem showItem = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
                InitItemData(showItem, isDestory, bIsLueDuo, bIsHeiShi, isDebris, pItem);
            }
            else
            {
                InitItemData(pItem, isDestory, bIsLueDuo, bIsHeiShi);
            }
        }

        /// <summary>
        /// 更新道具信息
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="isDestory"></param>
        public void InitItemData(CIsItem pItem, bool isDestory = true, bool bIsLueDuo = false, bool bIsHeiShi = false, bool isDebris = false, CIsItem debrisItem = null)
        {
            // The close behavior is stored first, so ClosePanel follows this flag even when pItem
            // is null and the method returns early.
            m_isDestory = isDestory;
            ClearAll();
            if (null == pItem)
            {
                return;
            }
            // Hides the equip, show and make buttons. InitData shows them again, and JudgeIsEquip
            // then decides the final set.
            HandleItemDataForButton(false);
            if (!isDebris)
            {
                m_pNowItem = pItem;
            }
            else
            {
                // In the debris case, the debris stays as the current item while the labels below
                // describe the displayed item. If no debris item is given, the displayed item is
                // used instead.
                m_pNowItem = debrisItem == null ? pItem : debrisItem;
            }
			// The slot is created only once per popup instance. Later calls reuse it, and ServedObj
			// is refreshed on every fill; InitData overwrites it afterwards.
			if (null == m_nowItemSlot && null != m_nowSlot && null != m_templateSlot)
			{
				CUtil.DeleteAllChildren(m_nowSlot);
				m_nowItemSlot = CUtil.AddChild(m_nowSlot, m_templateSlot).GetComponent<IcSlot>();
			}
			if (null != m_nowItemSlot)
			{
				m_nowItemSlot.ServedObj = pItem;
				m_nowItemSlot.IsEnable = false;
			}

		    // Runs after m_pNowItem is assigned, because it reads that item's id, part and metier.
		    InitTuiJianPart();
            m_oItemLabel[ID_TXT_ITEM_NAME].text = pItem.QualityName;

			// The metier text may carry a prefix separated by ':'. Only the second piece is shown,
			// so "X:Y" shows "Y"; text without ':' is shown whole.
			string itemMetireStr = CItemDefine.GetItemMetireString(pItem, null);
		    if (itemMetireStr.Split(':').Length > 1)
		    {
			    m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(pItem, null).Split(':')[1];
		    }
		    else
		    {
				m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(pItem, null);
		    }
		    
            // Growth is formatted with two decimals (1.5 shows as "1.50"), and that result is then
            // passed to string.Format as the format string itself.
            m_oItemLabel[ID_TXT_ITEM_ZHANLI].text = string.Format("{0}", pItem.GetZhanLi());
            m_oItemLabel[ID_TXT_ITEM_TUIJIAN].text = string.Format(pItem.GetChengZhang().ToString("F2"));
            // For a bare item, the inscription label shows the item maximum. InitData replaces it
            // with the current count and a percentage.
            m_oItemLabel[ID_TXT_ITEM_MINGKE].text = string.Format("{0}", pItem.m_iMingKeMax);

            // 刷新基础属性信息
            UpdateBaseAttr(pItem);

            Color pextralCol = IcColorDB.GetColor(70, 70, 70, 255);
			// Strength-type and set items list their enhancement extras, with extra i filling
			// value label i. When an extra's open level is 1 or less, it is split at its first
			// '+': "Attack+10" puts "+10" in the value label and "Attack" in name slot i + 2.
			// Extras with a higher open level put the whole string in the value label and leave
			// the name empty.
			if (CItemDefine.IsStrengthType(pItem.m_eType) || pItem.m_pTaoZhuang != null)
			{
				// 精炼类道具入职
				System.Collections.Generic.List<stOtherAttr> otherAttr = CGameWorld.GetItemManager().GetEnhanceOther(pItem.m_iItemID);
				if (null != otherAttr && otherAttr.Count > 0)
				{
					for (int i = 0; i < otherAttr.Count; i++)
					{
						if (null != otherAttr[i])
                        {
                            if (otherAttr[i].m_iOpenLvl > 1)  // 精炼出来道具 
                            {
                                m_oEndAttrLabel[i].text = otherAttr[i].GetStrInfo();
                            }
                            else
                            {
                                string otherInfo = otherAttr[i].GetStrInfo();
                                int tempIndex = otherInfo.IndexOf('+');
                                m_oEndAttrLabel[i].text = otherInfo.Substring(tempIndex);
                                m_oattrnameLabel[i + 2].text = otherInfo.Substring(0, tempIndex);
                            }
						}
					}
				}
			}
			else
			{
                // Other items get placeholders. Own-equip types above white quality show the
                // unknown-attribute text in all four value labels; the test does not depend on i,
                // so it is all four labels or none.
                for (int i = 0; i < 4; i++)
                {
                    if (CItemDefine.IsOwnEquipType(pItem.m_eType) && pItem.m_eQLvl != EIsQuality.EIS_White)
                    {
                        m_oEndAttrLabel[i].text = Language.Get("TextUnknowAttr");
                    }
                }
            }

			// Set items use a two-column layout, with the normal panel moved to x 160 and the set
			// panel to x -195. Other items center the normal panel and hide the set panel.
			if (pItem.m_pTaoZhuang != null)  // 有套装道具数据
			{
				if (null != m_normalInfo && null != m_taoZhuangInfo)
				{
					m_normalInfo.SetActive(true);
					m_taoZhuangInfo.SetActive(true);
					m_normalInfo.transform.localPosition = new Vector3(160f,0f,0f);
					m_taoZhuangInfo.transform.localPosition = new Vector3(-195f,0f,0f);
					IcTaoZhuangItemUI taoUI = m_taoZhuangInfo.GetComponent<IcTaoZhuangItemUI>();
					if(null != taoUI)
					{
						taoUI.UpdateTaoZhuang(pItem);
					}
				}
			}
			else
			{
				m_normalInfo.SetActive(true);
				m_normalInfo.transform.localPosition = Vector3.zero;
				if (null != m_taoZhuangInfo)
				{
					m_taoZhuangInfo.SetActive(false);
				}
			}

			// 碎片界面需要设置
			if (bIsLueDuo)
			{
				// The plunder view takes precedence over the black market; the source button is
				// shown only when neither applies.
				HandleDebrisEvent();
			}
			else if (bIsHeiShi)
			{		// 黑市
				HandleHeiShiEvent();
			}
            else
            {
				if(null != m_chuChuButton)
				{
					m_chuChuButton.SetActive(true);
				}
            }
        }

		/// <summary>
		/// 刷新基础属性
		/// </summary>
		/// <param name="pItem"></param>
		private void UpdateBaseAttr(CIsItem pItem, CIsData pData = null)
		{
			// Both value labels are emptied first, so an attribute the new item lacks leaves no
			// stale value behind.
			for (int index = 0; index < MAX_ITEM_ATTR_NUM; index++)
			{
				m_oAttrLabel[index].text = string.Empty;
			}

			// Attribute ids 20 and 21, in either order, are shown as one line in slot 0 holding
			// their integer average. For example, 100 and 121 give (100+121)/2 = +110. With object
			// data, the averaged values come from GetAttr(2) and GetAttr(3) instead.
			if((pItem.m_iRoleAttr1 == 20 && pItem.m_iRoleAttr2 == 21)
				|| (pItem.m_iRoleAttr2 == 20 && pItem.m_iRoleAttr1 == 21))
			{
				if (pData == null)
				{
					m_oattrnameLabel[0].text = CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1);
					m_oAttrLabel[0].text = string.Format("+{0}", (pItem.m_iAttrNum1 + pItem.m_iAttrNum2) / 2);
				}
				else
				{
					int value = (pData.GetAttr(2) + pData.GetAttr(3)) / 2;
					m_oattrnameLabel[0].text = CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1);
					m_oAttrLabel[0].text = string.Format("+{0}", value);
				}

			}
			else
			{
				// Otherwise each attribute is shown only when its id is above 0. The first goes to
				// name slot 0 and value label 0; the second goes into value label 1 with its name
				// and value together. Object data supplies GetAttr(2) and GetAttr(3) in place of
				// the item's base numbers.
				if (pData == null)
				{
					if (pItem.m_iRoleAttr1 > 0)
					{
						m_oattrnameLabel[0].text = CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1);
						m_oAttrLabel[0].text = string.Format("+{0}", pItem.m_iAttrNum1);
					}

					if (pItem.m_iRoleAttr2 > 0)
					{
						m_oAttrLabel[1].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), pItem.m_iAttrNum2);
					}
				}
				else
				{
					if (pItem.m_iRoleAttr1 > 0)
					{
						m_oattrnameLabel[0].text = CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr1);
						m_oAttrLabel[0].text = string.Format("+{0}", pData.GetAttr(2));
					}

					if (pItem.m_iRoleAttr2 > 0)
					{
						m_oAttrLabel[1].text = string.Format("{0}+{1}", CRoleDefine.GetRoleAttrString(pItem.m_iRoleAttr2), pData.GetAttr(3));
					}
				}
			}

		}

        /// <summary>
        /// 更新装备信息
        /// </summary>
        /// <param name="pObject"></param>
        /// <param name="role"></param>
        /// <param name="isDestory"></param>
        public void InitData(CIsObject pObject, IcRole role = null, bool isDestory = true)
        {
            // The close behavior is stored before any check, so it applies even if the object
            // turns out to have no item or data.
            m_isDestory = isDestory;

            if (pObject == null)
            {
                return;
            }
			CIsItem item = pObject.QueryItem();
			CIsData data = pObject.QueryData();
            if (item == null || data == null)
            {
                return;
            }

			// Debris objects are rendered through InitDebrisData, which skips the owned-object
			// labels and JudgeIsEquip.
			if (item.IsDebris())
			{
				InitDebrisData(item,isDestory);
				return;
			}
			
            // 更新图标信息
            InitItemData(item, isDestory);

            // Re-shows the three buttons that InitItemData hid. JudgeIsEquip below hides them
            // again and re-enables them by item kind.
            HandleItemDataForButton(true);

            // These assignments must follow InitItemData, whose ClearAll nulls the object and
            // role.
            m_pNowObject = pObject;
            m_pNowRole = role;
            if (null != m_nowItemSlot)
            {
                m_nowItemSlot.ServedObj = pObject;
            }

            /// 职业信息
			if (role != null && CItemDefine.GetItemMetireString(item, role).Split(':').Length > 1)
			{
				// With a role, the metier text is recomputed for that role, again keeping only the
				// part after ':'. Without a role, the item-level text from InitItemData stays.
				m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(item, role).Split(':')[1];
			}
			else if(role != null)
			{
				m_oItemLabel[ID_TXT_ITEM_METIRE].text = CItemDefine.GetItemMetireString(item, role);
			}

            // Owned-object values replace the item defaults written by InitItemData.
            m_oItemLabel[ID_TXT_ITEM_ZHANLI].text = string.Format("{0}", pObject.GetZhanLi());
            // The inscription is shown as a count plus a percentage of the item maximum, rounded
            // to a whole percent; 3 of a maximum of 10 gives "3(30%)".
            string mingkeValue = ((float)data.m_iMingKeNum / (float)item.m_iMingKeMax * 100f).ToString("F0");
            m_oItemLabel[ID_TXT_ITEM_MINGKE].text = string.Format("{0}({1}%)", pObject.QueryData().m_iMingKeNum, mingkeValue);
            m_oItemLabel[ID_TXT_ITEM_TUIJIAN].text = string.Format(pObject.GetChengZhang().ToString("F2"));

            //显示正常的属性
            ClearDataAttr();
            // End attributes were cleared just before this, so the item-level extras written by
            // InitItemData do not mix with the object's own.
            UpdateBaseAttr(item, data);

            // index keeps its value after the loop, so not-yet-open extras for strength items
            // continue from the next free value label. With two end attributes, the first extra
            // lands in label 2.
            int index = 0;
            if (data.m_iCountEndAttr > 0)
            {
                for (index = 0; index < data.m_iCountEndAttr; index++)
                {
                    string infoText = data.m_endAttr[index].GetStrInfo();
                    int temp = infoText.IndexOf('+');
                    m_oEndAttrLabel[index].text = infoText.Substring(temp);
                    m_oattrnameLabel[index + 2].text = infoText.Substring(0, temp);
                }
            }
            if (CItemDefine.IsStrengthType(item.m_eType))
            {
                // GetAttr(1) of the object data is passed along with the item id to choose which
                // extras are still closed.
                System.Collections.Generic.List<stOtherAttr> otherAttr = CGameWorld.GetItemManager().GetNotOpenOtherAttr(item.m_iItemID, data.GetAttr(1));
                if (null != otherAttr && otherAttr.Count > 0)
                {
                    for (int i = 0; i < otherAttr.Count; i++)
                    {
                        if (null != otherAttr[i])
                        {
                            m_oEndAttrLabel[index + i].text = otherAttr[i].GetStrInfo();
                        }
                    }
                }
            }

			// Same two-column layout as in InitItemData. The set panel receives the role only when
			// the role has this object in a use port, so an unequipped piece is shown without the
			// role.
			if (item.m_pTaoZhuang != null)  // 有套装道具数据
			{
				m_normalInfo.SetActive(true);
				m_taoZhuangInfo.SetActive(true);
				m_normalInfo.transform.localPosition = new Vector3(160f,0f,0f);
				m_taoZhuangInfo.transform.localPosition = new Vector3(-195f,0f,0f);
				if (role != null)
				{
					bool isEquip = role.GetItemUsePort(pObject) >= 0 ? true : false;
					IcTaoZhuangItemUI taoUI = m_taoZhuangInfo.GetComponent<IcTaoZhuangItemUI>();
					if(null != taoUI)
					{
						taoUI.UpdateTaoZhuang(pObject.QueryItem(), (isEquip ? role : null));
					}
				}
			}

            //判断是否是参战如果是参战，参战是否隐藏界面
            JudgeIsEquip();
        }

		/// <summary>
		/// Write-only setter that ignores a missing label; SetJiHuoInfo uses it.
		/// </summary>
		private string ItemType
		{
			set
			{
				if(null != m_itemType)
				{
					m_itemType.text = value;
				}
			}
		}

		/// <summary>
		/// 设定技能信息
		/// </summary>
		/// <param name="bNoMeter"></param>
		/// <param name="bSameMeter"></param>
		private void SetJiHuoInfo(bool bNoMeter, bool bSameMeter, int metre)
		{
			// The label is cleared first, so with bNoMeter the type text stays empty. Otherwise it
			// shows the metier, green when it matches and red when it does not.
			ItemType = string.Empty;
			if (!bNoMeter)
			{
				string metierString = bSameMeter ? Language.Get("TextIsJiHuo") : Language.Get("TextIsNoJiHuo");

				Color tempcolor = GetColor(bSameMeter);

				ItemType = IcColorDB.GetColorFormatStr(tempcolor, string.Format(Language.Get("FormatMeterInfo"), CRoleDefine.GetRoleMetierString(metre)));
			}
		}

		/// <summary>
		/// 获取对应的颜色
		/// </summary>
		private Color GetColor(bool bSameMeter)
		{
			return bSameMeter ? IcColorDB.green : IcColorDB.red;
		}

		#region 装备按钮处理
        
        /// <summary>
        /// 控制操作按钮的显示
        /// </summary>
        /// <param name="isHasData"></param>
        private void HandleItemDataForButton(bool isHasData)
        {
            // Does nothing when any of the three buttons is unassigned.
            if (null == m_operateButtons[EQUIP_BUTTON_NUM]
                || null == m_operateButtons[SHOW_BUTTON_NUM]
                || null == m_operateButtons[MAKE_BUTTON_NUM])
            {
                return;
            }
            m_operateButtons[EQUIP_BUTTON_NUM].SetActive(isHasData);
            m_operateButtons[SHOW_BUTTON_NUM].SetActive(isHasData);
            m_operateButtons[MAKE_BUTTON_NUM].SetActive(isHasData);
        }

		/// <summary>
		/// 处理碎片事件
		/// </summary>
		private void HandleDebrisEvent()
		{
			if (m_pNowItem == null)
            {
                return;
            }

            if (null == m_operateButtons[EQUIP_BUTTON_NUM]
                || null == m_operateButtons[SHOW_BUTTON_NUM]
                || null == m_operateButtons[MAKE_BUTTON_NUM]
                || null == m_heChengButton)
            {
                return;
            }

			if (null == m_heChengCollider)
			{
				return;
			}

            // Debris shows only the compound/plunder button. Owning at least m_iVNum1 pieces
            // chooses compound, otherwise plunder: 4 owned of 10 needed gives plunder.
            if (m_pNowItem.IsDebris())
            {
                if (m_heChengBg != null)
                {
                    CGameWorld.GetUIDataManager().SetAtlas(m_heChengBg.atlas);
                }

                m_heChengButton.SetActive(true);
                m_operateButtons[EQUIP_BUTTON_NUM].SetActive(false);
                m_operateButtons[SHOW_BUTTON_NUM].SetActive(false);
                m_operateButtons[MAKE_BUTTON_NUM].SetActive(false);
                int debirsCount = CGameWorld.GetDebrisManage().GetDebrisCount(m_pNowItem.m_iItemID);
                if (debirsCount >= m_pNowItem.m_iVNum1)
                {
                    m_hechengOrQiangDuoIndex = HECHENG_INDEX;
                    m_hechengOrqiangduo.text = Language.Get("Hero_Compound");
                }
                else
                {
                    m_hechengOrQiangDuoIndex = QIANGDUO_INDEX;
                    if (null != m_hechengOrqiangduo)
                    {
                        m_hechengOrqiangduo.text = Language.Get("TextDuoBaoQiangDuo");
                    }
                }
				// Assigning onClick replaces any previous handler, so repeated fills do not stack
				// calls.
				UIEventListener.Get(m_heChengButton).onClick = OnTriggerHeChengButton;
            }
            else
            {
                // Non-debris items shown in the plunder view get the normal three buttons back.
                m_heChengButton.SetActive(false);
                m_operateButtons[EQUIP_BUTTON_NUM].SetActive(true);
                m_operateButtons[SHOW_BUTTON_NUM].SetActive(true);
                m_operateButtons[MAKE_BUTTON_NUM].SetActive(true);
            }
		}

		/// <summary>
		/// 触发合成按钮
		/// </summary>
		/// <param name="go"></param>
		private void OnTriggerHeChengButton(GameObject go)
		{
			if (m_pNowItem == null)
			{
				return;
			}
			
			// Compounding needs at least one free bag slot. On success, both managers wait for the
			// reply and the popup closes; if CompoundItem returns false, the popup stays open.
			if (m_hechengOrQiangDuoIndex == HECHENG_INDEX)
			{
				// 装备背包满
				if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
				{
					if(null != IcCommonUIManager.Instance.TextEffectUIManage)
					{
						IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
					}
					return;
				}
				
				if (CGameWorld.MainRole().CompoundItem(m_pNowItem))
				{
					if (IcCommonUIManager.Instance.HeroEquipManage)
					{
						IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
					}

					if (IcCommonUIManager.Instance.ActivityManage)
					{
						IcCommonUIManager.Instance.ActivityManage.BeginWait();
					}
					ClosePanel(null);
				}
			}
			else if (m_hechengOrQiangDuoIndex == QIANGDUO_INDEX)
			{
				// Plunder requests the plunder list for the matching plunder entry. With no entry,
				// the click does nothing and the popup stays open.
				stLueDuoInfo lueDuo = CGameWorld.GetItemManager().GetLueDuoByItemId(m_pNowItem.m_iItemID);
				if(lueDuo != null)
				{
					CGameWorld.GetArenaDataManage().SendGetPlunderList(lueDuo.m_iId);
					ClosePanel(null);
				}
			}
		}

		/// <summary>
		/// 处理黑市事件
		/// </summary>
		private void HandleHeiShiEvent()
		{
			if (null != m_heiShiPart)
			{
				m_heiShiPart.SetActive(true);
			}
		}

		#endregion 装备按钮处理

		#region 按钮点击处理事件

	    /// <summary>
	    /// 判断是否是 装备
	    /// </summary>
	    public void JudgeIsEquip()
		{
            // All three buttons are hidden first. Without the hero-equip manager they stay hidden,
            // and m_itemIndex keeps its previous value.
            if (null == m_operateButtons[EQUIP_BUTTON_NUM]
                || null == m_operateButtons[SELL_BUTTON_NUM]
                || null == m_operateButtons[MAKE_BUTTON_NUM])
            {
                return;
            }

            m_operateButtons[EQUIP_BUTTON_NUM].SetActive(false);
            m_operateButtons[MAKE_BUTTON_NUM].SetActive(false);
            m_operateButtons[SHOW_BUTTON_NUM].SetActive(false);

            if (null == IcCommonUIManager.Instance.HeroEquipManage)
			{
				return;
			}
            if (m_chuChuButton != null)
            {
                m_chuChuButton.SetActive(false);
            }

			// For non-shard items, every inactive operate button except sell is re-enabled,
			// including the source and switch buttons. Shard types show only the source button and
			// return here, leaving m_itemIndex unchanged.
			if (!CItemDefine.IsOwnSuiPianType(m_pNowObject.QueryItem().m_eType))
			{
				for (int i = 0; i < MAX_BUTTON_NUM; i++)
				{
					if(!m_operateButtons[i].activeSelf && i != SELL_BUTTON_NUM)
					{
						m_operateButtons[i].SetActive(true);
					}
				}
			}
			else
			{
                if (m_chuChuButton != null)
                {
                    m_chuChuButton.SetActive(true);
                }
				return;
			}

			// Objects that the hero-equip manager reports as equipped get a label and mode by
			// type: equip or treasure types equip, debris compounds, and anything else is used.
			// Objects it does not report get the obtain label with equip mode.
			if (IcCommonUIManager.Instance.HeroEquipManage.IsEquipIn(m_pNowObject))
			{
				if (CItemDefine.IsOwnEquipType(m_pNowObject.m_pItem.m_eType) || CItemDefine.IsBaoWuType(m_pNowObject.m_pItem.m_eType))		// 参战
				{
					m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Equip");
					m_itemIndex = EQUIP_WEAPON_NUM;
				}
				else if (m_pNowObject.m_pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)	// 碎片
				{
					m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Compound");
					m_itemIndex = EQUIP_DEBRIS_NUM;
				}
				else
				{
					m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Use");
					m_itemIndex = EQUIP_PROPS_NUM;
				}
			}
			else//没有装备
			{
				m_itemIndex = EQUIP_WEAPON_NUM;
				m_operateButtons[EQUIP_BUTTON_NUM].GetComponentInChildren<UILabel>().text = Language.Get("Hero_Get");
			}

			// Items of EIS_Widh quality or above leave m_fenJieOrSellIndex unchanged.
			if (m_pNowObject.m_pItem.m_eQLvl >= EIsQuality.EIS_Widh)
			{
				return;
			}

			// 紫色以下道具才可以被分解出售

			if (CItemDefine.IsOwnEquipType(m_pNowObject.m_pItem.m_eType) && m_pNowObject.m_pItem.m_eQLvl != EIsQuality.EIS_White
				&&m_pNowObject.m_pItem.m_eQLvl != EIsQuality.EIS_Green)
			{
                // Own-equip types other than white and green get SELL_BUTTON_NUM; every other
                // low-quality item gets SHOW_BUTTON_NUM.
                m_fenJieOrSellIndex = SELL_BUTTON_NUM;
			}
			else
			{
                m_fenJieOrSellIndex = SHOW_BUTTON_NUM;
			}
		}

		/// <summary>
		/// Builds a colored difference text from attr minus roleAttr: 50 against 60 gives red
		/// "(-10)", and 70 against 60 gives green "(+10)". Equal values, or a roleAttr of 0, give
		/// an empty string.
		/// </summary>
		private string GetColorText(int attr, int roleAttr)
		{
			string tempStr = string.Empty;
			if (roleAttr == 0)
			{
				return tempStr;
			}

			int sub = attr - roleAttr;
			if (sub != 0)
			{
				if (sub < 0)
				{
					tempStr = IcColorDB.GetColorFormatStr(Color.red, string.Format("({0})", sub));
				}
				else
				{
					tempStr = IcColorDB.GetColorFormatStr(Color.green, string.Format("(+{0})", sub));
				}
			}
			return tempStr;
		}

		/// <summary>
		/// Returns the object's data attribute at index, or 0 when the object or its data is
		/// missing.
		/// </summary>
		private int GetRoleAttr(CIsObject roleObj, int index)
		{
			if (roleObj == null)
			{
				return 0;
			}

			CIsData data	= roleObj.QueryData();
			if (data == null)
			{
				return 0;
			}

			return data.GetAttr(index);
		}

        /// <summary>
        /// Scans the object's end attributes for the first one whose attribute index matches and
        /// returns its m_iValid. Returns 0 when none matches or the data is missing.
        /// </summary>
        private int GetRoleEndAttr(CIsObject roleObj, int index)
        {
            if (roleObj == null)
            {
                return 0;
            }

            CIsData data = roleObj.QueryData();
            if (data == null)
            {
                return 0;
            }

            if (data.m_iCountEndAttr > 0)
            {
                for (int i = 0; i < data.m_iCountEndAttr; i++)
                {
                    CIsAttrData endAttr = data.m_endAttr[i];
                    if (endAttr.m_pAttr.m_iIndex == index)
                    {
                        return endAttr.m_iValid;
                    }
                }
            }
            return 0;
        }

		#endregion 按钮点击处理事件

		/// <summary>
		/// Binding on every enable keeps handlers in place for a popup that was hidden and shown
		/// again; assignment replaces handlers rather than adding to them.
		/// </summary>
		private void OnEnable()
		{
			InitOperateButtons();
		}

	    /// <summary>
		/// 初始化 穿戴装备等操作按钮
		/// </summary>
		private void InitOperateButtons()
		{
            if (null != m_pCloseButton)
			{
				UIEventListener.Get(m_pCloseButton).onClick = ClosePanel;
			}
            // Close is bound before this check, so a popup with incomplete operate buttons can
            // still be closed.
            if (IsOperateButtonsNull())
			{
				return;
			}

			UIEventListener.Get(m_operateButtons[EQUIP_BUTTON_NUM]).onClick = TriggetEquipButton;
			UIEventListener.Get(m_operateButtons[MAKE_BUTTON_NUM]).onClick = TriggerMakeButton;
			UIEventListener.Get(m_operateButtons[SHOW_BUTTON_NUM]).onClick = TriggerShowButton;
			UIEventListener.Get(m_operateButtons[SELL_BUTTON_NUM]).onClick = TriggerSellButton;

			UIEventListener.Get(m_operateButtons[CHUCHU_01]).onClick = TriggerChuChu01Button;
			UIEventListener.Get(m_operateButtons[CHUCHU_02]).onClick = TriggerChuChu02Button;
			UIEventListener.Get(m_operateButtons[CHUCHU_03]).onClick = TriggerChuChu03Button;
		    UIEventListener.Get(m_operateButtons[CHUCHU_CLOSE]).onClick = TriggerChuChuCloseButton;
		    UIEventListener.Get(m_operateButtons[TIJIANJIAN_SWITCH]).onClick = TriggerSwitchTuiJian;
            if (null != m_chuChuButton)
            {
                UIEventListener.Get(m_chuChuButton).onClick = TriggerChuChuButton;
            }
		}

	    /// <summary>
        /// 操作按钮数字是否为null
        /// </summary>
        /// <returns></returns>
        private bool IsOperateButtonsNull()
        {
            // Checks only indices 0 to 3; the source, close and switch buttons are bound without a
            // check.
            for (int i = 0; i <= SELL_BUTTON_NUM; i++)
            {
                if (null == m_operateButtons[i])
                {
                    return true;
                }
            }
            return false;
        }

	    /// <summary>
		/// 点击穿戴装备按钮
		/// </summary>
		/// <param name="go"></param>
		private void TriggetEquipButton(GameObject go)
		{
			// After the CanClickRewrite gate, m_itemIndex must be one of the three modes
			// JudgeIsEquip sets.
			if (!CGameWorld.CanClickRewrite)
			{
				return;
			}
			if (m_itemIndex < EQUIP_WEAPON_NUM || m_itemIndex > EQUIP_DEBRIS_NUM)
			{
				return;
			}

			// 穿戴
			if (m_pNowObject != null)
			{
				switch (m_itemIndex)
				{
					case EQUIP_WEAPON_NUM:	// 能穿戴使用
						{
						// 穿戴装备
						IcCommonUIManager.Instance.HeroEquipManage.UpdateItemByOperateClick(m_pNowObject);
						ClosePanel(null);
						}
						break;
					case EQUIP_PROPS_NUM:	// 不能穿戴使用
						{
							CIsItem item = m_pNowObject.m_pItem;
							if (null == item)
							{
								return;
							}
							// The popup is closed before routing, so every branch below runs after
							// ClosePanel, including the default one-item use.
							ClosePanel(null);
							switch (item.m_eType)
							{
								case EIsType.EIS_FAVOR:
									// Favor items open the charm page only at or above the level
									// limit for that panel; below it, a message names the required
									// level.
									int hopeLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleMeiLi);
									if (CGameWorld.MainRole().GetLevel() < hopeLvl)  //判断是否开启
									{
										IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), hopeLvl));
									}
									else
									{
										IcCommonUIManager.Instance.DeleteWindow("equippanel");
										IcCommonUIManager.Instance.ShowWindow("peiyangpanel", EWindowOpenType.EWT_None);
										IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_RoleMeiLi;
									}
								    break;
								// Strength, polish and inscription items replace the equip window
								// with the forge window and start the forge coroutine with the
								// current role and object. Servant-quality items open the
								// attribute window, and any other type is used once.
								case EIsType.EIS_STRENGTH:
									IcCommonUIManager.Instance.DeleteWindow("equippanel");
									IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
									CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_STRENGTH, m_pNowRole, m_pNowObject));
									break;
								case EIsType.EIS_POLISHED:
									IcCommonUIManager.Instance.DeleteWindow("equippanel");
									IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
									CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_POLISHED, m_pNowRole, m_pNowObject));
									break;
								case EIsType.EIS_MINGKE:
									IcCommonUIManager.Instance.DeleteWindow("equippanel");
									IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
									CGameWorld.GetCoroutineManager().StartCoroutine(IcCommonUIManager.Instance.MakeUiCoroutine(EIsType.EIS_MINGKE, m_pNowRole, m_pNowObject));
									break;
                                case EIsType.EIS_SEVANT_QUALITY:
                                    IcCommonUIManager.Instance.DeleteWindow("equippanel");
                                    IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None);
                                    break;
							default:
									CGameWorld.GetItemManager().UseItem(m_pNowObject, 1);
									break;
							}
						}
						break;
					case EQUIP_DEBRIS_NUM:	// 碎片
						{
							// Compares the collected count, read from data attribute 0, with the
							// needed count m_iVNum1. With 7 of 10, the not-collected message
							// appears; with 10 of 10, the item compounds. The popup stays open
							// either way.
							int curDebrisNum = -1;
							int targetDebrisNum = 0;
							targetDebrisNum = m_pNowObject.m_pItem.m_iVNum1;
							curDebrisNum = m_pNowObject.QueryData().GetAttr(0);
							
							if (curDebrisNum < targetDebrisNum)
							{
								IcMessageQueue.PushMessage(Language.Get("TextNoCollectOk"));
							}
							else
							{
								if (CGameWorld.MainRole().CompoundItem(m_pNowObject.m_pItem) && IcCommonUIManager.Instance.HeroEquipManage)
								{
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

		/// <summary>
		/// 点击装备制造按键
		/// </summary>
		/// <param name="go"></param>
		private void TriggerMakeButton(GameObject go)
		{
			// Objects that the hero-equip manager reports as equipped are refused with a message,
			// and no window changes.
			if (IcCommonUIManager.Instance.HeroEquipManage.IsEquipIn(m_pNowObject))
			{
				IcMessageQueue.PushMessage(Language.Get("TextStrengthInfo"));
				return;
			}

			CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
            IcCommonUIManager.Instance.DeleteWindow("equippanel");
            IcCommonUIManager.Instance.ShowWindow("makenewpanel", EWindowOpenType.EWT_None);
			// The selection is handed over through the UI data manager for the forge window to
			// read.
			CGameWorld.GetUIDataManager().SelectRole = m_pNowRole;
			CGameWorld.GetUIDataManager().SelectItem = m_pNowObject;

            // Parts from EEP_SZ_Armor (6, the extra pieces) upward open the holy-item forge tab. This
            // relies on the enum order of EEquipPart.
            if (m_pNowObject != null && m_pNowObject.QueryItem().m_ePart >= EEquipPart.EEP_SZ_Armor)
			{
				IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MakeShengWu;
			}
			
		}

		/// <summary>
		/// 触发展示按钮
		/// </summary>
		/// <param name="go"></param>
		private void TriggerShowButton(GameObject go)
		{
			// 如果装备存在 调用分享程序
			if (m_pNowObject != null)
			{
				// The object is queued into the chat send data before the chat window opens.
				CGameWorld.GetUIManager().GetSendChatData().AddData(m_pNowObject);
			}
			CGameWorld.GetUIDataManager().DeleteGuideTipPanel();
			ClosePanel(null);
            IcCommonUIManager.Instance.DeleteWindow("equippanel");
            IcCommonUIManager.Instance.ShowWindow("citychat", EWindowOpenType.EWT_None);
		}

		/// <summary>
		/// 出售
		/// </summary>
		/// <param name="go"></param>
		private void TriggerSellButton(GameObject go)
		{
			// Selling requires an owned object and is refused in debris mode.
			if (!CGameWorld.CanClick)
			{
				return;
			}
			if (m_pNowObject == null)
			{
				return;
			}

			if (m_itemIndex == EQUIP_DEBRIS_NUM)
			{
				return;
			}

            if (m_fenJieOrSellIndex != ((sbyte)EPutOutResult.EPO_Decompose) &&
                    m_fenJieOrSellIndex != ((sbyte)EPutOutResult.EPO_Sell))
			{
				return;
			}

			CNet pNet = CGameWorld.GetApp().MapNet;
			if (null != pNet)
			{
				// Packet layout: short command id, int 0, byte operation, byte 1, int object id.
				// BeginWait runs only if Send reports success, while the popup closes either way.
				CG_CmdPacket pPacket = pNet.BeginWrite();
				if (null != pPacket)
				{
					pPacket.WriteShort(((short)ECommandID.CMD_LUA2GAME_ITEMOPERATION));
					pPacket.WriteInt(0);
					pPacket.WriteByte(m_fenJieOrSellIndex);
					pPacket.WriteByte(1);
					pPacket.WriteInt(((int)m_pNowObject.m_oId));
					if (pNet.Send(pPacket) && IcCommonUIManager.Instance.HeroEquipManage)
					{
						IcCommonUIManager.Instance.HeroEquipManage.BeginWait();
					}
				}
			}
			ClosePanel(null);
		}


	    /// <summary>
	    /// 关闭面板
	    /// </summary>
	    /// <param name="go"></param>
	    private void ClosePanel(GameObject go)
	    {
		    // Hiding keeps the instance and its slot, so the next fill reuses them.
		    if (!m_isDestory)
		    {
			    gameObject.SetActive(false);
		    }
		    else
		    {
		        CUtil.Destroy(gameObject);
			}
		}

		private void Start()
		{
			// The buy handler is bound once here, unlike the operate buttons, which rebind on each
			// enable.
			if (null != m_buyButton)
			{
				UIEventListener.Get(m_buyButton).onClick = TriggerBuyButton;
			}

			// 在其他界面看可以记录上一个界面
			if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
            {
                // The first open window in this order wins and is remembered as LastOpenUI, which
                // the source jumps copy into strClosePanel. If none of these windows is open, the
                // previous value stays.
                CGameWorld.GetUIDataManager().LastOpenUI = "equippanel";
            }
            else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
            {
                CGameWorld.GetUIDataManager().LastOpenUI = "worldmapui";
            }
            else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
            {
                CGameWorld.GetUIDataManager().LastOpenUI = "shoppanel";
            }
            else if (CGameWorld.GetUIManager().IsHasWindow("chargepanel"))
            {
                CGameWorld.GetUIDataManager().LastOpenUI = "chargepanel";
            }
            else if (CGameWorld.GetUIManager().IsHasWindow("makenewpanel"))
            {
                CGameWorld.GetUIDataManager().LastOpenUI = "makenewpanel";
            }
		}

		/// <summary>
		/// 购买
		/// </summary>
		/// <param name="go"></param>
		private void TriggerBuyButton(GameObject go)
		{
			// Non-debris purchases need one free bag slot; item and servant debris skip this
			// check.
			if (m_pNowItem == null)
				return;
			if (m_pNowItem.m_eType != EIsType.EIS_ITEM_DEBRIS && m_pNowItem.m_eType != EIsType.EIS_SEVANT_DEBRIS)
			{
				// 装备背包满
				if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
				{
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
					return;
				}
			}
			
			// Expedition shop: compares the stored balance picked by m_heishiType against the
			// price, with any unlisted type falling to the last branch. If the balance is enough,
			// it sends the buy request with the shop type and index. No wait is started, and the
			// popup stays open.
			if (m_yzShopData != null)
			{
				string strMoneyType = string.Empty;
				// 风魔令
				if (m_heishiType == EHeiShiType.EHS_HeiShi_YuanZheng)
				{
					int playerMoney = CGameWorld.MainRole().GetSaveAttr(20);
					if (playerMoney < m_yzShopData.m_iPrice)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("FengMoShi")));
						return;
					}
					strMoneyType = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
				}
				// 次元勇气值
                else if (m_heishiType == EHeiShiType.EHS_HeiShi_Courage)
                {
                    int playerMoney = CGameWorld.MainRole().GetSaveAttr(37);
                    if (playerMoney < m_yzShopData.m_iPrice)
                    {
                        Language.ShowToClientMsg(EToClientMsg.Msg_Err_CourageMoney);
                        return;
                    }
                    strMoneyType = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("FengMoShi"));
                }
				//金币
				else if (m_heishiType == EHeiShiType.EHS_HeiShi_01)
				{
					int playerMoney = CGameWorld.MainRole().GetSaveAttr(0);
					if (playerMoney < m_yzShopData.m_iPrice)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold")));
						return;
					}
					strMoneyType = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("Gold"));
				}
				else		// 贡献
				{
					int playerMoney = CGameWorld.MainRole().GetSaveAttr(26);
					if (playerMoney < m_yzShopData.m_iPrice)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("GongXian")));
						return;
					}
					strMoneyType = string.Format(Language.Get("UseMoney_ForHeiShi"), m_yzShopData.m_iPrice, Language.Get("GongXian"));
				}

				CNet pNet = CGameWorld.GetApp().MapNet;
				if (null != pNet)
				{
					CG_CmdPacket pPacket = pNet.BeginWrite();
					if (null != pPacket)
					{
						pPacket.WriteShort(((short)ECommandID.CMD_LUA2GAME_MYSTERYSHOP));
						pPacket.WriteByte(((sbyte)OperateSecShop.OS_BuyItem));
						pPacket.WriteShort((short)m_heishiType);
						pPacket.WriteByte((byte)m_index);
						pNet.Send(pPacket);
					}
				}
			}

            // VIP shop: only the limited-purchase type checks VIP money locally. Every type then
            // sends a buy of quantity 1.
            if (m_vipShopData != null)
            {
                string strMoneyType = string.Empty;
                // VIP货币
                if (m_heishiType == EHeiShiType.EHS_HeiShi_XianGou)
                {
                    int playerMoney = CGameWorld.MainRole().GetVipMoney();
                    if (playerMoney < m_vipShopData.m_iNeedMoney)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), Language.Get("VIP_MONEY")));
                        return;
                    }
                }

                // 请求商店物品
				CGameWorld.GetItemManager().SendVipBuy(m_vipShopData, 1);
            }
		}

		// 点击除除出按钮
		public void TriggerChuChuButton(GameObject go)
		{
			if (null != m_chuchuPart)
			{
				m_chuchuPart.SetActive(true);
			}
			SetChuChuInfo();
		}

		/// <summary>
		/// 设定道具除出
		/// </summary>
		/// <param name="item"></param>
		public void SetItemChuChu(CIsItem item)
		{
			// Public entry point for showing the sources of an item other than the current one.
			if (null != m_chuchuPart)
			{
				m_chuchuPart.SetActive(true);
			}
			SetChuChuInfo(item);
		}
		private string SuiPianName
		{
			set
			{
				if(null != m_suiPianName)
				{
					m_suiPianName.text = value;
				}
			}
		}

		private string SuiPianIcon
		{
			set
			{
				if (null != m_suiPianIcon)
				{
					m_suiPianIcon.spriteName = value;
				}
			}
		}

		/// <summary>
		/// 设定 除出信息
		/// </summary>
		private void SetChuChuInfo(CIsItem cItem = null)
		{
			if (null == m_chuChuSlotParent)
			{
				return;
			}

			// The previous slot is removed on every call, and m_chuChuItem is updated even when it
			// ends up null.
			CUtil.DeleteAllChildren(m_chuChuSlotParent);
			CIsItem item = (cItem == null ? m_pNowItem : cItem);
			m_chuChuItem = item;

			if (item == null)
			{
				return;
			}

			SuiPianName = item.QualityName;

			if (null != m_chuChuSlotParent)
			{
				GameObject tempTrans = CUtil.AddChild(m_chuChuSlotParent, m_templateSlot);
				if (null != tempTrans)
				{
					IcSlot slot = tempTrans.GetComponent<IcSlot>();
					slot.ServedObj = item;
					slot.IsOnInfo = false;
				}
			}
			// The description is split on ASCII or full-width semicolons into at most three
			// entries. Extra pieces are ignored and missing ones become empty, so "a;b" gives "a",
			// "b", "".
			string strText = item.ChuChuDescribe;
			string strEnd = item.ChuChuDescribe;
			// An empty description returns before the entries are refilled, so the labels and
			// m_chuchustr keep the values from the previous call.
			if (string.IsNullOrEmpty(strText))
			{
				return;
			}

			string [] strTexts = strText.Split(';', '；');
			for (int i = 0; i < MAX_CHUCHU_NUM; i++)
			{
				if (i < strTexts.Length)
				{
					m_chuchustr[i] = strTexts[i];
				}
				else
				{
					m_chuchustr[i] = string.Empty;
				}
			}

			for (int i = 0; i < MAX_CHUCHU_NUM; i++)
			{
				if (null != m_chuchuLabs[i])
				{
					// An empty entry hides its label's parent row.
					if (string.IsNullOrEmpty(m_chuchustr[i]))
					{
						m_chuchuLabs[i].text = string.Empty;
						m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(false);
					}
					else
					{
						int nType = 0;
						// 判断该类型是否隐藏
						if (!int.TryParse(m_chuchustr[i], out nType))		// 解析NType错误
						{
							// Non-numeric entries are shown as plain text; numeric entries are
							// read as EShowType values.
							m_chuchuLabs[i].text = m_chuchustr[i];
							m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
						}
						else
						{
							string strType = string.Empty;
							switch (((EShowType)nType))
							{
								case EShowType.EST_FengmoDuiHuan:
									m_chuchuLabs[i].text = Language.Get("TextHeishiDuihuan");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_CourageDuiHuan:
									m_chuchuLabs[i].text = Language.Get("TextCourageDuihuan");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_DuoBaoChallenge:
									m_chuchuLabs[i].text = Language.Get("TextDuoBaoChallenge");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_TieXueTaLu:
									m_chuchuLabs[i].text = Language.Get("TextBtn_Activity3");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_SevendaySign:
									m_chuchuLabs[i].text = Language.Get("TextSevendaySign");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_CountryBattle:
									m_chuchuLabs[i].text = Language.Get("TextCountryBattle");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_Mall:
									m_chuchuLabs[i].text = Language.Get("Hero_Mall");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_CourageSea:
									m_chuchuLabs[i].text = Language.Get("TextCourageSea");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
								case EShowType.EST_YongChuangLianYu:
									m_chuchuLabs[i].text = Language.Get("TextFengmoDuihuan");
									m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
									break;
                                case EShowType.EST_GongxianDuihuan:
                                    m_chuchuLabs[i].text = Language.Get("TextGongxDuihuan");
                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                    break;
                                case EShowType.EST_HonorDuihuan:
                                    m_chuchuLabs[i].text = Language.Get("TextHonorDuihuan");
                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                    break;
                                case EShowType.EST_DigMiJing:
                                    m_chuchuLabs[i].text = Language.Get("TextRuin");
                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                    break;
                                case EShowType.EST_FuMoTower:
                                    m_chuchuLabs[i].text = Language.Get("TextFumoTower");
                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                    break;
                                case EShowType.EST_DevilMineral:
                                    m_chuchuLabs[i].text = Language.Get("TextDevilMineral");
                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                    break;
								default:
									// Numbers that match no named source are treated as map ids.
									// Without a map setting, the row is left as it was.
									IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(nType);
                                    if (setting != null)
                                    {
                                        string strNum = string.Empty;
                                        // Remaining-count text: zero stars gives the not-open
                                        // text, and a daily limit gives remaining over limit, so a
                                        // limit of 5 with 2 passes shows (3/5). Otherwise it is
                                        // empty, and then only the name is shown.
                                        if (CGameWorld.MainRole().GetGuanStar((short)nType) == 0)
                                        {
                                            strNum = Language.Get("TextNoOpen");
                                        }
                                        else if (setting.limitNum > 0)
                                        {
                                            int passNum = CGameWorld.MainRole().GetGuanNum((short)setting.id);
                                            strNum = string.Format("({0}/{1})", (setting.limitNum - passNum), setting.limitNum);
                                        }


                                        int landId = IcWorldMap.instance.GetLandIdByMapId(nType);
                                        // Difficulty 0 reads as normal; any other value reads as
                                        // hard.
                                        string strDifficulty = (setting.dungeonDifficulty == 0) ? Language.Get("TextNormal") : Language.Get("TextKunNan");
                                        stMapNodeTrace node = IcWorldMap.instance.FindLevelTrace(landId);
                                        m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                        if (node == null)
                                        {
                                            if (string.IsNullOrEmpty(strNum))
                                            {
                                                m_chuchuLabs[i].text = setting.trimName;
                                            }
                                            else
                                            {
                                                m_chuchuLabs[i].text = string.Format("{0} {1} {2}", setting.trimName, strDifficulty, strNum);
                                            }
                                        }
                                        else
                                        {
                                            // When a traced node exists, the name is prefixed with
                                            // the node name in NGUI color markup.
                                            string strNodeName = string.Format("[ffae00]{0}[-]_{1}", node.GetName(), setting.trimName);
                                            if (string.IsNullOrEmpty(strNum))
                                            {
                                                m_chuchuLabs[i].text = strNodeName;
                                            }
                                            else
                                            {
                                                m_chuchuLabs[i].text = string.Format("{0} {1} {2}", strNodeName, strDifficulty, strNum);
                                            }
                                        }
                                    }
									break;
							}
						}
					}
				}
			}
		}

		// 点击取消
		private void TriggerChuChuCloseButton(GameObject go)
		{
			if (null != m_chuchuPart)
			{
				m_chuchuPart.SetActive(false);
			}
		}

		// 点击
		private void TriggerChuChu01Button(GameObject go)
		{
			TriggerChuChuButton(0);
		}

		private void TriggerChuChu02Button(GameObject go)
		{
			TriggerChuChuButton(1);
		}

		private void TriggerChuChu03Button(GameObject go)
		{
			TriggerChuChuButton(2);
		}

		/// <summary>
		/// 根据除出条目跳转到对应界面
		/// </summary>
		/// <param name="index"></param>
		private void TriggerChuChuButton(int index)
		{
			// Requires an index in range, a non-empty entry and a numeric entry, so plain-text
			// entries are not clickable.
			if (index < 0 || index >= MAX_CHUCHU_NUM)
			{
				return;
			}

			if (string.IsNullOrEmpty(m_chuchustr[index]))
			{
				return;
			}

			int nID = 0;
			if (!int.TryParse(m_chuchustr[index], out nID))
			{
				return;
			}

			string sourcePanel = string.Empty;
			switch (((EShowType)nID))
			{
				case EShowType.EST_FengmoDuiHuan:
					CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
					sourcePanel = "heishipanel";
					// Every jump follows the same pattern: SetGoToPanel, an optional gotoTarget,
					// then a stMaterialStruct naming LastOpenUI as the panel to close and the
					// destination, stored in MatStruct.
					SetGoToPanel(sourcePanel);
					// 将action传到下一界面
					stMaterialStruct action = stMaterialStruct.Default;
					action.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
					action.strDesPanel = "heishipanel";
					CGameWorld.GetUIDataManager().MatStruct = action;
					break;
				case EShowType.EST_CourageDuiHuan:
					// 此功能未实现
					IcMessageQueue.PushMessage(Language.Get("Unopened"));
					break;
				case EShowType.EST_DuoBaoChallenge:
					// Level-gated sources compare the main role's level with the panel's level
					// limit; when the level is too low, a message names the required level and
					// nothing opens.
					int hopeLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan);
					if (CGameWorld.MainRole().GetLevel() < hopeLvl)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TiaoZhan_Level"), hopeLvl));
					}
					else
					{
						sourcePanel = "activitypanel";
						SetGoToPanel(sourcePanel);
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityTiaoZhan;
						// 将action传到下一界面
						stMaterialStruct action1 = stMaterialStruct.Default;
						action1.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
						action1.strDesPanel = "activitypanel";
						CGameWorld.GetUIDataManager().MatStruct = action1;
					}
					break;
				case EShowType.EST_TieXueTaLu:
                    int tiexueLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
					if (CGameWorld.MainRole().GetLevel() < tiexueLvl)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TieXue_Level"), tiexueLvl));
					}
					else
					{
						sourcePanel = "activitypanel";
						SetGoToPanel(sourcePanel);
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
						// 将action传到下一界面
						stMaterialStruct action2 = stMaterialStruct.Default;
						action2.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
						action2.strDesPanel = "activitypanel";
						CGameWorld.GetUIDataManager().MatStruct = action2;
					}
					break;
				case EShowType.EST_CourageSea:
					// 此功能未实现
					IcMessageQueue.PushMessage(Language.Get("Unopened"));
					break;
				case EShowType.EST_SevendaySign:
					// The seven-day sign requires both that the activity UI is open and that the
					// role is in its new seven-day period.
					bool isOpen = IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity) && CGameWorld.MainRole().IsNew7Day();
					if(!isOpen)
					{
						IcMessageQueue.PushMessage(Language.Get("TextQiriNotOpen"));
						return;
					}
					sourcePanel = "QiRiActivity";
					SetGoToPanel(sourcePanel);
					// 将action传到下一界面
					stMaterialStruct action3 = stMaterialStruct.Default;
					action3.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
					action3.strDesPanel = "QiRiActivity";
					CGameWorld.GetUIDataManager().MatStruct = action3;
					break;
				case EShowType.EST_CountryBattle:
					sourcePanel = "tuanzhanPanel";
					SetGoToPanel(sourcePanel);
					// 将action传到下一界面
					stMaterialStruct action4 = stMaterialStruct.Default;
					action4.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
					action4.strDesPanel = "tuanzhanPanel";
					CGameWorld.GetUIDataManager().MatStruct = action4;
					break;
				case EShowType.EST_Mall:
					sourcePanel	= "shoppanel";
					SetGoToPanel(sourcePanel);
					// 将action传到下一界面
					stMaterialStruct action5 = stMaterialStruct.Default;
					action5.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
					action5.strDesPanel = "shoppanel";
					CGameWorld.GetUIDataManager().MatStruct = action5;
					break;
                    case EShowType.EST_DigMiJing:
						{
						#region 挖宝

						// Depends on SetChuChuInfo having run, since m_chuChuItem comes from it.
						// The world map then opens with the land from GetLandFromItemId
						// preselected.
						if (null == m_chuChuItem)
						{
							return;
						}
						int itemID = m_chuChuItem.m_iItemID;
						// 世界地图 选择到对应秘境
                        CGameWorld.GetArenaDataManage().m_iNowMiJingId = GetLandFromItemId(itemID);

                        IcCommonUIManager.Instance.TaskMapId = 0;
						IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;

						// 将action传到下一界面
						stMaterialStruct action6 = stMaterialStruct.Default;
						action6.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
						action6.strDesPanel = "worldmapui";
						CGameWorld.GetUIDataManager().MatStruct = action6;
						#endregion
						}
				    break;
				case EShowType.EST_YongChuangLianYu:
					// Below the level limit, this source opens the world map at the secret-area
					// reward target instead of showing a message.
					int hopeLvl1 = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu);
					if (CGameWorld.MainRole().GetLevel() < hopeLvl1)
					{
						IcCommonUIManager.Instance.TaskMapId = 0;
						IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
					}
					else
					{
						sourcePanel	= "activitypanel";
						SetGoToPanel(sourcePanel);
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YongChuangLianYu;
						// 将action传到下一界面
						stMaterialStruct action7 = stMaterialStruct.Default;
						action7.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
						action7.strDesPanel = "activitypanel";
						CGameWorld.GetUIDataManager().MatStruct = action7;
					}
					break;
                    case EShowType.EST_HonorDuihuan:
                    int hopeLvl2 = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
					if(CGameWorld.MainRole().GetLevel() < hopeLvl2)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), hopeLvl2));
					}
					else
					{
						sourcePanel	= "activitypanel";
						SetGoToPanel(sourcePanel);
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;

						// 将action传到下一界面
						stMaterialStruct action9 = stMaterialStruct.Default;
						action9.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
						action9.strDesPanel = "activitypanel";
						CGameWorld.GetUIDataManager().MatStruct = action9;
					}
				    break;
				case EShowType.EST_GongxianDuihuan:
                    // Guild exchange also requires a guild id of 1 or more.
                    int hopeLvl3 = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
					if(CGameWorld.MainRole().GetLevel() < hopeLvl3)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), hopeLvl3));
						return;
					}
					else if (CGameWorld.MainRole().m_iGuildId < 1)
					{
						IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
						return;
					}
					sourcePanel = "myguildpanel";
					SetGoToPanel(sourcePanel);
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_DuiHuan;
					// 将action传到下一界面
					stMaterialStruct action8 = stMaterialStruct.Default;
					action8.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
					action8.strDesPanel = "myguildpanel";
					CGameWorld.GetUIDataManager().MatStruct = action8;

				    break;
				default:
					// 属于关卡
					IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(nID);
					if (mapSetting != null)
					{
						if (CGameWorld.MainRole().GetGuanStar((short)nID) == 0)
						{
							IcMessageQueue.PushMessage(Language.Get("TextDunegonUnOpen"));
						}
						else
						{
							if (mapSetting.limitNum > 0)
							{
								int passNum = CGameWorld.MainRole().GetGuanNum((short)mapSetting.id);
								if (mapSetting.limitNum - passNum <= 0)
								{
									return;
								}
							}
                            if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
                            {
                                CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_EquipPanel;
                                IcCommonUIManager.Instance.SetWindow("equippanel", false);
                            }
                            else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
                            {
                                CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel;
                                IcCommonUIManager.Instance.SetWindow("equippanel", false);
                            }
                            else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
							{
								CUtil.Destroy(gameObject);
							}
							CGameWorld.GetUIDataManager().IsTask = false;
							IcCommonUIManager.Instance.ShowWindow("worldmapui", EWindowOpenType.EWT_None);
							IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
							IcCommonUIManager.Instance.TaskMapId = nID;
							IcCommonUIManager.Instance.IsOpenWorldMap = true;
							IcWorldMap.instance.Open();
						}
					}
					break;
			}

		}

		/// <summary>
		/// Destroys this popup, hides the first open window among equip, world map, shop and charge
		/// (also closing the world map object in that case), then shows the destination window.
		/// </summary>
		private void SetGoToPanel(string strPanel)
		{
			CUtil.Destroy(gameObject);

			if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
			{
				IcCommonUIManager.Instance.SetWindow("equippanel", false);
			}
			else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
			{
				IcCommonUIManager.Instance.SetWindow("worldmapui", false);
				IcWorldMap.instance.Close();
			}
			else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
			{
				IcCommonUIManager.Instance.SetWindow("shoppanel", false);
			}
			else if (CGameWorld.GetUIManager().IsHasWindow("chargepanel"))
			{
				IcCommonUIManager.Instance.SetWindow("chargepanel", false);
			}

			IcCommonUIManager.Instance.ShowWindow(strPanel, EWindowOpenType.EWT_None);
		}

		private string TuiJianLab
		{
			set
			{
				if(null != m_tuiJianLab)
				{
					m_tuiJianLab.text = value;
				}
			}
		}

	    private void TriggerSwitchTuiJian(GameObject go)
	    {
			if (null == m_equipInfoPart || null == m_equipTuiJianPart)
			{
				return;
			}
			// An out-of-range m_equipIndex blocks the toggle. The label names the view the button
			// switches to, so it reads the recommend text while the info view is showing.
			if (m_equipIndex != INFO_EQUIP && m_equipIndex != TUIJIAN_EQUIP)
			{
				return;
			}

			m_equipIndex = m_equipIndex == INFO_EQUIP ? TUIJIAN_EQUIP : INFO_EQUIP;
			TuiJianLab = m_equipIndex == INFO_EQUIP ? "高级推荐" : "装备信息";
			m_equipInfoPart.SetActive(m_equipIndex == INFO_EQUIP);
			m_equipTuiJianPart.SetActive(m_equipIndex == TUIJIAN_EQUIP);
	    }

	    private void InitTuiJianPart()
	    {
			if (null == m_equipTuiJianPart || null == m_tuiJianPrefab)
			{
				return;
			}

			if (null == m_pNowItem)
			{
				return;
			}

			// Recommended item ids depend on item id, part and riding metier; in the debris case
			// these come from the debris item.
			int part = (int)m_pNowItem.m_ePart;
			int metier = m_pNowItem.GetRideMetier();
			System.Collections.Generic.List<int> tuijianItems = CGameWorld.GetItemManager().GetEquipTuiJianItems(
				((int)m_pNowItem.m_iItemID), part, metier);

			for (int i = 0; i < m_tuiJianRows.Count; i++)
			{
				if (null != m_tuiJianRows[i])
				{
					CUtil.Destroy(m_tuiJianRows[i]);
				}
			}
			m_tuiJianRows.Clear();

			// Rows from the previous fill are removed, then new rows are added under the part,
			// 100 units apart downward.
			for (int i = 0; i < tuijianItems.Count; i++)
			{
				GameObject partObj = CUtil.AddChild(m_equipTuiJianPart, m_tuiJianPrefab);
				m_tuiJianRows.Add(partObj);
				// Row i is placed at y = -100 * i, so the third row sits at -200. Each row
				// receives this popup and its item id.
				partObj.transform.localPosition = new Vector3(0, i * -100);
				IcEquipTuiJianItemUI info = partObj.GetComponent<IcEquipTuiJianItemUI>();
				if (null != info)
				{
					info.SetInfo(this, tuijianItems[i]);
				}
			}
	    }

        /// <summary>
        /// 取得道具对应的秘境id
        /// </summary>
        /// <returns></returns>
        private int GetLandFromItemId(int iItemId)
        {
            // Fixed item-to-land table: 11304 gives 120 and 11330 gives 140. Any id not listed
            // falls back to 100, the same land as 11310 to 11312.
            if (iItemId == 11310 || iItemId == 11311 || iItemId == 11312)
            {
                return 100;
            }
            if (iItemId == 11305 || iItemId == 11307)
            {
                return 110;
            }
            if (iItemId == 11304)
            {
                return 120;
            }
            if (iItemId == 11302)
            {
                return 130;
            }
            if (iItemId == 11330)
            {
                return 140;
            }
            if (iItemId == 11301)
            {
                return 150;
            }
            //默认蛮荒废墟
            return 100;
        }
	}
