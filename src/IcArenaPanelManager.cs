/*
 * Runs the arena panel: the opponent list, the player's own stats and formation, the refresh
 * cooldown, battle records, rank rewards and a detail view of other players. Start asks the arena
 * data manager to open the panel. If the data is not ready, a wait begins, and UpdateInfo, which
 * closes that wait, later fills the panel from the data manager and the main role. Every button in
 * m_SysBtns goes through ClickMainBtn, which reads its array index as an ESysBtn. Update counts
 * the pvp cooldown down once per second and the refresh cooldown every frame, and player details
 * are cached by data id.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class IcArenaPanelManager : MonoBehaviour
{
    /// <summary>
    /// The order of these values must match the order of m_SysBtns in the inspector. Awake
    /// registers each button with its array index, and ClickMainBtn casts that index back to this
    /// enum.
    /// </summary>
    private enum ESysBtn
    {
        ESys_Shop,                  // 声望商店
        ESys_Rank,                  // 排名打开按钮
        ESys_JiLu,                  // 记录打开按钮
        ESys_Update,                // 刷新按钮
        ESys_OpenAward,             // 高分打开
        ESys_Back,                  // 返回
        ESys_CloseJiLu,             // 记录返回
        ESys_Award,                 // 领取奖励
        ESys_CloseAward,            // 领取返回                
        ESys_LookClose,             // 关闭查看过的玩家

        Esys_AddNaiLi,              // 增加耐力值
        Esys_GemBuy,                //捕货币购买  

        /// <summary>
        /// A count sentinel, not a button: it sizes the button array and bounds the registration
        /// loops.
        /// </summary>
        ESys_Max,
    }

    private const int MAX_BUTTON_NUM = (int)ESysBtn.ESys_Max;

    /// <summary>
    /// Seconds of refresh cooldown after each panel update, e.g. with 2.5 seconds left the filled
    /// background shows 2.5 / 5 = 0.5.
    /// </summary>
    public const int MAX_DOWN_TIME = 5;

    [SerializeField]
    private UISprite m_downBg;
    [SerializeField]
    private GameObject m_gemBuy;
    [SerializeField]
    private UILabel m_gemLabel;


    /// <summary>
    /// 刷新玩家的Cd
    /// </summary>
    private float m_iUpdateTime;
    /// <summary>
    /// The remaining pvp cooldown, read from the main role and decremented once per UpdateDownTime
    /// call. While it is above zero, the gem buy button replaces the refresh button.
    /// </summary>
    private int m_iDownTime;

    /// <summary>
    /// 倒计时时间
    /// </summary>
    private float iUseTime;

    [SerializeField]
    private IcMoneyInfoUI m_pUpPart;
    /// <summary>
    /// 战力
    /// </summary>
    [SerializeField]
    private UILabel m_fight;
    /// <summary>
    /// 荣誉点
    /// </summary>
    [SerializeField]
    private UILabel m_rongYu;
    /// <summary>
    /// 连斩数
    /// </summary>
    [SerializeField]
    private UILabel m_downNum;

    /// <summary>
    /// 刷新的时间
    /// </summary>
    [SerializeField]
    private UILabel m_downTime;
    /// <summary>
    /// 开启时间
    /// </summary>
    [SerializeField]
    private UILabel m_updateTime;
    [SerializeField]
    private GameObject m_myServants;
    [SerializeField]
    private GameObject m_templateAttrJiang;
    /// <summary>
    /// 我的排名
    /// </summary>
    [SerializeField]
    private UILabel m_myRankText;
    /// <summary>
    /// 添加玩家的物体
    /// </summary>
    [SerializeField]
    private GameObject m_allPlayer;
    [SerializeField]
    private GameObject m_templateArenaItem;

    /// <summary>
    /// 查看玩家的UI
    /// </summary>
    [SerializeField]
    private GameObject m_lookPlayerUI;
    
    [SerializeField]
    private GameObject m_lookServants;
    
    [SerializeField]
    private GameObject m_templateSlot;
    
    [SerializeField]
    private UISprite m_lookHeroIcon;
    
    [SerializeField]
    private UILabel m_lookHeroName;
    
    [SerializeField]
    private UILabel m_lookHeroLvl;
    
    [SerializeField]
    private UILabel m_lookWinNum;
    
    [SerializeField]
    private UILabel m_lookFight;
    
    [SerializeField]
    private UILabel m_lookGuild;
    [SerializeField]
    private IcScreenText m_lookRank;

    //对战纪录
    public GameObject m_DuiZhanJiLuUI;
    public GameObject m_allJiLu;
    public GameObject m_JiLuTmp;

    //奖励UI

    [SerializeField]
    private GameObject m_rankAwardUI;


    //我的奖励

    [SerializeField]
    private UILabel m_myRank;

    [SerializeField]
    private IcScreenText m_myMaxRank;

    [SerializeField]
    private GameObject m_templateAward;
    
    [SerializeField]
    private GameObject m_myAward;

    //所有排名

    [SerializeField]
    private GameObject m_allRanks;

    [SerializeField]
    private GameObject m_rankItem;

    /// <summary>
    /// Indexed by ESysBtn. Awake, OnDestroy and UpdateDownTime index into it directly.
    /// </summary>
    [SerializeField]
    private GameObject[] m_SysBtns = new GameObject[MAX_BUTTON_NUM];

    
    /// <summary>
    /// Detail data keyed by player data id. ReadLookPlayerInfo fills it, and it lives as long as
    /// this panel.
    /// </summary>
    private Dictionary<int,stArenaLookData> m_oAllLookPlayer = new Dictionary<int,stArenaLookData>();

    void Awake()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            UIEventListener.Get(m_SysBtns[i], i).onClickIndex += ClickMainBtn;
        }

        // Registers this instance with the UI manager so other code can reach the panel. OnDestroy
        // clears the registration.
        IcCommonUIManager.Instance.ArenaPanelManage = this;
    }

    void OnDestroy()
    {

        for ( int i=0;i<MAX_BUTTON_NUM;i++)
        {
                UIEventListener.Get(m_SysBtns[i], -1).onClickIndex -= ClickMainBtn;
        }

        IcCommonUIManager.Instance.ArenaPanelManage = null;

    }

    private void ClickMainBtn(GameObject pGo, int iIndex)
    {
        // Clicks are ignored while the game world blocks input.
        if( !CGameWorld.CanClick )
        { return; }
        
        if (null == pGo)
        {
            return;
        }
        ESysBtn bType = (ESysBtn)iIndex;
      
        switch (bType)
        {
            case ESysBtn.ESys_Shop:
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ShopRongYu;
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
                break;
            case ESysBtn.ESys_Rank:
                CGameWorld.GetArenaDataManage().ShowRankIndex = 2;
                IcCommonUIManager.Instance.DeleteWindow("activitypanel");
                IcCommonUIManager.Instance.ShowWindow("rankingpanel", EWindowOpenType.EWT_None, false);
                break;
            case ESysBtn.ESys_JiLu:
                OpenDuiZhanJiLuUI();
                break;
            case ESysBtn.ESys_Update:
                // Refresh is refused until the 5-second cooldown started by UpdateInfo runs out.
                if (m_iUpdateTime > 0)
                {
                    // 时间没有到
                    IcMessageQueue.PushMessage(Language.Get("TextUpdateTimeErr"));
                    return;
                }
                //刷新
                if( CGameWorld.GetArenaDataManage().SendUpdateCanPvpPlayer() )
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, new IcWaitConnect.EndWait(EndWait));
                }
                break;
            case ESysBtn.ESys_OpenAward:
                OpenGetAwardUI();
                break;
            case ESysBtn.ESys_Back:
                ClosePanel();
                break;
            case ESysBtn.ESys_CloseJiLu:
                CloseDuiZhanJiLuUI();
                break;
            case ESysBtn.ESys_Award:
                CGameWorld.GetArenaDataManage().SendGetPvpRankAward();
                break;
            case ESysBtn.ESys_CloseAward:
                CloseGetAwardUI();
                break;
            case ESysBtn.ESys_LookClose:
                CloseLookPlayerUI();
                break;
            case ESysBtn.Esys_AddNaiLi:
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                {
                    IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(3);
                }
                break;
            case ESysBtn.Esys_GemBuy:
                {
                    // Buying is offered only while a pvp cooldown remains. The confirmation dialog
                    // quotes the fixed price of 50.
                    if (m_iDownTime < 1)
                    {
                        return;
                    }
                    //购买并刷新列表
                    IcMessageBox.ShowMessage(string.Format( Language.Get("FormatAskUseVipMoney"), 50), SendBuyPvpDownTime);
                }
                break;
        }
    }

    private void SendBuyPvpDownTime(object [] args)
    {
        // The price of 50 matches the dialog and the gem label. If the spend fails, no request is
        // sent.
        if (!CGameWorld.MainRole().TryUseVipMoney(50))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
            return;
        }
        CGameWorld.GetArenaDataManage().SendBuyPvpDownTime();
    }

    void Start()
    {
        BeginWait();
    }

    private void ClosePanel()
    {
         CUtil.Destroy(gameObject);
    }

    private void BeginWait()
    {
        // False means the data is not ready: a wait begins and its end callback destroys the
        // panel. True fills the panel at once.
        if (!CGameWorld.GetArenaDataManage().OpenArenaPanel())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, new IcWaitConnect.EndWait(EndWait));
        }else
        {
            UpdateInfo();
        }
    }

    private void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
    }

    public void EndWait()
    {
        ClosePanel();
    }

    public void UpdateInfo()
    {
        // Closing the wait first lets this method complete a pending server answer as well as
        // serve the direct path from BeginWait.
        CloseWait();

        // Each update restarts the refresh cooldown and rereads the pvp cooldown, so the countdown
        // follows the role's current value.
        m_iUpdateTime = MAX_DOWN_TIME;
        m_iDownTime = CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp);

        m_gemLabel.text = 50.ToString();
        UpdateDownTime();
        UpdateCanPvpPlayer();
        UpdateMyInfo();
        // A reward window that is already open is rebuilt so it reflects the current rank.
        if (m_rankAwardUI.active)
        {
            OpenGetAwardUI();
        }
    }

	void Update () 
    {
        // Frame time accumulates until it reaches one second, then resets to zero and advances the
        // pvp countdown by one.
        iUseTime += Time.deltaTime;
        if (iUseTime >= 1)
        {
            iUseTime = 0;
            UpdateDownTime();
        }
        if (m_iUpdateTime > 0)
        {
            m_iUpdateTime -= Time.deltaTime;
        }
        // Refresh progress is drawn only when no pvp cooldown remains and the background is a
        // filled sprite. For example, 2.5 seconds left gives fill 0.5, and fill is 0 once the
        // cooldown ends.
        if (m_iDownTime < 1 && m_downBg.type == UISprite.Type.Filled)
        {
            if (m_iUpdateTime > 0)
            {
                m_downBg.fillAmount = Mathf.Clamp01(m_iUpdateTime / MAX_DOWN_TIME);
            }
            else
            {
                m_downBg.fillAmount = 0.0f;
            }
        }
	}

    private void UpdateDownTime()
    {
        if (m_iDownTime > 0)
        {
            // The label shows the value before the decrement. At 1 it shows that value, and the
            // next tick switches to "00:00:00" and brings back the refresh button.
            m_downTime.text = CUtil.GetFromTimeNum(m_iDownTime, false);
            --m_iDownTime;
            m_gemBuy.SetActive(true);
            m_SysBtns[(int)ESysBtn.ESys_Update].SetActive(false);
        }
        else
        {
            m_gemBuy.SetActive(false);
            m_SysBtns[(int)ESysBtn.ESys_Update].SetActive(true);
            m_downTime.text = "00:00:00";
        }
    }

    private void ClearMyInfo()
    {
        m_fight.text = string.Empty;
        m_rongYu.text = string.Empty;
        m_downNum.text = string.Empty;
        CUtil.DeleteAllChildren(m_myServants);
    }

    /// <summary>
    /// 更新自己的属性信息
    /// </summary>
    private void UpdateMyInfo()
    {
        //清除上次的信息
        ClearMyInfo();

        m_fight.text = CGameWorld.MainRole().GetAllZhanLi().ToString();
        m_downNum.text = CGameWorld.MainRole().GetDoEven((long)EDailyEvenType.Pvp, (long)EEverydayEvenType.Pvp).ToString();
        // The format "#,###" turns 1234567 into "1,234,567" but turns 0 into an empty string,
        // hence the fallback below.
        m_rongYu.text = CGameWorld.MainRole().GetSaveAttr((int)pb.Role_Attr.ERA_Pvp_Jifen).ToString("#,###");
        if (string.IsNullOrEmpty(m_rongYu.text))
        {
            m_rongYu.text = "0";
        }
        int bNum = 0;
        // Adds one card per occupied formation position at x = -200 + 215 * i, that is -200, 15
        // and 230, so empty positions leave gaps.
        for (int i = 0; i < 3; i++)
        {
            IcRole icRole = CGameWorld.MainRole().GetZhenServant(i);
            if (icRole != null)
            {
                GameObject newGo = CUtil.AddChild(m_myServants, m_templateAttrJiang);
                if (null != newGo)
                {
                    newGo.transform.localPosition = new Vector3(-200 + 215*i, 0, 0);
                    IcArenaJiang script = newGo.GetComponent<IcArenaJiang>();
                    if( null != script )
                    {
                        script.UpdateInfo( icRole );
                    }
                    bNum++;
                }
            }
        }
        SetMyRank();
        if (null != m_pUpPart)
        {
            m_pUpPart.UpdateMoney();
        }
    }
    /// <summary>
    /// 设置自己的排名
    /// </summary>
    private void SetMyRank()
    {
        int iMyRank = CGameWorld.GetArenaDataManage().m_iMyRank;
        // Unity's object truth test skips an unassigned or destroyed label.
        if (m_myRankText)
        {
            m_myRankText.text = string.Format(Language.Get("FormatMyRank"),iMyRank);
        }
    }

    private void UpdateCanPvpPlayer()
    {
        CUtil.DeleteAllChildren(m_allPlayer);

        IcArenaDataManage pManage = CGameWorld.GetArenaDataManage();
        
        stArenaData pData = null;

        // Exactly four opponent positions are read, at x = -200 + 187 * i, that is -200, -13, 174
        // and 361. Null entries leave gaps.
        for (int i = 0; i < 4; i++)
        {
            pData = pManage.m_pLookInfo[i];

            if (pData != null)
            {
                GameObject go = CUtil.AddChild(m_allPlayer, m_templateArenaItem);
                go.transform.localPosition = new Vector3(-200 + 187 * i, 0, 0);
                IcArenaItem item = go.GetComponent<IcArenaItem>();
                if( item != null )
                {
                    item.UpdateInfo(this, pData);
                }
            }
        }
    }

    


    #region 查看该玩家的相关信息

    public void ClickOnePlayer(stArenaData pData)
    {
        if (pData == null)
        {
            return;
        }
        stArenaLookData pLookData = null;
        // On a cache miss a request is sent and the method returns. The detail view opens later
        // from ReadLookPlayerInfo.
        if (!m_oAllLookPlayer.TryGetValue(pData.m_iDataId, out pLookData))
        {
            SendLookPlayerInfo( pData.m_iDataId );
            return;
        }
        ShowLookPlayerUI(pLookData);
    }

    private void SendLookPlayerInfo( int iDataId )
    {
        CNet oNet = CGameWorld.GetApp().LoginNet;
        if (oNet != null)
        {
            // Packet layout is the message group as a short, the pvp sub-message as an sbyte, then
            // the player data id as an int. The wait has no end callback, and nothing is sent or
            // awaited if the connection or packet is missing.
            CG_CmdPacket oPacket = oNet.BeginWrite();
            if (oPacket != null)
            {
                oPacket.WriteShort((short)net.msg.EGameMsg.EGame_Pvp);
                oPacket.WriteByte((sbyte)net.msg.EGame_Pvp_Stc.EGamePvp_LookArenaPlayerData);
                oPacket.WriteInt(iDataId);
                oNet.Send(oPacket);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, null);
            }
        }
    }

    public void ReadLookPlayerInfo( CG_CmdPacket pPacket )
    {
        if (pPacket == null)
        {
            return;
        }

        stArenaLookData newData = new stArenaLookData();
        newData.ReadInfo(pPacket);
        // The id must not already be cached, because Dictionary.Add throws ArgumentException on a
        // duplicate key.
        m_oAllLookPlayer.Add(newData.m_iDataId, newData);
        ShowLookPlayerUI(newData);
    }

    public void UpdatePvpRankByAwardUI()
    {
        // Tells the player the ranking changed, then re-requests the opponent list under the same
        // wait and end callback as the refresh button.
        IcMessageQueue.PushMessage(Language.Get("TextPvpRankingIsChange"));
        if (CGameWorld.GetArenaDataManage().SendUpdateCanPvpPlayer())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, new IcWaitConnect.EndWait(EndWait));
        }
    }

    private void ShowLookPlayerUI(stArenaLookData pData)
    {
        if (pData == null)
        {
            return;
        }
        m_lookPlayerUI.SetActive(true);
        m_lookHeroIcon.spriteName = pData.m_iTypeId.ToString();
        m_lookHeroName.text = pData.m_szName;
        m_lookHeroLvl.text = string.Format(Language.Get("LvlFormat"), pData.m_iLevel);
        m_lookWinNum.text = pData.m_iWinNum.ToString();
        m_lookFight.text = pData.m_iZhanLi.ToString();

        // A null or empty guild name shows the localized no-guild text.
        if (string.IsNullOrEmpty(pData.m_szGuildName))
        {
            m_lookGuild.text = Language.Get("TextNoGuild");
        }
        else
        {
            m_lookGuild.text = pData.m_szGuildName;
        }

        if (m_lookRank != null)
        {
            m_lookRank.pivot = UIWidget.Pivot.Left;
            // Uses the same content pattern as SetMyMaxRank, with the rank appended after the
            // fixed prefix.
            m_lookRank.content = 10 + "_0_0_" + pData.m_iRank;
        }

        CUtil.DeleteAllChildren(m_lookServants);
        // Builds up to three servant slots at x = -132, 0 and 132. Each is display-only and
        // labelled with the bracketed name, "Lv" and the level, e.g. level 12 ends in "Lv12".
        for (int i = 0; i < 3; i++)
        {
            if (pData.m_oServant[i] != null)
            {
                GameObject go = CUtil.AddChild(m_lookServants, m_templateSlot);
                go.transform.localPosition = new Vector3(-132 + i * 132, 0, 0);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (null != slot)
                {
                    slot.ServedObj = pData.m_oServant[i];
                    slot.IsEnable = false;
                    slot.Name = string.Format("{0}Lv{1}", pData.m_oServant[i].BracketsName, pData.m_oServant[i].GetAttr((int)pb.Role_Attr_Type.EAT_Level));
                }
            }
        }
    }

    private void CloseLookPlayerUI()
    {
        m_lookPlayerUI.SetActive(false);    
    }

    #endregion

    /// <summary>
    /// 更新对战记录
    /// </summary>
    public void UpdateAllJiLu()
    {
        // Closes the wait started by OpenDuiZhanJiLuUI before rebuilding the rows.
        CloseWait();
        ClearAllJiLu();
        stJiLuData pData = null;
        List<stJiLuData> pAllData = CGameWorld.GetArenaDataManage().m_pAllJiLu;
        
        for (int i = 0; i < pAllData.Count; i++)
        {
            pData = pAllData[i];
            if (pData != null)
            {
                GameObject go = NGUITools.AddChild(m_allJiLu, m_JiLuTmp);
                IcArenaJiLu script = go.GetComponent<IcArenaJiLu>();
                // If the template lacks the row component, the error is logged once and the method
                // stops, skipping the grid layout below.
                if (script == null)
                {
                    IcLog.LogError("IcAreanJiLu component can not be found in the template.", null);
                    return;
                }
                script.UpdateInfo(pData);
            }
        }
        // Lays the new rows out, which requires m_allJiLu to carry a UIGrid.
        m_allJiLu.GetComponent<UIGrid>().Reposition();
    }
    private void ClearAllJiLu()
    {
        CUtil.DeleteAllChildren(m_allJiLu);
    }

    private void OpenDuiZhanJiLuUI()
    {
        m_DuiZhanJiLuUI.SetActive(true);
        // True starts a wait whose end callback hides the record window. False means the records
        // are ready, and they are built at once.
        if (CGameWorld.GetArenaDataManage().ShowAllPvpJiLu())
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena, new IcWaitConnect.EndWait(CloseDuiZhanJiLuUI));
        }
        else
        {
            UpdateAllJiLu();
        }
    }
    private void CloseDuiZhanJiLuUI()
    {
        m_DuiZhanJiLuUI.SetActive(false);
    }



    private void OpenGetAwardUI()
    {
        m_rankAwardUI.SetActive(true);
        UpdateAwardUI();
    }
    
    private void CloseGetAwardUI()
    {
        m_rankAwardUI.SetActive(false);
    }
    
    private void UpdateAwardUI()
    {
        int iRank = CGameWorld.GetArenaDataManage().m_iMyRank;
        // If no award matches the current rank, the previous award entry stays and the rank label
        // is not rewritten.
        stPvpAwardInfo pAwardInfo = CGameWorld.GetItemManager().GetPvpAwardByRank(iRank);
        if (pAwardInfo != null)
        {
            CUtil.DeleteAllChildren(m_myAward);
            IcArenaAward script = NGUITools.AddChild(m_myAward, m_templateAward).GetComponent<IcArenaAward>();
            if (null != script)
            {
                script.UpdateInfo(pAwardInfo, true);
                // The rank text comes from the award entry's StringRank, not from the raw rank
                // number.
                m_myRank.text = string.Format(Language.Get("FormatKeepNowRank"), script.StringRank);
            }
        }
        SetMyMaxRank();
        UpdateAllRanks();
    }

    private void SetMyMaxRank()
    {
        if (m_myMaxRank != null)
        {
            int iMax = CGameWorld.MainRole().GetSaveAttr((int)pb.Role_Attr.ERA_HistoryMaxPvpRank);
            m_myMaxRank.pivot = UIWidget.Pivot.Center;
            m_myMaxRank.content = 10 + "_0_0_" + iMax;
        }
    }

    private void UpdateAllRanks()
    {
        ClearAllRanks();

        CItemManager manager = CGameWorld.GetItemManager();
        stPvpAwardInfo pAwardInfo = null;
        // Builds one entry per configured award tier, in list order. The count is read once before
        // the loop.
        for (int i = 0, iCount = manager.m_allPvpAward.Count; i < iCount; i++)
        {
            pAwardInfo = manager.m_allPvpAward[i];
            GameObject go = NGUITools.AddChild(m_allRanks, m_rankItem);
            IcArenaAward script = go.GetComponent<IcArenaAward>();
            // As with the records, a missing component logs an error and stops before the grid
            // layout.
            if (script == null)
            {
                IcLog.LogError("IcArenaAward component can not be found in the template.", null);
                return;
            }
            script.UpdateInfo(pAwardInfo, false);
        }
        m_allRanks.GetComponent<UIGrid>().Reposition();
    }

    private void ClearAllRanks()
    {
        CUtil.DeleteAllChildren(m_allRanks);
    }
}
