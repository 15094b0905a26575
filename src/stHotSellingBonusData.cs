/// <summary>
/// Four award id/count pairs for a best-selling bonus.
/// </summary>
public class stHotSellingBonusData
{
	public int[] iAwardId = new int[4];

	public int[] iAwardNum = new int[4];

	/// <summary>
	/// With a negative argument it counts all negative ids. A 0 id never counts.
	/// </summary>
	public int GetItemTypeCount(int itemType)
	{
		int num = (iAwardId != null) ? iAwardId.Length : 0;
		int num2 = 0;
		for (int i = 0; i < num; i++)
		{
			int num3 = iAwardId[i];
			if (itemType < 0)
			{
				if (num3 < 0)
				{
					num2++;
				}
			}
			else if (itemType == num3 && num3 != 0)
			{
				num2++;
			}
		}
		return num2;
	}
}
