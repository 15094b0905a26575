/// <summary>
/// A skill type from the skill table: its id, level and cool-down in seconds.
/// </summary>
public class CBaseSkill
{
    public int m_iTypeId;
    public int m_iLevel;
    private float m_fCoolDown;

    /// <summary>
    /// Reads one row of the skill table: skill id, level (1 or more), cool-down seconds (0 or more).
    /// </summary>
    public bool Load(IcCSVFile p)
    {
        if (!p.TextGetInt(out m_iTypeId, IcCSVFile.NEXTWORD) ||
            !p.TextGetInt(out m_iLevel, IcCSVFile.NEXTWORD) ||
            !p.TextGetFloat(out m_fCoolDown, IcCSVFile.NEXTWORD))
        {
            return false;
        }
        return m_iTypeId > 0 && m_iLevel > 0 && m_fCoolDown >= 0f;
    }
}
