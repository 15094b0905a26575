/// <summary>
/// One row of the task table: who gives it, who takes it back, what it asks and what it pays; plus
/// the progress the server reports while it is under way.
/// </summary>
public class IcTask
{
    /// <summary>
    /// Goal types (m_type) the client acts on: a screen action (strengthening, giving a hero an
    /// item) finishes a UI goal; an item goal counts item m_goalId in the bag.
    /// </summary>
    public const int GOAL_UI = 1;
    public const int GOAL_ITEM = 604;
    public const int AWARD_ITEM_COUNT = 3;

    public int m_id;
    /// <summary>
    /// 1 main line, 2 daily, 3 team; category 3 experience is scaled by the born servant.
    /// </summary>
    public int m_category;
    public int m_startNpc;
    public int m_endNpc;
    /// <summary>
    /// Task that must be handed in before this one is offered; 0 for none.
    /// </summary>
    public int m_requireTask;
    public int m_awardExp;
    public int m_awardMoney;
    /// <summary>
    /// Up to three awarded items: a positive id is an item, a negative one a hero (its role type is
    /// the absolute value); id 0 or count 0 is an unused place.
    /// </summary>
    public int[] m_awardItemId = new int[AWARD_ITEM_COUNT];
    public int[] m_awardItemCount = new int[AWARD_ITEM_COUNT];
    /// <summary>
    /// Kills or items the task asks for; 0 for a task that only carries word to the end NPC.
    /// </summary>
    public int m_needCount;
    public int m_nowCount;
    /// <summary>
    /// Role level the task needs; the city shows the level instead of the goal below it.
    /// </summary>
    public int m_level;
    /// <summary>
    /// Goal type: 0 carry word to the end NPC, 1 a screen action (GOAL_UI), 92 kill monsters on
    /// m_mapId (the server counts the kills), 604 gather item m_goalId (GOAL_ITEM).
    /// </summary>
    public int m_type;
    /// <summary>
    /// Item id of an item goal; 0 for other goals.
    /// </summary>
    public int m_goalId;
    /// <summary>
    /// Map the goal is done on (the daily task's fight map), and the goal's place there in the
    /// task table's cells (twice the server's map cells); map 0 for none.
    /// </summary>
    public int m_mapId;
    public int m_mapX;
    public int m_mapY;

    public bool CheckFinished()
    {
        return m_nowCount >= m_needCount;
    }

    /// <summary>
    /// The task's name from the "taskName" sheet, keyed by task id.
    /// </summary>
    public string GetName()
    {
        return Language.Get(m_id.ToString(), "taskName");
    }

    /// <summary>
    /// The task's text from the "taskDesc" sheet, keyed by task id.
    /// </summary>
    public string GetDescription()
    {
        return Language.Get(m_id.ToString(), "taskDesc");
    }

    /// <summary>
    /// The slot the task takes while under way (its category minus 1).
    /// </summary>
    public ETaskIndex GetTaskIndex()
    {
        return (ETaskIndex)(m_category - 1);
    }

    public bool IsType(int iType)
    {
        return m_type == iType;
    }

    /// <summary>
    /// The progress text, e.g. "Progress 3/5".
    /// </summary>
    public string GetTaskState()
    {
        return string.Format(Language.Get("FormatTaskState"), m_nowCount, m_needCount);
    }

    /// <summary>
    /// The server counted one more step of the goal (a kill); progress stops at the need count.
    /// </summary>
    public void ChangeState()
    {
        if (m_nowCount < m_needCount)
        {
            ++m_nowCount;
        }
    }
}
