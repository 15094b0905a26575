/// <summary>
/// Links an activity id and a mall id to an entry whose tip is looked up by m_iId on each call;
/// m_iId starts at -1.
/// </summary>
public class stMaterialDefault
{
	public int m_iActivityId;

	public int m_iMallId;

	public int m_iId = -1;

	private string m_iTip = string.Empty;

	~stMaterialDefault()
	{
	}

	public string GetTip()
	{
		m_iTip = Language.Get(m_iId.ToString(), "materialDefaultTip");
		return m_iTip;
	}
}
