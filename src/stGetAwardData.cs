using System.Collections.Generic;

/// <summary>
/// The award of a won fight as the result window shows it: item id and number pairs (ids below 16
/// are award types (EAwardType), a negative id a hero of that role type).
/// </summary>
public class stGetAwardData
{
    public List<stItemInfo> m_iItems = new List<stItemInfo>();
}
