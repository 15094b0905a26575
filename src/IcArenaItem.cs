/*
 * Shows one arena opponent card and starts a challenge against it. A panel manager fills the card
 * through UpdateInfo, which empties it with Clear and then copies rank, level, name, combat power
 * and icon from the opponent data. The challenge button checks two values on the main role before
 * it asks the arena data manager to fight this opponent.
 */
using UnityEngine;

public class IcArenaItem : MonoBehaviour
{
    private IcArenaPanelManager m_pManage;

    public stArenaData m_pData;

    [SerializeField]
    private UILabel m_pRank;
    [SerializeField]
    private UILabel m_pLvl;
    [SerializeField]
    private UILabel m_pName;
    [SerializeField]
    private UILabel m_pFight;
    [SerializeField]
    private UISprite m_Icon;
    [SerializeField]
    private GameObject m_pButton;

    public int m_iIndex = -1;

    void Start()
    {
        // This is an assignment rather than +=, so the button keeps a single click handler, the
        // challenge routine.
        UIEventListener.Get(m_pButton, -1).onClick = ClickTiaoZhan;        
    }

    public void Clear()
    {
        m_pData = null;
        m_pManage = null;
        
        m_pRank.text = string.Empty;
        m_pLvl.text = string.Empty;
        m_pName.text = string.Empty;
        m_pFight.text = string.Empty;

        m_Icon.enabled = false;
    }

    public void UpdateInfo(IcArenaPanelManager pManage, stArenaData pData)
    {
        // Clearing first means a null opponent or manager leaves a blank card with its icon
        // hidden, not stale values.
        Clear();
        if (pData == null || null == pManage)
        {
            return;
        }
        m_pData = pData;
        m_pManage = pManage;
        
        m_pRank.text = string.Format(Language.Get("RankFormat"), pData.m_iRank);
        m_pLvl.text = string.Format(Language.Get("LvlFormat"), pData.m_iLevel);
        m_pName.text = string.Format("[{0}]", pData.m_szName);
        m_pFight.text = pData.m_iZhanLi.ToString();
        
        m_Icon.enabled = true;
        // The sprite is named after the type id, e.g. type 1001 selects sprite "1001".
        m_Icon.spriteName  = pData.m_iTypeId.ToString();       
    }

    private void OnClick()
    {
        // Hands the stored opponent to the manager, which shows cached detail data or requests it.
        m_pManage.ClickOnePlayer(m_pData);
    }

    private void ClickTiaoZhan(GameObject go)
    {
        // Any remaining pvp cooldown blocks the challenge. After that, the daily pvp count must be
        // at least 1.
        if ( CGameWorld.MainRole().GetPlayerDownTime( EPlayerTime.EPlayerTime_Pvp ) > 0 )
        {
            Language.ShowToClientMsg( EToClientMsg.Msg_Err_Pvp_Time );
            return;
        }

        if (CGameWorld.MainRole().GetDoEven((long)EDailyEvenType.Pvp, (long)EEverydayEvenType.Pvp) < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Pvp);
            return;
        }
        // The map type is set before the fight request, and the player's own rank is recorded
        // after it.
        CGameWorld.GetUIDataManager().VSMapType =  Enum_VsMapType.EVT_JinJiChang;
        CGameWorld.GetArenaDataManage().SendFightPlayerByRank(m_pData);
        CGameWorld.GetUIDataManager().CurrentPvpRank =  CGameWorld.GetArenaDataManage().m_iMyRank;
    }
}
