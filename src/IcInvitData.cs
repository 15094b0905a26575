/// <summary>
/// An invitation into a big boss team: who invites (data id, name) and for which boss.
/// </summary>
public class IcInvitData
{
    public int m_iDataId;
    public string m_szName = string.Empty;
    public int m_iBossId;
}
