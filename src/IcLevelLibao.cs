/*
 * Builds a scrollable list of level-award rows from the item manager's award table, one row cloned
 * from m_lvlTemplate under m_lvlItems for each non-null entry, then scrolls the panel toward the
 * first award the main role has not yet claimed. Start registers the component as
 * IcCommonUIManager.Instance.LevellibaoManager. UpdateLvlAward rebuilds everything,
 * UpdateAwardItem refreshes a single row by index, and SendGetLvlAward asks the map server for an
 * award.
 */
using UnityEngine;

public class IcLevelLibao : MonoBehaviour
{
    [SerializeField]
    private GameObject m_lvlItems;
    /// <summary>
    /// Indexed by award position. Entries for null awards stay null, and the array is null after
    /// ClearLvlAward.
    /// </summary>
    private IcLvlAwardItem[] m_lvlItemsList;
    [SerializeField]
    private GameObject m_lvlTemplate;

    public IcLevelLibao()
    {
    }

    private void Start()
    {
        IcCommonUIManager.Instance.LevellibaoManager = this;
    }

    private void Update()
    {
    }

    public void UpdateLvlAward()
    {
        // Old rows are destroyed and the array dropped first, so a rebuild that returns early
        // leaves an empty list rather than stale rows.
        this.ClearLvlAward();
        if ((null == this.m_lvlItems) || (null == this.m_lvlTemplate))
        {
            return;
        }
        CItemManager itemManager = CGameWorld.GetItemManager();
        int lvlAwardCount = itemManager.GetLvlAwardCount();
        if (lvlAwardCount < 1)
        {
            return;
        }
        this.m_lvlItemsList = new IcLvlAwardItem[lvlAwardCount];
        for (int index = 0; index < lvlAwardCount; index++)
        {
            stLevelAward award = itemManager.m_pLvlAwardList[index];
            if (award != null)
            {
                GameObject itemObj = NGUITools.AddChild(this.m_lvlItems, this.m_lvlTemplate);
                IcLvlAwardItem awardItem = itemObj.GetComponent<IcLvlAwardItem>();
                if (awardItem == null)
                {
                    IcLog.LogError("IcLvlAwardItem component can not be found in the template.");
                    return;
                }
                awardItem.UpdateInfo(index, award);
                this.m_lvlItemsList[index] = awardItem;
            }
        }
        UIGrid grid = this.m_lvlItems.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        UIDraggablePanel panel = this.m_lvlItems.GetComponent<UIDraggablePanel>();
        if (panel != null)
        {
            panel.ResetPosition();
            int awardCount = CGameWorld.GetItemManager().GetLvlAwardCount();
            for (int index = 0; index < awardCount; index++)
            {
                if (!CGameWorld.MainRole().IsLevelAward(index))
                {
                    // The scroll offset is the index of the first unclaimed award, capped at
                    // awardCount - 5 rows: with 10 awards and index 7 first unclaimed, rowOffset
                    // is 5 and the panel moves 5 * cellHeight.
                    int rowOffset = Mathf.Clamp(index, 0, awardCount - 5);
                    panel.MoveRelative(new Vector3(0f, rowOffset * grid.cellHeight, 0f));
                    break;
                }
            }
        }
    }

    public void UpdateAwardItem(int index)
    {
        // Indexes outside the built array, and rows left null for null awards, are ignored, so a
        // call before UpdateLvlAward does nothing.
        if (((this.m_lvlItemsList != null) && ((index >= 0) && (index < this.m_lvlItemsList.Length))) && (this.m_lvlItemsList[index] != null))
        {
            this.m_lvlItemsList[index].UpdateOnReceive();
        }
    }

    private void ClearLvlAward()
    {
        CUtil.DeleteAllChildren(this.m_lvlItems.gameObject);
        this.m_lvlItemsList = null;
    }

    public void SendGetLvlAward(short iIndex)
    {
        CNet mapNet = CGameWorld.GetApp().MapNet;
        if (mapNet != null)
        {
            CG_CmdPacket packet = mapNet.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(0x3f1);
                packet.WriteByte(0x35);
                packet.WriteShort(iIndex);
            }
            // The level-award wait state starts only when Send reports success.
            if (mapNet.Send(packet))
            {
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeLevelAward, null);
            }
        }
    }
}
