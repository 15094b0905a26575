/*
 * One day's tile in a sign-in list. It shows the day number, that day's reward slots and a claimed
 * mark, and sends a claim for that day. UpdateInfo redraws the tile from scratch and stores the
 * day. The button collider doubles as the claimed flag: the click handler checks it, then checks
 * bag space, before sending the request.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcQiRiQianDaoItem : MonoBehaviour
{
    #region serializedfield

    [SerializeField]
    GameObject m_slot;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_state;
	[SerializeField]
	UILabel m_lableDay;
	[SerializeField]
	GameObject m_qiDaoButton;
	[SerializeField]
	BoxCollider m_qiDaoButtonCollider;
	#endregion

	#region UIAtlas
	[SerializeField]
	private UIAtlas m_eUShareUI            = null;
	#endregion

	#region int
	private int m_iNowDay = -1;
	#endregion

    #region unity function
    void Awake()
	{
		// The shared atlas is registered only when one is assigned in the inspector.
		if (m_eUShareUI != null)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_eUShareUI);
		}

		InitButton();
	}
    #endregion

	#region InitButton
	void InitButton()
	{
		if (m_qiDaoButton != null)
		{
            // Added with += and removed in OnDestroy, so a destroyed tile leaves no handler on the
            // button.
            UIEventListener.Get(m_qiDaoButton).onClick += OnTriggerQiDaoButton;
		}
	}
	#endregion

	#region UpdateInfo
    public void UpdateInfo(int iDay, List<stItemInfo> pInfo, bool bFinished)
	{
		Clear();
		// iDay is zero-based, so day 0 is shown as 1.
		m_lableDay.text = string.Format(Language.Get("TextQianDaoDays"), iDay + 1);
		m_iNowDay = iDay;
		for (int i = 0; i < pInfo.Count; i++)
		{
			// Only a zero item id is skipped here. Unlike the box pop-up, a zero amount still gets
			// a slot.
			if (pInfo[i].m_iItemId == 0)
			{
				continue;
			}
			IcSlot icSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
			if (null != icSlot)
			{
				icSlot.SetAwardSlot((EAwardType)pInfo[i].m_iItemId, pInfo[i].m_iItemNum, false);
				// Slots here are for display only and are switched off.
				icSlot.IsEnable = false;
			}
		}
		m_slot.GetComponent<UIGrid>().Reposition();
		// A finished day gets the claimed sprite and a disabled collider. Clear restores both, so
		// a tile reused for an unfinished day becomes clickable again.
		if (bFinished)
		{
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_state, true);
			m_qiDaoButtonCollider.enabled = false;
		}
	}
	#endregion

	#region clear
	private void Clear()
	{
        m_iNowDay = -1;
		CGameWorld.GetUIDataManager().SetSpritesAtlas(m_state, false);
		m_qiDaoButtonCollider.enabled = true;
		m_lableDay.text = string.Empty;
		CUtil.DeleteAllChildren(m_slot);
	}
	#endregion

	#region destroy
	private void OnDestroy()
	{
		if (m_qiDaoButton != null)
		{
			UIEventListener.Get(m_qiDaoButton).onClick -= OnTriggerQiDaoButton;
		}
	}
	#endregion

	#region OnTriggerQiDaoButton
    private void OnTriggerQiDaoButton(GameObject button)
	{
		// A disabled collider means this day is already claimed.
		if (!m_qiDaoButtonCollider.enabled)
		{
			return;
		}
        // At least one free bag slot is required. Otherwise a full-bag message is shown and no
        // request is sent.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        CGameWorld.MainRole().SendGetQiRiQianDao(m_iNowDay);
	}
	#endregion
}
