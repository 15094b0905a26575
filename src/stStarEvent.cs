/*
 * Represents one star condition on a map, identified by m_iId, with an event type and two integer
 * parameters. Its text comes from localized tables keyed by the id: a plain name and a format
 * string. GetName(IcMapSetting) chooses the format arguments by event type. For types that name a
 * creature, m_iValue1 is looked up through the world's role manager. When no creature is found, or
 * the type has no case, the plain name is kept.
 */
using UnityEngine;
using System;

public class stStarEvent
{
    public Int32 m_iId = 0;
    public Int32 m_iDefault = 0;
    public Int32 m_iValue1 = 0;
    public Int32 m_iValue2 = 0;
    /// <summary>
    /// EventMax has no case in the switch, so an unset event shows its plain name.
    /// </summary>
    public eStarEventType m_eType = eStarEventType.EventMax;
    private String m_strName = string.Empty;
    private String m_strFormatName = string.Empty;
    /// <summary>
    /// Queried afresh on each call; the field only keeps the last result.
    /// </summary>
    public String GetName()
    {
        m_strName = Language.Get(m_iId.ToString(), "map_star_event_name");
        return m_strName;
    }
    public String GetFormatName()
    {
        m_strFormatName = Language.Get(m_iId.ToString(),"map_star_event_formatName");
        return m_strFormatName;
    }
    ~stStarEvent()
    {

    }
    public String GetName(IcMapSetting pMap)
    {
        // Without a map, the plain name is returned for every type, including types that never use
        // the map.
        if (pMap == null) return GetName();
        String name = GetName();
        switch (m_eType)
        {
            case eStarEventType.EventPassMap:
                // The map's localized name fills placeholder {0}.
                name = String.Format(GetFormatName(), pMap.GetName());
                break;
            case eStarEventType.EventKillMonster:
            case eStarEventType.EventKillBox:
                // m_iValue1 is the id looked up here; the format is applied only if a creature
                // comes back.
                IcRoleInfo role = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                {
                    if (role != null)
                    {
                        name = String.Format(GetFormatName(), role.GetName());
                    }
                }
                break;
            case eStarEventType.EventHeroDead:
                {
                    // The raw number in m_iValue1 fills {0}.
                    name = String.Format(GetFormatName(), m_iValue1);
                }
                break;
            case eStarEventType.EventJiGuanDamage:
                {
                    name = String.Format(GetFormatName(), m_iValue1);
                }
                break;
            case eStarEventType.EventNpc:
                {
                    IcRoleInfo pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (pRoleInfo != null)
                    {
                        // The creature name fills {0} and m_iValue2 fills {1}.
                        name = String.Format(GetFormatName(),pRoleInfo.GetName(), m_iValue2);
                    }
                }
                break;
            case eStarEventType.EventHeroZhen:
                {
                    IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    {
                        if (pRole != null)
                        {
                            name = String.Format(GetFormatName(), pRole.GetName());
                        }
                    }
                }
                break;
            case eStarEventType.EventPlayerHp:
                {
                    // This type reads m_iValue2, not m_iValue1.
                    name = String.Format(GetFormatName(), m_iValue2);
                }
                break;
            case eStarEventType.EventFriend:
                {
                    // The format string is used as is, with no arguments.
                    name = GetFormatName();
                }
                break;
            case eStarEventType.EventNoFriend:
                {
                    name = GetFormatName();
                }
                break;
            case eStarEventType.EventUseHero:
                {
                    // m_iValue1 is cast to a fight position, which is turned into the text filling
                    // {0}.
                    name = String.Format(GetFormatName(),CRoleDefine.GetHeroHor((eFightPosition)m_iValue1));
                }
                break;
            case eStarEventType.EventBossTime:
                {
                    IcRoleInfo role1 = CGameWorld.GetRoleManager().FindCreatureTP(m_iValue1);
                    if (role1 != null)
                    {
                        name = String.Format(GetFormatName(), role1.GetName(),m_iValue2);
                    }
                }
                break;
        }
        return name;
    }
};
