using UnityEngine;

/// <summary>
/// One server of the server-select part. Clicking it hands its AccountData to the login panel
/// through IcCommonUIManager.OnObj.
/// </summary>
public class IcLoginServerItemUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UISprite m_flag;

    private AccountData m_data;

    public void SetData(AccountData data)
    {
        m_data = data;
        if (m_name != null)
        {
            m_name.text = data.servername;
        }
        if (m_flag != null)
        {
            m_flag.spriteName = string.Format("icon_{0}", data.flag);
            m_flag.enabled = data.flag != 0;
        }
    }

    void OnClick()
    {
        if (m_data != null && IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(m_data);
        }
    }
}
