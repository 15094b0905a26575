using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One of a player's item containers (the bag, EItemContainer.ITEM_PACK): the owned items in the
/// order the server sent them, and how many cells it has. Items are found by their object id
/// (CIsObject.m_oId); a stack of one item id fills one cell.
/// </summary>
public class CIsContainer
{
    private readonly List<CIsObject> m_oItems = new List<CIsObject>();
    private int m_iCapacity;

    /// <summary>
    /// Cells not taken, never below 0.
    /// </summary>
    public int GetEmptyItemCount()
    {
        int iEmpty = m_iCapacity - m_oItems.Count;
        return iEmpty > 0 ? iEmpty : 0;
    }

    /// <summary>
    /// How many of item iItemId the container holds: the counts (attribute 0) of all its stacks.
    /// </summary>
    public int Count(int iItemId)
    {
        int iNum = 0;
        foreach (CIsObject pObj in m_oItems)
        {
            if (pObj.QueryData().m_iID == iItemId)
            {
                iNum += pObj.QueryData().GetAttr(0);
            }
        }
        return iNum;
    }

    /// <summary>
    /// The item with object id iId, or null. With bAllType false only equipment (an item with an
    /// equip part) is matched.
    /// </summary>
    public CIsObject QueryItemId(int iId, bool bAllType = true)
    {
        foreach (CIsObject pObj in m_oItems)
        {
            if ((int)pObj.m_oId != iId)
            {
                continue;
            }
            if (!bAllType && (pObj.QueryItem() == null || !pObj.QueryItem().TryEquip()))
            {
                return null;
            }
            return pObj;
        }
        return null;
    }

    /// <summary>
    /// The items of type eType, in container order, or with bSortByQuality from the best quality
    /// down.
    /// </summary>
    public List<CIsObject> GetItemByIsType(EIsType eType, bool bSortByQuality)
    {
        List<CIsObject> pList = new List<CIsObject>();
        foreach (CIsObject pObj in m_oItems)
        {
            CIsItem pItem = pObj.QueryItem();
            if (pItem != null && pItem.m_eType == eType)
            {
                pList.Add(pObj);
            }
        }
        if (bSortByQuality)
        {
            // OrderByDescending is stable: items of one quality keep the container order.
            return pList.OrderByDescending(o => o.QueryItem().m_eQLvl).ToList();
        }
        return pList;
    }

    /// <summary>
    /// The items whose type is one of eTypes, in container order.
    /// </summary>
    public List<CIsObject> GetItemByTypes(EIsType[] eTypes)
    {
        List<CIsObject> pList = new List<CIsObject>();
        foreach (CIsObject pObj in m_oItems)
        {
            CIsItem pItem = pObj.QueryItem();
            if (pItem != null && System.Array.IndexOf(eTypes, pItem.m_eType) >= 0)
            {
                pList.Add(pObj);
            }
        }
        return pList;
    }

    /// <summary>
    /// The hero soul items, which a hero absorbs (the servant quality items, EIS_SEVANT_QUALITY),
    /// in container order.
    /// </summary>
    public List<CIsObject> GetItemBySoul()
    {
        return GetItemByIsType(EIsType.EIS_SEVANT_QUALITY, false);
    }

    /// <summary>
    /// Puts the item in the container. Fails for a null item or an object id already there.
    /// </summary>
    public bool AddItem(CIsObject pObj)
    {
        if (pObj == null || QueryItemId((int)pObj.m_oId) != null)
        {
            return false;
        }
        m_oItems.Add(pObj);
        return true;
    }

    /// <summary>
    /// Takes the item with object id iId out and returns it, or null when it is not here.
    /// </summary>
    public CIsObject RemoveItem(int iId)
    {
        CIsObject pObj = QueryItemId(iId);
        if (pObj != null)
        {
            m_oItems.Remove(pObj);
        }
        return pObj;
    }

    /// <summary>
    /// Reads a container update of r2c_update_item after its container and command bytes.
    /// EIU_SendClear (the whole container anew): short capacity, short count, then count x (int
    /// object id, short item id, item data as CIsData.ReadDataInfo). EIU_SendCapacity: short
    /// capacity. 18 (one item's data anew; the caller has read the int 0 of no servant): int object
    /// id, short item id, item data. Fails on an unknown command, item or object.
    /// </summary>
    public bool ReadUpdate(int iCmd, CG_CmdPacket pPacket)
    {
        switch (iCmd)
        {
            case (int)Command.EIU_SendClear:
                {
                    m_iCapacity = pPacket.ReadShort();
                    int iCount = pPacket.ReadShort();
                    m_oItems.Clear();
                    bool bRet = true;
                    for (int i = 0; i < iCount; ++i)
                    {
                        CIsObject pObj = new CIsObject();
                        pObj.m_oId = pPacket.ReadInt();
                        // An unknown item id leaves the rest unread, so nothing after it can be read.
                        if (!pObj.ReadDataInfo(pPacket, 0))
                        {
                            return false;
                        }
                        if (!AddItem(pObj))
                        {
                            bRet = false;
                        }
                    }
                    return bRet;
                }
            case (int)Command.EIU_SendCapacity:
                m_iCapacity = pPacket.ReadShort();
                return true;
            case 18:
                {
                    int iId = pPacket.ReadInt();
                    CIsObject pObj = QueryItemId(iId);
                    if (pObj == null)
                    {
                        // Read into a scratch object so the packet stays whole.
                        IcLog.LogWarning(string.Format("CIsContainer::ReadUpdate object({0}) not found", iId));
                        new CIsObject().ReadDataInfo(pPacket, 0);
                        return false;
                    }
                    pObj.QueryData().Clear();
                    return pObj.ReadDataInfo(pPacket, 0);
                }
            default:
                IcLog.LogError(string.Format("CIsContainer::ReadUpdate unknown cmd {0}", iCmd));
                return false;
        }
    }
}
