/*
 * Shows a settlement screen with one GongXian award slot, filled from LuanZhangGongXianNum. Its
 * return button goes back to the city and queues the guild panel to reopen aimed at LuanZhan.
 */
using UnityEngine;

public class IcSingleSettlePanelUI : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_returnButton;

	[SerializeField]
	private GameObject m_slotParent;
	[SerializeField]
	private GameObject m_slotPrefab;

	void Start()
	{
		InitButtons();
		InitInfos();
	}

	private void InitButtons()
	{
		if(m_returnButton != null)
		{
			UIEventListener.Get(m_returnButton,-1).onClick += TriggerRetrunButton;
		}
	}

	void OnDestroy()
	{
		if(m_returnButton != null)
		{
			UIEventListener.Get(m_returnButton,-1).onClick -= TriggerRetrunButton;
		}
	}

	private void TriggerRetrunButton(GameObject go)
	{
		// Besides returning to the city, this sets FightDeadChoose to myguildpanel and sets
		// gotoTarget, which IcMyGuildPanelManage.InitTriggers reads to route to BT_LuanZhan.
		CGameWorld.GetSceneManager().ReturnToCity();

		IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
		IcCommonUIManager.Instance.FightDeadChooseEnable = true;
		// The count is cleared only here, after InitInfos has already shown it in the slot at
		// Start.
		CGameWorld.GetUIDataManager().LuanZhangGongXianNum = 0;
		
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_LuanZhan;
	}

	private void InitInfos()
	{
		if(m_slotParent == null || m_slotPrefab == null)
		{
			return ;
		}

		GameObject obj = CUtil.AddChild(m_slotParent,m_slotPrefab);
		IcSlot slot = obj.GetComponent<IcSlot>();
		if(slot != null)
		{
			slot.SetAwardSlot(EAwardType.eAward_GongXian, CGameWorld.GetUIDataManager().LuanZhangGongXianNum, true);
			slot.IsEnable = false;
		}
	}

}
