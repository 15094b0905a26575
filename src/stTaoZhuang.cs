/// <summary>
/// Holds an id, m_iHuoDongNum, three attribute slots that start null, and a title name and a first
/// name; GetName fetches the localized name by id on each call.
/// </summary>
public class stTaoZhuang
{
	public int m_iId;

	public int m_iHuoDongNum;

	public CIsAttrData[] m_pInfo = new CIsAttrData[3];

	private string m_strName = string.Empty;

	public string m_strTitleName = string.Empty;

	public string m_strFirstName = string.Empty;

	public string GetName()
	{
		m_strName = Language.Get(m_iId.ToString(), "taozhuangName");
		return m_strName;
	}

	~stTaoZhuang()
	{
	}
}
