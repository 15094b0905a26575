/*
 * Drives the hero attribute window. It binds every assigned button to one click handler, shows one
 * tab panel (attributes, skills or ZhuHun) and fills in the selected creature's name, level,
 * experience, stars, model, advancement material and star-up fragment progress. Start runs a fixed
 * sequence: cache the shared atlas, bind the buttons, hide all tab panels, load the ordered hero
 * list, then open the tab requested through IcCommonUIManager.gotoTarget. RefreshPlayerInfo is the
 * central refresh. It reads the selection from the UI data manager, falls back to the fighting
 * role, and re-derives IsExistRole, which gates the buttons, the choice of model and the star-up
 * action. Server replies arrive through JinjieReturn, ZhuHunReturn and AddStarReturn, which update
 * sub-panels and close the hero wait that BeginWait starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcAttributePanelManage : MonoBehaviour {

    /// <summary>
    /// Each Button_Type value is both an index into m_allButtons and the index UIEventListener
    /// passes back on click, so the enum order must match the order of buttons assigned in the
    /// inspector. BT_Max sizes the array and is never a real button.
    /// </summary>
    private enum Button_Type {
        BT_Back,
        BT_Skil,
        BT_JinJie,
        BT_Close,
        BT_Left,
        BT_Right,
        BT_Tip,
        BT_CHUCHU01,
        BT_CHUCHU02,
        BT_CHUCHU03,
        BT_Attr,
        BT_ZhuHun,
        BT_MeiLi,
        BT_SkillYanShi,
        BT_ShengXing,
        BT_SuiPianClose,
        BT_Max
    }
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[(int)Button_Type.BT_Max];
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;
    private const int MAX_CHUCHU_NUM = 3;
    [SerializeField]
    private UILabel[] m_chuchuLabs = new UILabel[MAX_CHUCHU_NUM];
    /// <summary>
    /// Holds up to three source entries parsed from the creature description by SetChuChuInfo.
    /// TriggerChuChuButton reads them back, so they only describe the current creature after
    /// SetChuChuInfo has run for it.
    /// </summary>
    private string[] m_chuchustr = new string[MAX_CHUCHU_NUM];
    [SerializeField]
    private UIAtlas m_shareUIAtlas;
    [SerializeField] private GameObject m_panelParent;

    /// <summary>
    /// Loaded from Resources on the first BT_JinJie click and reused on later clicks.
    /// </summary>
    private GameObject m_jinJiePrefab;
    [SerializeField] private GameObject m_suiPianPanel;
    /// <summary>
    /// Points at the component of the most recently spawned advancement panel; JinjieReturn
    /// forwards server replies to it.
    /// </summary>
    private IcAttributeJinjieUI m_jinjieUI;

    const string SKILL_SPRITE_NAME = "icon_002";
    const string ATTR_SPRITE_NAEM = "icon_003";

    [SerializeField]
    private GameObject m_tipobj;
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private UISprite m_tipBg;

    [SerializeField]
    private GameObject m_tipButton;

    [SerializeField]
    private GameObject m_chuchuPart;
    [SerializeField]
    private GameObject m_noChuchuPart;

    [SerializeField]
    private UILabel m_suiPianName;
    [SerializeField]
    private UISprite m_suiPianIcon;
    [SerializeField]
    private UISprite m_skillAttrSprite;

    const int MAX_STAR_NUM = 5;
    [SerializeField]
    private UISprite[] m_roleStars = new UISprite[MAX_STAR_NUM];
    const string STAR_FULL_STR = "pattern_star03";
    const string STAR_EMPTY_STR = "pattern_star02";

    /// <summary>
    /// The creature currently shown. RefreshPlayerInfo re-reads it from the UI data manager on
    /// every refresh and falls back to CGameWorld.FightRole when nothing is selected.
    /// </summary>
    private CBaseCreature m_selRole;
    /// <summary>
    /// The main role's servant with the same type id as m_selRole. It is only assigned when
    /// IsExistRole becomes true and otherwise keeps its previous value.
    /// </summary>
    private IcRole m_nowRole;
    /// <summary>
    /// True when the main role owns a servant of the selected type. It decides which buttons accept
    /// clicks, whether the real or a simulated model is shown, and which label the star-up button
    /// carries.
    /// </summary>
    private bool IsExistRole { get; set; }
    /// <summary>
    /// Set by SetRoleInfo once the fragment count reaches the star-up requirement. BT_ShengXing
    /// sends the star-up request only when it is true; otherwise it opens the fragment source
    /// panel.
    /// </summary>
    private bool IsCanShengXing { get; set; }

    private int star_space = 30;
    [SerializeField]
    private UILabel m_isShengXingOrChuChuLab;
    /// <summary>
    /// Write-only setters like this one check the inspector reference first, so an unassigned
    /// widget is skipped without error; the other setter properties below follow the same pattern.
    /// </summary>
    private string IsShengXingOrChuChuLab { set { if (m_isShengXingOrChuChuLab != null) { m_isShengXingOrChuChuLab.text = value; } } }

    [SerializeField]
    private GameObject m_skillShow;

    [SerializeField]
    private UILabel m_roleName;
    [SerializeField]
    private UILabel m_roleFlag;
    [SerializeField]
    private UILabel m_roleLvl;
    [SerializeField]
    private UILabel m_roleZhanLi;
    [SerializeField]
    private UILabel m_roleExp;
    [SerializeField]
    private UILabel m_roleMoHun;
    [SerializeField]
    private UISprite m_advanceTip;
    [SerializeField]
    private UISprite m_skillTip;
    [SerializeField]
    private UISlider m_roleSlider;

    [SerializeField]
    private UILabel m_shengXingNum;
    [SerializeField]
    private UISprite m_shengXingSlider;
    [SerializeField]
    private GameObject m_advanceObjOk;
    [SerializeField]
    private GameObject m_advanceObjNo;

    [SerializeField]
    private GameObject m_shengxingOk;

    private IcHeroInfoUi m_heroInfoUI;
    private IcAttributeSkillUI m_attributeSkillUI;
    private IcHeroZhuHunUi m_attributeZhuHunUI;

    //当主角未招募时，需要创建假的英雄
    private IcRole m_modeRole;
    [SerializeField]
    private IcModelView m_modeView;
    /// <summary>
    /// Type id of the role currently displayed in m_modeView. SetRoleModeView skips the rebuild
    /// when it matches, and SetRoleInfo resets it to 0 after creating a new simulated role so that
    /// role is always displayed.
    /// </summary>
    private int m_roleTypeId;


    [SerializeField]
    private GameObject m_skillDetail;
    [SerializeField]
    private UILabel m_skillHeroLvl;
    [SerializeField]
    private UILabel m_skillCooldown;
    [SerializeField]
    private UILabel m_skillDesc;
    private const int MAX_CHANGE_NUM = 4;
    /// <summary>
    /// Indexed by Change_Type, so the CT_Attr, CT_Skill, CT_ZhuHun and CT_MeiLi panels must be
    /// assigned in that order.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allPanels = new GameObject[(int)Change_Type.CT_Max];
    /// <summary>
    /// The active tab, read by ShowSelPanel and SetSelPanel. SetRoleInfo hides the no-source part
    /// when this is CT_ZhuHun.
    /// </summary>
    private Change_Type m_changeType = Change_Type.CT_Skill;

    [SerializeField]
    private GameObject m_lvlTwoPanel;
    private GameObject m_shengXingpanel;
    private IcShengXingUI m_shengXingUI;

    /// <summary>
    /// Per-attribute gains from the last star-up. AddStarReturn first stores the four counted
    /// attributes, then replaces each with the new value minus the stored one, and
    /// ShowZhaoHuanSecond lists the positive results. For example, 120 before and 150 after gives
    /// +30.
    /// </summary>
    private int[] m_addAttr = new int[4];

    private enum Change_Type {
        CT_Attr,
        CT_Skill,
        CT_ZhuHun,
        CT_MeiLi,
        CT_Max,
    }

    /// <summary>
    /// Ordered creature list from GetBasecreatureListByLvl. Left/right navigation moves by index
    /// through it, and the current position is found by matching type ids.
    /// </summary>
    private List<CBaseCreature> m_allRoles = new List<CBaseCreature>();

    [SerializeField]
    private GameObject m_materialDefaultParent;
    [SerializeField]
    private GameObject m_materialDefaultPrefab;

    /// <summary>
    /// Registers this instance with IcCommonUIManager during Awake, before Start, so other code can
    /// reach RefreshPlayerInfo and the reply handlers through it; OnDestroy clears the
    /// registration.
    /// </summary>
    void Awake() {

        IcCommonUIManager.Instance.AttributePanelManage = this;

    }

    /// <summary>
    /// Hands the serialized shared atlas to the UI data manager. Start calls this, and
    /// RefreshPlayerInfo calls it again on every refresh.
    /// </summary>
    void CacheAtlas() {
        if (m_shareUIAtlas != null) {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
    }
    // Use this for initialization
	void Start () {

        // Buttons are bound and all tab panels are hidden before InitTriggers runs. This matters
        // because ShowSelPanel only calls RefreshPlayerInfo for a panel it switches from inactive
        // to active.
        CacheAtlas();
        
		InitButtons();
        ClearPanel();

        // Loads the navigation list up front; GetRoleIndex reloads it later if it is still empty.
        InitServantRole();

        InitTriggers();
	}

    /// <summary>
    /// Opens the tab requested through gotoTarget. The ZhuHun target opens the ZhuHun panel without
    /// moving the tab highlight; any other target opens the skill tab and highlights its button.
    /// gotoTarget is then reset to EMD_None, so the next opening of this window uses the default
    /// unless it is set again.
    /// </summary>
    private void InitTriggers() {
        EMaterialDefault target = IcCommonUIManager.Instance.gotoTarget;
        switch (target)
        {
            case EMaterialDefault.EMD_RoleZhuHun:
                m_changeType = Change_Type.CT_ZhuHun;
                ShowSelPanel();
                break;
            default:
                m_changeType = Change_Type.CT_Skill;
                ShowSelPanel();
                changeButtonState((int)Button_Type.BT_Skil);
                break;
        }
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Registers OnTriggerButton on every assigned button, using the button's enum index as the
    /// click index; OnDestroy removes the handler with the same index. The BT_ZhuHun slot is read
    /// without a null check, so that button is expected to be assigned.
    /// </summary>
    void InitButtons() {
        for (int i = 0; i < MAX_BUTTON_NUM; i++) {
            if (m_allButtons[i] != null) {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += OnTriggerButton;
            }
        }
        // Calls SetSpritesAtlas with true on every sprite under the ZhuHun button, the same call
        // SetIsCanClick makes on the buttons it disables.
        UISprite[] sprites = m_allButtons[(int)Button_Type.BT_ZhuHun].GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(sprite.gameObject, true);
        }
    }

    /// <summary>
    /// Removes the click handlers and clears the shared selection, so the next opening falls back
    /// to the fighting role. It also deletes the simulated role this panel created, if any.
    /// </summary>
    void OnDestroy() {
        for (int i = 0; i < MAX_BUTTON_NUM; i++) {
            if (m_allButtons[i] != null) {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= OnTriggerButton;
            }
        }
        CGameWorld.GetUIDataManager().SelectCreature = null;
        if (m_modeRole != null) {
            m_modeRole.Delete();
        }
        IcCommonUIManager.Instance.AttributePanelManage = null;
    }

    /// <summary>
    /// Dispatches on the index UIEventListener passes, cast back to Button_Type. Tab buttons set
    /// m_changeType, show the matching panel and move the highlight. ZhuHun and MeiLi only push a
    /// not-yet-open message and return.
    /// </summary>
    void OnTriggerButton(GameObject go, int iIndex) {
        Button_Type button_type = (Button_Type)iIndex;
        switch (button_type) {
            // Closes this window together with the summon and charge windows, then shows
            // equippanel.
            case Button_Type.BT_Back:
                IcCommonUIManager.Instance.DeleteWindow("attributepanel");
                IcCommonUIManager.Instance.DeleteWindow("zhaohuanpanel");
                IcCommonUIManager.Instance.DeleteWindow("chargepanel");
                IcCommonUIManager.Instance.ShowWindow("equippanel", EWindowOpenType.EWT_None, false);
                break;
            case Button_Type.BT_Skil:
                m_changeType = Change_Type.CT_Skill;
                ShowSelPanel();
                changeButtonState(iIndex);
                break;
            case Button_Type.BT_Attr:
                m_changeType = Change_Type.CT_Attr;
                ShowSelPanel();
                changeButtonState(iIndex);
                break;
            case Button_Type.BT_ZhuHun:
                IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                return;
            case Button_Type.BT_MeiLi:
                IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                return;
            // Every click instantiates a new advancement panel under m_panelParent at z -450 and
            // replaces m_jinjieUI with it. The panel is only given a role when the hero is owned,
            // and the new-player guide is advanced afterwards.
            case Button_Type.BT_JinJie:
                if (m_jinJiePrefab == null) {
                    m_jinJiePrefab = (GameObject)Resources.Load("prefab/roleprefabs/jinjiepanel");
                }
                if (m_panelParent != null && m_jinJiePrefab != null) {
                    GameObject jinjieObj = CUtil.AddChild(m_panelParent, m_jinJiePrefab);
                    jinjieObj.transform.localPosition = new Vector3(0.0f, 0.0f, -450.0f);
                    m_jinjieUI = jinjieObj.GetComponent<IcAttributeJinjieUI>();

                    if (m_jinjieUI != null && IsExistRole) {//如果已经存在，直接打开界面并填写
                        m_jinjieUI.SetRole(m_nowRole);
                    }

                    //新手引导
                    if (IcNewGuideManagerUI.Instance != null)
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            // Left and right pick the neighbouring creature in m_allRoles, store it as the shared
            // selection and refresh. At either end of the list GetSelectRole returns null and the
            // click does nothing.
            case Button_Type.BT_Left:
                CBaseCreature baseLeftTmp = GetSelectRole(true);
                if (baseLeftTmp != null) {
                    CGameWorld.GetUIDataManager().SelectCreature = baseLeftTmp;
                    RefreshPlayerInfo();
                }
                break;
            case Button_Type.BT_Right:
                CBaseCreature baseRightTmp = GetSelectRole(false);
                if (baseRightTmp != null) {
                    CGameWorld.GetUIDataManager().SelectCreature = baseRightTmp;
                    RefreshPlayerInfo();
                }
                break;
            case Button_Type.BT_Tip:
                TriggerTipButton();
                break;
            case Button_Type.BT_CHUCHU01:
                TriggerChuChuButton(0);
                break;
            case Button_Type.BT_CHUCHU02:
                TriggerChuChuButton(1);
                break;
            case Button_Type.BT_CHUCHU03:
                TriggerChuChuButton(2);
                break;
            // Stores the creature type for the skill demo, switches to client map 999 and saves
            // the creature as the skill-demo selection. If no refresh has run yet, m_selRole falls
            // back to the fighting role.
            case Button_Type.BT_SkillYanShi:
                {
                    if (m_selRole == null) {
                        m_selRole = CGameWorld.FightRole();
                    }
                    if (m_selRole != null) {
                        CGameWorld.GetGameHandler().m_showSkillRoleType = m_selRole.GetTypeId();
                        CGameWorld.GetSceneManager().ChangeToClientMap(999, true, false);
                        CGameWorld.GetUIDataManager().SelEctSkillCreature = m_selRole;
                    }
                }
                break;
            // With enough fragments, the star-up request goes to the server and the reply comes
            // back through AddStarReturn. Otherwise the fragment panel opens and its source list
            // is rebuilt for m_selRole.
            case Button_Type.BT_ShengXing:
                {
                    if (m_selRole != null) {
                        if (IsCanShengXing) {
                            CGameWorld.GetRoleManager().SendHeroLvlStar(m_selRole);
                        }
                        else {
                            if (m_suiPianPanel != null) {
                                m_suiPianPanel.SetActive(true);
                            }
                            SetChuChuInfo();
                        }
                    }
                }
                break;
            case Button_Type.BT_SuiPianClose:
                if (m_suiPianPanel != null) {
                    m_suiPianPanel.SetActive(false);
                }
                break;
            // BT_Close is the only named value that reaches this branch. It closes this window. If
            // the summon window exists, it is brought back with its background shown, the joystick
            // hidden and its info refreshed for its NowMetier value; otherwise the show panel is
            // closed through the UI data manager.
            default:
                IcCommonUIManager.Instance.DeleteWindow("attributepanel");

                if (CGameWorld.GetUIManager().IsHasWindow("zhaohuanpanel")) {
                    IcCommonUIManager.Instance.SetWindow("zhaohuanpanel", true);
                    IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
                    IcJoystick.instance.gameObject.SetActive(false);
                    if (IcCommonUIManager.Instance.ZhaoHuanPanelManage != null) {
                        int nonMetier = IcCommonUIManager.Instance.ZhaoHuanPanelManage.NowMetier;
                        IcCommonUIManager.Instance.ZhaoHuanPanelManage.UpdateInfo(nonMetier);
                    }
                }
                else {
                    CGameWorld.GetUIDataManager().CloseShowPanel("attributepanel");
                }
                break;
        }
    }

    //选择按钮
    void changeButtonState(int index) {
        // First resets the background sprite of both the Attr and Skill buttons to icon_011, then
        // sets the clicked button's background to icon_011_2, so only the clicked tab looks
        // selected. Each of these buttons needs a child named background.
        int[] pos = new int[] { (int)Button_Type.BT_Attr, (int)Button_Type.BT_Skil };
        for (int i = 0; i < pos.Length; i++) {
            GameObject colorObj = m_allButtons[pos[i]].transform.Find("background").gameObject;
            UISprite button = colorObj.GetComponent<UISprite>();
            if (null != button) {
                button.spriteName = "icon_011";
            }
        }

        GameObject obj = m_allButtons[index].transform.Find("background").gameObject;
        UISprite sprite = obj.GetComponent<UISprite>();
        if (null != sprite) {
            sprite.spriteName = "icon_011_2";
        }
    }

    #region 按住提示文字函数
    private bool TipObjEnable {
        set { if (m_tipobj != null) { m_tipobj.SetActive(value); } }
    }

    private string Tip {
        set { if (m_tip != null) { m_tip.text = value; } }
    }

    private Vector3 TipBgVector {
        set { if (m_tipBg != null) { m_tipBg.cachedTransform.localScale = value; } }
    }
    #endregion

    /// <summary>
    /// While the button is pressed, shows the tip object with the creature description. The
    /// background is sized to the label's relative width times its x scale plus 20, with a height
    /// of 30; a width of 5 at scale 24 gives 140. Releasing hides the tip.
    /// </summary>
    private void OnTriggerButtonPressed(GameObject go, bool isPressed) {
        if (m_selRole != null) {
            TipObjEnable = isPressed;
            if (isPressed) {
                Tip = m_selRole.GetDesc();
                if (m_tip != null) {
                    TipBgVector = new Vector3(m_tip.relativeSize.x * m_tip.cachedTransform.localScale.x + 20, 30, 0.0f);
                }
            }
        }
    }

    //触发 ？
    private void TriggerTipButton() {
        // Does nothing unless both parts are assigned. Otherwise it flips the active state of each
        // part, so two parts that start in opposite states swap.
        if (m_chuchuPart == null || m_noChuchuPart == null) {
            return;
        }
        //交换两个一级子节点
        m_chuchuPart.SetActive(!m_chuchuPart.activeSelf);
        m_noChuchuPart.SetActive(!m_noChuchuPart.activeSelf);
    }

    #region 碎片名字字符，碎片图片
    private string SuiPianName {
        set{ if(m_suiPianName != null){m_suiPianName.text = value;}}
    }

    private string SuiPianIcon {
        set{if(m_suiPianIcon != null){m_suiPianIcon.spriteName = value;}}
    }
    #endregion

    //碎片界面的显示
    private void SetChuChuInfo() {
        // Fills the fragment panel for m_selRole: quality name, fragment item icon, then up to
        // three source rows parsed from the creature description.
        if (m_selRole == null) {
            return;
        }
        //名称 碎片图片
        SuiPianName = m_selRole.QualityName;

        //获取碎片表信息
        
        CIsItem item = CGameWorld.GetItemManager().Search(m_selRole.GetNeedDebrisTypeId());
        // If the fragment item is not found, the icon keeps whatever sprite it showed before.
        if (item != null) {
            SuiPianIcon = item.IconSprite;
        }
        //出处信息
        string desc = m_selRole.GetDesc();
        // An empty description returns here, leaving m_chuchustr and the labels as they were for
        // the previous creature.
        if (string.IsNullOrEmpty(desc)) {
            return;
        }
        // Entries are separated by an ASCII or full-width semicolon. For example, "1001;Shop"
        // yields one numeric entry and one text entry. Entries past the third are dropped, and
        // missing ones become empty strings.
        string[] array = desc.Split(new char[]{';', '；'});
        for (int i = 0; i < MAX_CHUCHU_NUM; i++) {
            if (i < array.Length) {
                m_chuchustr[i] = array[i];
            }
            else {
                m_chuchustr[i] = string.Empty;
            }
        }

        // A row's parent is hidden for an empty entry. A non-numeric entry is shown verbatim; a
        // numeric entry is treated as a map id and formatted from that map's settings.
        for (int i = 0; i < MAX_CHUCHU_NUM; i++) {
            if (m_chuchuLabs[i] != null) {
                if (string.IsNullOrEmpty(m_chuchustr[i])) {
                    m_chuchuLabs[i].text = string.Empty;
                    m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(false);
                }
                else {
                    int mapid = 0;
                    if (!int.TryParse(m_chuchustr[i],out mapid)) {
                        m_chuchuLabs[i].text = m_chuchustr[i];
                        m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                    }
                    else {
                        // When no map setting exists for the id, the row keeps its previous text
                        // and visibility.
                        IcMapSetting mapset = CGameWorld.GetSceneManager().GetMapSetting(mapid);
                        if (mapset != null) {
                            // The addendum stays empty for a starred map with no attempt limit. It
                            // is TextNoOpen for a map with zero stars, and otherwise
                            // remaining/limit: a limitNum of 3 with GetGuanNum returning 1 gives
                            // "(2/3)".
                            string addendum = string.Empty;
                            //至少打过目标副本一次，才可以看到出处
                            if (CGameWorld.MainRole().GetGuanStar((short)mapid) == 0) {
                                addendum = Language.Get("TextNoOpen");
                            }
                            else if (mapset.limitNum > 0) {
                                int mapnum = CGameWorld.MainRole().GetGuanNum((short)mapset.id);
                                addendum = string.Format("({0}/{1})", mapset.limitNum - mapnum,mapset.limitNum);
                            }

                            // When the land id has a level trace, its name is prefixed in orange
                            // color markup; otherwise only the trimmed map name is used. The
                            // difficulty text appears only when there is an addendum.
                            int landid = IcWorldMap.instance.GetLandIdByMapId(mapid);
                            string addedRight = mapset.dungeonDifficulty == eDungeonDifficulty.normal ? Language.Get("TextNormal"):Language.Get("TextKunNan");
                            stMapNodeTrace trace = IcWorldMap.instance.FindLevelTrace(landid);
                            if (trace == null) {
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                if (string.IsNullOrEmpty(addendum)) {
                                    m_chuchuLabs[i].text = mapset.trimName;
                                }
                                else {
                                    m_chuchuLabs[i].text = string.Format("{0} {1} {2}", mapset.trimName,addedRight,addendum);
                                }
                            }
                            else {
                                string str = string.Format("[ffae00]{0}[-]_{1}", trace.GetName(), mapset.trimName);
                                m_chuchuLabs[i].gameObject.transform.parent.gameObject.SetActive(true);
                                if (string.IsNullOrEmpty(addendum)) {
                                    m_chuchuLabs[i].text = str;
                                }
                                else {
                                    m_chuchuLabs[i].text = string.Format("{0} {1} {2}", str,addedRight,addendum);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //碎片点击按钮
    private void TriggerChuChuButton(int index) {
        // Opens the world map for a numeric source entry, repeating the checks SetChuChuInfo uses.
        // Text entries, unknown maps, maps with zero stars and limited maps with no attempts left
        // do nothing.
        if (index < 0 || index > MAX_CHUCHU_NUM) {
            return;
        }
        if (string.IsNullOrEmpty(m_chuchustr[index])) {
            return;
        }
        int mapid = 0;
        if (!int.TryParse(m_chuchustr[index],out mapid)) {
            return;
        }
        IcMapSetting mapset = CGameWorld.GetSceneManager().GetMapSetting(mapid);
        if (mapset != null) {
            if (CGameWorld.MainRole().GetGuanStar((short)mapid) == 0) {
                return;
            }
            else if (mapset.limitNum > 0) {
                int mapnum = CGameWorld.MainRole().GetGuanNum((short)mapset.id);
                if (mapset.limitNum - mapnum <= 0) {
                    return;
                }
            }
            
            // Marks the close type as the role panel, hides this window rather than deleting it,
            // opens worldmapui with the game background off, stores mapid as TaskMapId and opens
            // the world map.
            CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_RolePanel;
            IcCommonUIManager.Instance.SetWindow("attributepanel", false);
            CGameWorld.GetUIDataManager().IsTask = false;
            IcCommonUIManager.Instance.ShowWindow("worldmapui", EWindowOpenType.EWT_None,
                        false);
            IcCommonUIManager.Instance.SetGameBackground(0.0f, false);
            IcCommonUIManager.Instance.TaskMapId = mapid;
            IcCommonUIManager.Instance.IsOpenWorldMap = true;
            IcWorldMap.instance.Open();
        }
    }



    //隐藏其他面板
    private void ClearPanel() {
        // Deactivates every tab panel. After this, ShowSelPanel sees the chosen panel as inactive
        // and therefore triggers a refresh.
        for (int i = 0; i < (int)Change_Type.CT_Max; i++) {
            if (m_allPanels[i] != null) {
                m_allPanels[i].SetActive(false);
            }
        }
    }

    private string SkillAttrSprite {
        set {if (m_skillAttrSprite != null) { m_skillAttrSprite.spriteName = value; } }
    }

    /// <summary>
    /// Activates the panel for m_changeType and deactivates the others. RefreshPlayerInfo runs only
    /// when the chosen panel was inactive, so clicking the tab that is already open does not
    /// refresh.
    /// </summary>
    private void ShowSelPanel() {
        int index = (int)m_changeType;
        for (int i = 0; i < (int)Change_Type.CT_Max; i++) {
            if (m_allPanels[i] != null) {
                if (i == index) {
                    if (!(m_allPanels[i].activeSelf)) {
                        m_allPanels[i].SetActive(true);
                        RefreshPlayerInfo();
                    }
                }
                else {
                    if (m_allPanels[i].activeSelf) {
                        m_allPanels[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Recomputes everything shown for the current selection. The order matters: IsExistRole and
    /// m_nowRole are set before SetRoleInfo and SetIsCanClick read them. With no selection and no
    /// fighting role, nothing is updated.
    /// </summary>
    public void RefreshPlayerInfo() {
        CacheAtlas();
        m_selRole = CGameWorld.GetUIDataManager().SelectCreature;
        if (m_selRole == null) {//如果玩家没选择
            m_selRole = CGameWorld.FightRole();
        }
        if (m_selRole == null) {
            return;
        }

        IsExistRole = false;//主角是否已经招募
        // Ownership is decided by type id. When no matching servant is found, m_nowRole keeps its
        // earlier value, which is why the code that uses it checks IsExistRole or null first.
        if ((CBaseCreature)CGameWorld.MainRole().FindServantByTypeId(m_selRole.GetTypeId()))
        {
            IsExistRole = true;
            m_nowRole = CGameWorld.MainRole().FindServantByTypeId(m_selRole.GetTypeId());
        }
        SetRoleInfo();
        SetSelPanel();
        SetIsShowLeftRightButton();
        SetIsCanClick();
    }

    /// <summary>
    /// Indices 2, 11 and 0 are BT_JinJie, BT_ZhuHun and BT_Back. For an unowned hero, their sprites
    /// get SetSpritesAtlas with true, their colliders are disabled, the skill display is hidden and
    /// the label reads TextChuChu. For an owned hero, the colliders are enabled, the skill display
    /// is shown and the label reads TextShengXing. Each of these buttons needs a BoxCollider.
    /// </summary>
    private void SetIsCanClick() {
        if (m_allButtons[2] != null) {
            if (!IsExistRole) {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[2], true);
                m_allButtons[2].GetComponent<BoxCollider>().enabled = false;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[11], true);
                m_allButtons[11].GetComponent<BoxCollider>().enabled = false;

                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], true);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = false;

                if (null != m_skillShow) { m_skillShow.SetActive(false); }
                IsShengXingOrChuChuLab = Language.Get("TextChuChu");           
            }
            else {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[2], false);
                m_allButtons[2].GetComponent<BoxCollider>().enabled = true;

                m_allButtons[11].GetComponent<BoxCollider>().enabled = true;


                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], false);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = true;


                if (null != m_skillShow) { m_skillShow.SetActive(true); }
                IsShengXingOrChuChuLab = Language.Get("TextShengXing");       
            }
        }
    }

    #region 人物界面信息属性
    //名称
    private string RoleName {
        set { if (m_roleName != null) { m_roleName.text = value; } }
    }

    private string RoleFlag {
        set { if (m_roleFlag != null) { m_roleFlag.text = value; } }
    }

    private string RoleLvl {
        set { if (m_roleLvl != null) { m_roleLvl.text = value; } }
    }
    //战斗力
    private string RoleZhanLi {
        set { if (m_roleZhanLi != null) { m_roleZhanLi.text = value; } }
    }
    //经验
    private string RoleExp {
        set { if (m_roleExp != null) { m_roleExp.text = value; } }
    }
    //魔魂
    private string RoleMoHun {
        set { if (m_roleMoHun != null) { m_roleMoHun.text = value; } }
    }
    //进阶提示
    private bool AdvanceTip {
        set { if (m_advanceTip != null) { m_advanceTip.enabled = value; } }
    }
    //技能提示
    private bool SkillTip {
        set { if (m_skillTip != null) { m_skillTip.enabled = value; } }
    }
    //进阶材料进度条
    private float RoleSlider {
        set { if (m_roleSlider != null) { m_roleSlider.sliderValue = value; } }
    }

    //升星属性数字
    private string ShengXingNum{
        set {if (m_shengXingNum != null) { m_shengXingNum.text = value; }}
    }
    //升星属性图标SLider
    private float ShengXingSlider {
        set {if (m_shengXingSlider!=null) { m_shengXingSlider.fillAmount = value;}}
    }

    #endregion

    //设置人物界面所有的属性
    private void SetRoleInfo() {
        // Fills the header, stars, model, advancement material and star-up progress for m_selRole.
        // It relies on IsExistRole and m_nowRole from RefreshPlayerInfo and returns early if
        // either source part is unassigned.
        if (m_selRole == null) {
            return;
        }
        if (m_chuchuPart == null || m_noChuchuPart == null) {
            return;
        }

        if (!IsExistRole) {
            m_noChuchuPart.SetActive(IsExistRole);
        }

        // This final SetActive shows m_noChuchuPart on every tab except CT_ZhuHun, whatever the
        // earlier statement set.
        if (m_changeType == Change_Type.CT_ZhuHun) {
            m_noChuchuPart.SetActive(false);
        }
        else {
            m_noChuchuPart.SetActive(true);
        }
        //名称，名称颜色
        int showquality = m_selRole.GetShowQuality();
        // A positive display quality is appended as a suffix: quality 2 turns the name into "Name
        // +2".
        if (showquality > 0) {
            RoleName = string.Format("{0} +{1}",m_selRole.QualityName,showquality);
        }
        else {
            RoleName = m_selRole.QualityName;
        }
        //特质
        RoleFlag = GetFlagToString(m_selRole.GetAttr(26));
        //当前等级
        int lvl = m_selRole.GetAttr(22);
        // Attribute 22 is printed here and is also the key for the experience cap from
        // GetLevelExe, so experience reads as attribute 23 over that cap.
        RoleLvl = string.Format("{0}", lvl);
        //战斗力
        RoleZhanLi = string.Format("{0}", m_selRole.GetZhanLi());
        //当前武将经验值
        int roleMaxExp = CGameWorld.GetRoleManager().GetLevelExe(lvl);
        RoleExp = string.Format("{0}/{1}", m_selRole.GetAttr(23), roleMaxExp);
        //星级
        SetRoleStar();
        //骨骼模型
        if (IsExistRole) {
            // An owned hero shows its own model. Otherwise a new simulated role is created on each
            // refresh, and m_roleTypeId is reset to 0 so SetRoleModeView builds its display even
            // when the type matches the previous one.
            SetRoleModeView(m_nowRole);
        }
        else {
            this.CreateRole();
            m_roleTypeId = 0;
            if (m_modeRole != null) {
                SetRoleModeView(m_modeRole);
            }
        }

        // GetNeedMatNum returns -1 or no item when no usable material entry exists, and the
        // no-advance object is shown instead. When new-function id 21 is active, its JinJie guide
        // is removed.
        CIsItem item = null;
        int needNum = GetNeedMatNum(out item);
        if (needNum < 0 || item == null) {
            m_advanceObjOk.SetActive(false);
            m_advanceObjNo.SetActive(true);
            if (CGameWorld.GetUIDataManager().INewFunctionId == 21)
            {
                IcNewGuideManagerUI.Instance.DeleteFunctionGuide(false, EFunctionGuideType.EFT_JinJie);
            }
        }
        if (item != null && needNum >= 0) {
            m_advanceObjNo.SetActive(false);
            m_advanceObjOk.SetActive(true);
            int nowNum = 0;
            // Fragment-type items are counted by the debris manager; any other item is counted in
            // the main role's backpack.
            if (item.m_eType == EIsType.EIS_ITEM_DEBRIS || item.m_eType == EIsType.EIS_SEVANT_DEBRIS) {
                nowNum = CGameWorld.GetDebrisManage().GetDebrisCount(item.m_iItemID);
            }
            else {
                nowNum = CGameWorld.MainRole().GetBackPack().Count(item.m_iItemID);
            }
            RoleMoHun = string.Format("{0}/{1}", nowNum, needNum);
            // The material bar is current over needed: 3 of 10 gives 0.3. It is left untouched
            // when needNum is 0.
            if (needNum > 0) {
                RoleSlider = (float)nowNum / (float)needNum;
            }
            if (m_nowRole != null) {
                AdvanceTip = m_nowRole.IsCanAdvance();
            }
            else {
                AdvanceTip = false;
            }

            // The skill tip is lit when the main role's saved attribute 2 is at least 10.
            int cur_skill_point = CGameWorld.MainRole().GetSaveAttr(2);
            if (cur_skill_point >= 10)
            {
                SkillTip = true;
            }
            else
            {
                SkillTip = false;
            }
        }

        // The debris count for the creature's fragment type is compared with the requirement
        // chosen below, true for an owned hero and false otherwise.
        int curNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_selRole.GetNeedDebrisTypeId());
        int maxNum = m_selRole.GetNeedDebrisNumByStar(false);
        //若英雄存在，则获取当前英雄升星所需碎片数应该获取下一级的信息
        if (IsExistRole) {
            maxNum = m_selRole.GetNeedDebrisNumByStar(true);
        }

        float shengxingSlider = 1.0f;
        string shengxingstr = Language.Get("TextFullStar");
        // Below 4 on attribute 43, the bar is curNum/maxNum clamped to 0..1 and the text is
        // "curNum/maxNum", so 12 of 30 gives 0.4. Otherwise the bar is full and the text is
        // TextFullStar.
        if (m_selRole.GetAttr(43) < 4) {
            shengxingSlider = Mathf.Clamp01((float)curNum / maxNum);
            shengxingstr = string.Format("{0}/{1}",curNum,maxNum);
        }
        ShengXingSlider = shengxingSlider;
        ShengXingNum = shengxingstr;
        // Computed from the two counts alone, regardless of attribute 43.
        IsCanShengXing = curNum < maxNum ? false : true;
    }

    /// <summary>
    /// Only 1, 2 and 3 map to the localized keys TextRoleFlag1 to TextRoleFlag3; any other value
    /// gives an empty string.
    /// </summary>
    string GetFlagToString(int index) {
        if (index > 0 && index < 4) {
            return Language.Get(string.Format("TextRoleFlag{0}", index));
        }
        return string.Empty;
    }

    //设置人物星级
    private void SetRoleStar() {
        // Fills attribute 43 plus one stars, so 0 shows one filled star and 4 shows all five. The
        // loop stops at the first unassigned star sprite.
        int star = m_selRole.GetAttr(43) + 1;
        for (int i = 0; i < MAX_STAR_NUM; i++) {
            if (m_roleStars[i] == null) {
                break;
            }
            if (i >= star) {
                m_roleStars[i].spriteName = STAR_EMPTY_STR;
            }
            else {
                m_roleStars[i].spriteName = STAR_FULL_STR;
            }
        }
    }

    /// <summary>
    /// 获取升级所需物品编号以及个数
    /// </summary>
    private int GetNeedMatNum(out CIsItem item) {
        item = null;
        if (m_selRole == null) {
            return -1;
        }
        int roletypeid = m_selRole.GetTypeId();
        int roleQuality = m_selRole.GetAttr(42);
        if (roleQuality >= 50) {
            return -1;
        }
        stQualityLvlInfo lvlinfo = CGameWorld.GetRoleManager().GetQualityLvl(roleQuality);
        if (lvlinfo == null) {
            IcLog.LogError(string.Format("Can't Find RoleQuality Info, iTypeId={0},iQuailty={1}", roletypeid, roleQuality));
            return -1;
        }
        for (int i = 0; i < 2; i++) {
            if (lvlinfo.m_iItemId[i] < 1 || lvlinfo.m_iItemNum[i] < 1) {
                continue;
            }

            CIsItem curItem = CGameWorld.GetItemManager().Search(lvlinfo.m_iItemId[i]);
            if (curItem == null) {
                continue;
            }
            item = curItem;
            return lvlinfo.m_iItemNum[i];
        }

        if (m_selRole.GetAttr(22) < lvlinfo.m_iOpenLvl) {
            return -1;
        }

        return -1;
    }

    /// <summary>
    /// Looks up and caches the tab's component on first use, then pushes m_selRole into the panel
    /// for the current tab; CT_MeiLi has no component and is skipped. The ZhuHun panel receives the
    /// creature through an as-cast to IcRole, which yields null for any other creature type.
    /// </summary>
    private void SetSelPanel() {
        int index = (int)m_changeType;
        switch (m_changeType) {
            case Change_Type.CT_Attr:
                if (m_heroInfoUI == null) {
                    m_heroInfoUI = m_allPanels[index].GetComponent<IcHeroInfoUi>();
                }
                if (m_heroInfoUI != null) {
                    m_heroInfoUI.UpdateRole(m_selRole);
                }
                break;
            case Change_Type.CT_Skill:
                if (m_attributeSkillUI == null) {
                    m_attributeSkillUI = m_allPanels[index].GetComponent<IcAttributeSkillUI>();
                }
                if (m_attributeSkillUI != null) {
                    m_attributeSkillUI.SetSkillInfo(m_selRole);
                }
                break;
            case Change_Type.CT_ZhuHun:
                if (m_attributeZhuHunUI == null) {
                    m_attributeZhuHunUI = m_allPanels[index].GetComponent<IcHeroZhuHunUi>();
                }
                if (m_attributeZhuHunUI != null) {
                    m_attributeZhuHunUI.UpdateRole(m_selRole as IcRole);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 创建一个模拟英雄
    /// </summary>
    private void CreateRole() {
        // Deletes any earlier simulated role first, so at most one exists, then creates one of the
        // selected type with a fresh id from the app. OnDestroy deletes the last one.
        if (m_modeRole != null) {
            m_modeRole.Delete();
        }
        if (m_selRole != null) {
            long roleId = CGameWorld.GetApp().CreateId();
            m_modeRole = CGameWorld.GetRoleManager().CreateRole(m_selRole.GetTypeId(), roleId, false,false,false);
        }
    }

    /// <summary>
    /// Returns early when the displayed type id already matches. Otherwise it rebuilds the role's
    /// show object, passing whether the role is the fighting role, and hands it to m_modeView. When
    /// the view or the role is null, m_roleTypeId is left unchanged.
    /// </summary>
    private void SetRoleModeView(IcRole pRole) {
        if (m_modeView != null && pRole != null) {
            if (m_roleTypeId == pRole.GetTypeId()) {
                return;
            }
            m_roleTypeId = pRole.GetTypeId();

            pRole.DestroyShow();

            pRole.CreateShow(pRole == CGameWorld.FightRole());
            m_modeView.role = pRole;

            m_modeView.RefreshView();
        }
    }

    private void InitServantRole() {
        m_allRoles = CGameWorld.MainRole().GetBasecreatureListByLvl();
    }

    /// <summary>
    /// Returns the selection's neighbour in m_allRoles, or null at either end or when the selection
    /// is not in the list. With three heroes and the selection at index 0, left gives null and
    /// right gives index 1.
    /// </summary>
    CBaseCreature GetSelectRole(bool isLeft) {
        int index = GetRoleIndex();
        if (index < 0) {
            return null;
        }
        if (isLeft) {
            index -- ;
            if (index < 0) {
                return null;
            }
            return m_allRoles[index];
        }
        else {
            index ++;
            if (index >= m_allRoles.Count) {
                return null;
            }
            return m_allRoles[index];
        }
    }

    /// <summary>
    /// Reloads the list if it is empty, then finds the selection by type id. The result is -1 when
    /// there is no selection or no match.
    /// </summary>
    int GetRoleIndex() {
        if (m_allRoles.Count == 0) {
            m_allRoles = CGameWorld.MainRole().GetBasecreatureListByLvl();
        }
        if (m_selRole == null) {
            return -1;
        }
        for (int i = 0; i < m_allRoles.Count; i++) {
            if (m_selRole.GetTypeId() == m_allRoles[i].GetTypeId()) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Each arrow is shown only when a neighbour exists on its side. If either arrow is unassigned,
    /// neither is updated.
    /// </summary>
    private void SetIsShowLeftRightButton() {
        int leftIndex = (int)Button_Type.BT_Left;
        int rightIndex = (int)Button_Type.BT_Right;
        if (m_allButtons[leftIndex] == null || m_allButtons[rightIndex] == null) {
            return;
        }
        m_allButtons[leftIndex].SetActive(GetSelectRole(true)?true:false);
        m_allButtons[rightIndex].SetActive(GetSelectRole(false)?true:false);
    }

    /// <summary>
    /// Starts a hero wait with EndWait as its callback, and EndWait refreshes the panel. CloseWait
    /// ends the wait by its type, as the reply handlers do.
    /// </summary>
    public void BeginWait() {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero, EndWait);
    }

    public void CloseWait() {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
    }

    public void EndWait() {
        RefreshPlayerInfo();
    }

    /// <summary>
    /// 升级技能刷新人物属性界面时调用
    /// </summary>
    public void UpdateSkillPoint() {
    }

    //服务器返回英雄进阶信息
    public void JinjieReturn(CG_CmdPacket pPacket) {
        // The reply is forwarded, and the wait closed, only when an advancement panel has been
        // opened.
        if (m_jinjieUI != null) {
            m_jinjieUI.JinJieReturn(pPacket);

            CloseWait();
        }
    }
    

    #region 主魂界面相关
    /// <summary>
    /// Refreshes the ZhuHun panel's role info, display and scroll in that order, then closes the
    /// hero wait. SetSelPanel must already have cached the panel component.
    /// </summary>
    public void ZhuHunReturn() {
        m_attributeZhuHunUI.UpdateRoleInfo(true);
        m_attributeZhuHunUI.UpdateDisplay(false);
        m_attributeZhuHunUI.ScrollDisplay();
        CloseWait();
    }
    #endregion

    #region 技能面板
    private bool SkillDetailEnable {
        set { if (m_skillDetail != null) { m_skillDetail.SetActive(value); } }
    }

    private string SkillHeroLvl {
        set { if (m_skillHeroLvl != null) { m_skillHeroLvl.text = value; } }
    }

    private string SkillCooldown {
        set { if (m_skillCooldown != null) { m_skillCooldown.text = value; } }
    }

    private string SkillDesc {
        set { if (m_skillDesc != null) { m_skillDesc.text = value; } }
    }

    /// <summary>
    /// A press shows the detail popup for the skill and a release hides it. A press with no skill
    /// or no selected creature does nothing.
    /// </summary>
    public void SetSkillDetail(bool isPress, CBaseSkill skill) {
        if (isPress) {
            if (skill == null || m_selRole == null) {
                return;
            }
            SkillDetailEnable = isPress;
            // The required hero level is the level value from the skill's attribute info plus the
            // current skill level minus one: a value of 10 at skill level 3 gives 12.
            SkillHeroLvl = string.Format(Language.Get("FormatNeedHeroLvl"), skill.m_pAttrInfo.GetLevelInfo(skill.m_iLevel, (int)EMagicAttr.EMA_Level) + skill.m_iLevel - 1);
            bool isPassiveSkill = m_selRole.IsPassiveSkill(skill.m_iTypeId);
            if (isPassiveSkill) {
                SkillCooldown = Language.Get("TextPassiveSkill");
            }
            else {
                // The cooldown attribute is divided by 1000, so 2500 shows as 2.5. The G format
                // drops trailing zeros, so 3000 prints 3.
                float cd = skill.GetValidAttr((int)EMagicAttr.EMA_CD) / 1000.0f;
                SkillCooldown = string.Format(Language.Get("FormatCoolTime"), cd.ToString("G"));
            }
            SkillDesc = skill.GetCurInfo();
        }
        else {
            SkillDetailEnable = isPress;
        }
    }
    #endregion

    /// <summary>
    /// 升星回调函数
    /// </summary>
    public void AddStarReturn(CG_CmdPacket pPacket) {
        // Reads the reply in a fixed order: result byte, hero data id, new star byte, then a short
        // skill id. A failed result is shown and nothing more is read, and an unknown hero also
        // stops reading.
        EToClientMsg toclientResult = (EToClientMsg)pPacket.ReadSByte();
        if (toclientResult != EToClientMsg.eToClientMsg_OK) {
            Language.ShowToClientMsg(toclientResult);
            return;
        }
        int iDataId = pPacket.ReadInt();
        IcRole pHero = CGameWorld.MainRole().GetServantByDataId(iDataId);
        
        if (pHero == null) {
            return;
        }
        // The counted attributes are sampled before SetStar and again after, so m_addAttr ends up
        // holding the gain in each.
        for (int i = 0; i < 4; i++) {
            m_addAttr[i] = pHero.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]);
        }
        
        sbyte pStar = pPacket.ReadSByte();
        pHero.SetStar(pStar);

        int skillid = pPacket.ReadShort();
        // A positive skill id names a skill opened by this star-up, and it is announced together
        // with the hero's bracketed name.
        if (skillid > 0) {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(skillid);
            if (pSkill != null) {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatAdvanceSuccess"), pHero.BracketsName, pSkill.GetName()));
            }
        }
        
        for (int i = 0; i < 4; i++) {
            m_addAttr[i] = pHero.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]) - m_addAttr[i];
        }
        ShowZhaoHuanSecond(pHero, false, skillid);
    }

    //显示升星结果
    public void ShowZhaoHuanSecond(IcRole pRole, bool bZhaoHuan, int openskillid) {
        // Only the star-up path, with bZhaoHuan false, does anything. It destroys any previous
        // result panel, loads the prefab once, lists each positive gain from m_addAttr in green
        // markup such as "name: +30", and spawns the panel under m_lvlTwoPanel at z -150.
        if (!bZhaoHuan) {
            if (m_shengXingUI != null) {
                CUtil.Destroy(m_shengXingUI.gameObject);
            }
            if (m_shengXingpanel == null) {
                m_shengXingpanel = (GameObject)Resources.Load("prefab/roleprefabs/shengXingPanel");
            }
            if (m_shengXingpanel != null) {
                int nAtt = 0;
                List<string> attr = new List<string>();
                for (int i = 0; i < 4; ++i) {
                    nAtt = m_addAttr[i];
                    if (nAtt > 0) {
                        attr.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(CRoleDefine.g_iCountAttrIndex[i]), nAtt));
                    }
                }
                GameObject shengxingObj = CUtil.AddChild(m_lvlTwoPanel, m_shengXingpanel);
                shengxingObj.transform.localPosition = new Vector3(0.0f, 0.0f, -150.0f);
                m_shengXingUI = shengxingObj.GetComponent<IcShengXingUI>();

                if (m_shengXingUI != null) {
                    m_shengXingUI.SetShengXingRole(pRole,attr);
                }
                if (openskillid > 0) {
                    m_shengXingUI.ShengxingOpenSKill(openskillid);
                }
            }
        }
    }

    /// <summary>
    /// 显示材料获取提示
    /// </summary>
    public void SetDefaultTip(int id) {
        // Each call spawns a new material-source popup under m_materialDefaultParent and passes it
        // the item id together with attributepanel as the window name.
        if (m_materialDefaultParent != null && m_materialDefaultPrefab != null) {
            GameObject go = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
            IcMaterialDefaultUI mdui = go.GetComponent<IcMaterialDefaultUI>();
            if (mdui != null) {
                mdui.SetMaterialDeafault(id, "attributepanel");
            }
        }
    }



}
