/// <summary>
/// Holds a day, a needed gem amount and four award type/count pairs.
/// </summary>
public class stQiRiLiBao
{
	public int m_iDay;

	public int m_iNeedGem;

	public EAwardType[] m_iAwardType = new EAwardType[4];

	public int[] m_iAwardNum = new int[4];
}
