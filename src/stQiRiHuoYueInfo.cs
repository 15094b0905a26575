/// <summary>
/// Holds a type, an info string and an icon string; both strings are empty at start.
/// </summary>
public class stQiRiHuoYueInfo
{
	public int m_iType;

	public string m_szInfo = string.Empty;

	public string m_szIcon = string.Empty;
}
