using UnityEngine;

/// <summary>
/// A role's data: the role type it was made from and its own attribute values, indexed by the
/// attribute ids of CRoleDefine. m_iDataId is the id the server knows it by.
/// </summary>
public class CBaseCreature : MonoBehaviour
{
    public int m_iDataId;

    protected IcRoleInfo m_pRoleInfo;
    protected int[] m_iAttrs = new int[CRoleDefine.ATTR_COUNT];

    /// <summary>
    /// Takes the type and starts every attribute at the type's base value.
    /// </summary>
    public void Init(IcRoleInfo pInfo)
    {
        m_pRoleInfo = pInfo;
        for (int i = 0; i < m_iAttrs.Length; ++i)
        {
            m_iAttrs[i] = pInfo != null ? pInfo.GetAttr(i) : 0;
        }
    }

    public int GetTypeId()
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetTypeId() : 0;
    }

    public string GetName()
    {
        return m_pRoleInfo != null ? m_pRoleInfo.GetName() : string.Empty;
    }

    /// <summary>
    /// Ids outside 0 to ATTR_COUNT - 1 give 0.
    /// </summary>
    public int GetAttr(int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_iAttrs.Length)
        {
            return 0;
        }
        return m_iAttrs[iIndex];
    }
}
