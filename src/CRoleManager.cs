using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Role types from the role table, the combat-power weights, and the roles made from them. Roles
/// made with bRegister are kept by id until destroyed; those are the roles of the scene.
/// It also holds the tables about the player's growth: experience and favor experience by level,
/// quality levels, ranks (junxian) and their skills, the level each screen opens at, the level-up
/// guides and the city menu's button unlocks, and where the task NPCs stand.
/// </summary>
public class CRoleManager
{
    /// <summary>
    /// Favor levels run from 0 to MAX_FAVOR_LEVEL_LIMIT (IcAffectManger's favor table).
    /// </summary>
    public const int MAX_FAVOR_LEVEL_LIMIT = 75;
    /// <summary>
    /// Client command and sub-command that take the free stamina of a time slot (see
    /// SendGetFreeTiLi).
    /// </summary>
    private const short CMD_EVEN = 1030;
    private const sbyte EVEN_GET_FREE_TILI = 72;
    private const int JUNXIAN_SKILL_COUNT = 4;

    /// <summary>
    /// The rank skills in slot order 0 to 3: the skill of each rank that opens one, in rank order;
    /// 0 for a slot no rank opens.
    /// </summary>
    public int[] m_pJunXianSkill = new int[JUNXIAN_SKILL_COUNT];
    /// <summary>
    /// The level-up guides, by level from low to high.
    /// </summary>
    public List<IcGradeGuild> m_oAllGradeGuild = new List<IcGradeGuild>();

    private readonly Dictionary<int, stJunXianInfo> m_oJunXian = new Dictionary<int, stJunXianInfo>();
    /// <summary>
    /// The level each screen opens at, by EMaterialDefault number.
    /// </summary>
    private readonly Dictionary<int, int> m_oPanelLevel = new Dictionary<int, int>();
    private readonly Dictionary<int, int> m_oFavorExp = new Dictionary<int, int>();
    private readonly Dictionary<int, stQualityLvlInfo> m_oQualityLvl = new Dictionary<int, stQualityLvlInfo>();
    private readonly NpcPosInfoData m_pNpcPos = new NpcPosInfoData();
    /// <summary>
    /// The percent a star adds to a hero's max hp, defences and attacks, by star.
    /// </summary>
    private readonly Dictionary<int, int> m_oStarAddPercent = new Dictionary<int, int>();
    /// <summary>
    /// What breaking down a hero gives, by its star.
    /// </summary>
    private readonly Dictionary<int, stDecomposeInfo> m_oRoleDecompose = new Dictionary<int, stDecomposeInfo>();
    /// <summary>
    /// The secret realms (mijing), by realm id.
    /// </summary>
    private readonly Dictionary<int, stMiJingData> m_oMiJing = new Dictionary<int, stMiJingData>();
    /// <summary>
    /// Every button unlock of the city menu, by guide id; the vertical ones are also in
    /// m_oVerticalGuides. The unlocked ones are in HorizontalButtonGuides and VerticalButtonGuides.
    /// </summary>
    private readonly List<IcButtonGuide> m_oAllButtonGuides = new List<IcButtonGuide>();
    private readonly HashSet<IcButtonGuide> m_oVerticalGuides = new HashSet<IcButtonGuide>();
    private readonly List<IcButtonGuide> m_oHorizontalShown = new List<IcButtonGuide>();
    private readonly List<IcButtonGuide> m_oVerticalShown = new List<IcButtonGuide>();
    /// <summary>
    /// Combat-power weight of each role attribute id (0 to CRoleDefine.ATTR_COUNT - 1), from the
    /// zhanlifen table; attributes the table leaves out weigh 0.
    /// </summary>
    public static int[] g_oZhanLiFen = new int[CRoleDefine.ATTR_COUNT];

    private readonly Dictionary<int, IcRoleInfo> m_oRoleInfos = new Dictionary<int, IcRoleInfo>();
    /// <summary>
    /// Recruitable heroes (zhaomu jiang), keyed by type id.
    /// </summary>
    private readonly Dictionary<int, IcRoleInfo> m_oZhaoMuJiang = new Dictionary<int, IcRoleInfo>();
    private readonly Dictionary<long, IcRole> m_oRoles = new Dictionary<long, IcRole>();
    private GameObject m_roleRoot;
    /// <summary>
    /// Experience that fills each level, from the levelexp table.
    /// </summary>
    private readonly Dictionary<int, int> m_oLevelExp = new Dictionary<int, int>();

    public bool InitAll()
    {
        if (!LoadRoles())
        {
            return false;
        }
        if (!LoadZhanLiFen())
        {
            return false;
        }
        if (!LoadLevelExp())
        {
            return false;
        }
        if (!LoadFavorExp() || !LoadQualityLvl() || !LoadJunXian() || !LoadPanelLevel() ||
            !LoadGradeGuide() || !LoadButtonGuide() || !LoadNpcPos() || !LoadStarAttr() ||
            !LoadRoleDecompose() || !LoadMiJing())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The experience that fills level iLevel; 0 for a level the table does not hold.
    /// </summary>
    public int GetLevelExe(int iLevel)
    {
        int iExp;
        return m_oLevelExp.TryGetValue(iLevel, out iExp) ? iExp : 0;
    }

    /// <summary>
    /// Table otherdata/attrres/levelexp: after "yinku,count", one row per level: level, experience
    /// (above 0).
    /// </summary>
    private bool LoadLevelExp()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/levelexp", out iCount);
        if (p == null) return false;
        m_oLevelExp.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel, iExp;
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iExp, IcCSVFile.NEXTWORD) || iExp <= 0)
            {
                return false;
            }
            m_oLevelExp[iLevel] = iExp;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/role: after "yinku,count", one row per type (see IcRoleInfo.Load);
    /// type ids are unique.
    /// </summary>
    private bool LoadRoles()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/role", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            IcRoleInfo pInfo = new IcRoleInfo();
            if (!pInfo.Load(p) || m_oRoleInfos.ContainsKey(pInfo.GetTypeId()))
            {
                IcLog.LogError(string.Format("role table row {0} is malformed.", i + 1));
                return false;
            }
            m_oRoleInfos.Add(pInfo.GetTypeId(), pInfo);
            if (pInfo.IsZhaoMu())
            {
                m_oZhaoMuJiang.Add(pInfo.GetTypeId(), pInfo);
            }
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/zhanlifen: after "yinku,count", one row per weighed attribute:
    /// attribute id, weight (tenths of a combat-power point per attribute point).
    /// </summary>
    private bool LoadZhanLiFen()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/zhanlifen", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        int[] weights = new int[CRoleDefine.ATTR_COUNT];
        for (int i = 0; i < iCount; ++i)
        {
            int iAttr, iWeight;
            if (!p.TextGetInt(out iAttr, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iWeight, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iAttr < 0 || iAttr >= weights.Length || iWeight < 0)
            {
                IcLog.LogError(string.Format("zhanlifen table row {0} has a bad value.", i + 1));
                return false;
            }
            weights[iAttr] = iWeight;
            p.NextLine();
        }
        g_oZhanLiFen = weights;
        return true;
    }

    public IcRoleInfo FindCreatureTP(int iTypeId)
    {
        IcRoleInfo pInfo;
        m_oRoleInfos.TryGetValue(iTypeId, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// The recruitable heroes (zhaomu jiang).
    /// </summary>
    public ICollection<IcRoleInfo> GetAllZhaoMuJiang()
    {
        return m_oZhaoMuJiang.Values;
    }

    /// <summary>
    /// The role type with this id if it is a recruitable hero, else null.
    /// </summary>
    public IcRoleInfo GetZhaoMuJiangByJiangId(int iJiangId)
    {
        IcRoleInfo pInfo;
        m_oZhaoMuJiang.TryGetValue(iJiangId, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// Makes a role of a type from the role table with id iId, as an IcPlayer when bPlayer. It is
    /// enabled in the scene when bEnable and disabled otherwise; with bRegister it is kept under its
    /// id for GetRole and GetSceneRole. Null for an unknown type or an id already kept.
    /// </summary>
    public IcRole CreateRole(int iTypeId, long iId, bool bPlayer, bool bEnable, bool bRegister)
    {
        IcRoleInfo pInfo = FindCreatureTP(iTypeId);
        if (pInfo == null)
        {
            IcLog.LogError(string.Format("CreateRole: role type {0} not found.", iTypeId));
            return null;
        }
        if (bRegister && GetRole(iId) != null)
        {
            IcLog.LogError(string.Format("CreateRole: role id {0} already exists.", iId));
            return null;
        }

        if (m_roleRoot == null)
        {
            m_roleRoot = new GameObject("Roles");
            Object.DontDestroyOnLoad(m_roleRoot);
        }
        GameObject go = CUtil.AddChild(m_roleRoot);
        go.name = string.Format("role_{0}_{1}", iTypeId, iId);

        IcRole role = bPlayer ? go.AddComponent<IcPlayer>() : go.AddComponent<IcRole>();
        role.Init(pInfo);
        role.m_iId = iId;

        if (bEnable)
        {
            role.Enable();
        }
        else
        {
            role.Disable();
        }

        if (bRegister)
        {
            m_oRoles[iId] = role;
        }
        return role;
    }

    /// <summary>
    /// The kept role with this id, or null.
    /// </summary>
    public IcRole GetRole(long iId)
    {
        IcRole role;
        if (m_oRoles.TryGetValue(iId, out role) && role != null)
        {
            return role;
        }
        return null;
    }

    /// <summary>
    /// The kept roles; with bExistOnly only those standing in the scene now (see IcRole.IsExist).
    /// </summary>
    public List<IcRole> GetSceneRole(bool bExistOnly = false)
    {
        List<IcRole> roles = new List<IcRole>();
        foreach (IcRole role in m_oRoles.Values)
        {
            if (role != null && (!bExistOnly || role.IsExist()))
            {
                roles.Add(role);
            }
        }
        return roles;
    }

    /// <summary>
    /// The first kept role with this name, or null.
    /// </summary>
    public IcRole GetRoleByName(string strName)
    {
        foreach (IcRole role in m_oRoles.Values)
        {
            if (role != null && role.GetName() == strName)
            {
                return role;
            }
        }
        return null;
    }

    /// <summary>
    /// Forgets the roles that have been destroyed.
    /// </summary>
    public void Update()
    {
        List<long> gone = null;
        foreach (KeyValuePair<long, IcRole> pair in m_oRoles)
        {
            if (pair.Value == null)
            {
                if (gone == null)
                {
                    gone = new List<long>();
                }
                gone.Add(pair.Key);
            }
        }
        if (gone != null)
        {
            foreach (long iId in gone)
            {
                m_oRoles.Remove(iId);
            }
        }
    }

    #region Growth tables
    /// <summary>
    /// The favor experience that fills favor level iLevel; 0 for a level the table does not hold.
    /// </summary>
    public int GetFavorExe(int iLevel)
    {
        int iExp;
        return m_oFavorExp.TryGetValue(iLevel, out iExp) ? iExp : 0;
    }

    /// <summary>
    /// What rising from quality level iQuality needs, null for a level the table does not hold.
    /// </summary>
    public stQualityLvlInfo GetQualityLvl(int iQuality)
    {
        stQualityLvlInfo pInfo;
        m_oQualityLvl.TryGetValue(iQuality, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// The percent star iStar adds to a hero's max hp, defences and attacks; 0 for a star the
    /// table does not hold.
    /// </summary>
    public int GetStarAddPercent(int iStar)
    {
        int iPercent;
        return m_oStarAddPercent.TryGetValue(iStar, out iPercent) ? iPercent : 0;
    }

    /// <summary>
    /// What breaking down a hero of star iStar gives; an empty record for a star the table does not
    /// hold.
    /// </summary>
    public stDecomposeInfo GetRoleDecompose(int iStar)
    {
        stDecomposeInfo pInfo;
        return m_oRoleDecompose.TryGetValue(iStar, out pInfo) ? pInfo : new stDecomposeInfo();
    }

    /// <summary>
    /// The secret realm with this id, or null.
    /// </summary>
    public stMiJingData FindMiJing(int iMiJingId)
    {
        stMiJingData pData;
        m_oMiJing.TryGetValue(iMiJingId, out pData);
        return pData;
    }

    /// <summary>
    /// The secret realms of a land (chapter), by their index on it.
    /// </summary>
    public List<stMiJingData> GetLandMijing(int iLandId)
    {
        List<stMiJingData> pList = new List<stMiJingData>();
        foreach (stMiJingData pData in m_oMiJing.Values)
        {
            if (pData.iLandId == iLandId)
            {
                pList.Add(pData);
            }
        }
        pList.Sort((a, b) => a.iIndex.CompareTo(b.iIndex));
        return pList;
    }

    /// <summary>
    /// The recruitable hero whose debris is item iItemId, or null.
    /// </summary>
    public IcRoleInfo GetZhaoMuJiangByItemId(int iItemId)
    {
        foreach (IcRoleInfo pInfo in m_oZhaoMuJiang.Values)
        {
            if (iItemId > 0 && pInfo.GetNeedDebrisTypeId() == iItemId)
            {
                return pInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Rank iJunXianId (1 to CRoleDefine.MAX_JUNXIAN_NUM), or null.
    /// </summary>
    public stJunXianInfo FindJunXian(int iJunXianId)
    {
        stJunXianInfo pInfo;
        m_oJunXian.TryGetValue(iJunXianId, out pInfo);
        return pInfo;
    }

    /// <summary>
    /// The rank that opens skill iSkillId, or null.
    /// </summary>
    public stJunXianInfo FindSkillOpenJunXian(int iSkillId)
    {
        for (int i = 1; i <= CRoleDefine.MAX_JUNXIAN_NUM; ++i)
        {
            stJunXianInfo pInfo = FindJunXian(i);
            if (pInfo != null && iSkillId > 0 && pInfo.iSkillId == iSkillId)
            {
                return pInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// The rank skills open at rank iJunXianId, in slot order: the skills of ranks 1 to iJunXianId.
    /// </summary>
    public List<int> GetJunXianSkillById(int iJunXianId)
    {
        List<int> pList = new List<int>();
        for (int i = 1; i <= iJunXianId && i <= CRoleDefine.MAX_JUNXIAN_NUM; ++i)
        {
            stJunXianInfo pInfo = FindJunXian(i);
            if (pInfo != null && pInfo.iSkillId > 0 && pList.Count < JUNXIAN_SKILL_COUNT)
            {
                pList.Add(pInfo.iSkillId);
            }
        }
        return pList;
    }

    /// <summary>
    /// Whether the player's rank has opened a rank skill it has not learnt yet (level 0).
    /// </summary>
    public bool IsContainNewJunXianSkill()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer == null)
        {
            return false;
        }
        List<int> pOpen = GetJunXianSkillById(pPlayer.m_iJunXianId);
        for (int i = 0; i < pOpen.Count; ++i)
        {
            if (pPlayer.GetJunXianSkillLvl(i) == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The player level a screen or tab opens at; 0 (open from the start) for one the table leaves
    /// out.
    /// </summary>
    public int GetLevelLimitByPanel(EMaterialDefault ePanel)
    {
        int iLevel;
        return m_oPanelLevel.TryGetValue((int)ePanel, out iLevel) ? iLevel : 0;
    }

    /// <summary>
    /// The level-up guide of level iLevel, or null.
    /// </summary>
    public IcGradeGuild GetGuildByLvl(int iLevel)
    {
        foreach (IcGradeGuild pGuide in m_oAllGradeGuild)
        {
            if (pGuide.iLvl == iLevel)
            {
                return pGuide;
            }
        }
        return null;
    }

    /// <summary>
    /// Where the task NPCs stand, by NPC type id.
    /// </summary>
    public NpcPosInfoData GetTaskNpcPos()
    {
        return m_pNpcPos;
    }
    #endregion

    #region City menu buttons
    /// <summary>
    /// The unlocked buttons of the menu's row, by guide id (the last is nearest the menu's corner).
    /// </summary>
    public List<IcButtonGuide> HorizontalButtonGuides
    {
        get { return m_oHorizontalShown; }
    }

    /// <summary>
    /// The unlocked buttons of the menu's column, by guide id.
    /// </summary>
    public List<IcButtonGuide> VerticalButtonGuides
    {
        get { return m_oVerticalShown; }
    }

    /// <summary>
    /// Unlocks every button of level iLevel or below and locks the others.
    /// </summary>
    public void SetInitButtonGuide(int iLevel)
    {
        m_oHorizontalShown.Clear();
        m_oVerticalShown.Clear();
        foreach (IcButtonGuide pGuide in m_oAllButtonGuides)
        {
            pGuide.m_iShow = pGuide.m_iLvl <= iLevel;
            if (pGuide.m_iShow)
            {
                ShownList(pGuide).Add(pGuide);
            }
        }
    }

    /// <summary>
    /// Unlocks the buttons of level iLevel (after their unlock has been shown).
    /// </summary>
    public void SetCurrentLvlButtonGuide(int iLevel)
    {
        foreach (IcButtonGuide pGuide in m_oAllButtonGuides)
        {
            if (pGuide.m_iLvl == iLevel && !pGuide.m_iShow)
            {
                pGuide.m_iShow = true;
                List<IcButtonGuide> pList = ShownList(pGuide);
                int iAt = 0;
                while (iAt < pList.Count && pList[iAt].m_iGuideId < pGuide.m_iGuideId)
                {
                    ++iAt;
                }
                pList.Insert(iAt, pGuide);
            }
        }
    }

    /// <summary>
    /// The button that unlocks at level iLevel, or null.
    /// </summary>
    public IcButtonGuide GetButtonGuideBaseLvl(int iLevel)
    {
        foreach (IcButtonGuide pGuide in m_oAllButtonGuides)
        {
            if (pGuide.m_iLvl == iLevel)
            {
                return pGuide;
            }
        }
        return null;
    }

    /// <summary>
    /// For the button that unlocks at level iLevel: the unlocked button of its line with the
    /// highest guide id below its own, whose place it takes (null when it comes first). bMove is
    /// true when it joins the row, whose buttons then move aside.
    /// </summary>
    public IcButtonGuide GetMaxGuideIdButtonBaseLvl(int iLevel, out bool bMove)
    {
        bMove = false;
        IcButtonGuide pNew = GetButtonGuideBaseLvl(iLevel);
        if (pNew == null)
        {
            return null;
        }
        bMove = !m_oVerticalGuides.Contains(pNew);
        IcButtonGuide pMax = null;
        foreach (IcButtonGuide pGuide in ShownList(pNew))
        {
            if (pGuide != pNew && pGuide.m_iGuideId < pNew.m_iGuideId && (pMax == null || pGuide.m_iGuideId > pMax.m_iGuideId))
            {
                pMax = pGuide;
            }
        }
        return pMax;
    }

    /// <summary>
    /// Whether the button of guide iGuideId is unlocked.
    /// </summary>
    public bool IsButtonGuideShow(int iGuideId)
    {
        foreach (IcButtonGuide pGuide in m_oAllButtonGuides)
        {
            if (pGuide.m_iGuideId == iGuideId)
            {
                return pGuide.m_iShow;
            }
        }
        return false;
    }

    private List<IcButtonGuide> ShownList(IcButtonGuide pGuide)
    {
        return m_oVerticalGuides.Contains(pGuide) ? m_oVerticalShown : m_oHorizontalShown;
    }
    #endregion

    #region Packets
    /// <summary>
    /// A hero of the player now stands in the scene as the fight role (r2c_pet_command 30): int
    /// hero data id, 0 for the player's own role. An unknown hero changes nothing.
    /// </summary>
    public void ChangeServant(CG_CmdPacket pPacket)
    {
        int iDataId = pPacket.ReadInt();
        IcPlayer pPlayer = CGameWorld.MainRole();
        IcRole pRole = iDataId == 0 ? pPlayer : pPlayer.GetServantByDataId(iDataId);
        if (pRole == null)
        {
            IcLog.LogWarning(string.Format("ChangeServant: hero {0} not found.", iDataId));
            return;
        }
        CGameWorld.SetFightRole(pRole);
    }

    /// <summary>
    /// The role a fight packet names by id: the fight role when the id is its data id or id, else
    /// the kept role with that id (null when none).
    /// </summary>
    public IcRole GetFightRole(int iId)
    {
        IcRole pFightRole = CGameWorld.FightRole();
        if (pFightRole != null && (pFightRole.m_iDataId == iId || pFightRole.GetId() == iId))
        {
            return pFightRole;
        }
        return GetRole(iId);
    }

    /// <summary>
    /// A role rose a level (r2c_level_up): int data id, short level, int experience. The player's
    /// own level-up is flagged for the city (LorviVanDataManager.BLvlUp, RoleLvl) and the task
    /// display (IcCommonUIManager.IsRoleLevelUp); a hero's level reaches the fight role standing for
    /// it too.
    /// </summary>
    public void ReadRoleUp(CG_CmdPacket pPacket)
    {
        int iDataId = pPacket.ReadInt();
        int iLevel = pPacket.ReadShort();
        int iExp = pPacket.ReadInt();
        IcPlayer pPlayer = CGameWorld.MainRole();
        IcRole pRole;
        if (pPlayer != null && pPlayer.m_iDataId == iDataId)
        {
            pRole = pPlayer;
        }
        else
        {
            pRole = pPlayer != null ? pPlayer.GetServantByDataId(iDataId) : null;
            if (pRole == null)
            {
                pRole = GetRole(iDataId);
            }
        }
        if (pRole == null)
        {
            IcLog.LogWarning(string.Format("ReadRoleUp: role {0} not found.", iDataId));
            return;
        }
        pRole.SetAttr(CRoleDefine.ATTR_LEVEL, iLevel);
        pRole.SetAttr(CRoleDefine.ATTR_EXP, iExp);
        if (pRole == pPlayer)
        {
            CGameWorld.GetUIDataManager().RoleLvl = iLevel;
            CGameWorld.GetUIDataManager().BLvlUp = true;
            IcCommonUIManager.Instance.IsRoleLevelUp = true;
            return;
        }
        IcRole pFightRole = CGameWorld.FightRole();
        if (pFightRole != null && pFightRole != pRole && pFightRole.m_iDataId == iDataId)
        {
            pFightRole.CopyAttr(pRole);
        }
    }

    /// <summary>
    /// Takes the free stamina of time slot iSlot (0 noon, 1 evening): short CMD_EVEN, sbyte
    /// EVEN_GET_FREE_TILI, sbyte slot. The server raises stamina and sets the slot's state bit
    /// (ESaveAttrStateType) by save attribute updates. False when nothing was sent.
    /// </summary>
    public bool SendGetFreeTiLi(int iSlot)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_EVEN);
        pPacket.WriteByte(EVEN_GET_FREE_TILI);
        pPacket.WriteByte((sbyte)iSlot);
        return pNet.Send(pPacket);
    }

    /// <summary>
    /// Asks to recruit the hero of role type iTypeId: short NetCmd.CMD_FIGHT_SERVANT_CMD, sbyte
    /// ClientServant.SERVANT_ADD, short type id. False when nothing was sent.
    /// </summary>
    public bool SendAddServant(short iTypeId)
    {
        CG_CmdPacket pPacket = BeginServantCmd(ClientServant.SERVANT_ADD);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(iTypeId);
        return CGameWorld.GetApp().MapNet.Send(pPacket);
    }

    /// <summary>
    /// Asks that the hero with data id iDataId become the fight role: short
    /// NetCmd.CMD_FIGHT_SERVANT_CMD, sbyte ClientServant.SERVANT_CHANGE_FIGHT, int data id; answered
    /// by r2c_pet_command 30 (ChangeServant). False when nothing was sent.
    /// </summary>
    public bool SendChangeFightServant(int iDataId)
    {
        CG_CmdPacket pPacket = BeginServantCmd(ClientServant.SERVANT_CHANGE_FIGHT);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteInt(iDataId);
        return CGameWorld.GetApp().MapNet.Send(pPacket);
    }

    /// <summary>
    /// Asks to raise the hero's star with its debris: short NetCmd.CMD_FIGHT_SERVANT_CMD, sbyte
    /// ClientServant.SERVANT_ADD_STAR, int hero data id; answered by r2c_pet_command EPC_ADDSTAR.
    /// The wait lasts until then. False when nothing was sent.
    /// </summary>
    public bool SendHeroLvlStar(CBaseCreature pRole)
    {
        if (pRole == null)
        {
            return false;
        }
        CG_CmdPacket pPacket = BeginServantCmd(ClientServant.SERVANT_ADD_STAR);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteInt(pRole.m_iDataId);
        if (!CGameWorld.GetApp().MapNet.Send(pPacket))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeUpStar);
        return true;
    }

    /// <summary>
    /// Asks to raise the hero's quality level (jin jie): short NetCmd.CMD_FIGHT_SERVANT_CMD, sbyte
    /// ClientServant.SERVANT_JINJIE, int hero data id; answered by r2c_pet_command
    /// EPC_CHALLENGE_RESULT. False when nothing was sent.
    /// </summary>
    public bool SendHeroJinJie(CBaseCreature pRole)
    {
        if (pRole == null)
        {
            return false;
        }
        CG_CmdPacket pPacket = BeginServantCmd(ClientServant.SERVANT_JINJIE);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteInt(pRole.m_iDataId);
        return CGameWorld.GetApp().MapNet.Send(pPacket);
    }

    private static CG_CmdPacket BeginServantCmd(ClientServant eCmd)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return null;
        }
        pPacket.WriteShort((short)NetCmd.CMD_FIGHT_SERVANT_CMD);
        pPacket.WriteByte((sbyte)eCmd);
        return pPacket;
    }
    #endregion

    #region Table loading
    /// <summary>
    /// Table otherdata/attrres/starattr: star (0 to 4), percent it adds to a hero's max hp, defences
    /// and attacks.
    /// </summary>
    private bool LoadStarAttr()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/starattr", out iCount);
        if (p == null) return false;
        m_oStarAddPercent.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iStar, iPercent;
            if (!p.TextGetInt(out iStar, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iPercent, IcCSVFile.NEXTWORD) || iPercent < 0)
            {
                IcLog.LogError(string.Format("starattr table row {0} is malformed.", i + 1));
                return false;
            }
            m_oStarAddPercent[iStar] = iPercent;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/roledecompose: hero star, gold, feng mo stones, then three pairs of
    /// item id and count (0 for none).
    /// </summary>
    private bool LoadRoleDecompose()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/roledecompose", out iCount);
        if (p == null) return false;
        m_oRoleDecompose.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iStar;
            stDecomposeInfo pInfo = new stDecomposeInfo();
            bool bOk = p.TextGetInt(out iStar, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pInfo.m_iMoney, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pInfo.m_iFengMoShi, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < pInfo.m_iItemId.Length; ++j)
            {
                bOk = p.TextGetInt(out pInfo.m_iItemId[j], IcCSVFile.NEXTWORD) && p.TextGetInt(out pInfo.m_iItemNum[j], IcCSVFile.NEXTWORD);
            }
            if (!bOk || m_oRoleDecompose.ContainsKey(iStar))
            {
                IcLog.LogError(string.Format("roledecompose table row {0} is malformed.", i + 1));
                return false;
            }
            m_oRoleDecompose.Add(iStar, pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/mijing: realm id, land id, index on the land, five fight map ids,
    /// stars needed, extra index, boss type, then two pairs of award type and value (EAwardType,
    /// 0 for none). Names are the "mijingName" sheets by realm id.
    /// </summary>
    private bool LoadMiJing()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/mijing", out iCount);
        if (p == null) return false;
        m_oMiJing.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            stMiJingData pData = new stMiJingData();
            bool bOk = p.TextGetInt(out pData.iId, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pData.iLandId, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pData.iIndex, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < pData.iFightId.Length; ++j)
            {
                bOk = p.TextGetInt(out pData.iFightId[j], IcCSVFile.NEXTWORD);
            }
            bOk = bOk && p.TextGetInt(out pData.iNeedStar, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pData.iExtraIdx, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pData.iBossType, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < pData.iAwardType.Length; ++j)
            {
                bOk = p.TextGetInt(out pData.iAwardType[j], IcCSVFile.NEXTWORD) && p.TextGetInt(out pData.iAwardVals[j], IcCSVFile.NEXTWORD);
            }
            if (!bOk || m_oMiJing.ContainsKey(pData.iId))
            {
                IcLog.LogError(string.Format("mijing table row {0} is malformed.", i + 1));
                return false;
            }
            m_oMiJing.Add(pData.iId, pData);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/favorexp: favor level (0 up), favor experience that fills it (above
    /// 0).
    /// </summary>
    private bool LoadFavorExp()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/favorexp", out iCount);
        if (p == null) return false;
        m_oFavorExp.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel, iExp;
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iExp, IcCSVFile.NEXTWORD) ||
                iLevel < 0 || iLevel > MAX_FAVOR_LEVEL_LIMIT || iExp <= 0)
            {
                IcLog.LogError(string.Format("favorexp table row {0} is malformed.", i + 1));
                return false;
            }
            m_oFavorExp[iLevel] = iExp;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/qualitylvl: quality level, role level needed, gold, then two pairs of
    /// material item id and count (0 for none).
    /// </summary>
    private bool LoadQualityLvl()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/qualitylvl", out iCount);
        if (p == null) return false;
        m_oQualityLvl.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iQuality;
            stQualityLvlInfo pInfo = new stQualityLvlInfo();
            bool bOk = p.TextGetInt(out iQuality, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pInfo.m_iOpenLvl, IcCSVFile.NEXTWORD) &&
                p.TextGetInt(out pInfo.m_iNeedMoney, IcCSVFile.NEXTWORD);
            for (int j = 0; bOk && j < pInfo.m_iItemId.Length; ++j)
            {
                bOk = p.TextGetInt(out pInfo.m_iItemId[j], IcCSVFile.NEXTWORD) && p.TextGetInt(out pInfo.m_iItemNum[j], IcCSVFile.NEXTWORD);
            }
            if (!bOk || m_oQualityLvl.ContainsKey(iQuality))
            {
                IcLog.LogError(string.Format("qualitylvl table row {0} is malformed.", i + 1));
                return false;
            }
            m_oQualityLvl.Add(iQuality, pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/junxian: one row per rank from 1 to CRoleDefine.MAX_JUNXIAN_NUM in
    /// order: rank, reputation needed, the skill it opens (0 for none; at most four ranks open one).
    /// </summary>
    private bool LoadJunXian()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/junxian", out iCount);
        if (p == null) return false;
        if (iCount != CRoleDefine.MAX_JUNXIAN_NUM) return false;
        m_oJunXian.Clear();
        int iSlot = 0;
        for (int i = 0; i < iCount; ++i)
        {
            stJunXianInfo pInfo = new stJunXianInfo();
            if (!p.TextGetInt(out pInfo.iId, IcCSVFile.NEXTWORD) || !p.TextGetInt(out pInfo.iNeedShengWang, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out pInfo.iSkillId, IcCSVFile.NEXTWORD) || pInfo.iId != i + 1)
            {
                IcLog.LogError(string.Format("junxian table row {0} is malformed.", i + 1));
                return false;
            }
            if (pInfo.iSkillId > 0)
            {
                if (iSlot >= m_pJunXianSkill.Length)
                {
                    IcLog.LogError("junxian table opens more than four skills.");
                    return false;
                }
                m_pJunXianSkill[iSlot++] = pInfo.iSkillId;
            }
            m_oJunXian.Add(pInfo.iId, pInfo);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/panellevel: screen (EMaterialDefault number), player level it opens
    /// at.
    /// </summary>
    private bool LoadPanelLevel()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/panellevel", out iCount);
        if (p == null) return false;
        m_oPanelLevel.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            int iPanel, iLevel;
            if (!p.TextGetInt(out iPanel, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel < 0)
            {
                IcLog.LogError(string.Format("panellevel table row {0} is malformed.", i + 1));
                return false;
            }
            m_oPanelLevel[iPanel] = iLevel;
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/gradeguide: one row per level-up guide, levels rising: level, the
    /// screen it sends the player to (EMaterialDefault number). Its text is the "gradeGuildDesc"
    /// sheet by level.
    /// </summary>
    private bool LoadGradeGuide()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/gradeguide", out iCount);
        if (p == null) return false;
        m_oAllGradeGuild.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            IcGradeGuild pGuide = new IcGradeGuild();
            if (!p.TextGetInt(out pGuide.iLvl, IcCSVFile.NEXTWORD) || !p.TextGetInt(out pGuide.iPanel, IcCSVFile.NEXTWORD) ||
                (m_oAllGradeGuild.Count > 0 && pGuide.iLvl <= m_oAllGradeGuild[m_oAllGradeGuild.Count - 1].iLvl))
            {
                IcLog.LogError(string.Format("gradeguide table row {0} is malformed.", i + 1));
                return false;
            }
            m_oAllGradeGuild.Add(pGuide);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/buttonguide: one row per city menu button unlock, guide ids rising:
    /// guide id, level it unlocks at (one button a level at most), the menu button (0 to 7, as
    /// IcDynamicMenu orders them), line (0 the row, 1 the column).
    /// </summary>
    private bool LoadButtonGuide()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/buttonguide", out iCount);
        if (p == null) return false;
        m_oAllButtonGuides.Clear();
        m_oVerticalGuides.Clear();
        m_oHorizontalShown.Clear();
        m_oVerticalShown.Clear();
        for (int i = 0; i < iCount; ++i)
        {
            IcButtonGuide pGuide = new IcButtonGuide();
            int iLine;
            if (!p.TextGetInt(out pGuide.m_iGuideId, IcCSVFile.NEXTWORD) || !p.TextGetInt(out pGuide.m_iLvl, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out pGuide.m_iButtonIndex, IcCSVFile.NEXTWORD) || !p.TextGetInt(out iLine, IcCSVFile.NEXTWORD) ||
                pGuide.m_iButtonIndex < 0 || iLine < 0 || iLine > 1 || GetButtonGuideBaseLvl(pGuide.m_iLvl) != null ||
                (m_oAllButtonGuides.Count > 0 && pGuide.m_iGuideId <= m_oAllButtonGuides[m_oAllButtonGuides.Count - 1].m_iGuideId))
            {
                IcLog.LogError(string.Format("buttonguide table row {0} is malformed.", i + 1));
                return false;
            }
            m_oAllButtonGuides.Add(pGuide);
            if (iLine == 1)
            {
                m_oVerticalGuides.Add(pGuide);
            }
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// Table otherdata/attrres/npcpos: NPC type id, map id, x and z in the server's map cells.
    /// </summary>
    private bool LoadNpcPos()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/npcpos", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            NPCPOSINFO info;
            if (!p.TextGetInt(out info.m_iNpcId, IcCSVFile.NEXTWORD) || !p.TextGetInt(out info.m_iMapId, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out info.m_iPosX, IcCSVFile.NEXTWORD) || !p.TextGetInt(out info.m_iPosZ, IcCSVFile.NEXTWORD))
            {
                IcLog.LogError(string.Format("npcpos table row {0} is malformed.", i + 1));
                return false;
            }
            m_pNpcPos.Add(info);
            p.NextLine();
        }
        return true;
    }
    #endregion
}
