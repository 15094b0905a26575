/// <summary>
/// Holds VIP money, money and PVP money awards for a rank range, and two item slots that the
/// constructor fills with zeroed stItemInfo objects.
/// </summary>
public class stPvpAwardInfo
{
	public int m_iVipMoney;

	public int m_iMoney;

	public int m_iPvpMoney;

	public CMhRange m_iRank = default(CMhRange);

	public stItemInfo[] m_Item = new stItemInfo[2];

	public stPvpAwardInfo()
	{
		for (int i = 0; i < 2; i++)
		{
			m_Item[i] = new stItemInfo();
		}
	}
}
