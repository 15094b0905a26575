/// <summary>
/// Holds one config entry's refresh timing and counts, pay type, group settings and a path; GetName
/// fetches its localized name by id on each call.
/// </summary>
public class stHeiShiConfig
{
	public int m_iId;

	public int m_iRefreshTime;

	public int m_iMoneyRefreshNum;

	public int m_iGemRefreshNum;

	public int m_iRefreshNumPerGroup;

	public int m_iPayType;

	public int m_iGroupNum;

	private string m_iName = string.Empty;

	public string m_iPath = string.Empty;

	~stHeiShiConfig()
	{
	}

	public string GetName()
	{
		m_iName = Language.Get(m_iId.ToString(), "hs_set_name");
		return m_iName;
	}
}
