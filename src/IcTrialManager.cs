using System.Collections.Generic;

/// <summary>
/// The trial (shilian) tower: for each trial level the map it is fought on and the role level it
/// needs. Levels start at 1 and follow one another.
/// </summary>
public class IcTrialManager
{
    private class stTrialLevel
    {
        public int mapId;
        public int minLvl;
    }

    /// <summary>
    /// Indexed by trial level minus 1.
    /// </summary>
    private List<stTrialLevel> m_oAllLevel = new List<stTrialLevel>();

    public IcTrialManager()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/trial: trial level from 1 in order, map id, role level needed (never
    /// lower than the level before).
    /// </summary>
    public bool Load()
    {
        m_oAllLevel.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/trial", out iCount);
        if (p == null) return false;
        if (iCount < 1) return false;
        int iLastMinLvl = 0;
        for (int i = 0; i < iCount; ++i)
        {
            int iLevel = 0;
            stTrialLevel data = new stTrialLevel();
            if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD) || iLevel != i + 1
                || !p.TextGetInt(out data.mapId, IcCSVFile.NEXTWORD)
                || !p.TextGetInt(out data.minLvl, IcCSVFile.NEXTWORD) || data.minLvl < iLastMinLvl)
            {
                return false;
            }
            iLastMinLvl = data.minLvl;
            m_oAllLevel.Add(data);
            p.NextLine();
        }
        return true;
    }
}
