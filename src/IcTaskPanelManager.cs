/*
 * Runs the daily task panel. On start it wires the refresh, receive and close buttons, takes the
 * task manager's daily id array and subscribes to onIndexObj. It then builds one IcTaskItemUI row
 * for each slot. Selecting a row, by click or by the preselect while building, reaches
 * TriggerTaskListItem. That method moves the highlight sprite onto the row and fills the detail
 * area through SetTaskInfo, which also sets m_task for the receive button. After each rebuild,
 * SetOutInfo shows the refresh and finish counters read from the main role. OnDestroy removes the
 * subscription made in InitTaskList.
 */
using UnityEngine;

public class IcTaskPanelManager : MonoBehaviour
{
	[SerializeField]
	private GameObject m_refreshButton;
	[SerializeField]
	private GameObject m_receiveButton;
	[SerializeField]
	private GameObject m_closeButton;
	[SerializeField]
	private GameObject m_listFuMoParent;
	[SerializeField]
	private GameObject m_listFuMoChild;
	private UIGrid m_fumoGrid;
	[SerializeField]
	private UISprite m_taskItemEffect;
	[SerializeField]
	private UILabel m_taskName;
	[SerializeField]
	private UILabel m_taskDesc;
	[SerializeField]
	private GameObject m_awardItems;
	[SerializeField]
	private GameObject m_templateSlot;
	[SerializeField]
	private UILabel m_taskButtonName;
	/// <summary>
	/// The task shown in the detail area. SetTaskInfo sets it and TriggerDailyTaskEvent reads it;
	/// it stays null until a valid row is selected.
	/// </summary>
	private IcTask m_task;
	[SerializeField]
	private UILabel m_remainRefreshCount;
	[SerializeField]
	private UILabel m_finishCount;
	private int[] m_mainTask = new int[2];
	/// <summary>
	/// InitTaskList replaces this with the array object the manager holds at that moment. A
	/// positive entry is an open daily task, a negative entry is the taken one, and 0 produces no
	/// row.
	/// </summary>
	private int[] m_fuMoTask = new int[3];
	/// <summary>
	/// InitTaskList must run before UpdateFuMoTaskList, because the list reads m_fuMoTask and the
	/// preselect click reaches TriggerTaskListItem only after subscribing.
	/// </summary>
	private void Start()
	{
		this.InitButtons();
		this.InitTaskList();
		this.UpdateFuMoTaskList();
		this.InitTrigger();
	}
	private void InitButtons()
	{
		if (this.m_refreshButton != null)
		{
			UIEventListener.Get(this.m_refreshButton).onClick = new UIEventListener.VoidDelegate(this.TriggerRefreshButton);
		}
		if (this.m_receiveButton != null)
		{
			UIEventListener.Get(this.m_receiveButton).onClick = new UIEventListener.VoidDelegate(this.TriggerReceiveButton);
		}
		if (this.m_closeButton != null)
		{
			UIEventListener.Get(this.m_closeButton).onClick = new UIEventListener.VoidDelegate(this.ClosePanel);
		}
	}
	private void TriggerRefreshButton(GameObject go)
	{
		// Refreshing is refused while m_pNowDoTask[1] holds a task; the player gets the
		// DailyTask_NotRefresh message instead.
		if (CGameWorld.GetTaskManager().m_pNowDoTask[1] != null)
		{
			IcMessageQueue.PushMessage(Language.Get("DailyTask_NotRefresh"));
			return;
		}
		CGameWorld.GetTaskManager().CheckSendUpdateDaily();
	}
	private void TriggerReceiveButton(GameObject go)
	{
		int finishCount = CGameWorld.MainRole().GetDoEven(8, 3);
		if (finishCount > 0)
		{
			this.TriggerDailyTaskEvent();
		}
		else
		{
			IcMessageQueue.PushMessage(Language.Get("DailyTask_HasDone"));
		}
	}
	private void TriggerDailyTaskEvent()
	{
		if (this.m_task != null && !CGameWorld.GetTaskManager().AddFuMoTask(this.m_task.m_id))
		{
			return;
		}
	}
	private void InitTrigger()
	{
		// When the target is EMD_Task, the list is rebuilt a second time. The target is reset to
		// EMD_None either way, so it applies only once.
		EMaterialDefault gotoTarget = IcCommonUIManager.Instance.gotoTarget;
		if (gotoTarget == EMaterialDefault.EMD_Task)
		{
			this.UpdateFuMoTaskList();
		}
		IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
	}
	/// <summary>
	/// Window handling has three cases. With ActivityManage set on a FuMuo map, the activity panel
	/// is replaced by the map window. With ActivityManage set elsewhere, only this object is
	/// destroyed. Otherwise the task panel is replaced. The FuMuo check that follows runs in every
	/// case.
	/// </summary>
	private void ClosePanel(GameObject go)
	{
		if (IcCommonUIManager.Instance.ActivityManage != null)
		{
			if (CGameWorld.GetMap().GetMapTypeSub() == eMapTypeSub.eMapTypeSub_FuMuo)
			{
				IcCommonUIManager.Instance.DeleteWindow("activitypanel");
				IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
			}
			else
			{
				CUtil.Destroy(base.gameObject);
			}
		}
		else
		{
			IcCommonUIManager.Instance.DeleteWindow("taskpanel");
			IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
		}
		if (CGameWorld.GetMap().GetMapTypeSub() == eMapTypeSub.eMapTypeSub_FuMuo)
		{
			IcTask icTask = CGameWorld.GetTaskManager().m_nowTasks[1];
			// On a FuMuo map the player returns to the city, unless the daily slot's task id is
			// below 1 during the new guide, in which case only TextGuide is shown.
			if (icTask.m_id < 1 && IcNewGuideManagerUI.Instance.IsInNewGuild)
			{
				IcMessageQueue.PushMessage(Language.Get("TextGuide"));
			}
			else
			{
				CGameWorld.GetSceneManager().ReturnToCity();
			}
		}
	}
	private void InitTaskList()
	{
		this.m_fuMoTask = CGameWorld.GetTaskManager().m_oNowDailyTask;
		if (this.m_listFuMoParent != null)
		{
			this.m_fumoGrid = this.m_listFuMoParent.GetComponent<UIGrid>();
		}
		// OnDestroy removes an equal delegate (same target and method), so each panel instance
		// stops receiving row clicks once it is gone.
		IcCommonUIManager.Instance.onIndexObj += new IcCommonUIManager.IndexObjDelegate(this.TriggerTaskListItem);
	}
	private void OnDestroy()
	{
		IcCommonUIManager.Instance.onIndexObj -= new IcCommonUIManager.IndexObjDelegate(this.TriggerTaskListItem);
	}
	public void UpdateFuMoTaskList()
	{
		if (this.m_listFuMoParent != null && this.m_listFuMoChild != null)
		{
			CUtil.DeleteAllChildren(this.m_listFuMoParent);
			// Open rows preselect only while nothing is selected, but an unfinished taken row
			// always clicks, so the last click wins. With slots [12, -7, 30] and daily task 7
			// unfinished, row 12 is clicked, then row -7, and the detail shows task 7; row 30 is
			// not clicked.
			bool selected = false;
			for (int i = 0; i < 3; i++)
			{
				if (this.m_fuMoTask[i] < 0)
				{
					// A taken slot only produces a row while the daily task slot m_nowTasks[1]
					// holds a task.
					IcTask icTask = CGameWorld.GetTaskManager().m_nowTasks[1];
					if (icTask != null)
					{
						GameObject entry = CUtil.AddChild(this.m_listFuMoParent, this.m_listFuMoChild);
						if (entry.GetComponent<IcTaskItemUI>() != null)
						{
							entry.GetComponent<IcTaskItemUI>().UpdateTaskInfo(ETaskIndex.TaskDaily, Mathf.Abs(this.m_fuMoTask[i]));
							// The taken place keeps the negated id: it is finished once the daily
							// slot holds another quest (the taken one was handed in).
							if (icTask == null || icTask.m_id != Mathf.Abs(this.m_fuMoTask[i]))
							{
								entry.GetComponent<IcTaskItemUI>().setFinished();
							}
						}
						// A finished daily task's row loses its collider so it cannot be selected;
						// an unfinished one is preselected.
						if (icTask.CheckFinished())
						{
							entry.GetComponent<BoxCollider>().enabled = false;
						}
						else
						{
							entry.GetComponent<IcTaskItemUI>().OnClick();
							selected = true;
						}
					}
				}
				if (this.m_fuMoTask[i] > 0)
				{
					GameObject entry = CUtil.AddChild(this.m_listFuMoParent, this.m_listFuMoChild);
					if (entry.GetComponent<IcTaskItemUI>() != null)
					{
						entry.GetComponent<IcTaskItemUI>().UpdateTaskInfo(ETaskIndex.TaskDaily, this.m_fuMoTask[i]);
						if (!selected)
						{
							entry.GetComponent<IcTaskItemUI>().OnClick();
							selected = true;
						}
					}
				}
			}
			if (this.m_fumoGrid != null)
			{
				// Lays the new rows out after the children changed.
				this.m_fumoGrid.Reposition();
			}
		}
		this.SetOutInfo(false);
	}
	private void TriggerTaskListItem(int taskId, GameObject go)
	{
		if (this.m_taskItemEffect != null)
		{
			// The single highlight sprite is reparented onto the chosen row with a fixed offset
			// and scale, so it moves rather than being duplicated.
			this.m_taskItemEffect.cachedTransform.parent = go.transform;
			this.m_taskItemEffect.cachedTransform.localPosition = new Vector3(0f, -47f, -1f);
			this.m_taskItemEffect.cachedTransform.localScale = new Vector3(209f, 102f, 1f);
			this.m_taskItemEffect.enabled = false;
			this.m_taskItemEffect.enabled = true;
		}
		this.SetTaskInfo(taskId);
	}
	private string TaskName
	{
		set
		{
			if (this.m_taskName != null)
			{
				this.m_taskName.text = value;
			}
		}
	}
	private string TaskDesc
	{
		set
		{
			if (this.m_taskDesc != null)
			{
				this.m_taskDesc.text = value;
			}
		}
	}
	private string TaskButtonName
	{
		set
		{
			if (this.m_taskButtonName != null)
			{
				this.m_taskButtonName.text = value;
			}
		}
	}
	private void SetTaskInfo(int id)
	{
		// Ids outside 0..1023 are ignored, leaving the previous award slots, labels and m_task as
		// they were.
		if (id < 0 || id >= 1024)
		{
			return;
		}
		CUtil.DeleteAllChildren(this.m_awardItems);
		this.m_task = CGameWorld.GetTaskManager().m_allTasks[id];
		if (this.m_task != null)
		{
			this.TaskName = this.m_task.GetName();
			this.TaskDesc = this.m_task.GetDescription();
			int money = this.m_task.m_awardMoney;
			int exp = this.m_task.m_awardExp;
			// Category 3 awards are multiplied by the player's level, as in the row view.
			if (this.m_task.m_category == 3)
			{
				int level = CGameWorld.MainRole().GetLevel();
				money *= level;
				exp *= level;
			}
			// Spacing here is 180 after gold and 110 after other slots; gold, exp and one item
			// land at x = 0, 180 and 290. Unlike the rows, these slots do not call ShowNum.
			int x = 0;
			int y = 0;
			GameObject gameObject = null;
			IcSlot icSlot = null;
			if (money > 0)
			{
				gameObject = CUtil.AddChild(this.m_awardItems, this.m_templateSlot);
				if (null != gameObject)
				{
					gameObject.transform.localPosition = new Vector3((float)x, (float)y, 0f);
					icSlot = gameObject.GetComponent<IcSlot>();
					if (null != icSlot)
					{
						icSlot.SetAwardSlot(EAwardType.eAward_Money, 0, false);
						icSlot.Name = string.Format("[4c2707]{0} x{1}", Language.Get("Gold"), money);
						x += 180;
					}
				}
			}
			if (exp > 0)
			{
				gameObject = CUtil.AddChild(this.m_awardItems, this.m_templateSlot);
				if (null != gameObject)
				{
					gameObject.transform.localPosition = new Vector3((float)x, (float)y, 0f);
					icSlot = gameObject.GetComponent<IcSlot>();
					if (null != icSlot)
					{
						icSlot.SetAwardSlot(EAwardType.eAward_Exp, 0, false);
						icSlot.Name = string.Format("[4c2707]{0} x{1}", Language.Get("Exp"), exp);
						x += 110;
					}
				}
			}
			for (int i = 0; i < 3; i++)
			{
				// Uses the same id sign rule as the rows: positive ids are items and negative ids
				// are creature templates.
				if (this.m_task.m_awardItemId[i] != 0 && this.m_task.m_awardItemCount[i] > 0)
				{
					if (this.m_task.m_awardItemId[i] > 0)
					{
						CIsItem cIsItem = CGameWorld.GetItemManager().Search(this.m_task.m_awardItemId[i]);
						if (cIsItem != null)
						{
							gameObject = CUtil.AddChild(this.m_awardItems, this.m_templateSlot);
							if (null != gameObject)
							{
								gameObject.transform.localPosition = new Vector3((float)x, (float)y, 0f);
								icSlot = gameObject.GetComponent<IcSlot>();
								if (null != icSlot)
								{
									icSlot.ServedObj = cIsItem;
									icSlot.Num = this.m_task.m_awardItemCount[i];
									icSlot.Name = cIsItem.QualityName;
									x += 110;
								}
							}
						}
					}
					else
					{
						IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(-this.m_task.m_awardItemId[i]);
						if (icRoleInfo != null)
						{
							gameObject = CUtil.AddChild(this.m_awardItems, this.m_templateSlot);
							if (null != gameObject)
							{
								gameObject.transform.localPosition = new Vector3((float)x, (float)y, 0f);
								icSlot = gameObject.GetComponent<IcSlot>();
								if (null != icSlot)
								{
									icSlot.ServedObj = icRoleInfo;
									icSlot.Num = this.m_task.m_awardItemCount[i];
									icSlot.Name = icRoleInfo.QualityName;
									x += 110;
								}
							}
						}
					}
				}
			}
			if (this.m_receiveButton != null)
			{
				this.m_receiveButton.SetActive(true);
			}
			// The button reads Task_Accept for a task that is not current and Task_Track for one
			// that is.
			if (!CGameWorld.GetTaskManager().IsNowTask(this.m_task.m_id))
			{
				this.TaskButtonName = Language.Get("Task_Accept");
			}
			else
			{
				this.TaskButtonName = Language.Get("Task_Track");
			}
		}
	}
	private string RemainRefreshCount
	{
		set
		{
			if (this.m_remainRefreshCount != null)
			{
				this.m_remainRefreshCount.text = value;
			}
		}
	}
	private string FinishCount
	{
		set
		{
			if (this.m_finishCount != null)
			{
				this.m_finishCount.text = value;
			}
		}
	}
	public void SetOutInfo(bool show)
	{
		// GetDoEven(8, 2) fills the remaining-refresh text and GetDoEven(8, 3) the finish-count
		// text, each formatted into its localized template.
		int doEven = CGameWorld.MainRole().GetDoEven(8, 2);
		this.RemainRefreshCount = string.Format(Language.Get("DailyTask_ReaminCount"), doEven);
		doEven = CGameWorld.MainRole().GetDoEven(8, 3);
		this.FinishCount = string.Format(Language.Get("DailyTask_FinishCount"), doEven);
	}
}
