/// <summary>
/// Four award types, each paired by index with a count in m_iAwardNum.
/// </summary>
public class stQiRiHuoYueAward
{
	public EAwardType[] m_iAwardType = new EAwardType[4];

	public int[] m_iAwardNum = new int[4];
}
