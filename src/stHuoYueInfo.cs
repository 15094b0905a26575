/// <summary>
/// One daily deed of the activity (huoyue) table: its type, the times it must be done in a day and
/// the activity points it then gives.
/// </summary>
public class stHuoYueInfo
{
    /// <summary>
    /// The deed's type id, the table's first column; the server counts deeds by it.
    /// </summary>
    public int m_eType;
    public int m_iNeedTimes;
    public int m_iFen;
}
