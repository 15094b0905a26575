using UnityEngine;

/// <summary>
/// The donation (juan xian) tab of the own guild's window: the guild's level and experience to the
/// next level, and one button per kind of donation (0 gold, 1 gems). The server's answer shows the
/// guild's new level and experience (UpdateJuanXianInfo).
/// </summary>
public class IcGuildJuanXianUI : MonoBehaviour
{
    private const int JUANXIAN_GOLD = 0;
    private const int JUANXIAN_GEM = 1;

    [SerializeField]
    private UILabel m_guildLevel;
    [SerializeField]
    private UILabel m_guildExp;
    [SerializeField]
    private GameObject m_goldButton;
    [SerializeField]
    private GameObject m_gemButton;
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
        if (m_goldButton != null)
        {
            UIEventListener.Get(m_goldButton, JUANXIAN_GOLD).onClickIndex = OnClickJuanXian;
        }
        if (m_gemButton != null)
        {
            UIEventListener.Get(m_gemButton, JUANXIAN_GEM).onClickIndex = OnClickJuanXian;
        }
    }

    private void Start()
    {
        IcGuildDataManage data = CGameWorld.GetGuildDataManage();
        UpdateJuanXianInfo(data.GetMyGuildLevel(), data.GetMyGuildExp());
    }

    /// <summary>
    /// Shows guild level iLvl and experience iExp of the level's need, "exp/need".
    /// </summary>
    public void UpdateJuanXianInfo(int iLvl, int iExp)
    {
        if (m_guildLevel != null)
        {
            m_guildLevel.text = string.Format("Lv.{0}", iLvl);
        }
        if (m_guildExp != null)
        {
            m_guildExp.text = string.Format("{0}/{1}", iExp, CGameWorld.GetGuildDataManage().GetLevelGuildExe(iLvl));
        }
    }

    private void OnClickJuanXian(GameObject go, int iType)
    {
        CGameWorld.GetGuildDataManage().SendJuanXian(iType);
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
