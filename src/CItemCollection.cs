/*
 * Keeps two separate collections: a count per item id in m_oAllItems, and one world boss reward
 * record read from a packet.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 物品集合，NPC卖的东西，或者礼包，固定宝箱里面的东西。
/// </summary>
public class CItemCollection
{
    private WorldBossData data;

    public Dictionary<int, int> m_oAllItems = new Dictionary<int, int>();

    public CItemCollection()
    {

    }

    public void AddItem(int id, int num = 1)
    {
        // Adds num to an existing count or starts a new entry at num.
        if (m_oAllItems.ContainsKey(id))
        {
            m_oAllItems[id] += num;
        }
        else
        {
            m_oAllItems[id] = num;
        }
    }

    public void Clear()
    {
        m_oAllItems.Clear();
    }

    public void ReadData( CG_CmdPacket pPacket )
    {
        // Layout: short rank, byte item count, then per item a short id and an int amount; the
        // items array is replaced on every call.
        data.rank = pPacket.ReadShort();
        data.itemCount = pPacket.ReadByte();
        data.items = new WorldBossItem[data.itemCount];

        for( int i = 0; i < data.itemCount; i++ )
        {
            data.items[i].itemId = pPacket.ReadShort();
            data.items[i].num = pPacket.ReadInt();
        }
    }
	
    public void ClearWorldBossItem()
    {
        // Resets rank and count only; the items array from the last read is kept.
        data.rank = 0;
        data.itemCount = 0;
    }

    public WorldBossData GetWorldBossItem()
    {
        return data;
    }

    public bool IsWorldBossItem( int itemId , out string str )
    {
        // Ids 10001 to 10008 return false with str set to the localized Activity_Boss_ text for
        // that id; any other id returns true with str null.
        switch( itemId )
        {
            case 10001:
            case 10002:
            case 10003:
            case 10004:
            case 10005:
            case 10006:
            case 10007:
            case 10008:

                str = Language.Get(String.Format("Activity_Boss_{0}",itemId));
                return false;

            default:
                str = null;
                return true;
        }
    }
}
