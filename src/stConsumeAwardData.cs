/// <summary>
/// An award entry tied to a needed VIP-money spend, with three award id/count pairs that
/// GetItemTypeCount can tally.
/// </summary>
public class stConsumeAwardData
{
	public int iNeedConsumeVipMoney;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];

	public int GetItemTypeCount(int itemType)
	{
		int length = (iAwardId != null) ? iAwardId.Length : 0;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int type = iAwardId[i];
			// A negative argument counts every negative id; an argument of 0 matches nothing.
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
