/*
 * Shows the three-member roster of a team boss fight, with the map name and description, and
 * toggles between the create and match button groups. IcTeamPanelManage calls InitDate with the
 * mode (0 create, 1 match), the boss and whether the player owns the team. That call stores them,
 * refreshes the buttons and roster, and fetches the team manager. Start wires the buttons and
 * registers this object on IcCommonUIManager, where other code can reach UpdateTeamPlayer and
 * UpdateCoolDown. The roster stays hidden in both refreshes until InitDate has set a mode. Closing
 * sends a leave request and then hides or destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IcTeamSelectedUI :MonoBehaviour
{
    //Icon、name、lv、战斗力、数量

    private const int CREATE_TEAM = 0;
    private const int AUTO_MATCH = 1;

    private const int BUTTON_INVATE_FRIEND = 0;
    private const int BUTTON_INVITE_GUILD_MEMBER = 1;
    private const int BUTTON_INTO_MAP = 2;
    /// <summary>
    /// The three team buttons are looked up by the indices above, so the array needs exactly these
    /// slots filled.
    /// </summary>
    private const int MAX_CURRENT_BUTTON_NUM = 3;

    private List<IcFriendData> m_friendList = new List<IcFriendData>();

    private CBigBossBaseInfo m_pBossInfo;
    private bool m_isShouHuGodess = false;

    private IcTeamManager teamManager;

    //member cell
    [SerializeField]
    private IcTeamMemberUI m_memUI;

    //team member
    private CBigBossPlayer[] m_pPlayer = new CBigBossPlayer[3];
    private IcRole[] m_role = new IcRole[3];
	
    private CBigBossBaoMing m_nowBigBoss;

    //////get from data
    [SerializeField]
    private GameObject[] m_roleObj = new GameObject[3];
    [SerializeField]
    private UISprite[] m_icons = new UISprite[3];
    [SerializeField]
    private UILabel[] m_roleName = new UILabel[3];
    [SerializeField]
    private UILabel[] m_roleLvl = new UILabel[3];
    [SerializeField]
    private UILabel[] m_roleFight = new UILabel[3];
    //--------------------------
	
	//indicator cell
    int time = -1;
    //judge this is create or match
    private int m_createOrMatch = -1;
    [SerializeField]
    private UnityEngine.GameObject[] m_currentTeamButtons = new GameObject[MAX_CURRENT_BUTTON_NUM];

    [SerializeField]
    private UILabel m_quickIntoTip;
    [SerializeField]
    private UILabel m_createTip;

    [SerializeField]
    private BoxCollider m_collider;

    private bool m_isowner;
    [SerializeField]
    private GameObject m_createButtonInfo;
    [SerializeField]
    private GameObject m_matchButtonInfo;
    [SerializeField]
    private UILabel m_mapName;
    [SerializeField]
    private UILabel m_mapDesc;

    [SerializeField]
    private GameObject m_buttonClose;

    [SerializeField]
    private GameObject m_currentMap;

    //init
    private void Start()
    {
        InitButtons();
        IcCommonUIManager.Instance.TeamSelectedUIManage = this;
        // Does nothing if teamManager has not been fetched yet, which happens only inside Init.
        UpdateTeamPlayer();
    }

    private void OnDestroy()
    {
        // Clears the registration made in Start so the shared manager holds no destroyed object.
        IcCommonUIManager.Instance.TeamSelectedUIManage = null;
    }

    public void InitDate(int index,CBigBossBaseInfo pInfo,bool isOwner,bool isShouHuGodess = false)
    {
        m_createOrMatch = index;
        m_pBossInfo = pInfo;
        m_isowner = isOwner;
        // Defaults to false, which makes closing hide the panel rather than destroy it.
        m_isShouHuGodess = isShouHuGodess;
        Init();
    }
    private void Init()
    {
        UpdateCurrentTeamButtonInfo();
        UpdateTeamMemberInfo();
        // Fetched after the two refreshes, so the first roster refresh uses the player array as it
        // stood before.
        teamManager = CGameWorld.GetTeamManager();
    }

    private void UpdateFriendList()
    {
        m_friendList = CGameWorld.GetSocialityData().GetFriendList(true, true);
        // With no friends, a prompt is queued and the member list is not opened.
        if (m_friendList.Count == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextGoAddFriend"));
            return;
        }
        if (m_memUI == null)
        {
            return;
        }
        m_memUI.gameObject.SetActive(true);
        // The boss id goes along with the friends, so the list is tied to this boss.
        m_memUI.UpdateFriendList(m_friendList, m_pBossInfo.m_iId);
    }

    public void UpdateTeamPlayer()
    {
        if (teamManager != null)
        {
            m_nowBigBoss = teamManager.GetNowBigBoss();
            if (m_nowBigBoss != null)
            {
                // Replaces the local array with the team manager's array; when no current boss
                // exists, the previous players stay.
                m_pPlayer = m_nowBigBoss.m_pPlayer;
            }
            UpdateTeamMemberInfo();
        }
    }

    private void UpdateTeamMemberInfo()
    {
        if (m_createOrMatch == -1)
        {
            return;
        }
        // Fills each slot that has a player and hides each empty one.
        for (int i = 0; i < 3; ++i)
        {
            if (m_pPlayer[i] != null)
            {
                m_roleObj[i].SetActive(true);
                m_roleName[i].text = m_pPlayer[i].m_szName;
                
                //形如：Lv.100
                m_roleLvl[i].text = string.Format(Language.Get("LvlFormat"), m_pPlayer[i].m_iLvl);
                
                //形如：9999
                m_roleFight[i].text = string.Format("{0}", m_pPlayer[i].m_iZhanLi);

                // The role type id, as text, is the icon's sprite name.
                m_icons[i].spriteName = m_pPlayer[i].m_iTypeId.ToString();
            }
            else
            {
                m_roleObj[i].SetActive(false);
            }
        }
    }

    //timer cell will call this
    public void UpdateCoolDown(int cdTime)
    {
        // The collider is enabled for the countdown and disabled again when SetTime finishes.
        ColliderZZ = true;
        // Started by name, with the seconds passed as its argument.
        StartCoroutine("SetTime",cdTime);
    }

    private string QuickIntoTip
    {
        set
        {
            if (m_quickIntoTip != null)
            {
                m_quickIntoTip.text = value;
            }
        }
    }

    private string CreateTip
    {
        set
        {
            if (m_createTip != null)
            {
                m_createTip.text = value;
            }
        }
    }

    private bool ColliderZZ
    {
        set
        {
            if(m_collider != null)
            {
                m_collider.enabled = value;
            }
        }
    }

    /// <summary>
    /// Once per frame, both tips show the remaining seconds rounded up, so 2.4 seconds reads as 3.
    /// The count drops by the frame time until it reaches zero or below, then the collider is
    /// turned off. A starting value of zero or less turns it off at once.
    /// </summary>
    private IEnumerator SetTime(float cdTime)
    {
        while (cdTime > 0)
        {
            QuickIntoTip = string.Format(Language.Get("FormatTimeIntoMap"),Mathf.Ceil(cdTime));
            CreateTip = string.Format(Language.Get("FormatTimeIntoMap"), Mathf.Ceil(cdTime)); ;
            cdTime -= Time.deltaTime;
            yield return null;
        }
        ColliderZZ = false;
    }

    private string MapName
    {
        set
        {
            if (m_mapName != null)
            {
                m_mapName.text = value;
            }
        }
    }

    private string MapDesc
    {
        set
        {
            if (m_mapDesc != null)
            {
                m_mapDesc.text = value;
            }
        }
    }
    //cell func
    void UpdateCurrentTeamButtonInfo()
    {
        // Reads m_pBossInfo without a null check, so InitDate must supply a boss.
        IcMapSetting pMapInfo = CGameWorld.GetSceneManager().GetMapSetting(m_pBossInfo.m_iMapId);
        if (pMapInfo != null)
        {
            MapName = pMapInfo.GetName();
            MapDesc = pMapInfo.GetMapDesc();
        }
        // The map text is filled even before a mode is set; only the button groups wait for it.
        if (m_createOrMatch == -1)
        {
            return;
        }

        // A player who does not own the team always sees the match group, whatever the mode.
        if (!m_isowner)
        {
            m_matchButtonInfo.SetActive(true);
            m_createButtonInfo.SetActive(false);
        }
        else if (m_createOrMatch == CREATE_TEAM)
        {
            m_createButtonInfo.SetActive(true);
            m_matchButtonInfo.SetActive(false);
        }
        else
        {
            m_matchButtonInfo.SetActive(true);
            m_createButtonInfo.SetActive(false);
        }
    }

    //button func
    private void InitButtons()
    {
        // If any of the three team buttons is missing, none are wired, and the close button is
        // skipped too because this return comes first.
        if (IsCurrentTeamButtonNull())
        {
            return;
        }
        // Plain assignment replaces any earlier onClick handler on these buttons.
        UIEventListener.Get(m_currentTeamButtons[BUTTON_INVATE_FRIEND]).onClick = TriggerInviteFriend;
        UIEventListener.Get(m_currentTeamButtons[BUTTON_INVITE_GUILD_MEMBER]).onClick = TriggerInvateGuildMember;
        UIEventListener.Get(m_currentTeamButtons[BUTTON_INTO_MAP]).onClick = TriggerIntoMap;

        //close button
        if (m_buttonClose!=null)
        {
            UIEventListener.Get(m_buttonClose).onClick = TriggerButtonClose;
        }
    }

    private bool IsCurrentTeamButtonNull()
    {
        for (int i = 0;i < MAX_CURRENT_BUTTON_NUM; ++ i)
        {
            if(m_currentTeamButtons[i] == null)
            {
                return true;
            }
        }
        return false;
    }
    private void TriggerInviteFriend(GameObject go)
    {
        // Hides the map view before the friend list is shown in the same area.
        if(m_currentMap != null && m_currentMap.activeSelf)
        {
            m_currentMap.SetActive(false);
        }
        UpdateFriendList();
    }

    private void TriggerInvateGuildMember(GameObject go)
    {
        if (m_currentMap != null && m_currentMap.activeSelf)
        {
            m_currentMap.SetActive(false);
        }
        // Guild invites only show a localized notice.
        IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
    }

    public void TriggerIntoMap(GameObject go)
    {
        // The begin request is sent only when a boss has been set through InitDate.
        if(m_pBossInfo != null)
        {
            IcMapSetting mapInfo = CGameWorld.GetSceneManager().GetMapSetting(m_pBossInfo.m_iMapId);
            CGameWorld.GetTeamManager().SendBeginFriendBigBoss();
        }
    }

    private void ShowCurrentTeamButtonInfo()
    {
    }

    private void TriggerButtonClose(GameObject go)
    {
        
		if (!m_isShouHuGodess)
        {
            // If the leave request cannot be sent, the panel stays as it is.
            if (!CGameWorld.GetTeamManager().SendLeaveBigBoss())
            {
                return;
            }
            gameObject.SetActive(false);
            IcTeamInvit teaminvit = CGameWorld.GetTeamInvit();

            if (teaminvit != null)
            {
                // Clears the pending team invite data once the player has left.
                teaminvit.CurrentData = null;
            }
        }
        else
        {
            if (!CGameWorld.GetTeamManager().SendLeaveBigBoss())
            {
                return;
            }
            // In this mode the whole object is destroyed rather than hidden.
            CUtil.Destroy(this.gameObject);
        }
    }
}
