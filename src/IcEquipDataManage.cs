/// <summary>
/// Equipment slot data: the role level at which each equipment slot opens, indexed by EEquipPart.
/// Read from otherdata/attrres/equipdata, one row per part in part order: part, open level.
/// </summary>
public class IcEquipDataManage
{
    private readonly int[] m_iOpenLvl = new int[(int)EEquipPart.EEP_ItemCount];

    public bool Initialize()
    {
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/equipdata", out iCount);
        if (p == null) return false;
        if (iCount < m_iOpenLvl.Length)
        {
            IcLog.LogError(string.Format("equipdata count less than {0}", m_iOpenLvl.Length));
            return false;
        }
        for (int i = 0; i < m_iOpenLvl.Length; ++i)
        {
            int iPart;
            // Rows must come in part order, so the part column is also the index.
            if (!p.TextGetInt(out iPart, IcCSVFile.NEXTWORD) || iPart != i)
            {
                return false;
            }
            if (!p.TextGetInt(out m_iOpenLvl[i], IcCSVFile.NEXTWORD) || m_iOpenLvl[i] < 1)
            {
                return false;
            }
            p.NextLine();
        }
        return true;
    }
}
