/*
 * Shows today's accumulated consumption and a list of award rows built from the item manager's
 * day-consume data. Start wires the close button and builds the view. UpdateDailyConsume destroys
 * the old rows, refreshes the total label, then creates one row per data entry from the template.
 * The rows are kept in an array by index so that UpdateDailyConsumeAward can refresh a single row
 * after its award is received.
 */
using UnityEngine;


public class IcLeijiConsumeManager : MonoBehaviour
{

    /// <summary>
    /// 领取活动物品的UI界面
    /// </summary>
    [SerializeField]
    GameObject m_dailyConsumeAwards;

    /// <summary>
    /// 活动物品UI Item模板
    /// </summary>
    [SerializeField]
    GameObject m_dailyConsumeAwardTemplate;

    /// <summary>
    /// 今日累计消费
    /// </summary>
    [SerializeField]
    UILabel m_dailyConsumeAccum;


    [SerializeField]
    private GameObject m_closebtn;

    /// <summary>
    /// 今日每日物品领取数据列表
    /// </summary>
    private IcDailyConsumeAwardItem[] m_dailyConsumeAwardList;


    private int m_accum = -1;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_closebtn).onClick += OnCloseClick;
        UpdateDailyConsume();

    }

    void OnCloseClick(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("leijixfpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// 更新当前界面
    /// </summary>
    public void UpdateDailyConsume()
    {
        ClearDailyConsumeAwards();
        UpdateDailyConsumeAccum();

        if (null == m_dailyConsumeAwardTemplate || null == m_dailyConsumeAwards)
            return;

        CItemManager itemManager = CGameWorld.GetItemManager();

        int count = itemManager.GetDayConsumeDataCount();
        // The array length equals the data count. If a template copy lacks the award component,
        // the build stops there, leaving later entries null and the grid unpositioned.
        m_dailyConsumeAwardList = new IcDailyConsumeAwardItem[count];

        for (int i = 0; i < count; ++i)
        {
            GameObject awardItemGo = NGUITools.AddChild(m_dailyConsumeAwards, m_dailyConsumeAwardTemplate);
            IcDailyConsumeAwardItem awardItem = awardItemGo.GetComponent<IcDailyConsumeAwardItem>();

            if (null == awardItem)
            {
                IcLog.LogError("IcDailyConsumeAwardItem component can not be found in the template.");

                return;
            }

            // Each row gets its data index, the same index UpdateDailyConsumeAward later uses.
            awardItem.UpdateData(i);

            m_dailyConsumeAwardList[i] = awardItem;
        }

        UIGrid grid = m_dailyConsumeAwards.GetComponent<UIGrid>();

        if (null != grid)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored, and so are calls made while no rows are built.
    /// </summary>
    public void UpdateDailyConsumeAward(int index)
    {
        if (null != m_dailyConsumeAwardList)
        {
            if (index >= 0 && index < m_dailyConsumeAwardList.Length)
            {
                m_dailyConsumeAwardList[index].UpdateOnReceive();
            }
        }
    }

    /// <summary>
    /// Runs at the start of every rebuild, so the old rows and their array references are dropped
    /// together.
    /// </summary>
    private void ClearDailyConsumeAwards()
    {
        CUtil.DeleteAllChildren(m_dailyConsumeAwards.gameObject);
        m_dailyConsumeAwardList = null;
    }

    public void UpdateDailyConsumeAccum()
    {
        if (null == m_dailyConsumeAccum)
            return;

        int accum = GetTodayAccumConsume();

        m_dailyConsumeAccum.text = string.Format(Language.Get("Format_DailyConsume"), accum);
    }

    private int GetTodayAccumConsume()
    {
        return CGameWorld.MainRole().GetPlayerVar((int)ERoleTempVariable.ERTV_Consume);
    }
}
