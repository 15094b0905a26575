using UnityEngine;

/// <summary>
/// The choices on a player named in the chat: whisper to the player (the chat window's private
/// channel with the player as target), look at the player (LorviVanRoleInfo, as a name link in the
/// chat does) or close.
/// </summary>
public class IcShowChatOperateUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_privateButton;
    [SerializeField]
    private GameObject m_lookButton;
    [SerializeField]
    private GameObject m_closeButton;

    private IcChatUIManager m_chatUI;
    private int m_iId;
    private string m_strName = string.Empty;

    private void Awake()
    {
        if (m_privateButton != null)
        {
            UIEventListener.Get(m_privateButton).onClick = OnClickPrivate;
        }
        if (m_lookButton != null)
        {
            UIEventListener.Get(m_lookButton).onClick = OnClickLook;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    /// <summary>
    /// The player iId named strName, in the chat window chatUI.
    /// </summary>
    public void SetInfo(IcChatUIManager chatUI, int iId, string strName)
    {
        m_chatUI = chatUI;
        m_iId = iId;
        m_strName = strName ?? string.Empty;
        if (m_name != null)
        {
            m_name.text = m_strName;
        }
    }

    private void OnClickPrivate(GameObject go)
    {
        if (m_chatUI != null && !string.IsNullOrEmpty(m_strName))
        {
            m_chatUI.targetName = m_strName;
            m_chatUI.ButtonWhispleEvent();
        }
        OnClickClose(null);
    }

    private void OnClickLook(GameObject go)
    {
        if (m_iId != 0)
        {
            LorviVanRoleInfo panel = new LorviVanRoleInfo();
            panel.SetRole(m_iId, m_strName);
        }
        OnClickClose(null);
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
