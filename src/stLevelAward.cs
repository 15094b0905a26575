/// <summary>
/// A level-gated award: an index, a needed level and three type/value pairs, all zeroed on
/// construction, plus a count of slots that match a type.
/// </summary>
public class stLevelAward
{
	public int m_iIndex;

	public int m_iNeedLvl;

	public int[] m_iAwardType = new int[3];

	public int[] m_iAwardValue = new int[3];

	public stLevelAward()
	{
		m_iIndex = 0;
		m_iNeedLvl = 0;
		for (int i = 0; i < 3; i++)
		{
			m_iAwardType[i] = 0;
			m_iAwardValue[i] = 0;
		}
	}

	public int GetAwardTypeCount(int awardType)
	{
		int length = (m_iAwardType != null) ? m_iAwardType.Length : 0;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int type = m_iAwardType[i];
			// A negative awardType counts the negative slots; otherwise only equal nonzero types
			// count, so an awardType of 0 returns 0.
			if (awardType < 0)
			{
				if (type < 0)
				{
					count++;
				}
			}
			else if (awardType == type && type != 0)
			{
				count++;
			}
		}
		return count;
	}
}
