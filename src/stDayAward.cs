/// <summary>
/// Three award type/value pairs, zeroed by the constructor, with a count of the slots that match a
/// given type.
/// </summary>
public class stDayAward
{
	public int[] m_iAwardType = new int[3];

	public int[] m_iAwardValue = new int[3];

	public stDayAward()
	{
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
			// A negative awardType counts all negative slots, e.g. types {-3,-7,0} give 2; an
			// awardType of 0 never matches.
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
