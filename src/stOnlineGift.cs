/// <summary>
/// Online-time gift: three award id/count pairs unlocked after iNeedTime.
/// </summary>
public class stOnlineGift
{
	public int iNeedTime;

	public int[] iAwardId = new int[3];

	public int[] iAwardNum = new int[3];

	/// <summary>
	/// Negative ids are matched as a group by any negative argument. An id of 0 is an empty slot
	/// and never counts.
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
