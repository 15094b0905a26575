/// <summary>
/// Pairs an item id with a count; the parameterless constructor sets both to zero.
/// </summary>
public class stItemInfo
{
	public int m_iItemId;

	public int m_iItemNum;

	public stItemInfo()
	{
		m_iItemId = 0;
		m_iItemNum = 0;
	}

	public stItemInfo(int iId, int iNum)
	{
		m_iItemId = iId;
		m_iItemNum = iNum;
	}
}
