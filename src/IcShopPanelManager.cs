/*
 * Runs the in-game shop panel. It shows one of two shop pages, fills a scrollable grid with
 * entries for the chosen tab, and runs a quantity picker before sending a purchase. Awake wires
 * the button listeners, and Start opens the page requested through IcCommonUIManager.gotoTarget.
 * Each tab click goes through a Trigger method into UpdateInfo, which clears the grid and rebuilds
 * it from m_pList or m_goldPList. When OnClickShopItem receives an entry, it fills the buy popup
 * and fixes the purchase limit; the plus, minus and confirm buttons then change the quantity, and
 * UpdateBuyNum clamps it until the order is sent. The shared field m_iNowUiIndex decides which
 * grid, template and close behaviour apply, so ShowShopUI must run before any list is built.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcShopPanelManager : MonoBehaviour {
    private const int MAX_UI_NUM = 2;   //总UI数量
    private const int MAX_VIP_BUTTON_NUM = 5;    //VIP按钮数量
    private const int MAX_PVP_BUTTON_NUM = 2;    //PvP按钮数量
    /// <summary>
    /// Local positions that UpdateInfo returns the drag panels to each time a list is rebuilt: Y
    /// for the two vertical panels, X for the horizontal gold-market panel.
    /// </summary>
    private const float m_sourcePanelPosY = 110f;//原始相对位置Y
    private const float m_sourcePanelPosX = -350.5f;//原始相对位置X
    private const int MAX_BUY_BUTTON_NUM = 6;   //购买界面按钮数量

    private const int EQUIP_PREFAB_INDEX = 0;
    private const int BAOWU_PREFAB_INDEX = 1;
    private const int PROPS_PREFAB_INDEX = 2;
    private const int TESHU_PREFAB_INDEX = 3;
    private const int SELL_PREFAB_INDEX = 4;
    private const int MAX_PREFAB_INDEX = 5;

    [SerializeField]
    private GameObject m_closeButton = null;

    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo = null;

    /// <summary>
    /// Page currently shown. Only ShowShopUI sets it; IsInVipShop, UpdateInfo and OnClosePanel read
    /// it to choose the grid, the template and what closing does.
    /// </summary>
    private EShopUiIndex m_iNowUiIndex;

    [SerializeField]
    private GameObject m_gemAdd = null; // 钻石加号

    [SerializeField]
    private UISprite m_selectFlagSprite = null;
    [SerializeField]
    private UIDraggablePanel m_dragPanel = null;
    [SerializeField]
    private UIDraggablePanel m_dragVipPanel = null;

    [SerializeField]
    private GameObject m_allShopItems = null;      //商店物品列表(vip商店)
    [SerializeField]
    private GameObject m_moneyShopItems = null;    //商店物品列表(金市场)
    [SerializeField]
    private GameObject m_allItems = null;      //商店物品列表(其他)
    [SerializeField]
    private GameObject m_shopItemTemplate = null;  //商店每个物品模版(VIP集市 和 其他)
    [SerializeField]
    private GameObject m_shopGoldItemTemplate = null;  //商店每个物品模版(金市场)
    [SerializeField]
    private UIDragPanelContents m_vipContents = null;
    [SerializeField]
    private UIDragPanelContents m_rongyuContents = null;
    [SerializeField]
    private UIDraggablePanel m_moneyShopContents = null;//金市场滑动板块
    private GameObject m_itemParent = null;

    [SerializeField]
    private GameObject m_BuySelect = null;    //购买选中物品
    [SerializeField]
    private GameObject m_templateSlot = null; //slot空模版
    [SerializeField]
    private GameObject m_item = null;
    [SerializeField]
    private UILabel m_szItemName = null;
    [SerializeField]
    private UILabel m_szItemInfo = null;
    [SerializeField]
    private UISprite m_MoneyIcon = null;
    [SerializeField]
    private UILabel m_Mondy = null;
    [SerializeField]
    private UILabel m_BuyNum = null;
    /// <summary>
    /// State of the open buy popup, filled by OnClickShopItem: the preview slot, the chosen
    /// quantity (UpdateBuyNum keeps it between 1 and m_iCanBuyMax), the selected grid cell and its
    /// shop entry.
    /// </summary>
    private IcSlot m_nowBuyItem = null;
    private int m_iNowBuyNum = 0;
    private int m_iCanBuyMax = 0;
    private IcShopItem m_pNowShopItem = null;
    private stVipShopData m_pNowData = null;
    [SerializeField]
    private GameObject[] m_allShopUI = new GameObject[MAX_UI_NUM];  //所有界面对象数组

    [SerializeField] private GameObject[] m_SysVipBtns = new GameObject[(int)ESysVipBtn.ESys_Max];    //VIP按钮数组
    /// <summary>
    /// Filled in InitVipButtons from each button's child sprite. A missing button leaves its slot
    /// null, and the highlight loop skips null slots.
    /// </summary>
    private UISprite[] m_buttonSprites = new UISprite[(int)ESysVipBtn.ESys_Max];    //按钮显示对象数组
    //活动武将商城　活动物品商城
    [SerializeField] private GameObject[] m_SysPvpBtns = new GameObject[(int)ESysPvpBtn.ESys_Max];
    /// <summary>
    /// Unlike m_buttonSprites, these come from the inspector; InitPvpButtons only hooks the clicks.
    /// </summary>
    [SerializeField]
    private UISprite[] m_pvpButSprites = new UISprite[(int)ESysPvpBtn.ESys_Max];    //PvP按钮显示对象数组
    //数据列表　
    private List<stVipShopData> m_pList = new List<stVipShopData>(); //Vip商店列表
    /// <summary>
    /// Only the VIP page fills this list, through GetVipShopList(eAward_Money): page-0 VipMoney
    /// entries whose item id equals that award type.
    /// </summary>
    private List<stVipShopData> m_goldPList = new List<stVipShopData>(); //帝王集市列表
    private Color m_normalColor = new Color(0.45f, 0.45f, 0.45f);
    private Color m_selectColor = new Color(1.0f, 1.0f, 1.0f);
    private Vector3 m_normalPos = new Vector3(0.5f, 0.0f, 0.0f);
    private Vector3 m_selectPos = new Vector3(0.5f, 0.0f, 0.0f);

    /// <summary>
    /// Values are both indices into m_buyButtons and the index each button reports to
    /// ClickBuyButton, so their order must match the inspector array.
    /// </summary>
    private enum ESysBuyBtn {
        ESys_AddOne = 0,    //加一
        ESys_AddTen,    //加十
        ESys_DelOne,    //减一
        ESys_DelTen,    //减十
        ESys_BuyOk,    //确定
        ESys_BuyCancel,  //取消
        Esys_Max,   //总数
    }

    /// <summary>
    /// ESys_Hero is 0, the same number as page 0 in UpdateInfo, so tab 0 of the VIP page is routed
    /// to the gold-market grid.
    /// </summary>
    private enum ESysPvpBtn {
        ESys_Hero = 0,    //武将商店
        ESys_Item,        //物品商店
        ESys_Max,   //总数
    }

    /// <summary>
    /// UpdateInfo compares tab indices directly with stVipShopData.m_iPage, so each value must
    /// match a page number in the shop data.
    /// </summary>
    private enum ESysVipBtn {
        ESys_Strength = 0,    //体力
        ESys_YaoJi,       //妖姬
        ESys_Ride,        //坐骑
        ESys_ShiZhuang,   //皮肤
        ESys_ZH,          //杂货
        ESys_Max,   //总数
    }
    [SerializeField]
    private GameObject[] m_buyButtons = new GameObject[(int)ESysBuyBtn.Esys_Max];    //购买按钮

    /// <summary>
    /// Indexed by the *_PREFAB_INDEX constants that GetPrefabIndex returns.
    /// </summary>
    [SerializeField]
    private GameObject[] m_prefabs = new GameObject[MAX_PREFAB_INDEX];//详情装备prefab

    [SerializeField]
    private GameObject m_levelTwoParent = null;
    [SerializeField]
    private GameObject m_tequanButton = null;
    [SerializeField]
    private GameObject m_vipConfig = null;

    [SerializeField]
    private UILabel m_myVip_fillRate = null;
    [SerializeField]
    private UISlider m_vip_progress = null;
    [SerializeField]
    private GameObject m_myVip_root = null;
    [SerializeField]
    private UISprite m_myVip_num0 = null;
    [SerializeField]
    private UISprite m_myVip_num1 = null;

    /// <summary>
    /// Hooks the listeners before Start, so the buttons respond as soon as the first page appears;
    /// OnDestroy removes the close, VIP and PvP handlers.
    /// </summary>
    void Awake()
    {
        InitCloseButton();
        InitBuyButtons();
        InitVipButtons();
        InitPvpButtons();
    }

    void OnDestroy()
    {
        DestoryCloseButton();
        DestoryVipButtons();
        DestoryPvpButtons();
    }

    void Start()
    {
        //依据要求打开商店界面　
        EMaterialDefault targetType = IcCommonUIManager.Instance.gotoTarget;
        // An EMD_ShopRongYu request also deletes "arenapanel" and opens tab 2 of the RongYu page.
        // EMD_ShopZaHuo opens tab 4 (ESys_ZH) of the VIP page, and any other value opens VIP tab
        // 2.
        switch (targetType) {
            case EMaterialDefault.EMD_ShopRongYu:
                IcCommonUIManager.Instance.DeleteWindow("arenapanel");
                this.ShowShopUI(EShopUiIndex.ESysUi_RongYu, 2);
                break;
            case EMaterialDefault.EMD_ShopZaHuo:
                this.ShowShopUI(EShopUiIndex.ESysUi_Vip, 4);
                break;
            default:
                this.ShowShopUI(EShopUiIndex.ESysUi_Vip, 2);
                break;
        }
        // Consumes the request, so a later opening of the panel falls back to the default page
        // unless something sets gotoTarget again.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
        // Slot selections raised through IcCommonUIManager are routed to OnSelectedSlot, which
        // opens the detail view.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
        InitTeQuanButton();
        SetCurVipLvl();
    }

    #region close button
    void InitCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick += OnClosePanel;
    }

    void DestoryCloseButton()
    {
        UIEventListener.Get(m_closeButton).onClick -= OnClosePanel;
    }

    private void OnClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("shoppanel");
        // Closing from the RongYu page reopens "activitypanel" and leaves EMD_JinjiChang in
        // gotoTarget for the next window; from any other page it only closes the "shoppanel"
        // record.
        if (this.m_iNowUiIndex == EShopUiIndex.ESysUi_RongYu) {
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
        } else {
            CGameWorld.GetUIDataManager().CloseShowPanel("shoppanel");
        }
    }
    #endregion

    //刷新货币显示　
    private void UpdateMoney()
    {
        if (null != m_moneyInfo) {
            m_moneyInfo.UpdateMoney();
        }
    }

    //外部可以直接开界面调用接口
    public void ShowShopUI(EShopUiIndex iIndex, int vipIndex = 2)
    {
        // Pages outside 0..MAX_UI_NUM-1 are ignored and nothing changes; otherwise only the page
        // object whose index matches stays active.
        if (iIndex < 0
         || (int)iIndex >= MAX_UI_NUM) {
            return;
        }
        m_iNowUiIndex = iIndex;
        for (int i = 0; i < MAX_UI_NUM; ++i) {
            if (null != m_allShopUI[i]) {
                m_allShopUI[i].SetActive((int)iIndex == i);
            }
        }

        // The VIP page loads both lists before selecting vipIndex. The RongYu page ignores
        // vipIndex and always starts on tab 0.
        switch (m_iNowUiIndex) {
            case EShopUiIndex.ESysUi_Vip:
                m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_VipMoney);
                m_goldPList = GetVipShopList(EAwardType.eAward_Money);
                TriggerVipShopButton(vipIndex);
                break;
            case EShopUiIndex.ESysUi_RongYu:
                m_pList = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_RongYu);
                TriggerVipShopButton(0);
                break;
        }
    }

    //-------------vip按钮
    //体力 妖姬 坐骑 时装 杂货）

    private void InitVipButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; ++i) {
            GameObject btn = m_SysVipBtns[i];
            if (null != btn) {
                m_buttonSprites[i] = btn.GetComponentInChildren<UISprite>();
                UIEventListener.Get(btn, i).onClickIndex += ClickVipBtn;
            }
        }
        UIEventListener.Get(m_gemAdd).onClick += ClickAddGemBtn;
    }

    private void ClickAddGemBtn(GameObject go)
    {
        // Leaves the shop only when IcOpActivityManager reports EOpenChongZhi as open; otherwise
        // it shows a wait message and the shop stays up.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi)) {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        // Closes the shop, restores the window for the current map type, opens "shopEurope" and
        // leaves EMD_FuLi in gotoTarget for that window.
        IcCommonUIManager.Instance.DeleteWindow("shoppanel");
        CGameWorld.GetUIDataManager().CloseShowPanel("shoppanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    private void DestoryVipButtons()
    {
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; ++i) {
            UIEventListener.Get(m_SysVipBtns[i]).onClickIndex -= ClickVipBtn;
        }
    }

    private void ClickVipBtn(GameObject pGo, int iIndex)
    {
        this.TriggerVipShopButton(iIndex);
    }

    //点击Vip商城按钮　
    private void TriggerVipShopButton(int iIndex)
    {
        // Indices outside 0..4 are ignored. The selected tab gets the "button_002" sprite and
        // every other tab "button_002_2", then the list is rebuilt for that tab.
        if (iIndex < 0 || iIndex >= (int)ESysVipBtn.ESys_Max) {
            return;
        }
        for (int i = 0; i < (int)ESysVipBtn.ESys_Max; ++i) {
            if (null != m_buttonSprites[i]) {
                if (i == iIndex) {
                    m_buttonSprites[i].spriteName = "button_002";
                } else {
                    m_buttonSprites[i].spriteName = "button_002_2";
                }
            }
        }
        this.UpdateInfo(iIndex);
    }


    //-------------活动物品  活动武将---------

    private void InitPvpButtons()
    {
        for (int i = 0; i < (int)ESysPvpBtn.ESys_Max; ++i) {
            GameObject btn = m_SysPvpBtns[i];
            if (null != btn) {
                UIEventListener.Get(btn, i).onClickIndex += ClickPvpBtn;
            }
        }
    }

    private void DestoryPvpButtons()
    {
        for (int i = 0; i < (int)ESysPvpBtn.ESys_Max; ++i) {
            UIEventListener.Get(m_SysPvpBtns[i]).onClickIndex -= ClickPvpBtn;
        }
    }

    private void ClickPvpBtn(GameObject pGo, int iIndex)
    {
        //活动武将/ 活动物品 按钮

        this.TriggerPvpShopButton(iIndex);
    }

    //点击PvP商城按钮　
    private void TriggerPvpShopButton(int iIndex)
    {
        // Same pattern as the VIP tabs, but the selected sprite is also taller (height 50 against
        // 40) before the list is rebuilt.
        if (iIndex < 0 || iIndex >= (int)ESysPvpBtn.ESys_Max) {
            return;
        }
        for (int i = 0; i < (int)ESysPvpBtn.ESys_Max; ++i) {
            if (null != m_pvpButSprites[i]) {
                if (i == iIndex) {
                    m_pvpButSprites[i].spriteName = "icon_008";
                    m_pvpButSprites[i].cachedTransform.localScale = new Vector3(125, 50, 0.0f);
                    m_pvpButSprites[i].cachedTransform.localPosition = m_selectPos;
                } else {
                    m_pvpButSprites[i].spriteName = "icon_007";
                    m_pvpButSprites[i].cachedTransform.localScale = new Vector3(125, 40, 0.0f);
                    m_pvpButSprites[i].cachedTransform.localPosition = m_normalPos;
                }
            }
        }
        this.UpdateInfo(iIndex);
    }

    //刷新右边商品信息
    private void UpdateInfo(int iIndex)
    {
        //先清空
        ClearInfo();
        // Clearing happens first, so a null or empty list leaves the grid blank and the buy popup
        // hidden.
        if (null == m_pList || m_pList.Count < 1) {
            return;
        }
        //重置下拉条
        if (null != m_dragPanel) {
            float posY = m_dragPanel.transform.localPosition.y;
            posY = m_sourcePanelPosY - posY;
            m_dragPanel.ResetPosition();
            m_dragPanel.MoveRelative(new Vector3(0, posY, 0.0f));
        }
        if (null != m_dragVipPanel) {
            float posY = m_dragVipPanel.transform.localPosition.y;
            posY = m_sourcePanelPosY - posY;
            m_dragVipPanel.ResetPosition();
            m_dragVipPanel.MoveRelative(new Vector3(0, posY, 0.0f));
        }
        if (null != m_moneyShopContents) {
            float posX = m_moneyShopContents.transform.localPosition.x;
            posX = m_sourcePanelPosX - posX;
            m_moneyShopContents.ResetPosition();
            m_moneyShopContents.MoveRelative(new Vector3(posX, 0, 0.0f));
        }

        stVipShopData pData = null;
        //帝王集市
        if (iIndex == (int)ESysPvpBtn.ESys_Hero && m_iNowUiIndex == EShopUiIndex.ESysUi_Vip) {
            // Ascending by m_iNum, so smaller quantities are listed first.
            m_goldPList.Sort(SortByNum);
            for (int i = 0; i < m_goldPList.Count; ++i) {
                pData = m_goldPList[i];
                if (null != pData && iIndex == pData.m_iPage && pData.m_iItemId == (int)EAwardType.eAward_Money) {
                    //增加判断  是否符合购买条件
                    if (pData.m_iBuyPremise > 0) {
                        int iNum = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
                        if (iNum > pData.m_iBuyPremise) {
                            continue;
                        }
                    }
                    GameObject pNewObject = null;
                    if (IsInVipShop()) {
                        pNewObject = NGUITools.AddChild(m_moneyShopItems, m_shopGoldItemTemplate);
                    } else {
                        pNewObject = NGUITools.AddChild(m_allItems, m_shopItemTemplate);
                    }
                    IcShopItem pShopInfo = pNewObject.GetComponent<IcShopItem>();
                    if (null == pShopInfo) {
                        IcLog.LogError("IcShopItem component can not be found in the template.");
                        // A template without IcShopItem stops the whole rebuild here, which also
                        // skips the grid reposition and money refresh at the end.
                        return;
                    }
                    // iTemp is the entry's position in the sorted gold list. Gold cells get null
                    // and false where regular cells get this manager and true.
                    int iTemp = i;
                    pShopInfo.UpdateInfo(pData, null, false, iTemp);
                    // Repositions the gold grid after each added cell, because the common
                    // reposition below only covers the other two grids.
                    m_moneyShopItems.GetComponent<UIGrid>().Reposition();
                }
            }
        } else {

            // Only the ESys_Ride tab is reordered, by m_showIndex; other tabs keep the order the
            // item manager returned.
            if (iIndex == (int)ESysVipBtn.ESys_Ride) {
                m_pList.Sort(SortByShowIndex);
            }
            for (int i = 0; i < m_pList.Count; ++i) {
                pData = m_pList[i];
                if (null != pData && iIndex == pData.m_iPage) {
                    //增加判断  是否符合购买条件
                    if (pData.m_iBuyPremise > 0) {
                        int iNum = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
                        if (iNum > pData.m_iBuyPremise) {
                            continue;
                        }
                    }
                    GameObject pNewObject = null;
                    if (IsInVipShop()) {
                        pNewObject = NGUITools.AddChild(m_allShopItems, m_shopItemTemplate);
                    } else {
                        pNewObject = NGUITools.AddChild(m_allItems, m_shopItemTemplate);
                    }
                    IcShopItem pShopInfo = pNewObject.GetComponent<IcShopItem>();
                    if (null == pShopInfo) {
                        IcLog.LogError("IcShopItem component can not be found in the template.");
                        return;
                    }
                    pShopInfo.UpdateInfo(pData, this, true, 999);
                }
            }
        }
        //滑动板块 自动限制高度
        if (null == m_vipContents || null == m_rongyuContents) {
            return;
        }
        // Shows the content panel that matches the current page and hides the other, after laying
        // out that page's grid.
        if (IsInVipShop()) {
            m_allShopItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(true);
            m_rongyuContents.gameObject.SetActive(false);
        } else {
            m_allItems.GetComponent<UIGrid>().Reposition();
            m_vipContents.gameObject.SetActive(false);
            m_rongyuContents.gameObject.SetActive(true);
        }

        this.UpdateMoney();
    }

    //帝王集市数据获取
    private List<stVipShopData> GetVipShopList(EAwardType iType)
    {
        // Returns null for a type outside 0..eAward_Max-1. Otherwise it returns a new list of
        // page-0 entries whose m_iItemId equals the type.
        if (iType < 0 || iType >= EAwardType.eAward_Max) {
            return null;
        }
        var allShop = new List<stVipShopData>();
        allShop = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_VipMoney);
        var tList = new List<stVipShopData>();
        foreach (var pData in allShop) {//筛选
            if (pData != null && pData.m_iItemId == (int)iType) {
                if (pData.m_iPage == 0) {
                    tList.Add(pData);
                }
            }
        }
        return tList;
    }

    //排序方法：按照数量来排序
    private int SortByNum(stVipShopData a, stVipShopData b)
    {
        // Ascending m_iNum comparison, used by List.Sort on the gold-market list.
        return a.m_iNum.CompareTo(b.m_iNum);
    }
    private int SortByShowIndex(stVipShopData a, stVipShopData b)
    {
        if (a.m_showIndex < b.m_showIndex) {
            return -1;
        } else {
            return 1;
        }
    }
    //VIPShop 界面
    private bool IsInVipShop()
    {
        if (m_iNowUiIndex == EShopUiIndex.ESysUi_Vip) {
            return true;
        }

        return false;
    }

    //清除右边商品列表的
    private void ClearInfo()
    {
        //隐藏购买界面
        m_BuySelect.SetActive(false);
        // Removes every generated cell from the regular grids so that UpdateInfo can rebuild them
        // from scratch.
        CUtil.DeleteAllChildren(m_allItems);
        CUtil.DeleteAllChildren(m_allShopItems);
        if (m_shopGoldItemTemplate.transform.childCount > 0)
        {
            CUtil.DeleteAllChildren(m_moneyShopItems);
        }
    }

    #region 物品类型数据
    /// <summary>
    /// Maps a currency type to a sprite name. Types not listed get "icon_016".
    /// </summary>
    public static string GetMoneyIcon(EShopMoneyType iType)
    {
        switch (iType) {
            case EShopMoneyType.EShopMoneyType_VipMoney:
                return "icon_zuanshi";
            case EShopMoneyType.EShopMoneyType_RongYu:
                return "icon_037";
            case EShopMoneyType.EShopMoneyType_FengMoShi:
                return "icon_047";
            case EShopMoneyType.EShopMoneyType_GongXian:
                return "icon_048";
            default:
                return "icon_016";
        }
    }
    #endregion


    #region 购买界面
    private void InitBuyButtons()
    {
        for (int i = 0; i < (int)ESysBuyBtn.Esys_Max; ++i) {
            if (null != m_buyButtons[i]) {
                // Each button reports its array index, which ClickBuyButton casts back to
                // ESysBuyBtn.
                UIEventListener.Get(m_buyButtons[i], i).onClickIndex += ClickBuyButton;
            }
        }
    }

    public void OnClickShopItem(IcShopItem pShop)
    {
        // A missing cell or entry only shows a message; the previous selection stays stored.
        if (null == pShop || pShop.m_pInfo == null) {
            IcMessageQueue.PushMessage("stVipShopData is null !");
            return;
        }
        m_pNowShopItem = pShop;
        m_pNowData = pShop.m_pInfo;
        //打开购买界面
        m_BuySelect.SetActive(true);
        // Old preview content is removed, and a new slot is built only when the entry has a
        // non-zero item id and a positive count.
        CUtil.DeleteAllChildren(m_item);
        if (m_pNowData.m_iItemId != 0 && 0 < m_pNowData.m_iNum) {
            string szName = string.Empty;
            GameObject pItemObject = NGUITools.AddChild(m_item, m_templateSlot);
            m_nowBuyItem = pItemObject.GetComponent<IcSlot>();
            if (null != m_nowBuyItem) {
                //装备的ID值为负数
                if (m_pNowData.m_iItemId > 0) {
                    if (m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
                    {
                        m_nowBuyItem.SetAwardSlot((EAwardType)m_pNowData.m_iItemId, m_pNowData.m_iNum, false);
                        szName = IcSlot.GetAwardName((EAwardType)m_pNowData.m_iItemId);
                    }
                    else
                    {
                        // For the hero award type, m_iNum holds the creature template id rather
                        // than a quantity, so the slot count is left unset for heroes.
                        IcRoleInfo rocedInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_pNowData.m_iNum);
                        if (null != rocedInfo)
                        {                            
                            m_nowBuyItem.ServedObj = rocedInfo;
                            szName = rocedInfo.GetName();
                        }
                    }
                } else {
                    // Negative ids are looked up by their absolute value; for example, -1203
                    // searches item 1203. If the search finds nothing, the slot stays blank and
                    // the name stays empty.
                    CIsItem pData = CGameWorld.GetItemManager().Search(-m_pNowData.m_iItemId);
                    if (null != pData) {
                        m_nowBuyItem.ServedObj = pData;
                        szName = pData.QualityName;
                    }
                }
                // Hero entries keep the slot count unset, because their m_iNum is a template id.
                if (m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero)
                {
                    m_nowBuyItem.Num = m_pNowData.m_iNum;
                }
                m_nowBuyItem.IsEnable = false;
            }
            m_szItemName.text = szName;
            // 999 applies when GetBuyNumMax returns 0 or less. Otherwise the limit is what
            // remains: a cap of 10 with 4 already counted gives 6. Only this branch recomputes the
            // limit; entries without an item or count keep the value from the previous selection.
            m_iCanBuyMax = 999;
            int iTempCanBuyMax = m_pNowData.GetBuyNumMax(CGameWorld.MainRole().GetVipLv());
            if (iTempCanBuyMax > 0) {
                m_iCanBuyMax = iTempCanBuyMax - CGameWorld.MainRole().GetCheckPlayerVarDec(m_pNowData.m_iValueIndex, m_pNowData.m_iVarNumIndex);
            }
        }

        m_szItemInfo.text = m_pNowData.GetInfo();
        m_MoneyIcon.spriteName = GetMoneyIcon(m_pNowData.m_iMoneyType);
        //最大购买数量
        if (m_iCanBuyMax <= 1) {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = false;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = false;
        } else {
            m_buyButtons[(int)ESysBuyBtn.ESys_AddOne].GetComponent<UIButton>().isEnabled = true;
            m_buyButtons[(int)ESysBuyBtn.ESys_AddTen].GetComponent<UIButton>().isEnabled = true;
        }

        // Each selection starts at quantity 1 before the first clamp and redraw.
        m_iNowBuyNum = 1;



        this.UpdateBuyNum();
    }

    //根据当前数量和物品显示数以及需要钱 ＋　限制　刷新界面显示
    private void UpdateBuyNum()
    {
        if (null == m_pNowData) {
            return;
        }
        // Clamping to the limit comes before the floor of 1. With a limit of 5, pressing +10 from
        // 3 gives 5; with a limit of 0 or below, the result is still 1.
        if (m_iNowBuyNum > m_iCanBuyMax) {
            m_iNowBuyNum = m_iCanBuyMax;
        }
        if (m_iNowBuyNum < 1) {
            m_iNowBuyNum = 1;
        }

        // The slot shows the total units. Buying 3 of an entry with m_iNum 20 displays 60, while a
        // single purchase of a single unit leaves the count set earlier.
        if (m_iNowBuyNum > 1 || m_pNowData.m_iNum > 1) {
            if (null != m_nowBuyItem && m_pNowData.m_iItemId != (int)EAwardType.eAward_Hero) {
                m_nowBuyItem.Num = m_iNowBuyNum * m_pNowData.m_iNum;
            }
        }
        m_BuyNum.text = m_iNowBuyNum.ToString();
        // Price scales with quantity: 3 purchases at m_iNeedMoney 50 show "x150".
        m_Mondy.text = string.Format("x{0}", m_iNowBuyNum * m_pNowData.m_iNeedMoney);
    }

    //编辑购买的数量的方法、、
    private void ClickBuyButton(GameObject go, int iIndex)
    {
        switch ((ESysBuyBtn)iIndex) {
            case ESysBuyBtn.ESys_AddOne:	//加一
                    // The arithmetic here is unclamped; UpdateBuyNum pulls the value back into
                    // range.
                    ++m_iNowBuyNum;
                    this.UpdateBuyNum();
                break;
            case ESysBuyBtn.ESys_AddTen:	//加十
                    m_iNowBuyNum += 10;
                    this.UpdateBuyNum();
                break;
            case ESysBuyBtn.ESys_DelOne:	//减一
                    --m_iNowBuyNum;
                    this.UpdateBuyNum();
                break;
            case ESysBuyBtn.ESys_DelTen:	//减十
                    m_iNowBuyNum -= 10;
                    this.UpdateBuyNum();
                break;
            case ESysBuyBtn.ESys_BuyOk:	//确定购买
                // Confirmation checks run in order: click gate, at least one empty backpack slot,
                // then the entry's VIP level. The first failure stops the purchase.
                if (!CGameWorld.CanClick) {
                    return;
                }
                if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1) {
                    if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                    {
                        IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "shoppanel", EMaterialDefault.EMD_Back);
                    }
                    return;
                }
                if (CGameWorld.MainRole().GetVipLv() < m_pNowData.m_iNeedLv) {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_VipLvl);
                    return;
                }
                // The popup stays open when the send is refused, so the chosen quantity is kept
                // for another try.
                if (!m_pNowData.SendBuyVipShopItem(m_iNowBuyNum))//发送的是本地数量增加的消息包
                {
                    return;
                }
                OnClickCancelBuy();
                break;
            case ESysBuyBtn.ESys_BuyCancel:	//取消购买 退出
                OnClickCancelBuy();
                break;
        }
    }

    private void OnClickCancelBuy()
    {
        m_BuySelect.SetActive(false);
    }
    #endregion



    //更新当前选中物品 
    public void UpdateNowShopItem()
    {
        // Money is refreshed even when no entry is selected. The stored entry is then redrawn into
        // its cell with the same arguments as a regular cell.
        this.UpdateMoney();
        if (null == m_pNowShopItem) {
            return;
        }

        m_pNowShopItem.UpdateInfo(m_pNowData, this, true, 999);
    }

    #region new detail equip ui
    private int GetPrefabIndex(EIsType type)
    {
        // The order of checks matters. EIS_SEVANT_DEBRIS goes to props before the BaoWu checks.
        // EIS_TeShu gets its own view among the no-prop types, and everything else falls back to
        // the equipment view at index 0.
        int index = EQUIP_PREFAB_INDEX;
        if (type == EIsType.EIS_SEVANT_DEBRIS) {
            index = PROPS_PREFAB_INDEX;
        } else if (CItemDefine.IsBaoWuType(type) || CItemDefine.IsOwnSuiPianType(type)) {
            index = BAOWU_PREFAB_INDEX;
        } else if (CItemDefine.IsNoPropType(type)) {
            if (type == EIsType.EIS_TeShu)
            {
                index = TESHU_PREFAB_INDEX;
            }
            else
            {
                index = PROPS_PREFAB_INDEX;
            }
        }

        return index;
    }
    /// <summary>
    /// 更换成新的item详细界面 -- 与装备详细界面统一格式
    /// </summary>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        // Payloads that are not CIsItem are ignored. Item debris is replaced by the item that its
        // m_iVNum0 refers to before the prefab is chosen.
        if (pObj == null) { return; }
        var data = pObj as CIsItem;
        if (data == null) {
            return;
        }

        if (data.m_eType == EIsType.EIS_ITEM_DEBRIS) {
            data = CGameWorld.GetItemManager().Search(data.m_iVNum0);
        }
        int index = GetPrefabIndex(data.m_eType);

        if (m_levelTwoParent == null || m_prefabs[index] == null) {
            return;
        }
        // The detail area holds one view at a time: old children are removed before the new prefab
        // is added.
        CUtil.DeleteAllChildren(m_levelTwoParent);
        GameObject obj = CUtil.AddChild(m_levelTwoParent, m_prefabs[index]);
        switch (index)
        {
            case BAOWU_PREFAB_INDEX:
                IcEquipItemInfoUi equipInfo = obj.GetComponent<IcEquipItemInfoUi>();
                if (equipInfo != null) {
                    equipInfo.InitItemData(data, true, false, false, false, null);
                }
                break;
            case PROPS_PREFAB_INDEX:
                IcPropItemUI propItem = obj.GetComponent<IcPropItemUI>();
                if (propItem != null) {
                    propItem.SetInfo(data, 1, EHeiShiType.EHS_HeiShi_YuanZheng, -1, null);
                }
                break;
            case TESHU_PREFAB_INDEX:
                IcFixedBoxItemInfo fixedInfo = obj.GetComponent<IcFixedBoxItemInfo>();
                if (fixedInfo != null)
                {
                    fixedInfo.SetInfo(data, 1);
                }
                break;
            // Equipment, index 0, lands here and uses the same IcEquipItemInfoUi setup as the
            // BaoWu case.
            default:
                IcEquipItemInfoUi sellInfo = obj.GetComponent<IcEquipItemInfoUi>();
                if (sellInfo != null) {
                    sellInfo.InitItemData(data, true, false, false, false, null);
                }
                break;
        }
    }
    #endregion

    #region 特权
    void InitTeQuanButton()
    {
        if (m_tequanButton != null) {
            // Assigns with =, which replaces any click handler already on that button instead of
            // adding one.
            UIEventListener.Get(m_tequanButton).onClick = TriggerTeQuanButton;
        }
    }
    void TriggerTeQuanButton(GameObject go)
    {
        if (m_levelTwoParent == null || m_vipConfig == null) {
            return;
        }

        // Shares m_levelTwoParent with the item detail view, so opening m_vipConfig replaces
        // whatever detail is shown.
        CUtil.DeleteAllChildren(m_levelTwoParent);
        CUtil.AddChild(m_levelTwoParent, m_vipConfig);
    }
    #endregion

    #region vip等级
    void SetCurVipLvl()
    {
        int vip = CGameWorld.MainRole().GetVipLv();
        int nextLvl = vip + 1;
        // Levels up to 13 show progress toward the next level's m_iMoney; for example, 300 of 1000
        // gives "300/1000" and a slider at 0.3. Level 14 and above show only the current amount
        // and a full slider.
        if (nextLvl < 15) {
            stVipLevel data = CGameWorld.GetItemManager().GetVipPower(nextLvl);
            if (data == null) {
                IcLog.LogError(string.Format("Vip power data of level {0} not found.", nextLvl));
                return;
            }
            int now = CGameWorld.MainRole().GetPlayerVar((int)EActorVar.eActorVar_RMB);              //当前充值金额
            if (m_myVip_fillRate != null) {
                m_myVip_fillRate.text = string.Format("{0}/{1}", now, data.m_iMoney);
            }
            if (m_vip_progress != null) {
                m_vip_progress.sliderValue = (float)now / (float)data.m_iMoney;
            }
        } else {
            int now = CGameWorld.MainRole().GetPlayerVar((int)EActorVar.eActorVar_RMB);              //当前充值金额
            if (m_myVip_fillRate != null) {
                m_myVip_fillRate.text = string.Format("{0}(已到最高等级)",  now);
            }
            if (m_vip_progress != null) {
                m_vip_progress.sliderValue = 1.0f;
            }
        }
        if (m_myVip_root == null) {
            IcLog.LogError("MyVip root -> null reference.");
            return;
        }

        // Up to two digit sprites. VIP 12 gives num0 = 1 and num1 = 2; VIP 7 shows "num_7" on num0
        // and hides num1; a negative level hides the whole root.
        if (vip >= 0) {
            int num0 = vip / 10;
            if (num0 > 0) {
                if (m_myVip_num0 != null) { m_myVip_num0.enabled = true; m_myVip_num0.spriteName = string.Format("num_{0}", num0); }
                if (m_myVip_num1 != null) { m_myVip_num1.enabled = true;m_myVip_num1.spriteName = string.Format("num_{0}", vip - 10 * num0); }
            } else {
                if (m_myVip_num0 != null) 
                { m_myVip_num0.enabled = true; m_myVip_num0.spriteName = string.Format("num_{0}", vip); }
                if (m_myVip_num1 != null) { m_myVip_num1.enabled = false; }
            }
        } else { m_myVip_root.SetActive(false); }
    }
    #endregion
}
