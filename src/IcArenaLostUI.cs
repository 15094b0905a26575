/*
 * Runs the arena defeat screen, with buttons to return to the city, revive in place, or jump to a
 * forge, attribute or lottery panel, and it shows the rewards of the lost fight. Start wires the
 * buttons and then reads the pvp result from the arena data manager. Rewards are filled in only
 * when that result exists. The three shortcut buttons reuse BackToCity and then overwrite the
 * panel choice it made, so the last assignment decides which panel opens.
 */
using UnityEngine;

public class IcArenaLostUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_backToCityButton;
    [SerializeField]
    private GameObject m_bakcToLocalButton;
    [SerializeField]
    private GameObject m_zhuZhaoButton;
    [SerializeField]
    private GameObject m_roleButton;
    [SerializeField]
    private GameObject m_prepareButton;
    
    private stArenaAwardData m_arenaAwardData;

    [SerializeField]
    private UILabel m_awardGold;
    [SerializeField]
    private UILabel m_awardJinjiDot;
    [SerializeField]
    private IcCombatSettlementServantUI[] m_servants = new IcCombatSettlementServantUI[3];


    void Start()
    {
        // If either return button is missing, nothing else is wired and no reward data is read.
        if (m_backToCityButton == null || m_bakcToLocalButton == null)
        {
            return;
        }

        UIEventListener.Get(m_backToCityButton).onClick = BackToCity;
        UIEventListener.Get(m_bakcToLocalButton).onClick = BackToLocal;
        InitStrengthButtons();
        InitData();
    }

    private void BackToCity(GameObject go)
    {
        // Revives with option 0, while BackToLocal uses 1. Only on an arena map does it queue the
        // activity panel aimed at the arena entry.
        CGameWorld.FightRole().OnResurrect( 0 );
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsArenaMap())
        {
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
        }
    }

    private void BackToLocal(GameObject go)
    {
        CGameWorld.FightRole().OnResurrect(1);
        ClosePanel();
    }

    private void ClosePanel()
    {
        // Removes the revive window, re-shows the window for the current map type, then notifies
        // the fight message UI if it exists.
        IcCommonUIManager.Instance.DeleteWindow("resurrectpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        if (IcCommonUIManager.Instance.FightUIMessageManage != null)
        {
            IcCommonUIManager.Instance.FightUIMessageManage.OnResurreEvent();
        }
    }

    #region logic

    private void InitStrengthButtons()
    {
        if (m_zhuZhaoButton != null)
        {
            UIEventListener.Get(m_zhuZhaoButton).onClick = TriggerZhuZhaoButton;
        }
        if (m_roleButton != null)
        {
            UIEventListener.Get(m_roleButton).onClick = TriggerRoleButton;
        }
        if (m_prepareButton != null)
        {
            UIEventListener.Get(m_prepareButton).onClick = TriggerPrepareButton;
        }
    }

    private void TriggerZhuZhaoButton(GameObject go)
    {
        // BackToCity must run first, because on arena maps it sets FightDeadChoose to
        // "activitypanel" and the next line overwrites that.
        BackToCity(null);
        IcCommonUIManager.Instance.FightDeadChoose = "makenewpanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }

    private void TriggerRoleButton(GameObject go)
    {
        BackToCity(null);
        IcCommonUIManager.Instance.FightDeadChoose = "attributepanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }

    private void TriggerPrepareButton(GameObject go)
    {
        BackToCity(null);
        IcCommonUIManager.Instance.FightDeadChoose = "lotterypanel";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
    }
    #endregion

    #region param

    private void InitData()
    {
        // A null result leaves the reward labels and servant rows as they are in the prefab.
        m_arenaAwardData = CGameWorld.GetArenaDataManage().GetPvpResultData();
        if(m_arenaAwardData != null)
        {
            SetData();
        }
    }

    /// <summary>
    /// A write-only setter that skips a missing label instead of failing.
    /// </summary>
    private string AwardGold
    {
        set
        {
            if (m_awardGold != null)
            {
                m_awardGold.text = value;
            }
        }
    }

    private string AwardJinjiDot
    {
        set
        {
            if (m_awardJinjiDot != null)
            {
                m_awardJinjiDot.text = value;
            }
        }
    }

    private void SetData()
    {
        AwardGold = m_arenaAwardData.m_iMoney.ToString();
        AwardJinjiDot = m_arenaAwardData.m_iRongYu.ToString();
        
        int imainRoleMercenaryIndex = 0;

        //重新取一遍初始战斗的数据 计算对应位置的英雄获得了多少经验
        stOldFightData data = IcCommonUIManager.Instance.GetOldFightData();

        // Each of the three rows takes the next non-null formation servant through the shared
        // index, so no servant appears twice. Example: servants at indices 0 and 2 give row 0
        // index 0 and row 1 index 2, while row 2 finds none and is hidden.
        for (int i = 0; i < 3; i++)
        {
            // A missing row ends the whole method, so later rows stay untouched.
            if(m_servants[i] == null)
            {
                return;
            }

            IcRole role = null;
            while (role == null && imainRoleMercenaryIndex < 3)
            {
                role = CGameWorld.MainRole().GetZhenServant(imainRoleMercenaryIndex++);
            }
          
            if (role == null)
            {
                m_servants[i].gameObject.SetActive(false);
                continue;
            }
            m_servants[i].gameObject.SetActive(true);
            // The starting level and exp come from the pre-fight snapshot at the row index, and
            // the fight's exp award is added on top.
            m_servants[i].InitAddExp(i, data.m_oRoles[i].Lvl,data.m_oRoles[i].Exp, m_arenaAwardData.m_iExp, false);          
        }
    }


    #endregion
}
