/// <summary>
/// Where an NPC stands: its role type id, the map it is on and its place on that map in the
/// server's map coordinates (x and z, as IcSceneManager.GetPosition takes them).
/// </summary>
public struct NPCPOSINFO
{
    public int m_iNpcId;
    public int m_iMapId;
    public int m_iPosX;
    public int m_iPosZ;
}
