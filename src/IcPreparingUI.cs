/*
 * Lineup preparation screen for the main role's three formation servants, three help servants and
 * a paged list of free servants. Picking a servant through the UI manager's OnRoleSelected
 * callback stores it in m_selectRole and lights the areas it may go to. A slot button or a help
 * position click (OnPos) then sets the target fields and calls SetJiangInfo. SetJiangInfo places
 * the selected servant through TriggerSureButton or, with nothing selected, removes the target's
 * occupant. Each accepted request opens a servant wait. UpdateAllServant, run on every enable,
 * clears the selection, redraws everything and closes that wait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class IcPreparingUI : MonoBehaviour 
{
	#region CONST VARIABLES

	/// <summary>
	/// FIGHT/HELP are the values of m_selectFightOrHelpIndex. SERVANT_SECOND/THRID are formation
	/// slot indices. REPLACE_* index m_replaceEffects: the first two are formation areas, and the
	/// last three match help positions 0 to 2.
	/// </summary>
	private const int FIGHT_SERVANT_INDEX = 0;
	private const int HELP_SERVANT_INDEX = 1;
	private const int SERVANT_SECOND = 1;
	private const int SERVANT_THRID = 2;
	private const int REPLACE_FIGHT_01 = 0;
	private const int REPLACE_FIGHT_02 = 1;
	private const int REPLACE_JIBAN_01 = 2;
	private const int REPLACE_JIBAN_02 = 3;
	private const int REPLACE_JIBAN_03 = 4;
	private const int MAX_REPLACE_NUM = 5;

	#endregion

	#region PRIVATE PROPERTIES

	#region ATTACK SERVANT

	[SerializeField]
	private UILabel m_allFight;
	[SerializeField]
	private GameObject[] m_servantSlotParent = new GameObject[3];
	[SerializeField]
	private GameObject m_servantSlot;
	[SerializeField]
	private GameObject[] m_servantInfo = new GameObject[3];		// servant info group, included name,fight & slot
	[SerializeField]
	private GameObject[] m_servantAddObj = new GameObject[3];	// servant add button
	[SerializeField]
	private GameObject[] m_servantButton = new GameObject[3];	// servant trigger button
	[SerializeField]
	private UILabel[] m_servantName = new UILabel[3];
	[SerializeField]
	private UILabel[] m_servantFight = new UILabel[3];
	/// <summary>
	/// Formation slot being targeted: 1 or 2 from the slot buttons, -1 after a help position click.
	/// </summary>
	private int m_selectIndex = -1;

	#endregion

	#region HELP SERVANT

	[SerializeField]
	private GameObject[] m_allJiangs = new GameObject[3];
	/// <summary>
	/// Help position taken from OnClickPos's y; -1 while a formation slot is the target.
	/// </summary>
	private int m_helpindex = -1;
	/// <summary>
	/// Target mode; -1 until the first click, which UpdateEmptyServant treats as having nothing to
	/// remove.
	/// </summary>
	private int m_selectFightOrHelpIndex = -1;

	#endregion

	#region SERVANT LIST

	[SerializeField]
	private GameObject m_selServantParent;
	[SerializeField]
	private GameObject m_selServantChild;
	[SerializeField]
	private GameObject m_selEmptyServantChild;
	[SerializeField]
	private UILabel m_selServantTip;
	[SerializeField]
	private UISprite m_selServantFlag;
	[SerializeField]
	private GameObject m_sureButton;
	private Dictionary<long, IcRole> m_allServant = new Dictionary<long, IcRole>();
	/// <summary>
	/// Servants that sit in neither the formation nor a help position, rebuilt by InitServantList.
	/// </summary>
	private Dictionary<long, IcRole> m_traceServant = new Dictionary<long, IcRole>();
	private bool m_isSelected;
	/// <summary>
	/// Servant picked for placement; null means the next target click removes instead of places.
	/// </summary>
	private IcRole m_selectRole;
	[SerializeField]
	private UISprite m_selectServantEffect;

	#endregion

	#region REPLACE AREA

	[SerializeField]
	private UISprite[] m_replaceEffects = new UISprite[5];

	#endregion

	#region FREE SERVANT AREA

	[SerializeField]
	private GameObject m_previousButton;
	[SerializeField]
	private GameObject m_nextButton;
	[SerializeField]
	private IcPreparingServantUi[] m_freeServantUIs = new IcPreparingServantUi[6];
	private int m_currentPage;
	/// <summary>
	/// Same eligibility as m_traceServant, sorted by Sort and shown six per page.
	/// </summary>
	private List<IcRole> m_freeServant = new List<IcRole>();
	[SerializeField]
	private UILabel m_pageLab;

	#endregion

	#endregion

	#region PUBLIC PROPERTIES

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		InitBaseInfo();
		InitServant();
		InitSelServantButton();
		// Assignment replaces any handler another screen left on the shared UI manager.
		IcCommonUIManager.Instance.OnPos = OnClickPos;
		IcCommonUIManager.Instance.OnRoleSelected = OnSelectServant;
		InitFreeServantButtons();

	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Unity calls OnEnable before Start on first activation, so the first refresh runs before
		// the buttons are wired.
		UpdateAllServant();
	}

	#region ATTACK SERVANT

	private string AllFight
	{
		set
		{
			if(m_allFight != null)
			{
				m_allFight.text = value;
			}
		}
	}

	/// <summary>
	/// Inits the base info.
	/// </summary>
	private void InitBaseInfo()
	{
		AllFight = CGameWorld.MainRole().GetAllZhanLi().ToString();
	}

	/// <summary>
	/// Inits the servant.
	/// </summary>
	private void InitServant()
	{
		// Only slots 1 and 2 get handlers; SetServantOff also refuses slot 0.
		UIEventListener.Get(m_servantButton[SERVANT_SECOND]).onClick = TriggerServantSecond;
		UIEventListener.Get(m_servantButton[SERVANT_THRID]).onClick = TriggerServantThrid;
	}

	/// <summary>
	/// Updates all servant.
	/// </summary>
	public void UpdateAllServant()
	{
		// The selection is cleared before the redraw, and the servant wait closes only after every
		// part is refreshed.
		InitAllServant();
		UpdateServant();
		UpdateHelpServant();
		InitFreeServant();
		InitBaseInfo();
		CloseWait();
	}

	/// <summary>
	/// Clears the selection and the replace effects.
	/// </summary>
	private void InitAllServant()
	{
		m_selectRole = null;
		if(m_selectServantEffect != null)
		{
			// The highlight is moved away rather than disabled; OnSelectServant reparents it to
			// the next chosen entry.
			m_selectServantEffect.cachedTransform.localPosition = new Vector3(1200f, 0f, 0f);
		}
		for(int i = 0; i < MAX_REPLACE_NUM; i++)
		{
			if(m_replaceEffects[i] != null)
			{
				m_replaceEffects[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Updates the servant.
	/// </summary>
	private void UpdateServant()
	{
		// An empty formation slot hides its info group and shows the add button instead.
		for(int i = 0; i < 3; i++)
		{
			IcRole role = CGameWorld.MainRole().GetZhenServant(i);
			if(role != null)
			{
				UpdateServantInfo(role, i);
			}
			else
			{
				m_servantInfo[i].SetActive(false);
				m_servantAddObj[i].SetActive(true);
			}
		}

	}

	private void UpdateServantInfo(IcRole role, int index)
	{
		m_servantInfo[index].SetActive(true);
		m_servantAddObj[index].SetActive(false);
		if(m_servantSlotParent[index] != null && m_servantSlot != null)
		{
			// Old children are removed first, so each refresh leaves exactly one slot widget.
			CUtil.DeleteAllChildren(m_servantSlotParent[index]);
			GameObject go = CUtil.AddChild(m_servantSlotParent[index], m_servantSlot);
			go.transform.localPosition = new Vector3(0f, 0f, -1f);
			IcServantSlot slot = go.GetComponent<IcServantSlot>();
			if(slot != null)
			{
				slot.InitData(role);
			}
		}
		m_servantName[index].text = role.QualityName;
		// Renders the localized power label, a full-width colon and the number, such as "…：1234".
		m_servantFight[index].text = string.Format("{0}：{1}", Language.Get("ZhanLi"), role.GetZhanLi());
	}

	/// <summary>
	/// Triggers the servant second.
	/// </summary>
	/// <param name="go">Go.</param>
	private void TriggerServantSecond(GameObject go)
	{
		m_selectFightOrHelpIndex = FIGHT_SERVANT_INDEX;
		m_selectIndex = SERVANT_SECOND;
		m_helpindex = -1;
		SetJiangInfo();
		// Only the second slot notifies the new-player guide.
		if(IcNewGuideManagerUI.Instance != null)
		{
			IcNewGuideManagerUI.Instance.HandleGuild();
		}
	}

	/// <summary>
	/// Triggers the servant thrid.
	/// </summary>
	/// <param name="go">Go.</param>
	private void TriggerServantThrid(GameObject go)
	{
		m_selectFightOrHelpIndex = FIGHT_SERVANT_INDEX;
		m_selectIndex = SERVANT_THRID;
		m_helpindex = -1;
		SetJiangInfo();
	}

	/// <summary>
	/// Sets the jiang info.
	/// </summary>
	private void SetJiangInfo()
	{
		// Finds the current occupant: the formation servant in fight mode, otherwise the help
		// servant at m_helpindex. With nothing selected, an occupied target is vacated and an
		// empty one shows a prompt. With a selection, the selected servant is placed.
		CBaseCreature role;
		if(m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
		{
			role = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
		}
		else
		{
			// m_helpindex must be a valid array index here; OnClickPos sets it before calling.
			role = CGameWorld.MainRole().m_pHelpServant[m_helpindex];
		}
		if(m_selectRole == null)
		{
			if(role != null)
			{
				SetServantOff(null);
			}
			else
			{
				IcMessageQueue.PushMessage(Language.Get("TextClickRightHero"));
			}
		}
		else
		{
			TriggerSureButton(null);
		}
		if(IcCommonUIManager.Instance.PreparingPanelManager != null)
		{
			IcCommonUIManager.Instance.PreparingPanelManager.CloseGuideEffect();
		}
	}

	/// <summary>
	/// x is ignored; only y picks the help position.
	/// </summary>
	private void OnClickPos(int x, int y)
	{
		m_selectFightOrHelpIndex = HELP_SERVANT_INDEX;
		m_helpindex = y;
		m_selectIndex = -1;
		SetJiangInfo();
	}


	#region HELP SERVANT


	private void UpdateHelpServant()
	{
		for(int i = 0; i < 3; i++)
		{
			if(m_allJiangs[i] != null && m_allJiangs[i].GetComponent<IcPreparingHelpServantUI>() != null)
			{
				// Each of the three help widgets receives the help servant at the same index,
				// including null.
				m_allJiangs[i].GetComponent<IcPreparingHelpServantUI>().UpdateHelpServantData(CGameWorld.MainRole().m_pHelpServant[i]);
			}
		}
	}

	/// <summary>
	/// Begins the wait.
	/// </summary>
	private void BeginWait()
	{
		// EndWait is passed as the callback and has an empty body; CloseWait in UpdateAllServant
		// ends the wait.
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant, EndWait);
	}

	/// <summary>
	/// End the Wait.
	/// </summary>
	public void CloseWait()
	{
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
	}

	public void EndWait()
	{

	}
#endregion



	#endregion

	#region SERVANT LIST

	/// <summary>
	/// Sets the servant list tip.
	/// </summary>
	private string SelServantTip
	{
		set
		{
			if(m_selServantTip != null)
			{
				m_selServantTip.text = value;
			}
		}
	}

	/// <summary>
	/// Sets the servant list flag sprite.
	/// </summary>
	private string SelServantFlag
	{
		set
		{
			if(m_selServantFlag != null)
			{
				m_selServantFlag.spriteName = value;
			}
		}
	}

	/// <summary>
	/// Inits the servant list.
	/// </summary>
	private void InitServantList()
	{
		// Rebuilds the selection list. An "empty" entry comes first, and clicking it removes the
		// current occupant. One entry per free servant follows. The tip shows the free count.
		if(m_selServantParent == null || m_selServantChild == null)
		{
			return;
		}
		m_selectRole = null;
		CUtil.DeleteAllChildren(m_selServantParent);
		m_traceServant.Clear();
		m_allServant = CGameWorld.MainRole().GetAllServant();
		foreach(KeyValuePair<long, IcRole> pair in m_allServant)
		{
			if(!CGameWorld.MainRole().IsZhenServant(pair.Value) && !IsHasHelpServant(pair.Value.m_iDataId))
			{
				m_traceServant.Add(pair.Key, pair.Value);
			}
		}
		GameObject go = CUtil.AddChild(m_selServantParent, m_selEmptyServantChild);
		UpdateEmptyServant(go);
		UIEventListener.Get(go).onClick = SetServantOff;
		foreach(KeyValuePair<long, IcRole> pair in m_traceServant)
		{
			go = CUtil.AddChild(m_selServantParent, m_selServantChild);
			IcPreparingServantUi ui = go.GetComponent<IcPreparingServantUi>();
			if(ui != null)
			{
				ui.UpdatServantInfo(pair.Value, m_selectFightOrHelpIndex, m_helpindex);
			}
		}
		UIGrid grid = m_selServantParent.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.Reposition();
		}
		SelServantTip = string.Format(Language.Get("FormatFightHero"), m_traceServant.Count);
		// Any index other than 1, including -1 in help mode, shows the third-slot icon.
		SelServantFlag = m_selectIndex == SERVANT_SECOND ? "menu_property_icon_second" : "menu_property_icon_thrild";
	}

	private bool IsHasHelpServant(int dataId)
	{
		IcPlayer player = CGameWorld.MainRole();
		for(int i = 0; i < 3; i++)
		{
			// Matched by data id, so any servant sharing a help servant's data id counts as
			// helping.
			if(player.m_pHelpServant[i] != null && player.m_pHelpServant[i].m_iDataId == dataId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Inits the sel servant button.
	/// </summary>
	private void InitSelServantButton()
	{
		if(m_sureButton != null)
		{
			UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
		}
	}

	private void TriggerSureButton(GameObject go)
	{
		if(m_selectRole != null)
		{
			// A servant the main role reports as already placed elsewhere is refused, and no
			// request is sent.
			if(CGameWorld.MainRole().IsHasExistServant(m_selectRole,m_selectIndex,m_helpindex))
			{
				IcMessageQueue.PushMessage(Language.Get("NoHasSameServant"));
				return;
			}
			if(m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
			{
				// A false return from the request leaves all state unchanged and opens no wait.
				if(!CGameWorld.MainRole().AddZhenServant(m_selectRole, m_selectIndex))
				{
					return;
				}
			}
			else if(!CGameWorld.MainRole().GiveServantJiang(m_selectRole.m_iDataId, (sbyte)m_helpindex, true))
			{
				return;
			}
			BeginWait();
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("TextClickHero"));
			return;
		}
	}

	private void OnSelectServant(GameObject go, IcRole servant)
	{
		// Picking a servant of the same type again clears the selection and the area highlights.
		if(m_selectRole != null && m_selectRole.GetTypeId() == servant.GetTypeId())
		{
			m_selectServantEffect.enabled = false;
			ClearAreaEffect();
			m_selectRole = null;
			return;
		}
		m_selectRole = servant;
		m_isSelected = true;
		if(m_selectServantEffect != null)
		{
			m_selectServantEffect.cachedTransform.parent = go.transform;
			m_selectServantEffect.cachedTransform.localPosition = new Vector3(0f, 0f, 0f);
			m_selectServantEffect.enabled = false;
			m_selectServantEffect.enabled = true;
		}
		SetCanReplaceArea();
	}

	private void SetCanReplaceArea()
	{
		if(m_replaceEffects[REPLACE_FIGHT_01] != null)
		{
			m_replaceEffects[REPLACE_FIGHT_01].enabled = true;
		}
		if(m_replaceEffects[REPLACE_FIGHT_02] != null)
		{
			m_replaceEffects[REPLACE_FIGHT_02].enabled = true;
		}
		// The two formation areas are always lit. Help area i (2 to 4) is lit only when maxHelp ≥
		// i-1 and formation servant i-2 exists. With maxHelp = 2 and all slots filled, areas 2 and
		// 3 light up and area 4 stays off.
		int maxHelp = CGameWorld.MainRole().GetMaxHelpIndex();
		for(int i = REPLACE_JIBAN_01;i < MAX_REPLACE_NUM;i++)
		{
			if(m_replaceEffects[i] != null)
			{
				if(maxHelp < (i - 1))
				{
					m_replaceEffects[i].enabled = false;
				}
				else if(CGameWorld.MainRole().GetZhenServant(i - 2) == null)
				{
					m_replaceEffects[i].enabled = false;
				}
				else{
					m_replaceEffects[i].enabled = true;
				}
			}
		}
	}

	private void ClearAreaEffect()
	{
		if(m_replaceEffects[REPLACE_FIGHT_01] != null)
		{
			m_replaceEffects[REPLACE_FIGHT_01].enabled = false;
		}
		if(m_replaceEffects[REPLACE_FIGHT_02] != null)
		{
			m_replaceEffects[REPLACE_FIGHT_02].enabled = false;
		}
		for(int i = REPLACE_JIBAN_01; i < MAX_REPLACE_NUM; i++)
		{
			m_replaceEffects[i].enabled = false;
		}
	}

	private void UpdateEmptyServant(GameObject go)
	{
		// The initial -1 mode greys the entry and matches neither branch below. Otherwise it is
		// greyed when the target has no occupant, so it stays active only when there is something
		// to remove.
		if(m_selectFightOrHelpIndex < FIGHT_SERVANT_INDEX || m_selectFightOrHelpIndex > HELP_SERVANT_INDEX)
		{
			SetNotFight(go);
		}
		if(m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
		{
			IcRole role = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
			if(role == null)
			{
				SetNotFight(go);
			}
		}
		else if(m_selectFightOrHelpIndex == HELP_SERVANT_INDEX)
		{
			if(m_helpindex != -1)
			{
				if(CGameWorld.MainRole().m_pHelpServant[m_helpindex] == null)
				{
					SetNotFight(go);
				}
			}
			else
			{
				SetNotFight(go);
			}
		}
	}

	private void SetNotFight(GameObject go)
	{
		// The entry is dimmed to grey at 0.2 alpha, while its label stays opaque grey with the
		// no-hero text.
		Color color = new Color(0.5f,0.5f,0.5f,0.2f);
		IcCommonUIManager.Instance.SetColor(go.transform, false, color, -1);
		UILabel label = go.GetComponentInChildren<UILabel>();
		if(label != null)
		{
			label.color = new Color(0.5f,0.5f,0.5f,1f);
			label.text = Language.Get("TextNoFightHero");
		}
	}

	/// <summary>
	/// Sets the servant off.
	/// </summary>
	/// <param name="go">Go.</param>
	private void SetServantOff(GameObject go)
	{
		if(m_selectFightOrHelpIndex == FIGHT_SERVANT_INDEX)
		{
			if(m_selectIndex < SERVANT_SECOND || m_selectIndex > SERVANT_THRID)
			{
				return;
			}
			IcRole role = CGameWorld.MainRole().GetZhenServant(m_selectIndex);
			if(role != null)
			{
				// The wait opens only when the removal request is accepted.
				if(CGameWorld.MainRole().SendRemoveZhenServant((SByte)m_selectIndex))
				{
					BeginWait();
				}
			}
		}
		else
		{
			if(m_helpindex != -1)
			{
				// Removes the help servant at this position; the wait opens only on success.
				if(CGameWorld.MainRole().GetServantJiang((sbyte)m_helpindex, true))
				{
					BeginWait();
				}
			}
		}
	}

	#endregion

	#region FREE SERVANT

	private void InitFreeServantButtons()
	{
		if(m_previousButton != null)
		{
			UIEventListener.Get(m_previousButton).onClick = OnTriggerPreviousButton;
		}
		if(m_nextButton != null)
		{
			UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton;
		}
	}

	private void OnTriggerPreviousButton(GameObject go)
	{
		if(m_currentPage > 0)
		{
			--m_currentPage;
			UpdateFreeServants();
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("TextIsFirstPage"));
		}
	}

	private void OnTriggerNextButton(GameObject go)
	{
		// Allowed while the next page's first index exists; with 13 servants on page 1, 12 < 13
		// opens page 2 (index 12).
		if((m_currentPage + 1) * 6 < m_freeServant.Count)
		{
			++m_currentPage;
			UpdateFreeServants();
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("TextIsEndPage"));
		}
	}

	private void InitFreeServant()
	{
		m_freeServant.Clear();
		m_allServant = CGameWorld.MainRole().GetAllServant();
		foreach(KeyValuePair<long, IcRole> pair in m_allServant)
		{
			if(!CGameWorld.MainRole().IsZhenServant(pair.Value) && !IsHasHelpServant(pair.Value.m_iDataId))
			{
				m_freeServant.Add(pair.Value);
			}
		}
		Sort();
		// Each rebuild returns to the first page.
		m_currentPage = 0;
		UpdateFreeServants();
	}

	private void Sort()
	{
		Dictionary<int,List<IcRole>> dict = new Dictionary<int,List<IcRole>>();
		//按品质对角色分组
		for(int i=0;i<m_freeServant.Count;i++)
		{
			// Buckets servants by their quality attribute.
			int quality = m_freeServant[i].GetAttr((int)EClientRoleAttribute.ECRA_Quality);
			if(!dict.ContainsKey(quality))
			{
				List<IcRole> tempList=new List<IcRole>();
				tempList.Add(m_freeServant[i]);
				dict.Add(quality,tempList);
			}
			else
			{
				dict[quality].Add(m_freeServant[i]);
			}
		}

		//按战力对相同品质的角色分组进行排序
		for(int j=4;j>=0;j--)
		{
			// Only qualities 0 to 4 are read back, so a servant with any other quality is left out
			// of the rebuilt list.
			if(!dict.ContainsKey(j)) continue;
			// OrderByDescending is stable, so servants with equal power keep their bucket order.
			var tempQuery=dict[j].OrderByDescending(role=>role.GetAttr((int)EClientRoleAttribute.ECRA_ZhanLi));
			dict[j]=tempQuery.ToList();
		}

		//按品质高低合并分组角色列表为最终需要的角色列表
		m_freeServant.Clear();
		// Highest quality first; qualities 4, 2, 4 with power 100, 500, 300 give [q4:300, q4:100,
		// q2:500].
		for(int j=4;j>=0;j--)
		{
			if(!dict.ContainsKey(j)) continue;
			m_freeServant.AddRange(dict[j]);
		}

	}

	private string PageLab
	{
		set
		{
			if(m_pageLab != null)
			{
				m_pageLab.text = value;
			}
		}
	}

	private void UpdateFreeServants()
	{
		// 13 servants give ceil(2.17) = 3 pages; an empty list gives 0.
		int maxPage = Mathf.CeilToInt(m_freeServant.Count/6f);
		PageLab = string.Format(Language.Get("FormatPage"), m_currentPage + 1, maxPage);
		for(int i = 0;i < 6;i++)
		{
			// Stops at the first unassigned widget; the widgets after it are left as they were.
			if(m_freeServantUIs[i] == null)
			{
				break;
			}
			int index = m_currentPage * 6 + i;
			if(m_freeServant.Count > index)
			{
				m_freeServantUIs[i].gameObject.SetActive(true);
				// Free entries always use fight mode with no help position.
				m_freeServantUIs[i].UpdatServantInfo(m_freeServant[index], FIGHT_SERVANT_INDEX, -1);
			}
			else
			{
				m_freeServantUIs[i].gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#endregion
}
