using System.Collections.Generic;

/// <summary>
/// A cross-server PK player as the ranking shows it: name, fighting power and the heroes of the team,
/// the first of which stands for the player.
/// </summary>
public class stPkData
{
    public string m_iName = string.Empty;
    public int m_iZhanLi;
    public List<stPkJiangInfo> m_iPkJiangInfo = new List<stPkJiangInfo>();
}

/// <summary>
/// One hero of a PK team: its type and level.
/// </summary>
public class stPkJiangInfo
{
    public int iTypeId;
    public int iLvl;
}
