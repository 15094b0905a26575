/// <summary>
/// Holds an entry's id, type, difficulty, open level and map id, with no behaviour.
/// </summary>
public class stHeroShiLianInfo
{
	public int m_iId;

	public int m_iType;

	public int m_iDifficulty;

	public int m_iOpenLvl;

	public int m_iMapId;
}
