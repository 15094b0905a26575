using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievement tab of the operating activities: one line per achievement of the table with the
/// role's progress and the award slot; clicking a reached, untaken achievement claims its award.
/// IcCommonUIManager.Acheivemanager finds it in the open activities window, so the server's award
/// answer refreshes it (TriggerFromServer).
/// </summary>
public class IcAchivementMg : MonoBehaviour
{
    [SerializeField]
    private GameObject m_items;
    /// <summary>
    /// An achievement line: a clickable label with the award's slot (IcSlot) below it.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem;

    /// <summary>
    /// Achievement id of each line, by line index.
    /// </summary>
    private List<int> m_lineIds = new List<int>();

    /// <summary>
    /// Rebuilds the lines from the achievement data: "name progress/need", green once reached, with
    /// "(got)" once the award is taken.
    /// </summary>
    public void UpdateAchievement()
    {
        CUtil.DeleteAllChildren(m_items);
        m_lineIds.Clear();
        IcChengJiuDataManage data = CGameWorld.GetChengJiuData();
        if (data == null || m_items == null || m_templateItem == null)
        {
            return;
        }

        List<stChengJiuInfo> list = data.GetChengJiuList();
        for (int i = 0; i < list.Count; ++i)
        {
            stChengJiuInfo info = list[i];
            GameObject go = CUtil.AddChild(m_items, m_templateItem);
            m_lineIds.Add(info.m_iId);

            int iProgress = Mathf.Min(data.GetProgress(info.m_iId), info.m_iNeedNum);
            bool bTaken = data.IsTaken(info.m_iId);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null)
            {
                string text = string.Format("{0}  {1}/{2}", Language.Get(info.m_iId.ToString(), "chengJiu"), iProgress, info.m_iNeedNum);
                if (bTaken)
                {
                    text = string.Format("{0}({1})", text, Language.Get("Got"));
                }
                label.text = text;
                label.color = iProgress >= info.m_iNeedNum ? IcColorDB.green : IcColorDB.white;
            }

            IcSlot slot = go.GetComponentInChildren<IcSlot>();
            if (slot != null)
            {
                slot.IsEnable = false;
                slot.SetAwardSlot((EAwardType)(-info.m_iAwardItemId), info.m_iAwardNum);
            }

            UIEventListener.Get(go, i).onClickIndex = OnClickLine;
        }

        UIGrid grid = m_items.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// The server took an award: the lines show the new state.
    /// </summary>
    public void TriggerFromServer()
    {
        UpdateAchievement();
    }

    private void OnClickLine(GameObject go, int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_lineIds.Count)
        {
            return;
        }
        IcChengJiuDataManage data = CGameWorld.GetChengJiuData();
        int iId = m_lineIds[iIndex];
        if (data.IsTaken(iId))
        {
            IcMessageQueue.PushMessage(Language.Get("Got"));
            return;
        }
        foreach (stChengJiuInfo info in data.GetChengJiuList())
        {
            if (info.m_iId != iId)
            {
                continue;
            }
            if (data.GetProgress(iId) < info.m_iNeedNum)
            {
                IcMessageQueue.PushMessage(Language.Get("ChengJiu_NotReached"));
                return;
            }
            if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
                return;
            }
            data.SendGetChengJiuAward(iId);
            return;
        }
    }
}
