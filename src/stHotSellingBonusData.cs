/// <summary>
/// Four award id/count pairs; GetItemTypeCount counts ids equal to a nonzero type, or all negative
/// ids when the type is negative.
/// </summary>
public class stHotSellingBonusData
{
	public int[] iAwardId = new int[4];

	public int[] iAwardNum = new int[4];

	public int GetItemTypeCount(int itemType)
	{
		int length = (iAwardId != null) ? iAwardId.Length : 0;
		int count = 0;
		for (int i = 0; i < length; i++)
		{
			int type = iAwardId[i];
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
