using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The management tab of the own guild's window: the players asking to join, each line with an
/// allow and a refuse button, and the guild's declaration (xuanyan) with an input to change it.
/// The guild data manager holds the lists and sends the answers; the server's answers refresh the
/// tab (UpdateRequestFormAllowOrRefuse, UpdateXuanYan).
/// </summary>
public class IcGuildGuanLiUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_requestParent;
    /// <summary>
    /// A request line: a label, and under it the buttons named "allow" and "refuse".
    /// </summary>
    [SerializeField]
    private GameObject m_requestTemplate;
    [SerializeField]
    private UILabel m_xuanYan;
    [SerializeField]
    private UIInput m_xuanYanInput;
    [SerializeField]
    private GameObject m_xuanYanButton;
    /// <summary>
    /// Closes the tab, as the guild window's mercenary tab closes.
    /// </summary>
    [SerializeField]
    private GameObject m_closeButton;

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_xuanYanButton != null)
        {
            UIEventListener.Get(m_xuanYanButton).onClick = OnClickXuanYan;
        }
    }

    private void Start()
    {
        UpdateXuanYanLabel();
        UpdateRequestList();
        CGameWorld.GetGuildDataManage().LookRequestList();
    }

    /// <summary>
    /// One line per player asking to join: "name Lv.level".
    /// </summary>
    public void UpdateRequestList()
    {
        CUtil.DeleteAllChildren(m_requestParent);
        if (m_requestParent == null || m_requestTemplate == null)
        {
            return;
        }
        List<stGuildPlayer> list = CGameWorld.GetGuildDataManage().GetRequestList();
        for (int i = 0; i < list.Count; ++i)
        {
            stGuildPlayer player = list[i];
            GameObject go = CUtil.AddChild(m_requestParent, m_requestTemplate);
            UILabel label = go.GetComponent<UILabel>();
            if (label != null)
            {
                label.text = string.Format("{0}  Lv.{1}", player.m_szName, player.m_iLevel);
            }
            Transform allow = go.transform.Find("allow");
            if (allow != null)
            {
                UIEventListener.Get(allow.gameObject, player.m_iDataId).onClickIndex = OnClickAllow;
            }
            Transform refuse = go.transform.Find("refuse");
            if (refuse != null)
            {
                UIEventListener.Get(refuse.gameObject, player.m_iDataId).onClickIndex = OnClickRefuse;
            }
        }
        UIGrid grid = m_requestParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// The server took or refused the player iDataId: the player leaves the list.
    /// </summary>
    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        CGameWorld.GetGuildDataManage().RemoveRequest(iDataId);
        UpdateRequestList();
    }

    /// <summary>
    /// The declaration was changed: the tab shows it and the input is emptied.
    /// </summary>
    public void UpdateXuanYan()
    {
        if (m_xuanYanInput != null)
        {
            CGameWorld.GetGuildDataManage().SetXuanYan(m_xuanYanInput.text);
            m_xuanYanInput.text = string.Empty;
        }
        UpdateXuanYanLabel();
    }

    private void UpdateXuanYanLabel()
    {
        if (m_xuanYan != null)
        {
            m_xuanYan.text = CGameWorld.GetGuildDataManage().GetXuanYan();
        }
    }

    private void OnClickAllow(GameObject go, int iDataId)
    {
        CGameWorld.GetGuildDataManage().SendAllowJoin(iDataId, true);
    }

    private void OnClickRefuse(GameObject go, int iDataId)
    {
        CGameWorld.GetGuildDataManage().SendAllowJoin(iDataId, false);
    }

    private void OnClickXuanYan(GameObject go)
    {
        if (m_xuanYanInput == null || string.IsNullOrEmpty(m_xuanYanInput.text))
        {
            return;
        }
        CGameWorld.GetGuildDataManage().SendSetXuanYan(m_xuanYanInput.text);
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
