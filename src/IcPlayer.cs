using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own role (CGameWorld.MainRole): an IcRole with the player's servants, VIP state,
/// daily event counts and hit counter.
/// </summary>
public class IcPlayer : IcRole
{
    /// <summary>
    /// Seconds without a new hit after which the hit counter drops back to 0.
    /// </summary>
    private const float HIT_KEEP_TIME = 2.0f;

    private readonly List<IcRole> m_oServants = new List<IcRole>();
    private int m_iBornServantDataId;
    private int m_iVipLvl;
    private int m_iVipMoney;
    /// <summary>
    /// Daily event counts keyed by (event type, sub type).
    /// </summary>
    private readonly Dictionary<KeyValuePair<long, long>, int> m_oDoEven = new Dictionary<KeyValuePair<long, long>, int>();
    private int m_iHitCount;
    /// <summary>
    /// The player's guild, 0 for none.
    /// </summary>
    public int m_iGuildId;
    private float m_fLastHitTime;

    public int GetLevel()
    {
        return GetAttr(CRoleDefine.ATTR_LEVEL);
    }

    public int GetVipLv()
    {
        return m_iVipLvl;
    }

    public int GetVipMoney()
    {
        return m_iVipMoney;
    }

    /// <summary>
    /// The servant the player started with, or null while it is not among the servants.
    /// </summary>
    public IcRole GetBornServant()
    {
        foreach (IcRole servant in m_oServants)
        {
            if (servant != null && servant.m_iDataId == m_iBornServantDataId)
            {
                return servant;
            }
        }
        return null;
    }

    /// <summary>
    /// Today's count for an event type and sub type, 0 when the server sent none.
    /// </summary>
    public int GetDoEven(long iType, long iSubType)
    {
        int iCount;
        m_oDoEven.TryGetValue(new KeyValuePair<long, long>(iType, iSubType), out iCount);
        return iCount;
    }

    public void InitHitCounter()
    {
        m_iHitCount = 0;
        m_fLastHitTime = Time.time;
    }

    /// <summary>
    /// Ends the current run of hits once HIT_KEEP_TIME has passed since the last one.
    /// </summary>
    public void UpdateHitCounter()
    {
        if (m_iHitCount > 0 && Time.time - m_fLastHitTime > HIT_KEEP_TIME)
        {
            m_iHitCount = 0;
        }
    }
}
