/*
 * Pop-up that lists the rewards of one sign-in award entry, shows how many days that entry needs,
 * and sends a claim request for it. UpdateInfo must run before a claim, because it stores the
 * index that ClickGet sends. Closing only deactivates the object, so the same pop-up is filled
 * again on the next UpdateInfo.
 */
using UnityEngine;

public class IcQiRiQianDaoBoxShow : MonoBehaviour
{
	#region serializedfield
	
	[SerializeField]
	GameObject m_buttonClose;

	[SerializeField]
	GameObject m_buttonGet;

	[SerializeField]
	UILabel m_lableTip;

	[SerializeField]
	GameObject m_allItems;

	[SerializeField]
	GameObject m_templateSlot;
	#endregion

    #region int
    private int m_iIndex = -1;
	#endregion

	#region unity function
	private void Start()
	{
		InitButtons();
	}

	#endregion
	
	#region InitButtons
	private void InitButtons()
	{
		UIEventListener.Get(m_buttonClose).onClick = ClickClose;
		UIEventListener.Get(m_buttonGet).onClick = ClickGet;
	}
	#endregion
	
	#region ClickClose
	private void ClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
	#endregion

    #region ClickGet
    private void ClickGet(GameObject go)
	{
		// Sends the index stored by UpdateInfo. After Clear and before a new UpdateInfo it is -1.
		CGameWorld.MainRole().SendGetQiRiQianDaoBox(m_iIndex);
		ClickClose(null);
	}
    #endregion
    #region UpdateInfo
    public void UpdateInfo(int iIndex, int iSumDay)
	{
		// Clear runs first so slots and tip text from a previous entry are gone before the new
		// entry is drawn.
		Clear();
		m_iIndex = iIndex;
		stQiRiQianDao pInfo = CGameWorld.GetItemManager().m_qiriQianDaoAward[iIndex];
		if (pInfo == null)
		{
			return;
		}
		// For example, if the entry needs 7 days and iSumDay is 5, the day count is shown red and
		// the Get button's collider is switched off so it cannot be clicked. At 7 or more it shows
		// green and the collider is on.
		if (iSumDay < pInfo.m_iDay)
		{
			m_lableTip.text = string.Format("连续签到[ff0000]{0}天[-]即可领取！", pInfo.m_iDay);
			m_buttonGet.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			m_lableTip.text = string.Format("连续签到[00ff00]{0}天[-]即可领取！", pInfo.m_iDay);
			m_buttonGet.GetComponent<BoxCollider>().enabled = true;
		}
		for (int i = 0; i < pInfo.m_awardItems.Count; i++)
		{
			// Award rows with an id or an amount of 0 get no slot.
			if (pInfo.m_awardItems[i].m_iItemId == 0 || pInfo.m_awardItems[i].m_iItemNum == 0)
			{
				continue;
			}
			IcSlot icSlot = CUtil.AddChild(m_allItems, m_templateSlot).GetComponent<IcSlot>();
			if (null != icSlot)
			{
				icSlot.SetAwardSlot((EAwardType)pInfo.m_awardItems[i].m_iItemId, pInfo.m_awardItems[i].m_iItemNum, true);
			}
		}
		// Runs once after all slots are added so the grid lays them out together.
		m_allItems.GetComponent<UIGrid>().Reposition();
	}
    #endregion
    #region Clear
    private void Clear()
	{
        m_iIndex = -1;
        m_lableTip.text = string.Empty;
		CUtil.DeleteAllChildren(m_allItems);
	}
    #endregion
}
