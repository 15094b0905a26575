/// <summary>
/// Holds an id, a page, and an item id with its count.
/// </summary>
public class stLueDuoInfo
{
	public int m_iId;

	public int m_iPage;

	public int m_iItemId;

	public int m_iItemNum;
}
