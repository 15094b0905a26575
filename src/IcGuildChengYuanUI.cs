using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The members tab of the own guild's window: one line per member (name, level, post, online),
/// and an operation part for the member clicked last (promote, demote, expel), which the leader
/// uses. The server's answer to an operation asks for the list again and closes the operation part
/// (OperatePartEnable false).
/// </summary>
public class IcGuildChengYuanUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_memberParent;
    /// <summary>
    /// A member line: a clickable label.
    /// </summary>
    [SerializeField]
    private GameObject m_memberTemplate;
    [SerializeField]
    private GameObject m_operatePart;
    [SerializeField]
    private UILabel m_operateName;
    [SerializeField]
    private GameObject m_upButton;
    [SerializeField]
    private GameObject m_downButton;
    [SerializeField]
    private GameObject m_kickButton;
    /// <summary>
    /// Closes the tab, as the guild window's mercenary tab closes.
    /// </summary>
    [SerializeField]
    private GameObject m_closeButton;

    private stGuildPlayer m_pSelMember;

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_upButton != null)
        {
            UIEventListener.Get(m_upButton).onClick = OnClickUp;
        }
        if (m_downButton != null)
        {
            UIEventListener.Get(m_downButton).onClick = OnClickDown;
        }
        if (m_kickButton != null)
        {
            UIEventListener.Get(m_kickButton).onClick = OnClickKick;
        }
    }

    private void Start()
    {
        OperatePartEnable = false;
        UpdateAllMemberList();
        CGameWorld.GetGuildDataManage().LookAllMember();
    }

    /// <summary>
    /// Shows or hides the operation part; hiding it forgets the member.
    /// </summary>
    public bool OperatePartEnable
    {
        set
        {
            if (!value)
            {
                m_pSelMember = null;
            }
            if (m_operatePart != null)
            {
                m_operatePart.SetActive(value);
            }
        }
    }

    /// <summary>
    /// One line per member: "name Lv.level post", grey when off line.
    /// </summary>
    public void UpdateAllMemberList()
    {
        CUtil.DeleteAllChildren(m_memberParent);
        if (m_memberParent == null || m_memberTemplate == null)
        {
            return;
        }
        List<stGuildPlayer> list = CGameWorld.GetGuildDataManage().GetMemberList();
        for (int i = 0; i < list.Count; ++i)
        {
            stGuildPlayer member = list[i];
            GameObject go = CUtil.AddChild(m_memberParent, m_memberTemplate);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Format("{0}  Lv.{1}  {2}", member.m_szName, member.m_iLevel, Language.Get(string.Format("GuildPost_{0}", member.m_iPost)));
                label.color = member.m_bOnline ? IcColorDB.white : IcColorDB.gray;
            }
            UIEventListener.Get(go, i).onClickIndex = OnClickMember;
        }
        UIGrid grid = m_memberParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnClickMember(GameObject go, int iIndex)
    {
        List<stGuildPlayer> list = CGameWorld.GetGuildDataManage().GetMemberList();
        if (iIndex < 0 || iIndex >= list.Count || list[iIndex].m_iDataId == CGameWorld.MainRole().m_iDataId)
        {
            return;
        }
        m_pSelMember = list[iIndex];
        OperatePartEnable = true;
        if (m_operateName != null)
        {
            m_operateName.text = m_pSelMember.m_szName;
        }
    }

    private void OnClickUp(GameObject go)
    {
        if (m_pSelMember != null)
        {
            CGameWorld.GetGuildDataManage().SendChangePost(m_pSelMember.m_iDataId, m_pSelMember.m_iPost + 1);
        }
    }

    private void OnClickDown(GameObject go)
    {
        if (m_pSelMember != null && m_pSelMember.m_iPost > 0)
        {
            CGameWorld.GetGuildDataManage().SendChangePost(m_pSelMember.m_iDataId, m_pSelMember.m_iPost - 1);
        }
    }

    private void OnClickKick(GameObject go)
    {
        if (m_pSelMember != null)
        {
            CGameWorld.GetGuildDataManage().SendKickMember(m_pSelMember.m_iDataId);
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
        }
    }
}
