/*
 * Holds m_iCeng, an old and a current price, and a list of award items that is empty at start.
 */
using System.Collections.Generic;
public class stConBuyInfo
{
	public int m_iCeng;

	public int m_iOldPrise;

	public int m_iNowPrise;

	public List<stItemInfo> m_awardItems = new List<stItemInfo>();
}
