using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero picker: one row per hero of the player, highest level first; SelectType says what a
/// pick is for, and UpdateInfo fills the list for it. Weekly challenge (Type_Challenge): the heroes
/// picked in earlier rounds are left out, and a pick is sent to the challenge. Make panel
/// (Type_Servant): the pick becomes the shared selection and the make panel shows it. Guild
/// mercenary (Type_YongBing): the heroes already lent are left out, and the guild panel asks to
/// lend the pick. The picker closes after a pick.
/// </summary>
public class IcServantSelect : MonoBehaviour
{
    [SerializeField]
    private GameObject m_listParent;
    [SerializeField]
    private GameObject m_servantTemplate;
    [SerializeField]
    private GameObject m_closeButton;

    private EServantSelectType m_selectType;
    private Dictionary<GameObject, IcRole> m_rows = new Dictionary<GameObject, IcRole>();

    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    /// <summary>
    /// Setting it fills the list for the new use.
    /// </summary>
    public EServantSelectType SelectType
    {
        get { return m_selectType; }
        set
        {
            m_selectType = value;
            UpdateInfo();
        }
    }

    public void UpdateInfo()
    {
        if (m_listParent == null || m_servantTemplate == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_listParent);
        m_rows.Clear();

        List<IcRole> servants = CGameWorld.MainRole().GetServantListByLvl();
        for (int i = 0; i < servants.Count; ++i)
        {
            IcRole role = servants[i];
            if (m_selectType == EServantSelectType.Type_Challenge && IsChallengeSelected(role))
            {
                continue;
            }
            if (m_selectType == EServantSelectType.Type_YongBing && IsMecenary(role))
            {
                continue;
            }
            GameObject go = CUtil.AddChild(m_listParent, m_servantTemplate);
            IcSlot slot = go.GetComponentInChildren<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = role;
            }
            m_rows[go] = role;
            UIEventListener.Get(go).onClick = ClickServant;
        }

        UIGrid grid = m_listParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// True when the hero is one of the player's picks of the earlier rounds.
    /// </summary>
    private bool IsChallengeSelected(IcRole role)
    {
        stChallengePlayer myPlayer = CGameWorld.GetChallengeManage().GetPlayerInfo(true);
        if (myPlayer == null || myPlayer.m_pServant == null)
        {
            return false;
        }
        for (int i = 0; i < myPlayer.m_pServant.Length; ++i)
        {
            CBaseCreature picked = myPlayer.m_pServant[i];
            if (picked != null && picked.m_iDataId == role.m_iDataId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the hero is already lent to the guild as a mercenary.
    /// </summary>
    private static bool IsMecenary(IcRole role)
    {
        List<stGuildMecenary> mine = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        for (int i = 0; i < mine.Count; ++i)
        {
            if (mine[i] != null && mine[i].m_iDataId == role.m_iDataId)
            {
                return true;
            }
        }
        return false;
    }

    private void ClickServant(GameObject go)
    {
        IcRole role;
        if (!m_rows.TryGetValue(go, out role))
        {
            return;
        }
        switch (m_selectType)
        {
            case EServantSelectType.Type_Challenge:
                if (!CGameWorld.GetChallengeManage().SendSelectServant(role.m_iDataId))
                {
                    return;
                }
                break;
            case EServantSelectType.Type_Servant:
                {
                    CGameWorld.GetUIDataManager().SelectRole = role;
                    IcMakePanelManage makePanel = IcCommonUIManager.Instance.MakePanelManage;
                    if (makePanel != null)
                    {
                        makePanel.SelectRoleUpdateInfo();
                    }
                }
                break;
            case EServantSelectType.Type_YongBing:
                {
                    IcMyGuildPanelManage guildPanel = IcCommonUIManager.Instance.MyGuildPanelManage;
                    if (guildPanel != null)
                    {
                        guildPanel.SelServantAddYongBing(role);
                    }
                }
                break;
        }
        Close();
    }

    private void TriggerCloseButton(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// The challenge screen keeps its picker and shows it again; the others make a new one each
    /// time, so theirs is destroyed.
    /// </summary>
    private void Close()
    {
        if (m_selectType == EServantSelectType.Type_Challenge)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
