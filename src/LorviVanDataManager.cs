using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State the screens share across windows: the account's logout flag, whether the city menu may
/// shrink, the screen's size in UI pixels, the selections and jump targets one window leaves for
/// the next, the level-up and guide state, the red-dot checks of the city and activity screens,
/// the grey twins of the atlases, and the callbacks open windows register.
/// </summary>
public class LorviVanDataManager
{
    /// <summary>
    /// The UI is laid out for a screen 640 pixels high; wider screens get more width.
    /// </summary>
    public const float DESIGN_HEIGHT = 640f;

    /// <summary>
    /// The shader of the grey twin of an atlas (SetAtlas).
    /// </summary>
    private const string GRAY_SHADER = "Unlit/Transparent Colored Gray";

    public delegate void CallBackDelegate(int iId);

    /// <summary>
    /// Atlas to its grey twin, and grey twin back to its atlas.
    /// </summary>
    private Dictionary<UIAtlas, UIAtlas> m_grayAtlas = new Dictionary<UIAtlas, UIAtlas>();
    private Dictionary<UIAtlas, UIAtlas> m_normalAtlas = new Dictionary<UIAtlas, UIAtlas>();

    /// <summary>
    /// Window name to the callbacks it registered, by kind.
    /// </summary>
    private Dictionary<string, Dictionary<Delegate_Type, CallBackDelegate>> m_callBacks = new Dictionary<string, Dictionary<Delegate_Type, CallBackDelegate>>();

    private Dictionary<ENewGuideType, Guide_State> m_newGuides = new Dictionary<ENewGuideType, Guide_State>();

    private List<CIsObject> m_battleItemList = new List<CIsObject>();

    /// <summary>
    /// Set when the player logs out of the account, so the next login screen starts afresh.
    /// </summary>
    public bool BEuropLoginOut { get; set; }

    public bool ShrinkMenuEnable { get; set; }

    /// <summary>
    /// Set when the role gained a level; the city's level-up guide clears it once handled.
    /// </summary>
    public bool BLvlUp { get; set; }

    /// <summary>
    /// The role's level at the last level-up (BLvlUp).
    /// </summary>
    public int RoleLvl { get; set; }

    /// <summary>
    /// The last level whose level-up guide the city has handled.
    /// </summary>
    public int CurrentLvl { get; set; }

    /// <summary>
    /// Set when the player went to the team battle (tuanzhan) or the world boss from the activity
    /// screens.
    /// </summary>
    public bool BActivityTuanZhan { get; set; }
    public bool BActivityWorldBoss { get; set; }

    /// <summary>
    /// The black-market shop the shop window shows when it opens.
    /// </summary>
    public EHeiShiType HeiShiType { get; set; }

    /// <summary>
    /// The function guide that is running, and the id of the function it leads to (for example 18
    /// the world map).
    /// </summary>
    public EFunctionGuideType FunctionGuideType { get; set; }
    public int INewFunctionId { get; set; }

    /// <summary>
    /// Id of a button guide unlocked since the city menu was laid out; 0 is none.
    /// </summary>
    public int SaveButtonGUide { get; set; }

    /// <summary>
    /// Set once the city menu has laid out its button guides after login.
    /// </summary>
    public bool IsSaveButtonGuide { get; set; }

    /// <summary>
    /// What the player entered to create a guild, kept while the server checks the name.
    /// </summary>
    public stGuildCreateInfo GuildCreateInfo { get; set; }

    /// <summary>
    /// The last guild invitation received, and the name of the guild leader the player invited.
    /// </summary>
    public stGuildYaoQingData GuildYaoQingData { get; set; }
    public string InviteHuiZhangName { get; set; }

    /// <summary>
    /// Set when a guild join request arrived that the guild leader has not looked at.
    /// </summary>
    public bool IsHasGuildRequestMsg { get; set; }

    /// <summary>
    /// Set when the members defending a captured guild city changed, so their list is read again.
    /// </summary>
    public bool IsRefreshDuoChengMember { get; set; }

    /// <summary>
    /// The contribution the last guild melee gave, shown by its settlement.
    /// </summary>
    public int LuanZhangGongXianNum { get; set; }

    /// <summary>
    /// Red envelopes left to grab today.
    /// </summary>
    public int RedEnvelopeLeftNum { get; set; }

    /// <summary>
    /// Whether the settlement screen refreshes the heroes' AI when it closes.
    /// </summary>
    public bool IsOpenUpdateUI { get; set; }

    /// <summary>
    /// True while the world map is opened for the current task, false when it is opened for a map
    /// the player picked.
    /// </summary>
    public bool IsTask { get; set; }

    /// <summary>
    /// The window an item popup was opened over, so a jump can show it again.
    /// </summary>
    public string LastOpenUI { get; set; }

    /// <summary>
    /// The window a "go and get it" jump hid and the window it opened.
    /// </summary>
    public stMaterialStruct MatStruct { get; set; }

    /// <summary>
    /// The window to show again when the world map, opened over it, closes.
    /// </summary>
    public ECloseType closeType { get; set; }

    /// <summary>
    /// The rules the rule window (IcRuleCheck) shows.
    /// </summary>
    public ERule_Type ruleType { get; set; }

    /// <summary>
    /// The hero and the item a window hands to the forge window.
    /// </summary>
    public IcRole SelectRole { get; set; }
    public CIsObject SelectItem { get; set; }

    /// <summary>
    /// The hero the hero window shows (SelectCreature), and the one whose skills it showed last.
    /// </summary>
    public CBaseCreature SelectCreature { get; set; }
    public CBaseCreature SelEctSkillCreature { get; set; }

    /// <summary>
    /// The player to whom the chat opens a private talk, and a name the chat tip shows for a
    /// linked item when the message has no text.
    /// </summary>
    public string PrivateRoleName { get; set; }
    public string ChatSpecialObjName { get; set; }

    /// <summary>
    /// The role's arena rank when it last entered an arena fight, and the kind of that fight.
    /// </summary>
    public int CurrentPvpRank { get; set; }
    public Enum_VsMapType VSMapType { get; set; }

    /// <summary>
    /// The secret realm the player chose on the world map.
    /// </summary>
    public stMiJingData NowMiJingData { get; set; }

    /// <summary>
    /// The team of the team fight, by place (three); an empty place is null or has data id 0.
    /// </summary>
    public CBigBossPlayer[] m_teamRole = new CBigBossPlayer[3];

    /// <summary>
    /// The items the fight gave, in the order they came, for the settlement screen.
    /// </summary>
    public List<CIsObject> battleItemList
    {
        get { return m_battleItemList; }
    }

    /// <summary>
    /// The screen's size in UI pixels, for example 1920x1080 gives 1137.8x640.
    /// </summary>
    public Vector2 GetScreenVector()
    {
        float scale = DESIGN_HEIGHT / Screen.height;
        return new Vector2(Screen.width * scale, DESIGN_HEIGHT);
    }

    #region Grey atlases
    /// <summary>
    /// Makes the grey twin of the atlas (its sprites drawn with the grey shader), so SetSpritesAtlas
    /// can grey and restore the sprites that use it. An atlas is twinned once.
    /// </summary>
    public void SetAtlas(UIAtlas atlas)
    {
        if (atlas == null || m_grayAtlas.ContainsKey(atlas) || m_normalAtlas.ContainsKey(atlas))
        {
            return;
        }
        GameObject go = new GameObject(atlas.name + "_gray");
        UIAtlas gray = go.AddComponent<UIAtlas>();
        gray.spriteList = atlas.spriteList;
        gray.spriteMaterial = atlas.spriteMaterial != null ? new Material(atlas.spriteMaterial) : new Material(Shader.Find(GRAY_SHADER));
        gray.spriteMaterial.shader = Shader.Find(GRAY_SHADER);
        m_grayAtlas.Add(atlas, gray);
        m_normalAtlas.Add(gray, atlas);
    }

    /// <summary>
    /// Greys (bGray) or restores the sprites of go and its children: each sprite whose atlas was
    /// given to SetAtlas moves to the grey twin, and back. Sprites of other atlases stay as they are.
    /// </summary>
    public void SetSpritesAtlas(GameObject go, bool bGray)
    {
        if (go == null)
        {
            return;
        }
        foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
        {
            if (sprite.atlas == null)
            {
                continue;
            }
            UIAtlas target;
            if (bGray ? m_grayAtlas.TryGetValue(sprite.atlas, out target) : m_normalAtlas.TryGetValue(sprite.atlas, out target))
            {
                sprite.atlas = target;
            }
        }
    }
    #endregion

    #region Window callbacks
    /// <summary>
    /// Registers the window's callback of this kind (one per kind and window; a new one replaces
    /// the old). CloseShowPanel drops them when the window closes.
    /// </summary>
    public void AddCallBack(string panel, Delegate_Type type, CallBackDelegate callBack)
    {
        if (string.IsNullOrEmpty(panel) || callBack == null)
        {
            return;
        }
        Dictionary<Delegate_Type, CallBackDelegate> callBacks;
        if (!m_callBacks.TryGetValue(panel, out callBacks))
        {
            callBacks = new Dictionary<Delegate_Type, CallBackDelegate>();
            m_callBacks.Add(panel, callBacks);
        }
        callBacks[type] = callBack;
    }

    /// <summary>
    /// Runs every registered callback of this kind with the id.
    /// </summary>
    public void OnCallBack(Delegate_Type type, int iId)
    {
        List<CallBackDelegate> toCall = new List<CallBackDelegate>();
        foreach (Dictionary<Delegate_Type, CallBackDelegate> callBacks in m_callBacks.Values)
        {
            CallBackDelegate callBack;
            if (callBacks.TryGetValue(type, out callBack))
            {
                toCall.Add(callBack);
            }
        }
        foreach (CallBackDelegate callBack in toCall)
        {
            callBack(iId);
        }
    }

    /// <summary>
    /// Drops every registered callback.
    /// </summary>
    public void ClearCallBack()
    {
        m_callBacks.Clear();
    }

    /// <summary>
    /// Drops the callbacks the window registered; it is closing. When no other window is left on
    /// screen, the map's main window (which the window's opener hid) shows again.
    /// </summary>
    public void CloseShowPanel(string panel)
    {
        if (!string.IsNullOrEmpty(panel))
        {
            m_callBacks.Remove(panel);
        }
        LorviVanManager uiManager = CGameWorld.GetUIManager();
        if (uiManager == null)
        {
            return;
        }
        foreach (IcWindow win in Object.FindObjectsOfType<IcWindow>())
        {
            // A window being closed is already out of the manager's list.
            if (win.gameObject.activeInHierarchy && uiManager.GetWindow(win.GetName()) == win)
            {
                return;
            }
        }
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
    #endregion

    #region Guides
    /// <summary>
    /// Removes the guide's tips (the objects tagged LorviVanDefine.NEW_GUIDE_TAG_NAME) from the
    /// screens, as the player leaves the window they point into.
    /// </summary>
    public void DeleteGuideTipPanel()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(LorviVanDefine.NEW_GUIDE_TAG_NAME))
        {
            CUtil.Destroy(go);
        }
    }

    /// <summary>
    /// Removes the guide's tips that lie in the window (its name), as it turns to something else.
    /// </summary>
    public void CloseGuideTipPanel(string panel)
    {
        IcWindow win = CGameWorld.GetUIManager().GetWindow(panel);
        if (win == null)
        {
            return;
        }
        foreach (GameObject go in GameObject.FindGameObjectsWithTag(LorviVanDefine.NEW_GUIDE_TAG_NAME))
        {
            if (go.transform.IsChildOf(win.transform))
            {
                CUtil.Destroy(go);
            }
        }
    }

    /// <summary>
    /// The text cut to at most len in the server's count (CUtil.GetServerEncodingLength), with
    /// "..." after a cut; a text that fits is given back whole.
    /// </summary>
    public string CutString(string text, int len)
    {
        if (string.IsNullOrEmpty(text) || CUtil.GetServerEncodingLength(text) <= len)
        {
            return text;
        }
        int length = 0;
        int i = 0;
        for (; i < text.Length; ++i)
        {
            int w = text[i] < 0x80 ? 1 : 2;
            if (length + w > len)
            {
                break;
            }
            length += w;
        }
        return text.Substring(0, i) + "...";
    }

    /// <summary>
    /// Records the state of a new-player guide step.
    /// </summary>
    public void SetNewGuide(ENewGuideType type, Guide_State state)
    {
        m_newGuides[type] = state;
    }

    /// <summary>
    /// True when the city menu already shows the button of this button guide.
    /// </summary>
    public bool IsContainGuideButtonId(int iGuideId)
    {
        CRoleManager roleManager = CGameWorld.GetRoleManager();
        foreach (IcButtonGuide guide in roleManager.HorizontalButtonGuides)
        {
            if (guide != null && guide.m_iGuideId == iGuideId)
            {
                return true;
            }
        }
        foreach (IcButtonGuide guide in roleManager.VerticalButtonGuides)
        {
            if (guide != null && guide.m_iGuideId == iGuideId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Leads the player to a screen (what a level-up opened, the bag when it is full): iPanel is the
    /// EMaterialDefault of that screen (as GetLevelLimitByPanel keys it). Hides go (or, when null,
    /// the map's main window) and opens the window of that screen on it; a panel with no window
    /// does nothing.
    /// </summary>
    public void HandleGradeGuide(GameObject go, int iPanel)
    {
        EMaterialDefault target = (EMaterialDefault)iPanel;
        string window = GetPanelWindow(target);
        if (string.IsNullOrEmpty(window))
        {
            IcLog.LogWarning(string.Format("grade guide: panel {0} has no window", iPanel));
            return;
        }
        if (go != null)
        {
            go.SetActive(false);
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        }
        if (window == LorviVanDefine.WORLD_MAP_PANEL)
        {
            IcCommonUIManager.Instance.OpenWorldMap(window);
        }
        else
        {
            IcCommonUIManager.Instance.ShowWindow(window, EWindowOpenType.EWT_None, false);
        }
        IcCommonUIManager.Instance.gotoTarget = target;
    }

    /// <summary>
    /// The window that holds a screen or tab; null for EMD_None and for numbers with no screen.
    /// </summary>
    private static string GetPanelWindow(EMaterialDefault target)
    {
        if (target >= EMaterialDefault.EMD_ActivityBegin)
        {
            return LorviVanDefine.OP_ACTIVITY_PANEL;
        }
        switch (target)
        {
            case EMaterialDefault.EMD_ActivityShiLian:
            case EMaterialDefault.EMD_Challenge:
            case EMaterialDefault.EMD_JinjiChang:
            case EMaterialDefault.EMD_Task:
            case EMaterialDefault.EMD_ActivityBaoBox:
            case EMaterialDefault.EMD_ActivityHuSong:
            case EMaterialDefault.EMD_ActivityTiaoZhan:
            case EMaterialDefault.EMD_HeroQiYuan:
            case EMaterialDefault.EMD_HeroShiLian:
            case EMaterialDefault.EMD_LueDuoAward_FAIL:
            case EMaterialDefault.EMD_LueDuoAward_OK:
            case EMaterialDefault.EMD_ShouHuNvShen:
            case EMaterialDefault.EMD_Team:
            case EMaterialDefault.EMD_WorldBoss:
            case EMaterialDefault.EMD_YongChuangLianYu:
            case EMaterialDefault.EMD_YuanZhengAward:
                return LorviVanDefine.ACTIVITY_PANEL;
            case EMaterialDefault.EMD_Item_Shop:
            case EMaterialDefault.EMD_FuLi:
                return LorviVanDefine.EUROPE_SHOP_PANEL;
            case EMaterialDefault.EMD_ShopRongYu:
                return LorviVanDefine.SHOP_PANEL;
            case EMaterialDefault.EMD_Back:
                return LorviVanDefine.EQUIP_PANEL;
            case EMaterialDefault.EMD_ChapterBox:
            case EMaterialDefault.EMD_DiffMap:
            case EMaterialDefault.EMD_MapDIffMode:
            case EMaterialDefault.EMD_MiJingAward:
                return LorviVanDefine.WORLD_MAP_PANEL;
            case EMaterialDefault.EMD_GongHui:
            case EMaterialDefault.EMD_Guild_DuiHuan:
            case EMaterialDefault.EMD_Guild_DuoCheng:
                return LorviVanDefine.My_GUILD_PANEL;
            case EMaterialDefault.EMD_HuoYue:
                return LorviVanDefine.MEIRI_QIANDAO_PANEL;
            case EMaterialDefault.EMD_MakeShengWu:
            case EMaterialDefault.EMD_MakeXiLian:
            case EMaterialDefault.EMD_MakeMingKe:
                return LorviVanDefine.MAKE_NEW_PANEL;
            case EMaterialDefault.EMD_RoleMeiLi:
                return LorviVanDefine.PEIYANG_PAENL;
            case EMaterialDefault.EMD_RoleZhuHun:
                return LorviVanDefine.ROLEPANEL;
            default:
                return null;
        }
    }
    #endregion

    #region Red dots
    /// <summary>
    /// The city's activity button: some activity has something to do (a supply to take, the arena
    /// free, or an activity open at the role's level with tries left today).
    /// </summary>
    public bool IsContainActivityTip()
    {
        if (IsContainBuJiTip() || IsContainJinjiTip())
        {
            return true;
        }
        IcPlayer player = CGameWorld.MainRole();
        CRoleManager roleManager = CGameWorld.GetRoleManager();
        int level = player.GetLevel();
        return (player.GetDoEven(9, 1) > 0 && level >= roleManager.GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityHuSong))
            || (player.GetDoEven(9, 8) > 0 && level >= roleManager.GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityBaoBox))
            || (player.GetDoEven(8, 3) > 0 && level >= roleManager.GetLevelLimitByPanel(EMaterialDefault.EMD_ActivityShiLian))
            || (player.GetDoEven(8, 6) > 0 && level >= roleManager.GetLevelLimitByPanel(EMaterialDefault.EMD_Task));
    }

    /// <summary>
    /// The supply tab: stamina to take or debris to combine.
    /// </summary>
    public bool IsContainBuJiTip()
    {
        return IsContainBuChongTiLi() || IsContainCanHeCheng();
    }

    /// <summary>
    /// The free stamina can be taken now: between 12:00 and 14:00 (server time) when the midday
    /// stamina is not taken, between 18:00 and 20:00 when the evening one is not.
    /// </summary>
    public bool IsContainBuChongTiLi()
    {
        System.DateTime now = CGameWorld.GetApp().GetServerTime();
        int hhmm = now.Hour * 100 + now.Minute;
        if (hhmm >= 1200 && hhmm < 1400)
        {
            return !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_Tili);
        }
        if (hhmm >= 1800 && hhmm < 2000)
        {
            return !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_VipJiang);
        }
        return false;
    }

    /// <summary>
    /// Some debris are enough to combine.
    /// </summary>
    public bool IsContainCanHeCheng()
    {
        return CGameWorld.GetDebrisManage().IsHasDebrisHeCheng();
    }

    /// <summary>
    /// The arena tab of the activity screen: the arena is open at the role's level and its
    /// cool-down is over.
    /// </summary>
    public bool IsContainJinjiTip()
    {
        return IsContainJingjiChangTip();
    }

    /// <summary>
    /// The city's arena button: the arena is open at the role's level and its cool-down is over.
    /// </summary>
    public bool IsContainJingjiChangTip()
    {
        IcPlayer player = CGameWorld.MainRole();
        return player.GetLevel() >= CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang)
            && player.GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp) <= 0;
    }

    /// <summary>
    /// The city's lottery button: a free item draw or a free hero draw is ready.
    /// </summary>
    public bool IsContainChouJiangTip()
    {
        IcPlayer player = CGameWorld.MainRole();
        return player.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item) < 1
            || player.GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) < 1;
    }
    #endregion
}
