using UnityEngine;

/// <summary>
/// One arena reward line: the ranks it is for and what it gives (gems, gold, honour and up to two
/// items), each in an award slot. The role's own reward (bMine) is drawn in yellow.
/// </summary>
public class IcArenaAward : MonoBehaviour
{
    [SerializeField]
    private UILabel m_rankLabel;
    [SerializeField]
    private GameObject m_items;
    [SerializeField]
    private GameObject m_templateSlot;

    private string m_strRank = string.Empty;

    /// <summary>
    /// The ranks of the reward shown: "5" for a single rank, "11-20" for a range.
    /// </summary>
    public string StringRank
    {
        get { return m_strRank; }
    }

    public void UpdateInfo(stPvpAwardInfo pInfo, bool bMine)
    {
        if (pInfo == null)
        {
            return;
        }
        m_strRank = (pInfo.m_iRank.Min == pInfo.m_iRank.Max) ? pInfo.m_iRank.Min.ToString()
                                                             : string.Format("{0}-{1}", pInfo.m_iRank.Min, pInfo.m_iRank.Max);
        if (m_rankLabel != null)
        {
            m_rankLabel.text = string.Format(Language.Get("FormatArenaRank"), m_strRank);
            m_rankLabel.color = bMine ? IcColorDB.yellow : IcColorDB.white;
        }

        CUtil.DeleteAllChildren(m_items);
        AddAward(EAwardType.eAward_YuanBao, pInfo.m_iVipMoney);
        AddAward(EAwardType.eAward_Money, pInfo.m_iMoney);
        AddAward(EAwardType.eAward_RongYu, pInfo.m_iPvpMoney);
        for (int i = 0; i < pInfo.m_Item.Length; ++i)
        {
            if (pInfo.m_Item[i] != null && pInfo.m_Item[i].m_iItemId > 0)
            {
                AddAward((EAwardType)(-pInfo.m_Item[i].m_iItemId), pInfo.m_Item[i].m_iItemNum);
            }
        }
        if (m_items != null)
        {
            UIGrid grid = m_items.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }
    }

    /// <summary>
    /// Adds a slot for num of the award; nothing for 0.
    /// </summary>
    private void AddAward(EAwardType eType, int num)
    {
        if (num <= 0 || m_items == null || m_templateSlot == null)
        {
            return;
        }
        GameObject goSlot = CUtil.AddChild(m_items, m_templateSlot);
        IcSlot slot = goSlot.GetComponent<IcSlot>();
        if (slot == null || !slot.SetAwardSlot(eType, num))
        {
            CUtil.Destroy(goSlot);
        }
    }
}
