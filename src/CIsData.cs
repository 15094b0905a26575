/// <summary>
/// The data of one owned item (CIsObject): its item id, seven attribute values, its ming ke count
/// and its rolled end attributes. Attributes: 0 the count (1 for equipment), 1 the enhancement
/// level, 2 the actual attack, 3 the actual defence, 4 the attack growth, 5 the defence growth
/// (growth in hundredths per level), 6 the polishing experience gathered. Attack and defence go to
/// the item's m_iRoleAttr1 and m_iRoleAttr2.
/// </summary>
public class CIsData
{
    public const int ATTR_COUNT = 7;
    /// <summary>
    /// At most four end attributes, as many as the item window has lines for.
    /// </summary>
    public const int MAX_END_ATTR = 4;

    public short m_iID;
    public short m_iMingKeNum;
    public int m_iCountEndAttr;
    public CIsAttrData[] m_endAttr = new CIsAttrData[MAX_END_ATTR];

    private int[] m_iAttrs = new int[ATTR_COUNT];

    /// <summary>
    /// Indices outside 0 to ATTR_COUNT - 1 give 0.
    /// </summary>
    public int GetAttr(int iIndex)
    {
        if (iIndex < 0 || iIndex >= ATTR_COUNT)
        {
            return 0;
        }
        return m_iAttrs[iIndex];
    }

    public int GetAttr(EAttribute eAttr)
    {
        return GetAttr((int)eAttr);
    }

    /// <summary>
    /// Indices outside 0 to ATTR_COUNT - 1 are ignored.
    /// </summary>
    public void SetAttr(int iIndex, int iValue)
    {
        if (iIndex < 0 || iIndex >= ATTR_COUNT)
        {
            return;
        }
        m_iAttrs[iIndex] = iValue;
    }

    public void SetAttr(EAttribute eAttr, int iValue)
    {
        SetAttr((int)eAttr, iValue);
    }

    public void AddAttr(int iIndex, int iValue)
    {
        SetAttr(iIndex, GetAttr(iIndex) + iValue);
    }

    /// <summary>
    /// The item's two values together: actual attack and actual defence (attributes 2 and 3), as
    /// the screens show an item whose two values are one kind (attack and attack upper).
    /// </summary>
    public int GetAttrSum()
    {
        return GetAttr(2) + GetAttr(3);
    }

    /// <summary>
    /// What one more enhancement level adds to GetAttrSum: the two growths (attributes 4 and 5, in
    /// hundredths) over 100.
    /// </summary>
    public int GetEnhanceSum()
    {
        return (GetAttr(4) + GetAttr(5)) / 100;
    }

    public void Clear()
    {
        m_iID = 0;
        m_iMingKeNum = 0;
        m_iCountEndAttr = 0;
        for (int i = 0; i < ATTR_COUNT; ++i)
        {
            m_iAttrs[i] = 0;
        }
        for (int i = 0; i < MAX_END_ATTR; ++i)
        {
            m_endAttr[i] = null;
        }
    }

    /// <summary>
    /// Combat power of the end attributes: each value times its attribute's weight, over 10.
    /// </summary>
    public int GetZhanLi()
    {
        int value = 0;
        for (int i = 0; i < m_iCountEndAttr; ++i)
        {
            CIsAttrData pAttr = m_endAttr[i];
            if (pAttr != null && pAttr.m_iIndex >= 0 && pAttr.m_iIndex < CRoleManager.g_oZhanLiFen.Length)
            {
                value += pAttr.m_iValid * CRoleManager.g_oZhanLiFen[pAttr.m_iIndex] / 10;
            }
        }
        return value;
    }

    /// <summary>
    /// The item data after the item id, by type. Stackable types (up to EIS_EnchantStone): short
    /// count. Other types: sbyte enhancement level, int attack, int defence, short attack growth,
    /// short defence growth, int polishing experience, short ming ke count, then the end attributes
    /// (see ReadEndAttr); their count is 1.
    /// </summary>
    public bool ReadDataInfo(CG_CmdPacket cmd, EIsType eType)
    {
        if (eType <= EIsType.EIS_EnchantStone)
        {
            m_iAttrs[0] = cmd.ReadShort();
            return true;
        }
        m_iAttrs[0] = 1;
        m_iAttrs[1] = cmd.ReadSByte();
        m_iAttrs[2] = cmd.ReadInt();
        m_iAttrs[3] = cmd.ReadInt();
        m_iAttrs[4] = cmd.ReadShort();
        m_iAttrs[5] = cmd.ReadShort();
        m_iAttrs[6] = cmd.ReadInt();
        m_iMingKeNum = cmd.ReadShort();
        return ReadEndAttr(cmd);
    }

    /// <summary>
    /// The stored form after the item id, whatever the type: the ATTR_COUNT attributes as ints, short
    /// ming ke count, then the end attributes (see ReadEndAttr).
    /// </summary>
    public bool ReadDBData(CG_CmdPacket cmd)
    {
        for (int i = 0; i < ATTR_COUNT; ++i)
        {
            m_iAttrs[i] = cmd.ReadInt();
        }
        m_iMingKeNum = cmd.ReadShort();
        return ReadEndAttr(cmd);
    }

    /// <summary>
    /// Packet: sbyte count (at most MAX_END_ATTR), then count x (short objectattr id, int value).
    /// An unknown attribute id fails after the whole list is read.
    /// </summary>
    private bool ReadEndAttr(CG_CmdPacket cmd)
    {
        int iCount = cmd.ReadSByte();
        if (iCount < 0 || iCount > MAX_END_ATTR)
        {
            IcLog.LogWarning(string.Format("CIsData::ReadEndAttr item({0}) end attr count {1}", m_iID, iCount));
            m_iCountEndAttr = 0;
            return false;
        }
        bool bRet = true;
        m_iCountEndAttr = 0;
        for (int i = 0; i < iCount; ++i)
        {
            short iAttrId = cmd.ReadShort();
            int iValue = cmd.ReadInt();
            CIsObjectAttr pObjAttr = CGameWorld.GetItemManager().FindObjectAttr(iAttrId);
            if (pObjAttr == null)
            {
                IcLog.LogWarning(string.Format("CIsData::ReadEndAttr item({0}) attr({1}) not found", m_iID, iAttrId));
                bRet = false;
                continue;
            }
            CIsAttrData pAttr = new CIsAttrData();
            pAttr.m_pAttr = pObjAttr;
            pAttr.m_iIndex = pObjAttr.m_iIndex;
            pAttr.m_iValid = iValue;
            m_endAttr[m_iCountEndAttr++] = pAttr;
        }
        return bRet;
    }

    public static implicit operator bool(CIsData data)
    {
        return data != null;
    }
}
