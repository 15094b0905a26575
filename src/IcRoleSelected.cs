using UnityEngine;

/// <summary>
/// The role list of the account (the "selectaccount" window): one row per role with its name and
/// level, as IcGameHandler keeps them; a click on a row enters the game with that role. It
/// registers itself as IcCommonUIManager.RoleSelectedManage while it exists, so the login answers
/// can refresh it (after a role is deleted).
/// </summary>
public class IcRoleSelected : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_rows = new GameObject[3];
    [SerializeField]
    private UILabel[] m_names = new UILabel[3];
    [SerializeField]
    private UILabel[] m_levels = new UILabel[3];

    void Start()
    {
        IcCommonUIManager.Instance.RoleSelectedManage = this;
        for (int i = 0; i < m_rows.Length; ++i)
        {
            if (m_rows[i] != null)
            {
                UIEventListener.Get(m_rows[i], i).onClickIndex += ClickRole;
            }
        }
        Refresh();
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.RoleSelectedManage == this)
        {
            IcCommonUIManager.Instance.RoleSelectedManage = null;
        }
    }

    /// <summary>
    /// Shows the account's roles; rows past the last role are hidden.
    /// </summary>
    public void Refresh()
    {
        IcGameHandler handler = CGameWorld.GetGameHandler();
        int count = handler.GetPlayerRoleCount();
        for (int i = 0; i < m_rows.Length; ++i)
        {
            bool bShow = i < count;
            if (m_rows[i] != null)
            {
                m_rows[i].SetActive(bShow);
            }
            if (!bShow)
            {
                continue;
            }
            if (i < m_names.Length && m_names[i] != null)
            {
                m_names[i].text = handler.GetPlayerRoleName(i);
            }
            if (i < m_levels.Length && m_levels[i] != null)
            {
                m_levels[i].text = string.Format(Language.Get("FormatLvl"), handler.GetPlayerRoleLevel(i));
            }
        }
    }

    private void ClickRole(GameObject go, int index)
    {
        if (index < CGameWorld.GetGameHandler().GetPlayerRoleCount())
        {
            CGameWorld.GetGameHandler().SelectRole(index);
        }
    }
}
