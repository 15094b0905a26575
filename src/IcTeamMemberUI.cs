using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The friend list of the boss team screen: one row per friend (name, level) with an invite
/// button that invites that friend into the team for the boss the list was opened for.
/// </summary>
public class IcTeamMemberUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_listParent;
    [SerializeField]
    private GameObject m_rowTemplate;
    [SerializeField]
    private GameObject m_closeButton;

    private int m_iBossId = 0;
    private Dictionary<GameObject, IcFriendData> m_rows = new Dictionary<GameObject, IcFriendData>();

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// The row template holds a UILabel named "name", one named "level" and a button named
    /// "invite".
    /// </summary>
    public void UpdateFriendList(List<IcFriendData> friends, int bossId)
    {
        m_iBossId = bossId;
        if (m_listParent == null || m_rowTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_listParent);
        m_rows.Clear();
        for (int i = 0; i < friends.Count; ++i)
        {
            IcFriendData friend = friends[i];
            GameObject go = CUtil.AddChild(m_listParent, m_rowTemplate);
            SetLabel(go, "name", friend.m_szName);
            SetLabel(go, "level", string.Format(Language.Get("FormatLvl"), friend.m_iLevel));
            Transform invite = go.transform.FindChild("invite");
            if (invite != null)
            {
                m_rows[invite.gameObject] = friend;
                UIEventListener.Get(invite.gameObject).onClick = TriggerInviteButton;
            }
        }
        UIGrid grid = m_listParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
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

    /// <summary>
    /// Each friend is invited once: the button hides after a sent invite.
    /// </summary>
    private void TriggerInviteButton(GameObject go)
    {
        IcFriendData friend;
        if (!m_rows.TryGetValue(go, out friend))
        {
            return;
        }
        if (CGameWorld.GetTeamManager().SendInviteFriend(friend.m_iDataId, m_iBossId))
        {
            go.SetActive(false);
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
