/// <summary>
/// The current role's guild as the guild window shows it: m_iAttrs holds 0 the level, 1 the
/// members, 2 the experience; m_iGongGao is the leader's notice; plus its declaration.
/// </summary>
public class stMyGuildData
{
    public const int ATTR_LEVEL = 0;
    public const int ATTR_MEMBERS = 1;
    public const int ATTR_EXP = 2;

    public int[] m_iAttrs = new int[3];
    public string m_iGongGao = string.Empty;
    public string m_szXuanYan = string.Empty;
}
