/// <summary>
/// Holds one aide entry's id, category, star and open level, and fetches its localized name and
/// description on each call.
/// </summary>
public class stAideInfo
{
	public int m_iId;

	public int m_iCategory;

	public int m_iStar;

	public int m_iOpenLvl;

	private string m_strName = string.Empty;

	private string m_strInfo = string.Empty;

	public string GetName()
	{
		// The lookup key joins id and category with an underscore, e.g. id 5, category 2 gives
		// "5_2".
		string id = m_iId.ToString() + "_" + m_iCategory;
		m_strName = Language.Get(id, "aideInfoName");
		return m_strName;
	}

	public string GetInfo()
	{
		string id = m_iId.ToString() + "_" + m_iCategory;
		m_strInfo = Language.Get(id, "aideInfoDesc");
		return m_strInfo;
	}

	~stAideInfo()
	{
	}
}
