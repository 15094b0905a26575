/*
 * Fills one row of the daily task list from the task manager's m_allTasks table, given a task id.
 * The row shows the name, description, a 1–3 star rating and award slots, and a button label that
 * depends on whether the task is already current. Award slots are cloned from m_templateSlot under
 * m_awardItems and placed left to right. Clicking the row passes its stored id and object to
 * IcCommonUIManager's onIndexObj handler. Clicking the receive button asks the task manager to add
 * the stored task.
 */
using UnityEngine;

public class IcTaskItemUI : MonoBehaviour
{
	[SerializeField]
	private UILabel m_dailyTaskName;
	[SerializeField]
	private GameObject m_dailyObj;
	[SerializeField]
	private GameObject m_receiveButton;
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
	[SerializeField]
	private GameObject m_finishMark;
	[SerializeField]
	private UISprite[] m_taskStars = new UISprite[3];
	/// <summary>
	/// Holds -1 when no task is bound; it is set by UpdateTaskInfo, reset by Clear and read by both
	/// click handlers.
	/// </summary>
	private int m_taskId = -1;
	private string DailyTaskName
	{
		set
		{
			if (this.m_dailyTaskName != null)
			{
				this.m_dailyTaskName.text = value;
			}
		}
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
	public void Start()
	{
		if (this.m_receiveButton != null)
		{
			// The handler is attached in Start, so the receive button does nothing until this
			// component has started.
			UIEventListener.Get(this.m_receiveButton).onClick = new UIEventListener.VoidDelegate(this.TriggerReceiveButton);
		}
	}
	public void UpdateTaskInfo(ETaskIndex index, int id)
	{
		// Resetting first means a null table entry leaves the row with an empty daily name and no
		// id other than the one just stored.
		this.Clear();
		this.m_taskId = id;
		IcTask icTask = CGameWorld.GetTaskManager().m_allTasks[id];
		this.m_dailyObj.SetActive(true);
		if (icTask != null)
		{
			this.SetTaskInfo(icTask);
			this.DailyTaskName = icTask.GetName();
			int dailyTaskStar = CGameWorld.GetTaskManager().GetDailyTaskStar(id);
			// Ratings outside 1..3 leave the sprites as they were. For a rating of 2, stars 0 and
			// 1 get pattern_star01 and star 2 gets pattern_star02.
			if (dailyTaskStar <= 3 && dailyTaskStar > 0)
			{
				for (int i = 0; i < 3; i++)
				{
					if (i < dailyTaskStar)
					{
						if (this.m_taskStars[i] != null)
						{
							this.m_taskStars[i].spriteName = "pattern_star01";
						}
					}
					else if (this.m_taskStars[i] != null)
					{
						this.m_taskStars[i].spriteName = "pattern_star02";
					}
				}
			}
		}
	}
	/// <summary>
	/// Shows the finish mark and disables the receive button's BoxCollider so it stops taking
	/// clicks; both references and the collider must exist.
	/// </summary>
	public void setFinished()
	{
		this.m_finishMark.SetActive(true);
		this.m_receiveButton.GetComponent<BoxCollider>().enabled = false;
	}
	private void SetTaskInfo(IcTask m_task)
	{
		if (m_task == null)
		{
			return;
		}
		// Rows can be refreshed, so old award slots are removed before new ones are added.
		CUtil.DeleteAllChildren(this.m_awardItems);
		if (m_task != null)
		{
			this.TaskName = m_task.GetName();
			this.TaskDesc = m_task.GetDescription();
			int money = m_task.m_awardMoney;
			int exp = m_task.m_awardExp;
			// Category 3 awards scale with the player's level: an award of 50 gold at level 12
			// shows as 600.
			if (m_task.m_category == 3)
			{
				int level = CGameWorld.MainRole().GetLevel();
				money *= level;
				exp *= level;
			}
			// x grows by 110 only after a slot is fully set up, so a missing slot leaves no gap;
			// gold, exp and one item land at x = 0, 110 and 220.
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
						icSlot.Num = money;
						icSlot.ShowNum(true);
						x += 110;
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
						icSlot.Num = exp;
						icSlot.ShowNum(true);
					}
				}
			}
			for (int i = 0; i < 3; i++)
			{
				// Entries with id 0 or count ≤ 0 are skipped. A positive id is an item from the
				// item manager, and a negative id is a creature template looked up by its
				// negation, so -25 becomes FindCreatureTP(25). Lookups that fail add no slot.
				if (m_task.m_awardItemId[i] != 0 && m_task.m_awardItemCount[i] > 0)
				{
					if (m_task.m_awardItemId[i] > 0)
					{
						CIsItem cIsItem = CGameWorld.GetItemManager().Search(m_task.m_awardItemId[i]);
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
									icSlot.Num = m_task.m_awardItemCount[i];
									icSlot.Name = cIsItem.QualityName;
									icSlot.ShowNum(true);
									x += 110;
								}
							}
						}
					}
					else
					{
						IcRoleInfo icRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(-m_task.m_awardItemId[i]);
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
									icSlot.Num = m_task.m_awardItemCount[i];
									icSlot.Name = icRoleInfo.QualityName;
									icSlot.ShowNum(true);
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
			if (!CGameWorld.GetTaskManager().IsNowTask(m_task.m_id))
			{
				this.TaskButtonName = Language.Get("Task_Accept");
			}
			else
			{
				this.TaskButtonName = Language.Get("Task_Track");
			}
		}
	}
	private void TriggerReceiveButton(GameObject go)
	{
		// Only a positive GetDoEven(8, 3) lets the task be added; zero or less pushes the
		// DailyTask_HasDone message instead.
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
		IcTask icTask = CGameWorld.GetTaskManager().m_allTasks[this.m_taskId];
		// Looks the task up by the stored id and asks the task manager to add it with AddFuMoTask;
		// a null entry adds nothing.
		if (icTask != null && !CGameWorld.GetTaskManager().AddFuMoTask(icTask.m_id))
		{
			return;
		}
	}
	private void Clear()
	{
		this.m_taskId = -1;
		this.DailyTaskName = string.Empty;
	}
	/// <summary>
	/// Also called by the panel to preselect a row while building the list. Nothing happens if no
	/// handler is attached to onIndexObj.
	/// </summary>
	public void OnClick()
	{
		if (IcCommonUIManager.Instance.onIndexObj != null)
		{
			IcCommonUIManager.Instance.onIndexObj(this.m_taskId, base.gameObject);
		}
	}
}
