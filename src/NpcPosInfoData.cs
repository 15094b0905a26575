using System.Collections.Generic;

/// <summary>
/// The places of the NPCs that tasks and activities send the player to, by NPC type id
/// (CRoleManager.GetTaskNpcPos holds it).
/// </summary>
public class NpcPosInfoData
{
    private Dictionary<int, NPCPOSINFO> m_oNpcPos = new Dictionary<int, NPCPOSINFO>();

    /// <summary>
    /// Keeps the place under its NPC id; a second place for the same NPC replaces the first.
    /// </summary>
    public void Add(NPCPOSINFO info)
    {
        m_oNpcPos[info.m_iNpcId] = info;
    }

    /// <summary>
    /// False, and an empty place, when the NPC's place is not known.
    /// </summary>
    public bool Get(int iNpcId, out NPCPOSINFO info)
    {
        return m_oNpcPos.TryGetValue(iNpcId, out info);
    }
}
