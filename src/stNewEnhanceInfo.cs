/// <summary>
/// Holds an item id and count, a value, a coefficient and a base luck.
/// </summary>
public class stNewEnhanceInfo
{
	public int m_iItemId;

	public int m_iItemCount;

	public int m_iValue;

	public int m_iCoef;

	public int m_iBaseLuck;
}
