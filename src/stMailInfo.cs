/// <summary>
/// One entry of a mail: an item id (or one of the ids 10000 to 10010 that IcSlot.SetMailSlot shows
/// as a fixed award) and its count.
/// </summary>
public class stMailInfo
{
    public int m_iItemId;
    public int m_iNum;
}
