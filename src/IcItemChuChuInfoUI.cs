/*
 * Fills an item info panel with the item's name, description, a slot holding the item, and up to
 * three source entries parsed from its ChuChuDescribe text, each with a button that navigates to
 * that source. SetChuChuInfo stores the raw entries in m_chuchustr and fills the labels, and the
 * button handlers read the same m_chuchustr entry by index, so label i and button i always refer
 * to one entry. Start records which known window is open into LastOpenUI, and each navigation
 * copies that value into the MatStruct it stores, together with the destination panel. Numbers 0
 * to 13 pick fixed sources in a switch; any other number is treated as a map id.
 */
using UnityEngine;

public class IcItemChuChuInfoUI : MonoBehaviour
{
	private const int MAX_CHUCHU_NUM = 3;

	[SerializeField]
	private GameObject m_itemSlot = null;

	[SerializeField]
	private UILabel m_suiPianName = null;

	[SerializeField]
	private UISprite m_suiPianIcon = null;

	[SerializeField]
	private GameObject m_chuChuSlotParent = null;

	[SerializeField]
	private UILabel m_itemDescribe = null;

	private CIsItem m_chuChuItem;

	/// <summary>
	/// Indices into m_operateButtons for the three source buttons.
	/// </summary>
	private int CHUCHU_01 = 0;
	private int CHUCHU_02 = 1;
	private int CHUCHU_03 = 2;

    [SerializeField]
    private GameObject[] m_operateButtons;

	[SerializeField]
	private GameObject m_closeButton;

    /// <summary>
    /// One label per entry; the label's parent object is what gets shown or hidden.
    /// </summary>
    [SerializeField]
    private UILabel[] m_chuchuLabs = new UILabel[MAX_CHUCHU_NUM];
    /// <summary>
    /// Raw entry strings from the last SetChuChuInfo call; the button handlers parse them again
    /// when clicked.
    /// </summary>
    private string[] m_chuchustr = new string[MAX_CHUCHU_NUM];

	void Start ()
	{
        // Checks run in this order and the first open window wins; if none of the five is open,
        // LastOpenUI keeps whatever value it had.
        if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
        {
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
        else if (CGameWorld.GetUIManager().IsHasWindow("lookpanel"))
        {
            CGameWorld.GetUIDataManager().LastOpenUI = "lookpanel";
        }
	}

	void Update ()
	{

	}

	/// <summary>
	/// These setters do nothing when the matching widget is not assigned.
	/// </summary>
	private string SuiPianName
	{
		set {
			if (m_suiPianName != null) {
				m_suiPianName.text = value;
			}
		}
	}

	private string SuiPianIcon
	{
		set {
			if (m_suiPianIcon != null) {
				m_suiPianIcon.spriteName = value;
			}
		}
	}

	private string ItemDescribe
	{
		set {
			if (m_itemDescribe != null) {
				m_itemDescribe.text = value;
			}
		}
	}

	public void SetChuChuInfo(CIsItem cItem = null)
	{
		if (m_chuChuSlotParent == null) {
			return;
		}
		// Children are cleared before the null check, so a null item leaves the slot area empty
		// while the labels and m_chuchustr keep the previous item's values.
		CUtil.DeleteAllChildren (m_chuChuSlotParent);
		if (cItem == null) {
			return;
		}
		m_chuChuItem = cItem;
		if (m_chuChuItem == null)
		{
			return;
		}
		SuiPianName = m_chuChuItem.QualityName;
		ItemDescribe = m_chuChuItem.Description;

		if (m_chuChuSlotParent != null) {
			// A fresh slot instance is made on every call, because the old one was removed by
			// DeleteAllChildren above.
			GameObject obj = CUtil.AddChild (m_chuChuSlotParent, m_itemSlot);
			if (obj != null) {
				IcSlot icSlot = obj.GetComponent<IcSlot> ();
				icSlot.ServedObj = m_chuChuItem;
				icSlot.IsOnInfo = false;
			}
		}

        string strChuChu = m_chuChuItem.ChuChuDescribe;
        // With no source text the method returns before touching the labels, so labels and
        // m_chuchustr from an earlier item remain as they were.
        if (string.IsNullOrEmpty(strChuChu))
        {
            return;
        }

        // Both the ASCII and the full-width semicolon separate entries: "3；abc" gives "3" and
        // "abc".
        string[] strList = strChuChu.Split(new char[] { ';', '；' });
        // Only the first three entries are kept and missing ones become empty: with "3；abc", entry
        // 2 is empty and its row is hidden below.
        for (int i = 0; i < MAX_CHUCHU_NUM; ++i)
        {
            if (i < strList.Length)
            {
                m_chuchustr[i] = strList[i];
            }
            else
            {
                m_chuchustr[i] = string.Empty;
            }
        }

        for (int i = 0; i < MAX_CHUCHU_NUM; ++i)
        {
            if (m_chuchuLabs[i] != null)
            {
                if (string.IsNullOrEmpty(m_chuchustr[i]))
                {
                    m_chuchuLabs[i].text = string.Empty;
                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    int iTemp = 0;
                    // Text that is not an integer is shown as written, so "abc" appears literally
                    // on its label.
                    if (!int.TryParse(m_chuchustr[i], out iTemp))
                    {
                        m_chuchuLabs[i].text = m_chuchustr[i];
                        m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                    }
                    else
                    {
                        string strChuChuName = string.Empty;
                        // Ids 0 to 13 map to fixed localization keys; the order of the case labels
                        // (10 before 9) has no effect.
                        switch (iTemp)
                        {
                            case 0:
                                m_chuchuLabs[i].text = Language.Get("TextHeishiDuihuan");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 1:
                                m_chuchuLabs[i].text = Language.Get("TextCourageDuihuan");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 2:
								m_chuchuLabs[i].text = Language.Get("TextDuoBaoChallenge");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
							case 3:
								m_chuchuLabs[i].text = Language.Get("TextBtn_Activity3");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 4:
								m_chuchuLabs[i].text = Language.Get("TextSevendaySign");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 5:
								m_chuchuLabs[i].text = Language.Get("TextCountryBattle");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 6:
								m_chuchuLabs[i].text = Language.Get("Hero_Mall");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 7:
								m_chuchuLabs[i].text = Language.Get("TextCourageSea");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
							case 8:
								m_chuchuLabs[i].text = Language.Get("TextFengmoDuihuan");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 10:
                                m_chuchuLabs[i].text = Language.Get("TextGongxDuihuan");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 9:
                                m_chuchuLabs[i].text = Language.Get("TextHonorDuihuan");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 11:
                                m_chuchuLabs[i].text = Language.Get("TextRuin");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 12:
                                m_chuchuLabs[i].text = Language.Get("TextFumoTower");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            case 13:
                                m_chuchuLabs[i].text = Language.Get("TextDevilMineral");
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                break;
                            default:
                                //副本ID
                                IcMapSetting mapSetting = CGameWorld.GetSceneManager().GetMapSetting(iTemp);
                                if (mapSetting != null)
                                {
                                    string LimitNum = string.Empty;
                                    // LimitNum is TextNoOpen when the map has no stars, otherwise
                                    // a remaining/limit count when limitNum is positive: limitNum
                                    // 5 with GetGuanNum 2 gives "(3/5)"; with no limit it stays
                                    // empty.
                                    if (CGameWorld.MainRole().GetGuanStar((short)iTemp) == 0)
                                    {
										LimitNum = Language.Get("TextNoOpen");
                                    }
                                    else if (mapSetting.limitNum > 0)
                                    {
                                        // The star check uses the parsed id, while the count here
                                        // uses mapSetting.id.
                                        int num = CGameWorld.MainRole().GetGuanNum((short)mapSetting.id);
										LimitNum = string.Format("({0}/{1})", mapSetting.limitNum - num, mapSetting.limitNum);
                                    }

                                    int landId = IcWorldMap.instance.GetLandIdByMapId(iTemp);
                                    // Difficulty 0 picks the TextNormal text; any other value
                                    // picks TextKunNan.
                                    string strJinYu = mapSetting.dungeonDifficulty == 0 ? Language.Get("TextNormal") : Language.Get("TextKunNan");
                                    // The trace is found through the land that holds this map;
                                    // without one, the label shows only the map's trimmed name.
                                    stMapNodeTrace mapNodeTrace = IcWorldMap.instance.FindLevelTrace(landId);

                                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);

                                    if (mapNodeTrace == null)
                                    {
                                        // Difficulty and count are appended only when LimitNum is
                                        // not empty, so a map with no limit and some stars shows
                                        // just its name.
                                        if (string.IsNullOrEmpty(LimitNum))
                                        {
                                            m_chuchuLabs[i].text = mapSetting.trimName;
                                        }
                                        else
                                        {
                                            m_chuchuLabs[i].text = string.Format("{0} {1} {2}", mapSetting.trimName, strJinYu, LimitNum);
                                        }
                                    }
                                    else
                                    {
                                        // The trace name is wrapped in an NGUI colour tag and
                                        // joined to the map name with an underscore.
                                        string strTemp = string.Format("[ffae00]{0}[-]_{1}", mapNodeTrace.GetName(), mapSetting.trimName);
                                        if (string.IsNullOrEmpty(LimitNum))
                                        {
                                            m_chuchuLabs[i].text = strTemp;
                                        }
                                        else
                                        {
                                            m_chuchuLabs[i].text = string.Format("{0} {1} {2}", strTemp, strJinYu, LimitNum);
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

    /// <summary>
    /// Handlers are assigned each time the panel is enabled; assigning onClick replaces any earlier
    /// delegate, so they are not stacked.
    /// </summary>
    void OnEnable()
    {
        InitOperateButtons();
    }

    private void InitOperateButtons()
    {
		if (m_closeButton != null) {
			UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
		}
        // m_operateButtons must hold at least three assigned objects, since these lines index it
        // with no checks.
        UIEventListener.Get(m_operateButtons[CHUCHU_01]).onClick = TriggerChuChu01Button;
        UIEventListener.Get(m_operateButtons[CHUCHU_02]).onClick = TriggerChuChu02Button;
        UIEventListener.Get(m_operateButtons[CHUCHU_03]).onClick = TriggerChuChu03Button;
    }

	/// <summary>
	/// The object is hidden first and then destroyed.
	/// </summary>
	private void TriggerCloseButton(GameObject go)
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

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
    /// Reads entry index, parses it as an integer and navigates by id; empty or non-numeric entries
    /// make the button do nothing.
    /// </summary>
    private void TriggerChuChuButton(int index)
    {
        if (index < 0 || index > MAX_CHUCHU_NUM)
        {
            return;
        }
        if (string.IsNullOrEmpty(m_chuchustr[index]))
        {
            return;
        }
        int openPanelId = 0;
        if (!int.TryParse(m_chuchustr[index], out openPanelId))
        {
            return;
        }
        string strPanel = string.Empty;
        switch (openPanelId)
        {
            // The HeiShi type is set before switching panels, and the MatStruct records the panel
            // saved in Start as the one to close and the destination panel.
            case 0:
                CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_01;
                strPanel = "heishipanel";
                SetGoToPanel(strPanel);
                stMaterialStruct stMaterialStruct = stMaterialStruct.Default;
                stMaterialStruct.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStruct.strDesPanel = "heishipanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStruct;
                break;
            case 1:
                // Ids 1, 4 and 7 only push an Unopened message and leave this panel open.
                IcMessageQueue.PushMessage(Language.Get("Unopened"));
                return;
            case 2:
                // Level-gated ids compare the main role's level with the limit for that panel;
                // below it, a message with the required level is pushed and nothing else happens.
                int iTiaoZhan = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityTiaoZhan);
                if (CGameWorld.MainRole().GetLevel() < iTiaoZhan)
                {
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TiaoZhan_Level"), iTiaoZhan));
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                // gotoTarget is set after SetGoToPanel has shown the activity panel, telling the
                // shared manager which entry to target.
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityTiaoZhan;
                stMaterialStruct stMaterialStructTiaoZhan = stMaterialStruct.Default;
                stMaterialStructTiaoZhan.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructTiaoZhan.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructTiaoZhan;
                break;
            case 3:
                // 开服活动
                int iTieXue = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_HeroShiLian);
                if (CGameWorld.MainRole().GetLevel() < iTieXue)
                {
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_TieXue_Level"), iTieXue));
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
                stMaterialStruct stMaterialStructFengMo = stMaterialStruct.Default;
                stMaterialStructFengMo.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructFengMo.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructFengMo;
                break;
            case 7:
                IcMessageQueue.PushMessage(Language.Get("Unopened"));
                return;
            case 4:
                IcMessageQueue.PushMessage(Language.Get("Unopened"));
                return;
            case 5:
                strPanel = "tuanzhanPanel";
                SetGoToPanel(strPanel);
                stMaterialStruct stMaterialStructXt = stMaterialStruct.Default;
                stMaterialStructXt.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructXt.strDesPanel = "tuanzhanPanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructXt;
                break;
            case 6://vip礼包(商店)
                strPanel = "shoppanel";
                SetGoToPanel(strPanel);
				stMaterialStruct stMaterialStructXd = stMaterialStruct.Default;
				stMaterialStructXd.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
				stMaterialStructXd.strDesPanel = "shoppanel";
				CGameWorld.GetUIDataManager().MatStruct = stMaterialStructXd;
                break;
            // Id 11 does not go through SetGoToPanel: it stores a land id derived from the item
            // id, then opens the world map with TaskMapId 0 and the MiJingAward target.
            case 11://迷境
                if (m_chuChuItem == null)
                {
                    return;
                }
                int iItemId = m_chuChuItem.m_iItemID;
                CGameWorld.GetArenaDataManage().m_iNowMiJingId = GetLandFromItemId(iItemId);

        		IcCommonUIManager.Instance.TaskMapId = (int)0;
				IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;

				stMaterialStruct stMaterialStructMj = stMaterialStruct.Default;
				stMaterialStructMj.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
				stMaterialStructMj.strDesPanel = "worldmapui";
				CGameWorld.GetUIDataManager().MatStruct = stMaterialStructMj;
                break;
            case 8://永创
                int iYongChuang = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_YongChuangLianYu);
                // Below the level limit, id 8 opens the world map with the MiJingAward target
                // instead of showing a message, and stores no MatStruct.
                if (CGameWorld.MainRole().GetLevel() < iYongChuang)
                {
                    IcCommonUIManager.Instance.TaskMapId = (int)0;
					IcCommonUIManager.Instance.OpenWorldMap("worldmapui");
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YongChuangLianYu;
                stMaterialStruct stMaterialStructYc = stMaterialStruct.Default;
                stMaterialStructYc.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructYc.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructYc;
                break;
            case 9://精英
                int iJingJi = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
                if (CGameWorld.MainRole().GetLevel() < iJingJi)
                {
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_JinJiChang_Level"), iJingJi));
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
                stMaterialStruct stMaterialStructJy = stMaterialStruct.Default;
                stMaterialStructJy.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructJy.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructJy;
                break;
            case 10://公会
                int iGongHui = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_GongHui);
                if (CGameWorld.MainRole().GetLevel() < iGongHui)
                {
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_GongHui_Level"), iGongHui));
                    return;
                }
				// The guild panel needs both the level limit and a guild id of at least 1; each
				// check has its own message.
				if (CGameWorld.MainRole().m_iGuildId < 1)
				{
					IcMessageQueue.PushMessage(Language.Get("TextYouDontAddGuild"));
					return;
				}
                strPanel = "myguildpanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_DuiHuan;
                stMaterialStruct stMaterialStructGh = stMaterialStruct.Default;
                stMaterialStructGh.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructGh.strDesPanel = "myguildpanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructGh;
                break;
            case 12://试炼
                int iShiLian = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian);
                if (CGameWorld.MainRole().GetLevel() < iShiLian)
                {
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ShiLian_Level"), iShiLian));
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityShiLian;
                stMaterialStruct stMaterialStructSl = stMaterialStruct.Default;
                stMaterialStructSl.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructSl.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructSl;
                break;
            case 13://宝箱
                int iBaoXiang = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox);
                if (CGameWorld.MainRole().GetLevel() < iBaoXiang)
                {
					IcMessageQueue.PushMessage(string.Format(Language.Get("Open_BaoXiang_Level"), iBaoXiang));
                    return;
                }
                strPanel = "activitypanel";
                SetGoToPanel(strPanel);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ActivityBaoBox;
                stMaterialStruct stMaterialStructBx = stMaterialStruct.Default;
                stMaterialStructBx.strClosePanel = CGameWorld.GetUIDataManager().LastOpenUI;
                stMaterialStructBx.strDesPanel = "activitypanel";
                CGameWorld.GetUIDataManager().MatStruct = stMaterialStructBx;
                break;
            default:

                //副本ID
                IcMapSetting setting = CGameWorld.GetSceneManager().GetMapSetting(openPanelId);
                if (setting != null)
                {
                    // A map with no stars cannot be entered and shows TextDunegonUnOpen.
                    if (CGameWorld.MainRole().GetGuanStar((short)openPanelId) == 0)
                    {
						IcMessageQueue.PushMessage(Language.Get("TextDunegonUnOpen"));
                        return;
                    }

                    //进入条件
                    if (setting.limitNum > 0)
                    {
                        int num = CGameWorld.MainRole().GetGuanNum((short)setting.id);
                        if (setting.limitNum - num <= 0)
                        {
                            return;
                        }
                    }

                    // The first open of these windows decides the step: equippanel or shoppanel is
                    // closed and recorded in closeType, while an open world map leads to this
                    // panel being destroyed instead.
                    if (CGameWorld.GetUIManager().IsHasWindow("equippanel"))
                    {
                        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_EquipPanel;
                        IcCommonUIManager.Instance.SetWindow("equippanel", false);
                    }
                    else if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
                    {
                        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_ShopPanel;
                        IcCommonUIManager.Instance.SetWindow("shoppanel", false);
                    }
                    else if (CGameWorld.GetUIManager().IsHasWindow("worldmapui"))
                    {
                        CUtil.Destroy(gameObject);
                    }

                    // The world map is then shown and opened with TaskMapId set to the map id, so
                    // it can go to that map.
                    CGameWorld.GetUIDataManager().IsTask = false;
        			IcCommonUIManager.Instance.ShowWindow("worldmapui", EWindowOpenType.EWT_None, false);
                    IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
                    IcCommonUIManager.Instance.TaskMapId = openPanelId;
                    IcCommonUIManager.Instance.IsOpenWorldMap = true;
                    IcWorldMap.instance.Open();
                }
                break;
        }
    }

    /// <summary>
    /// Destroys this panel, closes the first open window among four (closing the world map also
    /// closes IcWorldMap), then shows the requested panel.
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
        IcCommonUIManager.Instance.ShowWindow(strPanel, EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// Maps the listed item ids to fixed land ids for the id 11 source; any item id not listed
    /// returns 100, the same value as the first group.
    /// </summary>
    private int GetLandFromItemId(int iItemId)
    {
        if (iItemId == 11310 || iItemId == 11311 || iItemId == 11312)
        {
            return 100;
        }
        else if (iItemId == 11305 || iItemId == 11307)
        {
            return 110;
        }
        else if (iItemId == 11304)
        {
            return 120;
        }
        else if (iItemId == 11302)
        {
            return 130;
        }
        else if (iItemId == 11330)
        {
            return 140;
        }
        else if (iItemId == 11301)
        {
            return 150;
        }
        return 100;
    }
}
