using UnityEngine;

/// <summary>
/// The world boss damage board of the fight screen: the best damage dealers and the player's own
/// place. It registers itself as IcCommonUIManager.BossDpsRankUIManage while it exists, so the
/// server's rank packets reach it.
/// </summary>
public class IcBossDpsRankUI : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_rows = new GameObject[5];
    [SerializeField]
    private UILabel[] m_rankLabels = new UILabel[5];
    [SerializeField]
    private UILabel[] m_nameLabels = new UILabel[5];
    [SerializeField]
    private UILabel[] m_dpsLabels = new UILabel[5];

    [SerializeField]
    private UILabel m_myRank;
    [SerializeField]
    private UILabel m_myDps;

    /// <summary>
    /// How many the last board named: a player off the board is "outside the top" that many.
    /// </summary>
    private int m_boardCount = 0;

    void Start()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.BossDpsRankUIManage == this)
        {
            IcCommonUIManager.Instance.BossDpsRankUIManage = null;
        }
    }

    /// <summary>
    /// Packet: sbyte count, then count x (string name, int damage), best first. Rows past the
    /// count are hidden; entries past the last row are read and not shown.
    /// </summary>
    public void ReadRankInfo(CG_CmdPacket pPacket)
    {
        int count = pPacket.ReadSByte();
        m_boardCount = Mathf.Max(count, 0);
        for (int i = 0; i < count; ++i)
        {
            string name = pPacket.ReadString();
            int damage = pPacket.ReadInt();
            if (i < m_rows.Length)
            {
                SetRow(i, name, damage);
            }
        }
        for (int i = m_boardCount; i < m_rows.Length; ++i)
        {
            if (m_rows[i] != null)
            {
                m_rows[i].SetActive(false);
            }
        }
    }

    private void SetRow(int index, string name, int damage)
    {
        if (m_rows[index] != null)
        {
            m_rows[index].SetActive(true);
        }
        if (index < m_rankLabels.Length && m_rankLabels[index] != null)
        {
            m_rankLabels[index].text = string.Format(Language.Get("RankFormat"), index + 1);
        }
        if (index < m_nameLabels.Length && m_nameLabels[index] != null)
        {
            m_nameLabels[index].text = name;
        }
        if (index < m_dpsLabels.Length && m_dpsLabels[index] != null)
        {
            m_dpsLabels[index].text = damage.ToString();
        }
    }

    /// <summary>
    /// Packet: short rank (0 when the player is not on the board), int damage.
    /// </summary>
    public void ReadMyDps(CG_CmdPacket pPacket)
    {
        int rank = pPacket.ReadShort();
        int damage = pPacket.ReadInt();
        if (m_myRank != null)
        {
            if (rank > 0)
            {
                m_myRank.text = string.Format(Language.Get("FormatMyRank"), rank);
            }
            else
            {
                m_myRank.text = string.Format(Language.Get("FormatRankOut"), m_boardCount);
            }
        }
        if (m_myDps != null)
        {
            m_myDps.text = damage.ToString();
        }
    }
}
