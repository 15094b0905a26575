/*
 * Holds a day number and its award items, in a list that is empty at start.
 */
using System.Collections.Generic;
public class stQiRiQianDao
{
	public int m_iDay;

	public List<stItemInfo> m_awardItems = new List<stItemInfo>();
}
