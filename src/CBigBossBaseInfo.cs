/*
 * Holds a big boss's id, map id, style and level, and re-reads its localized name from the id on
 * every GetName call.
 */
using System;

public class CBigBossBaseInfo {
    public Int32 m_iId = 0;
    public Int32 m_iMapId = 0;
    public EBigBossType m_iStyle;
    public Int32 m_iFbLvl = 0;

    private String m_name = String.Empty;
    public CBigBossBaseInfo()
    {
    }
    public String GetName()
    {
        m_name = Language.Get(m_iId.ToString(), "bigboss_name");
        return m_name;
    }

    ~CBigBossBaseInfo()
    {

    }
};
