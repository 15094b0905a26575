/*
 * Hosts the hero training panel, which has two tabs backed by IcHeroFriendlyUi and IcHeroZhuHunUi,
 * on top of the servant list inherited from IcFightServantUI. Start caches both tab components,
 * picks the fight role and registers for slot selection and as the shared HeroUiManage. It then
 * opens the tab named by the common manager's gotoTarget. Selecting a servant or switching tabs
 * passes the role to the open tab through UpdateRole, and server replies refresh that tab, close
 * the hero wait and update the coins.
 */
using System;
using Random = UnityEngine.Random;
using System.Timers;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Cryptography;
using Object = UnityEngine.Object;
using Newtonsoft.Json;
using scg = global::System.Collections.Generic;
using UnityEngine;
public class IcHeroUiManage : IcFightServantUI
{
    /// <summary>
    /// These are indexes into m_oAllUi and m_classifyButtons.
    /// </summary>
    private const int ID_FRIENDLY_UI = 0;
    private const int ID_ZHUHUN_UI = 1;
    private const int MAX_ID_UI = 2;
    [SerializeField]
    private GameObject m_pUpInfo;
    private IcRole m_pNowRole;
    private IcHeroFriendlyUi m_pHeroFriendly;
    private IcHeroZhuHunUi m_pHeroZhuHun;

    [SerializeField]
    private GameObject[] m_oAllUi = new GameObject[MAX_ID_UI];

    /// <summary>
    /// Holds the open tab index. It is -1 until a tab opens and again after ClosePanel, and while
    /// it is -1 UpdateRole only stores the role.
    /// </summary>
    private int m_iNowUiIndex = -1;

    #region 返回按钮点击效果
    [SerializeField]
    private UISprite m_selectButtonbg;
    [SerializeField]
    private UISprite m_selectButtonEffect;

    [SerializeField]
    private Transform[] m_classifyButtons = new Transform[2];
    #endregion

    #region 按钮跳转
    [SerializeField]
    private GameObject m_jumpButton;
    #endregion

    #region 货币栏
    [SerializeField]
    private IcMoneyInfoUI m_moneyInfo;
    #endregion

    [SerializeField]
    private GameObject m_materialDefaultParent;

    [SerializeField]
    private GameObject m_materialDefaultPrefab;
   
    [SerializeField]
    private UISprite m_skillTip;
    [SerializeField]
    private UISprite m_advanceTip;

    /// <summary>
    /// The tab components and m_pNowRole must be set before InitTrigger runs, because opening the
    /// first tab passes the role into a tab.
    /// </summary>
    private void Start()
    {
        m_pHeroFriendly = m_oAllUi[ID_FRIENDLY_UI].GetComponent<IcHeroFriendlyUi>();
        m_pHeroZhuHun = m_oAllUi[ID_ZHUHUN_UI].GetComponent<IcHeroZhuHunUi>();
        UpdateMoney();
        if (m_pNowRole == null)
        {
            m_pNowRole = CGameWorld.FightRole();
        }
        UpdateServantUI();
        // The handler and the HeroUiManage reference are removed again in OnDestroy.
        IcCommonUIManager.Instance.OnSlotSelected +=SetClickSlot;
        IcCommonUIManager.Instance.HeroUiManage = this;
        InitJumpButton();
        InitTrigger();
        SetTip();
    }

    private void OnDestroy()
    {
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= SetClickSlot;
        }
        IcCommonUIManager.Instance.HeroUiManage = null;
    }

    bool isFirstClick = true;
    #region 界面相关
    /// <summary>
    /// Clears the tab index, removes the peiyangpanel window and restores the window for the
    /// current map type.
    /// </summary>
    public void ClosePanel()
    {
        m_iNowUiIndex = -1;
        IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
    public void ClickShowFriendly()
    {
        // The tab opens only when the main role has reached the panel's level limit. Otherwise a
        // message is queued and the current tab stays open.
        int iLevelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleMeiLi);
        if (CGameWorld.MainRole().GetLevel() < iLevelLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_MeiLi_Level"), iLevelLimit));
            return;
        }
        ClickUiByIndex(ID_FRIENDLY_UI);
    }
    public void ClickShowZhuHun()
    {
        int iLevelLimit = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_RoleZhuHun);
        if (CGameWorld.MainRole().GetLevel() < iLevelLimit)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ZhuHun_Level"), iLevelLimit));
            return;
        }
        ClickUiByIndex(ID_ZHUHUN_UI);
    }
    private void ClickUiByIndex(int iIndex)
    {
        // Clicking the tab that is already open does nothing.
        if (m_iNowUiIndex == iIndex)
        {
            return;
        }
        SetSelectButtonEffect(iIndex);
        m_iNowUiIndex = iIndex;
        GameObject obj = null;
        for (int i = 0; i < MAX_ID_UI; ++i)
        {
            obj = m_oAllUi[i];
            if (obj != null )
            {
                if ( iIndex == i)
                {
                    obj.SetActive(true);
                }
                else
                {
                    obj.SetActive(false);
                }
            }
        }

        // The first tab switch selects the first servant object with the current role. Later
        // switches pass the current role into the newly shown tab.
        if (isFirstClick)
        {
            isFirstClick = false;
            if (m_servantObjs.Length > 0)
                SetClickEffect(m_servantObjs[0], m_pNowRole);
        }
        else
            UpdateRole(m_pNowRole);
    }

    private void SetSelectButtonEffect(int index)
    {
        for (int i = 0; i < IcHeroUiManage.MAX_ID_UI; ++i)
        {
            // Both highlight sprites move under the chosen tab's button, and a missing button
            // leaves them where they were.
            if (m_classifyButtons[i] != null && index ==i)
            {
                m_selectButtonbg.cachedTransform.parent = m_classifyButtons[i];
                m_selectButtonEffect.cachedTransform.parent = m_classifyButtons[i];
                m_selectButtonbg.cachedTransform.localPosition = Vector3.zero;
                m_selectButtonEffect.cachedTransform.localPosition = Vector3.zero;
            }
        }
    }

    private void InitTrigger()
    {
        // Any target other than the friendly panel opens the ZhuHun tab. The target is then reset,
        // so it applies only to this opening.
        EMaterialDefault type = IcCommonUIManager.Instance.gotoTarget;
        switch (type)
        {
            case EMaterialDefault.EMD_RoleMeiLi:
                ClickShowFriendly();               
                break;
            default:
                ClickShowZhuHun();
                break;
        }

        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }
    #endregion
    #region
    /// <summary>
    /// 更新主角数据
    /// </summary>
    public void UpdateRole(IcRole pRole,bool isSuccess =false)
    {        
        if (pRole == null)
        {
            return;
        }
        this.m_pNowRole = pRole;
        // Only the open tab receives the role, and with no tab open the role is just stored.
        switch (m_iNowUiIndex)
        {
            case ID_FRIENDLY_UI:
                m_pHeroFriendly.UpdateRole(this, pRole);
                break;
            case ID_ZHUHUN_UI:
                m_pHeroZhuHun.UpdateRole(this, pRole);
                break;
            default:
                break;
        }
    }

    public void UpdateUI()
    {
        if ( m_iNowUiIndex < 0)
        {
            return;
        }
        UpdateRole(m_pNowRole, true);
    }

    /// <summary>
    /// Slot events carry an object, and anything other than an IcRole is ignored.
    /// </summary>
    public void SetClickSlot(GameObject go, object role)
    {
        if (role is IcRole)
            SetClickEffect(go, role as IcRole);
    }

    public override void SetClickEffect(GameObject go, IcRole role)
    {
        base.SetClickEffect(go, role);
        UpdateRole(role,false);
    }

    public override void UpdateServantUI()
    {
        base.UpdateServantUI();
        InitServant();        
    }

    #endregion

    #region 按钮
    private void InitJumpButton( )
    {
        if (m_jumpButton != null)
        {
            UIEventListener.Get(m_jumpButton).onClick = TriggerBackButton;
        }
    }

    private void TriggerBackButton(GameObject go)
    {
        JumpToOtherPanel("peiyangpanel", "equippanel");
    }
    #endregion

    /// <summary>
    /// 开始等待
    /// </summary>
    public void BeginWait()
    {
        // Starts the hero wait with EndWait as its callback. EndWait calls ClickShowFriendly,
        // which does nothing more when that tab is already open.
        CGameWorld.GetApp().WaitStart((EWaitType.EWaitTypeHero), EndWait);
    }
    /// <summary>
    /// 关闭等待
    /// </summary>
    private void CloseWait()
    {
        CGameWorld.GetApp().WaitClose((EWaitType.EWaitTypeHero));
    }

    public  void EndWait()
    {
        ClickShowFriendly();
    }

    #region 接收服务器信息
    /// <summary>
    /// 送礼返回 
    /// </summary>     
    public void FavorReturn(int iAddExp)
    {
        // The wait is closed only when the friendly tab is open, while the coins are refreshed in
        // every case.
        if (m_iNowUiIndex == ID_FRIENDLY_UI)
        {
            m_pHeroFriendly.UpdateRoleAttr();
            m_pHeroFriendly.UpdateFavour(iAddExp);
            CloseWait();
        }
        UpdateMoney();
    }
    /// <summary>
    /// 注魂返回
    /// </summary>
    public void ZhuHunReturn()
    {
        UpdateMoney();
        // The wait is closed only when the ZhuHun tab is open, while the coins were already
        // refreshed above.
        if (m_iNowUiIndex == ID_ZHUHUN_UI)
        {
            m_pHeroZhuHun.UpdateRoleInfo(true);
            m_pHeroZhuHun.UpdateDisplay(false);
            m_pHeroZhuHun.ScrollDisplay();
            CloseWait();
        }
    }

    #endregion

    private void UpdateMoney()
    {
        if (null != m_moneyInfo)
        {
            m_moneyInfo.UpdateMoney();
        }
    }

    /// <summary>
    /// Each call adds another IcMaterialDefaultUI under the default parent and ties it to this
    /// panel's window name.
    /// </summary>
    public void SetDefaultTip(int id)
    {
        if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
        {
            GameObject prefab = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
            IcMaterialDefaultUI ui = prefab.GetComponent<IcMaterialDefaultUI>();
            if (ui != null)
            {
                ui.SetMaterialDeafault(id, "peiyangpanel");
            }
        }
    }
    #region tip显示相关
    private bool SkillTip
    {
        set
        {
            if (m_skillTip != null)
            {
                m_skillTip.enabled = value;
            }
        }
    }

    private bool AdvanceTip
    {
        set
        {
            if (m_advanceTip != null)
            {
                m_advanceTip.enabled = value;
            }
        }
    }

    public void SetTip()
    {
        // Each marker sprite is shown when the common manager reports that a skill upgrade or an
        // advance is possible.
        if (IcCommonUIManager.Instance.IsCanSkill())
        {
            SkillTip = true;
        }
        else
        {
            SkillTip = false;
        }

        if (IcCommonUIManager.Instance.IsCanAdvance())
        {
            AdvanceTip = true;
        }
        else
        {
            AdvanceTip = false;
        }
    }
    #endregion
}
