using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team choice before a hero trial (ShiLian) or an expedition (YuanZheng) fight: the stage's name,
/// up to three heroes that go out (chu zhan; the formation's places 0 to 2 to begin with) and the
/// role's heroes to choose from. Clicking a hero takes it in or out of the team (UpdateChuZhanData);
/// the start button makes the team the role's fight servants and enters the stage's map. On these
/// maps the server does not change the heroes (CNetReceiver r2c_pet_command 30).
/// </summary>
public class IcActivityYuanZhengSelectUI : MonoBehaviour
{
    private const int MAX_CHUZHAN_NUM = 3;

    private const int MODE_NONE = 0;
    private const int MODE_SHILIAN = 1;
    private const int MODE_YUANZHENG = 2;

    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private IcSlot[] m_teamSlots = new IcSlot[MAX_CHUZHAN_NUM];
    [SerializeField]
    private GameObject m_servants;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_startButton;
    [SerializeField]
    private GameObject m_closeButton;

    private int m_iMode = MODE_NONE;
    /// <summary>
    /// The map the start button enters.
    /// </summary>
    private int m_iMapId = 0;
    private List<IcRole> m_team = new List<IcRole>();

    private void Awake()
    {
        if (m_startButton != null)
        {
            UIEventListener.Get(m_startButton).onClick = OnClickStart;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        // Removed in OnDestroy: the manager outlives this panel.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
    }

    private void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
        }
    }

    /// <summary>
    /// Team choice for the trial stage pInfo.
    /// </summary>
    public void ShowShiLianInfo(stHeroShiLianInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        m_iMode = MODE_SHILIAN;
        m_iMapId = pInfo.m_iMapId;
        Show(Language.Get("TextShiLianSelect"));
    }

    /// <summary>
    /// Team choice for the expedition fight on map iMapId.
    /// </summary>
    public void ShowYuanZhengInfo(int iMapId)
    {
        m_iMode = MODE_YUANZHENG;
        m_iMapId = iMapId;
        Show(Language.Get("TextYuanZhengSelect"));
    }

    private void Show(string title)
    {
        if (m_title != null)
        {
            m_title.text = title;
        }
        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_iMapId);
        if (m_mapName != null)
        {
            m_mapName.text = (pMapSetting != null) ? pMapSetting.GetName() : string.Empty;
        }

        m_team.Clear();
        for (int i = 0; i < MAX_CHUZHAN_NUM; ++i)
        {
            IcRole role = CGameWorld.MainRole().GetZhenServant(i);
            if (role != null)
            {
                m_team.Add(role);
            }
        }
        UpdateTeam();
        ShowServants();
    }

    private void ShowServants()
    {
        CUtil.DeleteAllChildren(m_servants);
        if (m_servants == null || m_templateSlot == null)
        {
            return;
        }
        List<IcRole> servants = CGameWorld.MainRole().GetServantRoleList(true);
        for (int i = 0; i < servants.Count; ++i)
        {
            IcSlot slot = CUtil.AddChild(m_servants, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = servants[i];
            }
        }
        UIGrid grid = m_servants.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnSelectedSlot(GameObject go, object pObj)
    {
        // Only the heroes listed by this panel choose the team.
        IcRole role = pObj as IcRole;
        if (role == null || m_servants == null || go == null || go.transform.parent != m_servants.transform)
        {
            return;
        }
        UpdateChuZhanData(role);
    }

    /// <summary>
    /// Takes pRole out of the team if it is in, else into the first free place; a full team
    /// refuses it.
    /// </summary>
    public void UpdateChuZhanData(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        if (m_team.Contains(pRole))
        {
            m_team.Remove(pRole);
        }
        else if (m_team.Count >= MAX_CHUZHAN_NUM)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatChuZhanFull"), MAX_CHUZHAN_NUM));
            return;
        }
        else
        {
            m_team.Add(pRole);
        }
        UpdateTeam();
    }

    private void UpdateTeam()
    {
        for (int i = 0; i < m_teamSlots.Length; ++i)
        {
            if (m_teamSlots[i] != null)
            {
                m_teamSlots[i].ServedObj = (i < m_team.Count) ? m_team[i] : null;
            }
        }
    }

    private void OnClickStart(GameObject go)
    {
        if (m_iMode == MODE_NONE)
        {
            return;
        }
        if (m_team.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSelectHero"));
            return;
        }
        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_iMapId);
        if (pMapSetting == null)
        {
            IcLog.LogError(string.Format("map {0} of the team choice not found.", m_iMapId));
            return;
        }

        List<IcRole> fightServants = CGameWorld.MainRole().m_fightServants;
        fightServants.Clear();
        fightServants.AddRange(m_team);
        IcMapInfoUI.ChangeToMap(pMapSetting);
    }

    private void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
