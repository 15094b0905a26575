/*
 * Holds an equip type, a role type, a count and a list of ints that is empty at start.
 */
using System.Collections.Generic;
public class stEquipTuiJian
{
	public int m_iEquipType;

	public int m_iRoleType;

	public int m_iCount;

	public List<int> m_items = new List<int>();
}
