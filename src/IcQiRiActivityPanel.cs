using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The seven-day (qi ri) activity window ("QiRiActivity"): the sign-in rows (IcQiRiQianDaoItem, one
/// per day of CItemManager.m_qiriQianDaoDays) with the bonus chests (m_qiriQianDaoAward, shown by
/// IcQiRiQianDaoBoxShow), the bought mark of today's gift, today's activity points, and the
/// seven-day spending tab (Ic7DayConsumeAward). CNetReceiver finds it through
/// IcCommonUIManager.QiRiActivityManage and calls the Update* members when the server confirms a
/// claim (r2c_libao, r2c_even ERE_GET_7DAYSCONSUME_AWARD).
/// </summary>
public class IcQiRiActivityPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_qianDaoItems;
    [SerializeField]
    private GameObject m_qianDaoTemplate;
    /// <summary>
    /// Chest i opens the chest popup for bonus chest i.
    /// </summary>
    [SerializeField]
    private GameObject[] m_boxButtons = new GameObject[0];
    [SerializeField]
    private IcQiRiQianDaoBoxShow m_boxShow;
    [SerializeField]
    private UILabel m_sumDayLabel;
    [SerializeField]
    private GameObject m_libaoBought;
    [SerializeField]
    private UILabel m_huoYueLabel;
    [SerializeField]
    private Ic7DayConsumeAward m_consume;
    [SerializeField]
    private GameObject m_closeButton;

    private void Awake()
    {
        for (int i = 0; i < m_boxButtons.Length; ++i)
        {
            if (m_boxButtons[i] != null)
            {
                UIEventListener.Get(m_boxButtons[i], i).onClickIndex = OnClickBox;
            }
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        if (m_boxShow != null)
        {
            m_boxShow.gameObject.SetActive(false);
        }
        UpdateQianDaoList();
        UpdateHuoYue();
        if (m_consume != null)
        {
            m_consume.UpdateConsume();
        }
    }

    /// <summary>
    /// Seven-day spending tier index was claimed.
    /// </summary>
    public void UpdateConsumeAward(int index)
    {
        if (m_consume != null)
        {
            m_consume.UpdateConsumeAward(index);
            m_consume.UpdateConsumeAccum();
        }
    }

    /// <summary>
    /// Today's gift: status 0 not bought yet, any other value bought (the bought mark shows).
    /// </summary>
    public void UpdateLiBaoUI(sbyte status)
    {
        if (m_libaoBought != null)
        {
            m_libaoBought.SetActive(status != 0);
        }
    }

    /// <summary>
    /// Shows today's activity points.
    /// </summary>
    public void UpdateHuoYue()
    {
        if (m_huoYueLabel != null)
        {
            m_huoYueLabel.text = string.Format(Language.Get("FormatHuoYueFen"), CGameWorld.GetHuoYueData().GetHuoYueFen());
        }
    }

    /// <summary>
    /// A sign-in (bQianDao, index the day) or a chest (index the chest) was claimed: the rows, and
    /// the chest popup if it is open, show the new state.
    /// </summary>
    public void UpdateQianDao(bool bQianDao, sbyte index)
    {
        UpdateQianDaoList();
        if (!bQianDao && m_boxShow != null && m_boxShow.gameObject.activeSelf)
        {
            m_boxShow.UpdateInfo(index, CGameWorld.MainRole().GetQiRiQianDaoSum());
        }
    }

    private void UpdateQianDaoList()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (m_sumDayLabel != null)
        {
            m_sumDayLabel.text = string.Format(Language.Get("FormatQianDaoSum"), player.GetQiRiQianDaoSum());
        }

        CUtil.DeleteAllChildren(m_qianDaoItems);
        if (m_qianDaoItems == null || m_qianDaoTemplate == null)
        {
            return;
        }
        List<stQiRiQianDao> days = CGameWorld.GetItemManager().m_qiriQianDaoDays;
        for (int i = 0; i < days.Count; ++i)
        {
            IcQiRiQianDaoItem item = CUtil.AddChild(m_qianDaoItems, m_qianDaoTemplate).GetComponent<IcQiRiQianDaoItem>();
            if (item != null)
            {
                item.UpdateInfo(i, days[i].m_awardItems, player.IsQiRiQianDao(i));
            }
        }
        UIGrid grid = m_qianDaoItems.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnClickBox(GameObject go, int iIndex)
    {
        if (m_boxShow == null || iIndex < 0 || iIndex >= CGameWorld.GetItemManager().m_qiriQianDaoAward.Count)
        {
            return;
        }
        m_boxShow.gameObject.SetActive(true);
        m_boxShow.UpdateInfo(iIndex, CGameWorld.MainRole().GetQiRiQianDaoSum());
    }

    private void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.QIRI_ACTIVITY_PANEL);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
}
