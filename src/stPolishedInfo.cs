/// <summary>
/// Holds a coefficient, and an item id with its count.
/// </summary>
public class stPolishedInfo
{
	public int m_iCoef;

	public int m_iItemId;

	public int m_iItemCount;
}
