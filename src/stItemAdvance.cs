/// <summary>
/// Holds a level, the next item id, a needed item id and count, and m_iDiffent.
/// </summary>
public class stItemAdvance
{
	public int m_iLvl;

	public int m_iNextItemId;

	public int m_iNeedItemId;

	public int m_iNeedItemNum;

	public int m_iDiffent;
}
