using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Role types from the role table, the combat-power weights, and the roles made from them. Roles
/// made with bRegister are kept by id until destroyed; those are the roles of the scene.
/// </summary>
public class CRoleManager
{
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
    /// Table otherdata/attrres/role: after "yinku,count", one row per type: type id, metier (1 to 3,
    /// 0 for none), quality (1 to 5), recruitable (1 or 0), level, max hp.
    /// </summary>
    private bool LoadRoles()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/role", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iTypeId, iMetier, iQuality, iZhaoMu, iLevel, iMaxHp;
            if (!p.TextGetInt(out iTypeId, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iMetier, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iQuality, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iZhaoMu, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) ||
                !p.TextGetInt(out iMaxHp, IcCSVFile.NEXTWORD))
            {
                IcLog.LogError(string.Format("role table row {0} is malformed.", i + 1));
                return false;
            }
            if (iTypeId <= 0 || iMetier < 0 || iMetier > 3 || iQuality < 1 || iLevel < 1 || iMaxHp < 1 || m_oRoleInfos.ContainsKey(iTypeId))
            {
                IcLog.LogError(string.Format("role table row {0} has a bad value.", i + 1));
                return false;
            }

            IcRoleInfo pInfo = new IcRoleInfo(iTypeId, iMetier, iQuality, iLevel, iMaxHp);
            m_oRoleInfos.Add(iTypeId, pInfo);
            if (iZhaoMu != 0)
            {
                m_oZhaoMuJiang.Add(iTypeId, pInfo);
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
}
