/// <summary>
/// One row of the task table: who gives it, who takes it back, what it asks and what it pays; plus
/// the progress the server reports while it is under way.
/// </summary>
public class IcTask
{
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
    /// <summary>
    /// Kills or items the task asks for; 0 for a task that only carries word to the end NPC.
    /// </summary>
    public int m_needCount;
    public int m_nowCount;

    public bool CheckFinished()
    {
        return m_nowCount >= m_needCount;
    }
}
