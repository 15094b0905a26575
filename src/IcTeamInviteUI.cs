using UnityEngine;

/// <summary>
/// The answer window of the city's dynamic buttons: a friend's message (type 0, the friend button)
/// or an invitation into a boss team (type 1, the team button), with agree and refuse buttons.
/// Either answer goes to the server, the window closes and the city's buttons are updated.
/// </summary>
public class IcTeamInviteUI : MonoBehaviour
{
    private const int FRIEND_DYNAMIC_BUTTON = 0;
    private const int TEAM_DYNAMIC_BUTTON = 1;

    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_text;
    [SerializeField]
    private GameObject m_agreeButton;
    [SerializeField]
    private GameObject m_refuseButton;

    private int m_type = -1;
    private IcInvitData m_invit;
    private strFriendMsg m_friendMsg;

    void Start()
    {
        if (m_agreeButton != null)
        {
            UIEventListener.Get(m_agreeButton).onClick = TriggerAgreeButton;
        }
        if (m_refuseButton != null)
        {
            UIEventListener.Get(m_refuseButton).onClick = TriggerRefuseButton;
        }
    }

    /// <summary>
    /// type picks which of data (team) and friendMsg (friend) is shown; the other one is null.
    /// </summary>
    public void HandleDynamicEvent(int type, IcInvitData data, strFriendMsg friendMsg)
    {
        m_type = type;
        m_invit = data;
        m_friendMsg = friendMsg;
        switch (type)
        {
            case FRIEND_DYNAMIC_BUTTON:
                if (friendMsg != null)
                {
                    SetText(friendMsg.m_szName, friendMsg.m_szMsg);
                }
                break;
            case TEAM_DYNAMIC_BUTTON:
                if (data != null)
                {
                    SetText(data.m_szName, string.Format(Language.Get("FormatTeamInvite"), data.m_szName));
                }
                break;
        }
    }

    private void SetText(string title, string text)
    {
        if (m_title != null)
        {
            m_title.text = title;
        }
        if (m_text != null)
        {
            m_text.text = text;
        }
    }

    private void TriggerAgreeButton(GameObject go)
    {
        Answer(true);
    }

    private void TriggerRefuseButton(GameObject go)
    {
        Answer(false);
    }

    private void Answer(bool bAgree)
    {
        switch (m_type)
        {
            case FRIEND_DYNAMIC_BUTTON:
                if (m_friendMsg != null)
                {
                    CGameWorld.GetSocialityData().SendAnswerFriendMsg(m_friendMsg, bAgree);
                }
                break;
            case TEAM_DYNAMIC_BUTTON:
                if (m_invit != null)
                {
                    CGameWorld.GetTeamInvit().SendAnswer(m_invit, bAgree);
                }
                break;
        }
        m_type = -1;
        m_invit = null;
        m_friendMsg = null;
        gameObject.SetActive(false);

        IcCityHandleUI cityHandle = IcCommonUIManager.Instance.CityHandUIManage;
        if (cityHandle != null)
        {
            cityHandle.UpdateFriendButton();
            cityHandle.UpdateTeamButton();
        }
    }
}
