/// <summary>
/// A level-gated package with an original and a current price and four item type/value pairs,
/// zeroed on construction; GetItemTypeCount tallies the slots of a type.
/// </summary>
public class stVipLvlPkg
{
	public int m_iNeedLvl;

	public int m_originalPrice;

	public int m_currentPrice;

	public int[] m_iItemType = new int[4];

	public int[] m_iItemValue = new int[4];

	public stVipLvlPkg()
	{
		m_iNeedLvl = 0;
		m_originalPrice = 0;
		m_currentPrice = 0;
		for (int i = 0; i < 4; i++)
		{
			m_iItemType[i] = 0;
			m_iItemValue[i] = 0;
		}
	}

	public int GetItemTypeCount(int itemType)
	{
		int length = (m_iItemType != null) ? m_iItemType.Length : 0;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int type = m_iItemType[i];
			// For a negative itemType every negative slot counts, e.g. {-2,-9,4,0} gives 2;
			// itemType 4 gives 1, and 0 always gives 0.
			if (itemType < 0)
			{
				if (type < 0)
				{
					count++;
				}
			}
			else if (itemType == type && type != 0)
			{
				count++;
			}
		}
		return count;
	}
}
