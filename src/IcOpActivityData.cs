/*
 * Keeps a static, process-wide list of operating activities that callers add and remove by enum
 * value or by name, and query by membership or by index. It also holds the online-gift index and
 * the time the gift was last taken, which HasOnlineGift compares against the server time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IcOpActivityData
{
	public static int onlineGiftGetTime = 0;

	public static int onlineGiftIndex = 0;

	/// <summary>
	/// Duplicates are allowed, and Remove drops only the first match, so an activity pushed twice
	/// stays present after one pop.
	/// </summary>
	private static List<eOperatingActivity> opActivities = new List<eOperatingActivity>(8);

	public static int Count()
	{
		return opActivities.Count;
	}

	public static bool HasActivity(eOperatingActivity activity)
	{
		bool hasActivity = IcOpActivityData.opActivities.Contains(activity);
		return hasActivity;
	}

	public static bool GetAcivityAt(int index, out eOperatingActivity activity)
	{
		// Out-of-range or negative indices give Invalid and false instead of throwing.
		if (index > -1 && index < IcOpActivityData.opActivities.Count)
		{
			activity = IcOpActivityData.opActivities[index];
			return true;
		}
		activity = eOperatingActivity.Invalid;
		return false;
	}

	public static void ClearActivities()
	{
		IcOpActivityData.opActivities.Clear();
	}

	public static void PushActivity(string activityName)
	{
		if (string.IsNullOrEmpty(activityName))
		{
			return;
		}
		// A name that is not an enum member makes Enum.Parse throw, and the empty catch turns the
		// call into a no-op.
		try
		{
			IcOpActivityData.opActivities.Add((eOperatingActivity)((int)Enum.Parse(typeof(eOperatingActivity), activityName)));
		}
		catch
		{
		}
	}

	public static void PushActivity(eOperatingActivity activity)
	{
		IcOpActivityData.opActivities.Add(activity);
	}

	public static void PopActivity(string activityName)
	{
		if (string.IsNullOrEmpty(activityName))
		{
			return;
		}
		try
		{
			IcOpActivityData.opActivities.Remove((eOperatingActivity)((int)Enum.Parse(typeof(eOperatingActivity), activityName)));
		}
		catch
		{
		}
	}

	public static void PopActivity(eOperatingActivity activity)
	{
		IcOpActivityData.opActivities.Remove(activity);
	}

	public static bool HasOnlineGift()
	{
		stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
		if (onlineGift != null)
		{
			// For example, serverTime 500 and get time 380 give 120, so the gift is ready when
			// iNeedTime is 120 or less; a missing gift returns false.
			int num = CGameWorld.GetApp().serverTime - IcOpActivityData.onlineGiftGetTime;
			if (num >= onlineGift.iNeedTime)
			{
				return true;
			}
		}
		return false;
	}
}
