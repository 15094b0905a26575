/// <summary>
/// Reward for cumulative VIP currency spending, with three award id/count pairs.
/// </summary>
public class stConsumeAwardData
{
	public int iNeedConsumeVipMoney;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];

	/// <summary>
	/// Same matching rule as the other award counters: negative matches negative, 0 is never
	/// counted.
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
