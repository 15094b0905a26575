/// <summary>
/// What the last arena fight gave: money, honour points (rongyu) and the experience each fighting
/// hero got.
/// </summary>
public class stArenaAwardData
{
    public int m_iMoney;
    public int m_iRongYu;
    public int m_iExp;
}
