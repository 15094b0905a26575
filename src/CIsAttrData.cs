/// <summary>
/// One attribute bonus: the role attribute id it raises (m_iIndex) and by how much (m_iValid). An
/// item's rolled attribute also keeps its objectattr entry (m_pAttr), from which m_iIndex is taken.
/// </summary>
public class CIsAttrData
{
    public int m_iIndex;
    public int m_iValid;
    public CIsObjectAttr m_pAttr;

    /// <summary>
    /// Raises the bonus by iValue (a polishing gain).
    /// </summary>
    public void AddAttr(int iValue)
    {
        m_iValid += iValue;
    }

    /// <summary>
    /// "Name+value", e.g. "Attack+12"; the all-resistances bonus shows under its own label.
    /// </summary>
    public string GetStrInfo()
    {
        string szName = (m_pAttr != null && m_pAttr.m_eAttrInfo == EAttrInfo.EAI_All_Fastness) ? Language.Get("ROLE_ALL_FASTNESS") : CRoleDefine.GetRoleAttrString(m_iIndex);
        return string.Format("{0}+{1}", szName, m_iValid);
    }
}
