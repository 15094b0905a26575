using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The sweep result panel of the world map: one row per sweep with the money, experience and items
/// it gave. It opens when the server's result arrives (ReadQuickFight) and closes with its button.
/// </summary>
public class IcMapSaoDangUI : MonoBehaviour
{
    /// <summary>
    /// The item places of one sweep's award (stSaoDangAwardInfo.m_iItem).
    /// </summary>
    private const int MAX_ITEM_COUNT = 4;

    [SerializeField]
    private GameObject m_listParent;
    /// <summary>
    /// A row: UILabels named "money", "exp" and "items".
    /// </summary>
    [SerializeField]
    private GameObject m_rowTemplate;
    [SerializeField]
    private GameObject m_closeButton;

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// r2c_dungeon eQuickPlay. Packet: sbyte sweeps, then per sweep: int money, int experience,
    /// sbyte item count (at most 4), then count x (short item id, short count).
    /// </summary>
    public void ReadQuickFight(CG_CmdPacket pPacket)
    {
        List<stSaoDangAwardInfo> awards = new List<stSaoDangAwardInfo>();
        int iTimes = pPacket.ReadSByte();
        for (int i = 0; i < iTimes; ++i)
        {
            stSaoDangAwardInfo award = new stSaoDangAwardInfo();
            award.m_iMoney = pPacket.ReadInt();
            award.m_iExp = pPacket.ReadInt();
            int iCount = pPacket.ReadSByte();
            for (int j = 0; j < iCount; ++j)
            {
                int iItemId = pPacket.ReadShort();
                int iNum = pPacket.ReadShort();
                if (j < MAX_ITEM_COUNT)
                {
                    award.m_iItem[j] = new stItemInfo(iItemId, iNum);
                }
            }
            awards.Add(award);
        }

        gameObject.SetActive(true);
        ShowAwards(awards);
    }

    private void ShowAwards(List<stSaoDangAwardInfo> awards)
    {
        if (m_listParent == null || m_rowTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_listParent);
        for (int i = 0; i < awards.Count; ++i)
        {
            GameObject row = CUtil.AddChild(m_listParent, m_rowTemplate);
            SetLabel(row, "money", awards[i].m_iMoney.ToString());
            SetLabel(row, "exp", awards[i].m_iExp.ToString());
            SetLabel(row, "items", GetItemText(awards[i]));
        }
        UIGrid grid = m_listParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// The award's items as "name xcount", one a line; places with item id 0 are empty.
    /// </summary>
    private static string GetItemText(stSaoDangAwardInfo award)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < award.m_iItem.Length; ++i)
        {
            stItemInfo info = award.m_iItem[i];
            if (info == null || info.m_iItemId == 0)
            {
                continue;
            }
            CIsItem item = CGameWorld.GetItemManager().Search(info.m_iItemId);
            if (sb.Length > 0)
            {
                sb.Append('\n');
            }
            sb.Append(item != null ? item.Name : info.m_iItemId.ToString()).Append(" x").Append(info.m_iItemNum);
        }
        return sb.ToString();
    }

    private static void SetLabel(GameObject row, string name, string text)
    {
        Transform t = row.transform.FindChild(name);
        UILabel label = t != null ? t.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = text;
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
