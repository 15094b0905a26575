/*
 * Drives the team boss panel. On start it builds one item per team boss from a template, lays them
 * out in a grid and preselects a boss for the main role's level. Selecting a boss, either here or
 * through IcCommonUIManager's onIndexObj event, stores its info, moves the highlight sprite onto
 * that item and shows its map. SetCurrentTeam then either sends a create or quick-join request as
 * owner, or takes the boss from the team manager's current entry, and hands the result to
 * IcTeamSelectedUI. The close button removes the registered window or destroys this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTeamPanelManage : MonoBehaviour 
{ 
    //const
    private const int CREATE_TEAM =0;
    private const int QUICK_TEAM =1;
    
    private const string EASY_ICON = "icon_003";
    private const string NORMAL_ICON = "icon_004";
    private const string HARD_ICON = "icon_005";
    
    private CBigBossBaseInfo m_pBossInfo;
    
    //level list obj
    [SerializeField]
    private GameObject m_bossLevels;
    [SerializeField]
    private GameObject m_bossLevel;
    /// <summary>
    /// Filled in InitBossLevelList with one item per boss, in the same order as the boss list.
    /// </summary>
    private GameObject[] m_mapBossObjs;
    [SerializeField]
    private UISprite m_teamLevelEffect;
    [SerializeField]
    private GameObject m_selectDungeonMap;
    [SerializeField]
    private IcTeamSelectedUI m_teamSelectUI;

    [SerializeField]
    private GameObject m_teamLevelPanel;
    [SerializeField]
    private GameObject m_currentLevelPanel;

    //current dungeon
    [SerializeField]
    private UILabel m_currentDungeonName;
    [SerializeField]
    private UISprite m_currentDungeonIcon;

    [SerializeField]
    private GameObject m_buttonClose;
    
    private void Start()
    {
        InitButtons();
        InitBossLevelList();

        // Paired with the removal in OnDestroy so the shared manager stops calling into this panel
        // after it is gone.
        IcCommonUIManager.Instance.onIndexObj += TriggerSelectedLevel;
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.onIndexObj -= TriggerSelectedLevel;
    }

    private void InitBossLevelList()
    {
        // Returns only when both are unassigned; the rest of the method needs both the parent and
        // the template.
        if (m_bossLevels == null && m_bossLevel == null)
        {
            return;
        }
        List<CBigBossBaseInfo> items = CGameWorld.GetSceneManager().FindBigBossList(EBigBossType.Team);
        
        m_mapBossObjs = new GameObject[items.Count];
        for (int i = 0; i < items.Count; ++i)
        {
            // Each item is a new child of m_bossLevels made from the m_bossLevel template.
            GameObject newObj = CUtil.AddChild(m_bossLevels, m_bossLevel);
            m_mapBossObjs[i] = newObj;
            IcTeamLevelUI teamLuv = newObj.GetComponent<IcTeamLevelUI>();
            if (null != teamLuv)
            {
                teamLuv.UpdateData(items[i]);
            }
        }

        // Reposition lays out the newly added children when the parent has a UIGrid.
        if (m_bossLevels.GetComponent<UIGrid>() != null)
        {
            m_bossLevels.GetComponent<UIGrid>().Reposition();
        }
        int zdl = CGameWorld.MainRole().GetLevel();
        int nIndex = 0;
        // Scans for the entry just before the first later entry whose m_iFbLvl exceeds the role's
        // level. With levels 10, 20 and 30 and a role at 25, it stops at 20. At 5 it stays on the
        // first entry. At 40 it ends on the last. The boss list must not be empty, since items[0]
        // is read.
        for (; nIndex < items.Count-1; nIndex++)
        {
            if (items[nIndex + 1].m_iFbLvl > zdl)
            {
                break;
            }
        }
        TriggerSelectedLevel(items[nIndex].m_iId,m_mapBossObjs[nIndex]);
    }

    private void TriggerSelectedLevel(int iId,GameObject go)
    {
        m_pBossInfo = CGameWorld.GetSceneManager().FindBigBoss(iId);

        if (m_teamLevelEffect != null)
        {
            // Reparents the highlight onto the chosen item so it follows that item in the grid.
            m_teamLevelEffect.cachedTransform.parent = go.transform;
            m_teamLevelEffect.cachedTransform.localPosition = new Vector3(0, -59, -10);
            // Toggling the sprite off and on runs its disable and enable handling again under the
            // new parent.
            m_teamLevelEffect.enabled = false;
            m_teamLevelEffect.enabled = true;
        }
        
        UpdateDungeonInfo();
    }

    private void UpdateDungeonInfo()
    {
		if (m_selectDungeonMap != null)
		{
			IcTeamMapUI map = m_selectDungeonMap.GetComponent<IcTeamMapUI>();
			if (map != null)
			{
				map.InitMap(m_pBossInfo.m_iMapId);
			}
		}
    }

    //isOnwer is host or join
    //index is create or quick
    public void SetCurrentTeam(int index,bool isOwner = true)
    {
        // Any index other than 0 or 1 is ignored and nothing is shown.
        if (index != 0 && index != 1)
        {
            return;
        }
        if (isOwner)
        {
            if (m_pBossInfo == null)
            {
                return;
            }
            IcTeamManager teamManager = CGameWorld.GetTeamManager();
            if (teamManager == null)
            {
                return;
            }
            if (index == 0)
            {
                // If the create request cannot be sent, the method stops before the team panel is
                // shown.
                if (!teamManager.SendCreateFriendBigBoss((short)m_pBossInfo.m_iId))
                {
                    return;
                }
            }
            else
            {
                // Quick join needs at least one remaining count for this daily event; otherwise a
                // client message is shown and nothing is sent.
                if (CGameWorld.MainRole().GetDoEven((int)EEvenType.EEVENTYPE_PUBBOSSTIME,(int)EDoEvenType.EDOEVEN_PMT_BOSS) < 1)
                {
                    Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
                    return;
                }
                if (!teamManager.SendAddBigBoss((short)m_pBossInfo.m_iId))
                {
                    return;
                }
            }
        }
        else
        {
            CBigBossBaoMing pBigBossBaoMing = CGameWorld.GetTeamManager().GetNowBigBoss();
            if (pBigBossBaoMing != null)
            {
                // If the team manager has no current boss, the previously selected boss info is
                // kept.
                m_pBossInfo = pBigBossBaoMing.m_pInfo;
            }
        }
        if (m_currentLevelPanel != null)
        {
			m_currentLevelPanel.SetActive(true);
            // Both this and InitDate read m_pBossInfo, so it must be set by one of the branches
            // above.
            UpdateCurrentLevelInfo();
        }

        if (m_teamSelectUI != null)
        {
            m_teamSelectUI.enabled = true;
            // The panel is enabled before InitDate, so its Start runs after InitDate has stored
            // the mode and boss.
            m_teamSelectUI.InitDate(index, m_pBossInfo,isOwner);
        }
    }

    private string CurrentDungeonName
    {
        set
        {
            if (m_currentDungeonName != null)
            {
                m_currentDungeonName.text = value;
            }
        }
    }

    private string CurrentDungeonIcon
    {
        set
        {
            if (m_currentDungeonIcon != null)
            {
                m_currentDungeonIcon.spriteName = value;
            }
        }
    }

    private void UpdateCurrentLevelInfo()
    {
        IcDungeonInfo pInfo = CGameWorld.GetSceneManager().GetDungeonInfo(m_pBossInfo.m_iMapId);
        if (pInfo != null)
        {
            CurrentDungeonName = pInfo.GetName();
            // The dungeon id, as text, is used as the icon's sprite name.
            CurrentDungeonIcon = pInfo.id.ToString();
        }
    }

    private void InitButtons()
    {
        //close button
        if (m_buttonClose != null)
        {
            // Plain assignment replaces any onClick handler already on the button.
            UIEventListener.Get(m_buttonClose).onClick = TriggerButtonClose; ;
        }
    }

    private void TriggerButtonClose(GameObject go)
    {
        // When the panel is a registered window it is closed through the UI manager and the
        // current map's window is restored; otherwise this object is destroyed directly.
        if (CGameWorld.GetUIManager().GetWindow("teamPanel") != null)
        {
            IcCommonUIManager.Instance.DeleteWindow("teamPanel");
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(),true);
        }
        else
        {
            CUtil.Destroy(gameObject);
        }
    }
}
