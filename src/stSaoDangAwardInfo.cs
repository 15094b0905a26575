/// <summary>
/// Holds money and experience, plus four item slots that the constructor fills with zeroed
/// stItemInfo objects.
/// </summary>
public class stSaoDangAwardInfo
{
	public int m_iMoney;

	public int m_iExp;

	public stItemInfo[] m_iItem = new stItemInfo[4];

	public stSaoDangAwardInfo()
	{
		for (int i = 0; i < 4; i++)
		{
			m_iItem[i] = new stItemInfo();
		}
	}
}
