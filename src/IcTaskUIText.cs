/*
 * Writes a task's name with a suffix into this object's IcRichText: "(Not Take)" when the task is
 * not current, "(Finish)" when it is current and finished, and "(Not Finish)" otherwise. GoToNPC
 * routes like the detail panel, calling OnTaskType for current tasks and GoToNpc otherwise.
 */
using UnityEngine;

public class IcTaskUIText : MonoBehaviour
{
	public UILabel m_oText;
	public IcTask m_oTask
	{
		get;
		set;
	}
	public void SetText()
	{
		if (this.m_oTask != null)
		{
			string str = string.Empty;
			if (!CGameWorld.GetTaskManager().IsNowTask(this.m_oTask.m_id))
			{
				str = "(Not Take)";
			}
			else if (this.m_oTask.CheckFinished())
			{
				str = "(Finish)";
			}
			else
			{
				str = "(Not Finish)";
			}
			base.GetComponent<IcRichText>().text = "#u2" + this.m_oTask.GetName() + str;
		}
	}
	private void GoToNPC()
	{
		if (this.m_oTask == null)
		{
			return;
		}
		if (CGameWorld.GetTaskManager().IsNowTask(this.m_oTask.m_id))
		{
			CGameWorld.GetTaskManager().OnTaskType(this.m_oTask);
		}
		else
		{
			CGameWorld.GetTaskManager().GoToNpc(this.m_oTask, true);
		}
	}
	private void ProcessNameIndex(int index)
	{
	}
}
