using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens' common entry: opens, shows and closes windows through the UI manager, knows the main
/// window of the current map, and keeps the screen managers that register themselves while their
/// windows are open (others are found in their windows). It also carries what one screen leaves
/// for the next (jump targets, the fight's outcome, the selection delegates), plays the screens'
/// sounds and shows small notices. It lives on the UI root of the scene.
/// </summary>
public class IcCommonUIManager : MonoBehaviour
{
    public delegate void OnObjDelegate(object obj);
    public delegate void OnStringDelegate(string str);
    /// <summary>
    /// An entry (go) was clicked; obj is what it shows (IcSlotObject: an item, a hero...).
    /// </summary>
    public delegate void SelectDelegate(GameObject go, object obj);
    /// <summary>
    /// The entry with this index (or id) was clicked (go is the entry, or a prefab it opens).
    /// </summary>
    public delegate void IndexObjDelegate(int index, GameObject go);
    /// <summary>
    /// An entry showing obj was ticked (selected) or unticked.
    /// </summary>
    public delegate void ObjSelDelegate(object obj, bool selected);
    /// <summary>
    /// A hero's entry (go) was clicked.
    /// </summary>
    public delegate void RoleDelegate(GameObject go, IcRole role);
    /// <summary>
    /// A place (column x, row y) of a layout was clicked.
    /// </summary>
    public delegate void PosDelegate(int x, int y);

    /// <summary>
    /// Seconds ActivityMaterialDefaultCoroutine and MakeUiCoroutine wait for their window to come up.
    /// </summary>
    private const float WINDOW_WAIT_TIME = 5f;

    /// <summary>
    /// Skill points stop growing at 10.
    /// </summary>
    private const int MAX_SKILL_POINT = 10;

    private static IcCommonUIManager s_instance;

    private stOldFightData m_oldFightData = new stOldFightData();
    private List<CIsObject> m_newItems = new List<CIsObject>();
    /// <summary>
    /// The audio source of each channel for PlaySingleSound.
    /// </summary>
    private Dictionary<eAudioType, AudioSource> m_singleSources = new Dictionary<eAudioType, AudioSource>();

    /// <summary>
    /// The background behind the windows, darkened while a full window is up.
    /// </summary>
    public UIWidget m_gameBackground = null;

    /// <summary>
    /// Seconds a window fades in when it opens with fading.
    /// </summary>
    public float m_fadeInTime = 0.3f;

    public OnObjDelegate OnObj;
    public OnStringDelegate OnString;
    public SelectDelegate OnSlotSelected;
    /// <summary>
    /// A forge entry (IcMakeItemInfo) was clicked, with its piece.
    /// </summary>
    public SelectDelegate OnItemSelected;
    /// <summary>
    /// An entry of an open list screen was clicked (the activities of the activity window, the
    /// rank skills of the rank window); the screen listening acts on it.
    /// </summary>
    public IndexObjDelegate onRole;
    /// <summary>
    /// A task or level entry was clicked, with its id.
    /// </summary>
    public IndexObjDelegate onIndexObj;
    /// <summary>
    /// A hero entry of a pick list was ticked or unticked (with the hero).
    /// </summary>
    public ObjSelDelegate OnObjSel;
    /// <summary>
    /// A bag piece (IcEquipItem) was ticked or unticked (with the piece).
    /// </summary>
    public ObjSelDelegate OnCisObjected;
    /// <summary>
    /// A hero of the line-up's hero list was clicked.
    /// </summary>
    public RoleDelegate OnRoleSelected;
    /// <summary>
    /// A place of the line-up was clicked.
    /// </summary>
    public PosDelegate OnPos;

    public IcLoginPanelManager LoginPanelManage { get; set; }
    public IcRankingPanelManage RankingPanelManage { get; set; }
    public EMaterialDefault gotoTarget { get; set; }
    public bool TaskStarted { get; set; }
    public bool TaskFinished { get; set; }
    public bool FightDeadChooseEnable { get; set; }
    /// <summary>
    /// Whether the city's task state shows the auto-route marker.
    /// </summary>
    public bool TaskStateAutoRoutEnable { get; set; }

    public IcActivityPanelManager ActivityManage { get; set; }
    public IcCityHandleUI CityHandUIManage { get; set; }
    public IcCombatSettlementUI CombatSettlementManage { get; set; }
    public IcHeroUiManage HeroUiManage { get; set; }
    public IcLevelLibao LevellibaoManager { get; set; }
    public IcOpActivityManager OpActivityManage { get; set; }
    public IcTeamSelectedUI TeamSelectedUIManage { get; set; }
    public IcViplibaoManager ViplibaoManager { get; set; }
    public IcAchivementMg Acheivemanager
    {
        get { return FindInWindow<IcAchivementMg>(LorviVanDefine.OP_ACTIVITY_PANEL); }
    }
    public IcBossDpsRankUI BossDpsRankUIManage { get; set; }
    public IcRoleSelected RoleSelectedManage { get; set; }
    public IcArenaPanelManager ArenaPanelManage { get; set; }
    public IcAttributePanelManage AttributePanelManage { get; set; }
    public IcChatUIManager ChatUIManage { get; set; }
    public IcFightUIMessage FightUIMessageManage { get; set; }
    public IcMakePanelManage MakePanelManage { get; set; }
    public IcMyGuildPanelManage MyGuildPanelManage { get; set; }
    public IcOnLineGiftManager OnLineGiftManager { get; set; }
    public IcPointGoldManager PointGoldManager { get; set; }
    public IcSystemConfigUI SystemConfigUIManage { get; set; }
    public IcWorldMapUI WorldMapUIManage { get; set; }

    /// <summary>
    /// The fight's time: seconds played (FightAllTime, kept when the fight is won), seconds left
    /// on its clock (CountDown), and RemainCountDown, 0 once the clock ran out.
    /// </summary>
    public int FightAllTime { get; set; }
    public int CountDown { get; set; }
    public int RemainCountDown { get; set; }

    /// <summary>
    /// The dungeon whose difficulty modes the mode window shows.
    /// </summary>
    public int DungeonId { get; set; }

    /// <summary>
    /// The land the world map opens on after a fight; 0 for none.
    /// </summary>
    public int FightLandId { get; set; }

    /// <summary>
    /// Set while the fight window's chat is in use, so the fight window stays.
    /// </summary>
    public bool IsFightChat { get; set; }

    /// <summary>
    /// Whether item count changes are told (ShowItemNumChange); a window that shows them itself
    /// turns it off while it is open.
    /// </summary>
    public bool IsShowItemChange { get; set; }

    /// <summary>
    /// The window to open when the player is back in the city after a fight ("worldmapui" opens the
    /// world map); empty for none.
    /// </summary>
    public string FightDeadChoose { get; set; }

    /// <summary>
    /// The level map the world map points at for the current task; 0 for none.
    /// </summary>
    public int TaskMapId { get; set; }

    /// <summary>
    /// Set while the world map is opened from another screen (OpenWorldMap).
    /// </summary>
    public bool IsOpenWorldMap { get; set; }

    /// <summary>
    /// Set when the role gained a level, so the city redraws its task goal once.
    /// </summary>
    public bool IsRoleLevelUp { get; set; }

    /// <summary>
    /// Whether the last fight was won.
    /// </summary>
    public bool IsWin { get; set; }

    /// <summary>
    /// Set while a private chat message is unread.
    /// </summary>
    public bool ChatTip { get; set; }

    /// <summary>
    /// The dungeon map to enter again from the city; -1 for none.
    /// </summary>
    public int last_map_id { get; set; }

    /// <summary>
    /// The equipment part whose slot plays the "just equipped" pop; -1 for none.
    /// </summary>
    public int OnRoleEquip { get; set; }

    /// <summary>
    /// Equipment the role just got, oldest first, that the city offers to put on.
    /// </summary>
    public List<CIsObject> m_newItemList
    {
        get { return m_newItems; }
    }

    /// <summary>
    /// The sub-kind of the current map (normal when there is no map).
    /// </summary>
    public eMapTypeSub MapSubType
    {
        get
        {
            CBaseMap map = CGameWorld.GetMap();
            return map == null ? eMapTypeSub.eMapTypeSub_Normal : map.GetMapTypeSub();
        }
    }

    /// <summary>
    /// Whether one of the three heroes of the line-up can strengthen an equipment piece.
    /// </summary>
    public bool StrengthTip
    {
        get
        {
            for (int i = 0; i < 3; ++i)
            {
                IcRole role = CGameWorld.MainRole().GetZhenServant(i);
                if (role != null && role.IsCanStrength())
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static IcCommonUIManager Instance
    {
        get { return s_instance; }
    }

    void Awake()
    {
        s_instance = this;
        FightDeadChoose = string.Empty;
        last_map_id = -1;
        OnRoleEquip = -1;
        IsShowItemChange = true;
    }

    /// <summary>
    /// Back in the loaded city after a fight whose end screen chose where to go next
    /// (FightDeadChooseEnable, FightDeadChoose): the city opens that window once
    /// (IcCityHandleUI.HandleEventFromFightScence).
    /// </summary>
    void Update()
    {
        if (!FightDeadChooseEnable || CityHandUIManage == null)
        {
            return;
        }
        CBaseMap map = CGameWorld.GetMap();
        if (map != null && map.IsMainCityMap() && map.IsLoaded())
        {
            FightDeadChooseEnable = false;
            CityHandUIManage.HandleEventFromFightScence();
        }
    }

    void OnDestroy()
    {
        if (s_instance == this)
            s_instance = null;
    }

    public void ShowWindow(string name, EWindowOpenType type = EWindowOpenType.EWT_None, bool bFadeIn = true)
    {
        CGameWorld.GetUIManager().AddWindow(name, type, bFadeIn ? m_fadeInTime : 0f);
    }

    public void SetWindow(string name, bool bShow)
    {
        CGameWorld.GetUIManager().ShowWindow(name, bShow);
    }

    public void DeleteWindow(string name)
    {
        CGameWorld.GetUIManager().RemoveWindow(name);
    }

    public void DestoryPanel(GameObject panel)
    {
        CUtil.Destroy(panel);
    }

    /// <summary>
    /// The main window of the current map: the city window in the city (and before any map), the
    /// arena fight window on arena, guild melee and challenge maps, the fight window elsewhere.
    /// </summary>
    public string GetMapType()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map == null || map.IsMainCityMap())
            return LorviVanDefine.CITY_PANEL;
        if (map.IsArenaMap() || map.IsGuildLuanZhanMap() || map.IsChallengeMap())
            return LorviVanDefine.ARENA_FIGHT_UI;
        return LorviVanDefine.FIGHT_PANEL;
    }

    /// <summary>
    /// Shows the background at alpha, or hides it.
    /// </summary>
    public void SetGameBackground(float alpha, bool bShow = false)
    {
        if (m_gameBackground == null)
            return;
        m_gameBackground.alpha = alpha;
        m_gameBackground.gameObject.SetActive(bShow);
    }

    /// <summary>
    /// The panel starts at the offset and slides to its place.
    /// </summary>
    public void ConvertPanelPosition(GameObject panel, Vector3 from)
    {
        Vector3 to = panel.transform.localPosition;
        panel.transform.localPosition = from;
        TweenPosition.Begin(panel, m_fadeInTime, to);
    }

    public IcDemoPanel DemoPanel
    {
        get { return FindInWindow<IcDemoPanel>(LorviVanDefine.DEMO_PANEL); }
    }

    public IcTaskDialogUIManage TaskDialogUIManage
    {
        get { return FindInWindow<IcTaskDialogUIManage>(LorviVanDefine.TASK_DIALOG_PANEL); }
    }

    /// <summary>
    /// The daily task panel (prefab/taskpanel), while it is open in the activity window or in its own window.
    /// </summary>
    public IcTaskPanelManager TaskPanelManage
    {
        get { return FindInWindow<IcTaskPanelManager>(LorviVanDefine.ACTIVITY_PANEL) ?? FindInWindow<IcTaskPanelManager>(LorviVanDefine.TASK_PANEL); }
    }

    /// <summary>
    /// The equipment window (hero equipment and bag), while it is open.
    /// </summary>
    public IcHeroEquipManage HeroEquipManage
    {
        get { return FindInWindow<IcHeroEquipManage>(LorviVanDefine.EQUIP_PANEL); }
    }

    /// <summary>
    /// The floating texts and the bag-full notice, on the UI root.
    /// </summary>
    public IcTextEffectUIManage TextEffectUIManage
    {
        get { return GetComponentInChildren<IcTextEffectUIManage>(); }
    }

    /// <summary>
    /// The line-up (preparing) window, while it is open; else the formation window's break-down
    /// tab (zhenpanel), while that is open.
    /// </summary>
    public IcPreparingPanelManager PreparingPanelManager
    {
        get
        {
            IcPreparingPanelManager pManager = FindInWindow<IcPreparingPanelManager>(LorviVanDefine.PREPAREPANEL);
            return pManager != null ? pManager : FindInWindow<IcPreparingPanelManager>(LorviVanDefine.ZHEN_PANEL);
        }
    }

    public IcPreparingPanelManager GetPreParManager()
    {
        return PreparingPanelManager;
    }

    /// <summary>
    /// The charge window, while it is open.
    /// </summary>
    public IcChargePanelManager ChargeManage
    {
        get { return FindInWindow<IcChargePanelManager>(LorviVanDefine.CHARGE_PANEL); }
    }

    /// <summary>
    /// The seven-day activity window, while it is open.
    /// </summary>
    public IcQiRiActivityPanel QiRiActivityManage
    {
        get { return FindInWindow<IcQiRiActivityPanel>(LorviVanDefine.QIRI_ACTIVITY_PANEL); }
    }

    /// <summary>
    /// The cumulative consume window, while it is open.
    /// </summary>
    public IcLeijiConsumeManager LeijiConsumeManage
    {
        get { return FindInWindow<IcLeijiConsumeManager>(LorviVanDefine.LEIJIXF_ACTIVITY_PANEL); }
    }

    /// <summary>
    /// The achievement window, while it shows.
    /// </summary>
    public IcAchivementMg AchievementPanelManage
    {
        get { return FindInWindow<IcAchivementMg>(LorviVanDefine.ACHIEVEMENT_PANEL); }
    }

    /// <summary>
    /// The lottery window, while it shows.
    /// </summary>
    public IcLotteryUI LotteryUIManage
    {
        get { return FindInWindow<IcLotteryUI>(LorviVanDefine.LOTTERY_PANEL); }
    }

    /// <summary>
    /// The daily login window, while it shows.
    /// </summary>
    public IcQianDaoManager Qiandaomanager
    {
        get { return FindInWindow<IcQianDaoManager>(LorviVanDefine.MEIRI_QIANDAO_PANEL); }
    }

    /// <summary>
    /// The heroes window, while it shows (not while a hero's window covers it).
    /// </summary>
    public IcZhaoHuanPanelManage ZhaoHuanPanelManage
    {
        get { return FindInWindow<IcZhaoHuanPanelManage>(LorviVanDefine.ZHAO_HUAN_PANEL); }
    }

    /// <summary>
    /// The formation window, while it shows.
    /// </summary>
    public IcZhenPanelManage ZhenPanelManage
    {
        get { return FindInWindow<IcZhenPanelManage>(LorviVanDefine.ZHEN_PANEL); }
    }

    /// <summary>
    /// The red envelope window, while it shows.
    /// </summary>
    public IcRedEnvelopePanelManage RedEnvelopePanelmanage
    {
        get { return FindInWindow<IcRedEnvelopePanelManage>(LorviVanDefine.RED_ENVELOPE_PANEL); }
    }

    /// <summary>
    /// The forge's list of pieces, while it shows.
    /// </summary>
    public IcMakeItemManage MakeItemManage
    {
        get { return FindInWindow<IcMakeItemManage>(LorviVanDefine.MAKE_NEW_PANEL); }
    }

    /// <summary>
    /// The guild list window, while it shows.
    /// </summary>
    public IcGuildPanelManage GetGuildPanel()
    {
        return FindInWindow<IcGuildPanelManage>(LorviVanDefine.GUILD_PANEL);
    }

    /// <summary>
    /// The shop window, while it shows.
    /// </summary>
    public IcShopPanelManager GetShopManage()
    {
        return FindInWindow<IcShopPanelManager>(LorviVanDefine.SHOP_PANEL);
    }

    /// <summary>
    /// The buy-stamina box of the city window, while it shows.
    /// </summary>
    public IcAddTiLiUI AddStuffUIManage
    {
        get { return FindInWindow<IcAddTiLiUI>(LorviVanDefine.CITY_PANEL); }
    }

    public IcCityUIManager GetCityUIManager()
    {
        return FindInWindow<IcCityUIManager>(LorviVanDefine.CITY_PANEL);
    }

    public IcJunXianPanel GetJunXianPanel()
    {
        return FindInWindow<IcJunXianPanel>(LorviVanDefine.JUNXIAN_PANEL);
    }

    /// <summary>
    /// The black-market goods list while it shows: the black-market window's, else the activity
    /// window's expedition shop, else the operating activities' fortune wheel, else the world map's
    /// secret realm exchange (IcMiJingUI).
    /// </summary>
    public IcActivityYuanZhengShopUI GetYzShopUI()
    {
        return FindInWindow<IcActivityYuanZhengShopUI>(LorviVanDefine.HEISHI_PANEL) ?? FindInWindow<IcActivityYuanZhengShopUI>(LorviVanDefine.ACTIVITY_PANEL)
            ?? FindInWindow<IcActivityYuanZhengShopUI>(LorviVanDefine.OP_ACTIVITY_PANEL) ?? FindInWindow<IcActivityYuanZhengShopUI>(LorviVanDefine.WORLD_MAP_PANEL);
    }

    public void SetTaskStateUIIconState(string iconState)
    {
        IcTaskStateUI taskState = FindInWindow<IcTaskStateUI>(LorviVanDefine.CITY_PANEL);
        if (taskState != null)
            taskState.SetIconState(iconState);
    }

    /// <summary>
    /// Shows the experience a task gave, as a line in the message queue.
    /// </summary>
    public void SetAwardEffect(int exp)
    {
        if (exp > 0)
            IcMessageQueue.PushMessage(string.Format(Language.Get("TextAwardExp"), exp));
    }

    /// <summary>
    /// Opens the world map window (name) over the map's main window, which hides.
    /// </summary>
    public void OpenWorldMap(string name)
    {
        SetWindow(GetMapType(), false);
        ShowWindow(name, EWindowOpenType.EWT_None, false);
        SetGameBackground(0f, false);
        IsOpenWorldMap = true;
        IcWorldMap.instance.Open();
    }

    /// <summary>
    /// Shows the revive choice after the role fell: the world boss's own panel on a world boss map.
    /// </summary>
    public void ShowResurrePanel()
    {
        CBaseMap map = CGameWorld.GetMap();
        string panel = (map != null && map.IsWorldBossMap()) ? LorviVanDefine.WORLD_BOSS_RESURRECT_PANEL : LorviVanDefine.RESURRECT_PANEL;
        SetWindow(GetMapType(), false);
        ShowWindow(panel, EWindowOpenType.EWT_None, false);
    }

    /// <summary>
    /// After a reconnect in the city the map was cleared before its windows came back: the jump
    /// targets are dropped and the city's windows are built again.
    /// </summary>
    public void ClearUIForReconnect()
    {
        gotoTarget = EMaterialDefault.EMD_None;
        FightDeadChoose = string.Empty;
        CGameWorld.GetUIManager().ChangeToMain(true);
    }

    /// <summary>
    /// Whether a hero can raise a skill: the role's skill points are full (10).
    /// </summary>
    public bool IsCanSkill()
    {
        return CGameWorld.MainRole().GetSaveAttr((int)ERoleAttr.ROLEATTR_SKILL_POINTS) >= MAX_SKILL_POINT;
    }

    /// <summary>
    /// Whether one of the role's heroes can advance.
    /// </summary>
    public bool IsCanAdvance()
    {
        List<IcRole> servants = CGameWorld.MainRole().GetServantRoleList(true);
        for (int i = 0; i < servants.Count; ++i)
        {
            if (servants[i] != null && servants[i].IsCanAdvance())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the gold and, for each slot of the line-up (bZhen: the formation heroes; otherwise the
    /// fighting heroes), the hero's level and experience, before a fight starts; GetOldFightData
    /// gives them to the settlement screens. An empty slot keeps 0 and 0.
    /// </summary>
    public void SaveOldFightData(bool bZhen)
    {
        IcPlayer player = CGameWorld.MainRole();
        stOldFightData data = new stOldFightData();
        data.m_iOldGold = player.GetSaveAttr((long)EAttributeIndex.Gold);
        for (int i = 0; i < stOldFightData.MAX_ROLE; ++i)
        {
            IcRole role = bZhen ? player.GetZhenServant(i) : player.GetFightServant(i);
            if (role != null)
            {
                data.m_oRoles[i].Lvl = role.GetAttr((int)RoleAttr.ROLE_ATT_LEVEL);
                data.m_oRoles[i].Exp = role.GetAttr((int)eCreatureAttribute.eCA_Experience);
            }
        }
        m_oldFightData = data;
    }

    public stOldFightData GetOldFightData()
    {
        return m_oldFightData;
    }

    /// <summary>
    /// Tells the player that a hero (name) gained experience.
    /// </summary>
    public void ShowExpAdd(int iExp, string name)
    {
        if (iExp > 0)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatServantExpAdd"), name, iExp));
        }
    }

    /// <summary>
    /// Tells the player (while IsShowItemChange) that the count of an item went up or down by num;
    /// equipment of the hero's own kind that came in is queued in m_newItemList for the city to
    /// offer.
    /// </summary>
    public void ShowItemNumChange(CIsObject obj, int num)
    {
        if (obj == null || num == 0 || obj.QueryItem() == null)
        {
            return;
        }
        if (num > 0)
        {
            if (IsShowItemChange)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatItemNumAdd"), obj.QualityName, num));
            }
            if (CItemDefine.IsOwnEquipType(obj.QueryItem().m_eType) && !m_newItems.Contains(obj))
            {
                m_newItems.Add(obj);
            }
        }
        else if (IsShowItemChange)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatItemNumSub"), obj.QualityName, -num));
        }
    }

    /// <summary>
    /// Plays the clip at path (under Resources) once, or looping, on a new source of the scene's
    /// audio object (the IcAudioManager's, else the UI root), at volume times the channel's volume
    /// (IcAudioSystem); sounds can overlap. A null path (a sound the table does not hold) or a muted
    /// channel plays nothing.
    /// </summary>
    public void PlaySound(string path, float volume = 1f, bool loop = false, eAudioType type = eAudioType.SoundUI)
    {
        if (string.IsNullOrEmpty(path) || IcAudioSystem.Instance.GetMute(type))
        {
            return;
        }
        AudioSource source = AudioObject().AddComponent<AudioSource>();
        Play(source, path, volume, loop, type);
    }

    /// <summary>
    /// Plays the clip at path on the channel's own source, cutting what that source played, so
    /// quick repeats (the fortune wheel's ticks) do not pile up.
    /// </summary>
    public void PlaySingleSound(string path, float volume = 1f, bool loop = false, eAudioType type = eAudioType.SoundUI)
    {
        if (string.IsNullOrEmpty(path) || IcAudioSystem.Instance.GetMute(type))
        {
            return;
        }
        AudioSource source;
        if (!m_singleSources.TryGetValue(type, out source) || source == null)
        {
            source = AudioObject().AddComponent<AudioSource>();
            m_singleSources[type] = source;
        }
        Play(source, path, volume, loop, type);
    }

    private GameObject AudioObject()
    {
        IcAudioManager audio = FindObjectOfType<IcAudioManager>();
        return audio != null ? audio.gameObject : gameObject;
    }

    private void Play(AudioSource source, string path, float volume, bool loop, eAudioType type)
    {
        source.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        source.volume = volume * IcAudioSystem.Instance.GetVolume(type);
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// Opens the activity window on the activity with this index (its onRole entry): the map's
    /// main window hides, the activity window opens, and once it listens the entry is clicked.
    /// </summary>
    public IEnumerator ActivityMaterialDefaultCoroutine(int index)
    {
        SetWindow(GetMapType(), false);
        ShowWindow(LorviVanDefine.ACTIVITY_PANEL, EWindowOpenType.EWT_None, false);
        float endTime = Time.realtimeSinceStartup + WINDOW_WAIT_TIME;
        while (ActivityManage == null && Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
        if (ActivityManage != null && onRole != null)
        {
            onRole(index, null);
        }
    }

    /// <summary>
    /// Hands the hero and the item to the forge window, which callers have just opened, on the tab
    /// of the item's kind (strengthen, polish, inscribe). The window reads them when it starts; if
    /// it has not taken the tab once it is up (or after a few seconds), the tab is dropped so it
    /// does not send another window there.
    /// </summary>
    public IEnumerator MakeUiCoroutine(EIsType type, IcRole role, CIsObject obj)
    {
        EMaterialDefault target;
        switch (type)
        {
            case EIsType.EIS_POLISHED:
                target = EMaterialDefault.EMD_MakeXiLian;
                break;
            case EIsType.EIS_MINGKE:
                target = EMaterialDefault.EMD_MakeMingKe;
                break;
            default:
                target = EMaterialDefault.EMD_None;
                break;
        }
        gotoTarget = target;
        LorviVanDataManager data = CGameWorld.GetUIDataManager();
        data.SelectRole = role;
        data.SelectItem = obj;

        float endTime = Time.realtimeSinceStartup + WINDOW_WAIT_TIME;
        IcWindow win = CGameWorld.GetUIManager().GetWindow(LorviVanDefine.MAKE_NEW_PANEL);
        while (win != null && !win.IsLoaded() && Time.realtimeSinceStartup < endTime)
        {
            yield return null;
        }
        // The window starts on the frame after it is loaded.
        yield return null;
        if (gotoTarget == target)
        {
            gotoTarget = EMaterialDefault.EMD_None;
        }
    }

    /// <summary>
    /// The role's fighting hero changed from the hero with id fromId to the one with id toId: the
    /// player is told which hero now fights.
    /// </summary>
    public void ChangeHero(long fromId, long toId)
    {
        if (fromId == toId)
        {
            return;
        }
        for (int i = 0; i < stOldFightData.MAX_ROLE; ++i)
        {
            IcRole servant = CGameWorld.MainRole().GetFightServant(i);
            if (servant != null && servant.GetId() == toId)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("FormatChangeHero"), servant.GetName()));
                return;
            }
        }
    }

    /// <summary>
    /// Sets the alpha of the widgets of t (with bChildren, of everything under it too) and lets it
    /// be clicked or not (bEnable: its colliders).
    /// </summary>
    public void SetAlpha(Transform t, float alpha, bool bEnable = true, bool bChildren = true)
    {
        if (t == null)
        {
            return;
        }
        UIWidget[] widgets = bChildren ? t.GetComponentsInChildren<UIWidget>(true) : t.GetComponents<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            widget.alpha = alpha;
        }
        SetClickable(t, bEnable, bChildren);
    }

    /// <summary>
    /// Colours the widgets of t (iChild -1: t and everything under it; otherwise only the child
    /// with that index and what is under it) and lets it be clicked or not (bEnable).
    /// </summary>
    public void SetColor(Transform t, bool bEnable, Color color, int iChild)
    {
        if (t == null)
        {
            return;
        }
        Transform target = t;
        if (iChild >= 0)
        {
            if (iChild >= t.childCount)
            {
                return;
            }
            target = t.GetChild(iChild);
        }
        foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
        {
            widget.color = color;
        }
        SetClickable(target, bEnable, true);
    }

    private void SetClickable(Transform t, bool bEnable, bool bChildren)
    {
        Collider[] colliders = bChildren ? t.GetComponentsInChildren<Collider>(true) : t.GetComponents<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = bEnable;
        }
    }

    private T FindInWindow<T>(string windowName) where T : Component
    {
        if (CGameWorld.GetUIManager() == null)
            return null;
        IcWindow win = CGameWorld.GetUIManager().GetWindow(windowName);
        return win == null ? null : win.GetComponentInChildren<T>();
    }
}
