using UnityEngine;

/// <summary>
/// The notice tab of the own guild's window: the leader's notice (gong gao) with an input to change
/// it, and the guild's log (ri zhi), one page at a time. The server's answers show the new notice
/// (UpdateGongGao) and the log page's lines (UpdateRiZhi).
/// </summary>
public class IcGuildGongGaoUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_gongGao;
    [SerializeField]
    private UIInput m_gongGaoInput;
    [SerializeField]
    private GameObject m_gongGaoButton;
    [SerializeField]
    private UILabel m_riZhi;
    [SerializeField]
    private GameObject m_prevButton;
    [SerializeField]
    private GameObject m_nextButton;
    /// <summary>
    /// Closes the tab, as the guild window's mercenary tab closes.
    /// </summary>
    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// The log page asked for last, from 0.
    /// </summary>
    private int m_iPage = 0;

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_gongGaoButton != null)
        {
            UIEventListener.Get(m_gongGaoButton).onClick = OnClickGongGao;
        }
        if (m_prevButton != null)
        {
            UIEventListener.Get(m_prevButton).onClick = OnClickPrev;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton).onClick = OnClickNext;
        }
    }

    private void Start()
    {
        UpdateGongGao();
        CGameWorld.GetGuildDataManage().SendLookRiZhi(m_iPage);
    }

    /// <summary>
    /// Shows the guild's notice; the input is emptied.
    /// </summary>
    public void UpdateGongGao()
    {
        if (m_gongGao != null)
        {
            m_gongGao.text = CGameWorld.GetGuildDataManage().GetGongGao();
        }
        if (m_gongGaoInput != null)
        {
            m_gongGaoInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows one page of the log, a line per entry.
    /// </summary>
    public void UpdateRiZhi(string str)
    {
        if (m_riZhi != null)
        {
            m_riZhi.text = str;
        }
    }

    private void OnClickGongGao(GameObject go)
    {
        if (m_gongGaoInput == null || string.IsNullOrEmpty(m_gongGaoInput.text))
        {
            return;
        }
        CGameWorld.GetGuildDataManage().SendSetGongGao(m_gongGaoInput.text);
    }

    private void OnClickPrev(GameObject go)
    {
        if (m_iPage > 0)
        {
            --m_iPage;
            CGameWorld.GetGuildDataManage().SendLookRiZhi(m_iPage);
        }
    }

    private void OnClickNext(GameObject go)
    {
        ++m_iPage;
        CGameWorld.GetGuildDataManage().SendLookRiZhi(m_iPage);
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
