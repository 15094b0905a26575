using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild list window (guildpanel), where a role without a guild asks to join one or creates
/// one: one line per guild (name and level) with a join button, and the name and declaration of a
/// new guild. It closes when the role has joined (IcCommonUIManager.GetGuildPanel); a guild made
/// opens the role's guild window (IcGuildDataManage.CreateGuild).
/// </summary>
public class IcGuildPanelManage : MonoBehaviour
{
    /// <summary>
    /// Guilds asked for at once, from the best.
    /// </summary>
    private const int LIST_COUNT = 10;

    [SerializeField]
    private GameObject m_listParent;
    /// <summary>
    /// A guild line: a label, and under it the button named "join".
    /// </summary>
    [SerializeField]
    private GameObject m_guildTemplate;
    [SerializeField]
    private UIInput m_nameInput;
    [SerializeField]
    private UIInput m_xuanYanInput;
    [SerializeField]
    private GameObject m_createButton;
    [SerializeField]
    private GameObject m_closeButton;

    private void Start()
    {
        if (m_createButton != null)
        {
            UIEventListener.Get(m_createButton).onClick = OnClickCreate;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        UpdateGuildList();
        CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, LIST_COUNT);
    }

    /// <summary>
    /// One line per guild of the last list: "name Lv.level".
    /// </summary>
    public void UpdateGuildList()
    {
        CUtil.DeleteAllChildren(m_listParent);
        if (m_listParent == null || m_guildTemplate == null)
        {
            return;
        }
        List<stGuildData> list = CGameWorld.GetGuildDataManage().GetGuildList();
        for (int i = 0; i < list.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_listParent, m_guildTemplate);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Format("{0}  Lv.{1}", list[i].m_iStrName, list[i].m_iLvl);
            }
            Transform join = go.transform.Find("join");
            if (join != null)
            {
                UIEventListener.Get(join.gameObject, list[i].m_iDataId).onClickIndex = OnClickJoin;
            }
        }
        UIGrid grid = m_listParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnClickJoin(GameObject go, int iGuildId)
    {
        CGameWorld.GetGuildDataManage().SendJoinGuild(iGuildId);
    }

    private void OnClickCreate(GameObject go)
    {
        if (m_nameInput == null || string.IsNullOrEmpty(m_nameInput.text))
        {
            return;
        }
        CGameWorld.GetGuildDataManage().SendCreateGuild(m_nameInput.text, m_xuanYanInput != null ? m_xuanYanInput.text : string.Empty, 0);
    }

    private void OnClickClose(GameObject go)
    {
        Close();
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// Closes the window and drops the callbacks it registered.
    /// </summary>
    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.GUILD_PANEL);
        CGameWorld.GetUIDataManager().CloseShowPanel(LorviVanDefine.GUILD_PANEL);
    }
}
