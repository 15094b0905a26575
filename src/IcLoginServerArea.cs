using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tab of the server-select part: a group of up to ten servers. Clicking it lists them.
/// </summary>
public class IcLoginServerArea : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_selected;

    private IcLoginPanelManager m_pManage;
    private List<AccountData> m_data;

    /// <summary>
    /// Group iIndex holds servers iIndex*10+1 to iIndex*10+data.Count, shown as "1-10".
    /// </summary>
    public void UpdateInfo(IcLoginPanelManager pManage, int iIndex, List<AccountData> data)
    {
        m_pManage = pManage;
        m_data = data;
        if (m_name != null)
        {
            m_name.text = string.Format("{0}-{1}", iIndex * 10 + 1, iIndex * 10 + data.Count);
        }
        ShowClick(false);
    }

    public void OnClick()
    {
        if (m_pManage != null)
        {
            m_pManage.UpdateServerList(this, m_data);
        }
    }

    public void ShowClick(bool bShow)
    {
        if (m_selected != null)
        {
            NGUITools.SetActive(m_selected, bShow);
        }
    }
}
