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

	/// <summary>
	/// One award of the gift: its id (an EAwardType, or minus an item id) and its count.
	/// </summary>
	public class stAwardItem
	{
		public int iItemDefID;

		public int iItemNum;
	}

	/// <summary>
	/// The gift's first award, which names the gift when it is claimed (CAwardList.RequestOnline).
	/// </summary>
	public stAwardItem GetAwardItem()
	{
		stAwardItem pAward = new stAwardItem();
		pAward.iItemDefID = iAwardId[0];
		pAward.iItemNum = iAwardNum[0];
		return pAward;
	}

	/// <summary>
	/// Whether the online time this gift needs has passed since the last gift was got
	/// (IcOpActivityData.onlineGiftGetTime, server seconds).
	/// </summary>
	public bool IsOnlineTime()
	{
		return GetLostSecond() == 0;
	}

	/// <summary>
	/// Seconds of online time still needed, never below 0.
	/// </summary>
	public int GetLostSecond()
	{
		int elapsed = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
		int lost = iNeedTime - (elapsed > 0 ? elapsed : 0);
		return lost > 0 ? lost : 0;
	}
}
