using System.Collections.Generic;

/// <summary>
/// The player's debris (fragment) counts by item id, the EItemContainer.eIC_DEBRIS store of the item
/// packets; cleared when the player changes role. A debris item compounds into its m_iVNum0 once
/// m_iVNum1 of it are held.
/// </summary>
public class CDebrisManage
{
    private readonly Dictionary<int, int> m_pDebris = new Dictionary<int, int>();

    public void ClearAllDebris()
    {
        m_pDebris.Clear();
    }

    public int GetDebrisCount(int iItemId)
    {
        int iNum;
        m_pDebris.TryGetValue(iItemId, out iNum);
        return iNum;
    }

    /// <summary>
    /// Whether some held debris is enough to compound its item.
    /// </summary>
    public bool IsHasDebrisHeCheng()
    {
        foreach (KeyValuePair<int, int> oDebris in m_pDebris)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(oDebris.Key);
            if (pItem != null && pItem.IsDebris() && pItem.m_iVNum1 > 0 && oDebris.Value >= pItem.m_iVNum1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The whole debris store anew (r2c_update_item of container eIC_DEBRIS). Packet: short count,
    /// then count x (short item id, int count).
    /// </summary>
    public bool ReceAllDebris(CG_CmdPacket pPacket)
    {
        m_pDebris.Clear();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            short iItemId = pPacket.ReadShort();
            int iNum = pPacket.ReadInt();
            SetDebris(iItemId, iNum);
        }
        UpdateTip();
        return true;
    }

    /// <summary>
    /// One debris count anew (r2c_add_item of container eIC_DEBRIS). Packet: short item id, int
    /// count (0 when none is left). Fails for an id that is no item. An open attribute window
    /// shows its hero's debris count anew.
    /// </summary>
    public bool UpdateOneDebris(CG_CmdPacket pPacket)
    {
        short iItemId = pPacket.ReadShort();
        int iNum = pPacket.ReadInt();
        if (CGameWorld.GetItemManager().Search(iItemId) == null)
        {
            IcLog.LogWarning(string.Format("CDebrisManage::UpdateOneDebris itemId({0}) not found", iItemId));
            return false;
        }
        SetDebris(iItemId, iNum);
        UpdateTip();
        if (IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
        }
        return true;
    }

    private void SetDebris(int iItemId, int iNum)
    {
        if (iNum > 0)
        {
            m_pDebris[iItemId] = iNum;
        }
        else
        {
            m_pDebris.Remove(iItemId);
        }
    }

    /// <summary>
    /// The city's bag button shows whether something can be compounded.
    /// </summary>
    private void UpdateTip()
    {
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.SetBackTip();
        }
    }
}
