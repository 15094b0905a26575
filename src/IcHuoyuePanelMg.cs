using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily activity (huoyue) tab of the operating activities: today's points with a bar up to the
/// last award box, the award boxes, and one line per daily deed (its name, the times it needs and
/// the points it gives; green once done today). The data is IcHuoYueDataManage's; the panel shows it
/// again whenever the points, the boxes taken or the deeds done change (the server's answers).
/// </summary>
public class IcHuoyuePanelMg : MonoBehaviour
{
    [SerializeField]
    private UILabel m_fenLabel;
    [SerializeField]
    private UISprite m_progress;
    /// <summary>
    /// The display of award box i; boxes past the table's count are hidden.
    /// </summary>
    [SerializeField]
    private IcHuoYueAwardDisplay[] m_awardBoxes = new IcHuoYueAwardDisplay[0];
    [SerializeField]
    private GameObject m_items;
    /// <summary>
    /// A deed line: a label, one per deed under m_items.
    /// </summary>
    [SerializeField]
    private GameObject m_templateItem;

    /// <summary>
    /// What the panel shows: the points, the boxes taken (bit i for box i) and the deeds done (bit i
    /// for the deed in row i); -1 before it has shown anything.
    /// </summary>
    private int m_iShownFen = -1;
    private int m_iShownBoxes = -1;
    private int m_iShownDeeds = -1;

    private void Update()
    {
        IcHuoYueDataManage data = CGameWorld.GetHuoYueData();
        if (data != null && (data.GetHuoYueFen() != m_iShownFen || TakenBoxes(data) != m_iShownBoxes || DoneDeeds(data) != m_iShownDeeds))
        {
            UpdateHuoYue();
        }
    }

    private static int TakenBoxes(IcHuoYueDataManage data)
    {
        int iBits = 0;
        for (int i = 0; i < data.GetAwardCount() && i < 31; ++i)
        {
            if (data.IsHuoYueAward(i))
            {
                iBits |= 1 << i;
            }
        }
        return iBits;
    }

    private static int DoneDeeds(IcHuoYueDataManage data)
    {
        int iBits = 0;
        List<stHuoYueInfo> list = data.GetHuoYueList();
        for (int i = 0; i < list.Count && i < 31; ++i)
        {
            if (data.IsComplete(list[i].m_eType))
            {
                iBits |= 1 << i;
            }
        }
        return iBits;
    }

    /// <summary>
    /// Shows the role's points, boxes and deeds as the data manager holds them now.
    /// </summary>
    public void UpdateHuoYue()
    {
        IcHuoYueDataManage data = CGameWorld.GetHuoYueData();
        if (data == null)
        {
            return;
        }

        int iFen = data.GetHuoYueFen();
        int iBoxCount = data.GetAwardCount();
        m_iShownFen = iFen;
        m_iShownBoxes = TakenBoxes(data);
        m_iShownDeeds = DoneDeeds(data);
        if (m_fenLabel != null)
        {
            m_fenLabel.text = string.Format(Language.Get("FormatHuoYueFen"), iFen);
        }
        if (m_progress != null)
        {
            // The bar is full at the points the last box needs; e.g. 45 of 90 fills half.
            int iMaxFen = iBoxCount > 0 ? data.GetAwardNeedFen(iBoxCount - 1) : 0;
            m_progress.fillAmount = iMaxFen > 0 ? Mathf.Clamp01((float)iFen / iMaxFen) : 0f;
        }

        for (int i = 0; i < m_awardBoxes.Length; ++i)
        {
            if (m_awardBoxes[i] == null)
            {
                continue;
            }
            m_awardBoxes[i].gameObject.SetActive(i < iBoxCount);
            if (i < iBoxCount)
            {
                // The box shows itself as taken, claimable or locked.
                m_awardBoxes[i].UpdateInfo(i);
            }
        }

        UpdateHuoYueList(data);
    }

    private void UpdateHuoYueList(IcHuoYueDataManage data)
    {
        CUtil.DeleteAllChildren(m_items);
        if (m_items == null || m_templateItem == null)
        {
            return;
        }

        List<stHuoYueInfo> list = data.GetHuoYueList();
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_items, m_templateItem);
            UILabel label = go.GetComponent<UILabel>();
            if (label == null)
            {
                continue;
            }
            stHuoYueInfo info = list[i];
            label.text = string.Format(Language.Get("FormatHuoYueDeed"), Language.Get(info.m_eType.ToString(), "huoYue"), info.m_iNeedTimes, info.m_iFen);
            label.color = data.IsComplete(info.m_eType) ? IcColorDB.green : IcColorDB.white;
        }

        UIGrid grid = m_items.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
