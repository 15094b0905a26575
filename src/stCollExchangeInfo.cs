/// <summary>
/// One exchange entry: an index, the item given, and four item slots that start null.
/// </summary>
public class stCollExchangeInfo
{
	public int iIndex;

	public int iGiveItemId;

	public stItemInfo[] itemInfos = new stItemInfo[4];
}
