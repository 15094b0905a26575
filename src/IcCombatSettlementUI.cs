/*
 * Drives the post-combat settlement screen. Awake caches the card components and registers this
 * object with the common UI manager. Start turns role AI updates off and lays out the dropped
 * items. The OK button, or having no items, reveals the four cards and starts a one-second
 * countdown in Update. CalResult, called from elsewhere, shows the win or lose sprite, the time
 * and the stars, then starts a chain of its own: InitData, then the gold tween, then
 * OnCompleteGold, then UpdateRoleExp, then the gold count. The player's card pick goes through
 * SetSelectedIndex, and the countdown reaching zero picks a random card. RecvDungeonCard then maps
 * the server's card list onto the card slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/* 战斗结算界面 */
public class IcCombatSettlementUI : MonoBehaviour
{
    /// <summary>
    /// Limits the star sprites, the servant slots and the valid range in SetScore.
    /// </summary>
    private const int      MAX_STAR_COUNT       = 3;   //最大星星数量为3个
    /// <summary>
    /// Sets the size of m_cardObjs and settlementCardUIs, and the range of random and selected card
    /// indices.
    /// </summary>
    private const int      CARD_NUM             = 4;   //卡牌数量
    
    [SerializeField]
    private UILabel        m_gold;                     // 获得的金币
    private string         Gold
    {
        set
        {
            if (null != m_gold)
                m_gold.text = value;
        }
    }

    [SerializeField]
    private UISprite       m_result;                   // 成功或失败
    private string         Result
    {
        set
        {
            if (null != m_result)
            {
                m_result.spriteName = value;
                // The sprite starts at a very large scale and shrinks back to its own scale in 0.1
                // seconds.
                iTween.ScaleFrom(m_result.gameObject, iTween.Hash("scale", new Vector3(404, 108, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInCubic));
            }
        }
    }
    
    [SerializeField]
    private UILabel        m_clearanceTime;            // 通关时间
    private string         ClearanceTime
    {
        set
        {
            if (null != m_clearanceTime)
                m_clearanceTime.text = value;
        }
    }

    [SerializeField]
    private List<UISprite> m_starSet = new List<UISprite>(MAX_STAR_COUNT);  //评分星星ui组

    [SerializeField]
    private UnityEngine.GameObject m_backCity;
    [SerializeField]
    private UnityEngine.GameObject m_reEnter;
    [SerializeField]
    private UnityEngine.GameObject m_checkOk;
    /// <summary>
    /// Stays false until OnTriggerOkButton runs, and until then Update does not run the card
    /// countdown.
    /// </summary>
    private bool hascheck=false;
    [SerializeField]
    private GameObject itemParent = null;
    [SerializeField]
    private GameObject itemSlot = null;

    [SerializeField]
    private GameObject m_selectEffect = null;               //选牌后，抽到的牌的特效

    private int cur_dungeon_map_id;                     //当前地下城副本Id


    [SerializeField]        
    private GameObject m_goldObj;                     //金币

    [SerializeField]
    private GameObject m_moneyDropEffect;             //金币金钱特效

    [SerializeField]
    private GameObject m_effectRole = null;                      //人物升级动作

    /// <summary>
    /// Read from the current map's setting in CalResult; it stays 0 if there is no map or setting.
    /// </summary>
    private int m_limitTime;            //不同难度副本的限制时间
    private int m_starNum;
    bool IsWin;

	
    [SerializeField]
    private GameObject[] m_cardObjs = new GameObject[CARD_NUM];        //卡牌

    


    [SerializeField]
    private GameObject[] m_servantRole = new GameObject[MAX_STAR_COUNT];        //小伙伴
    [SerializeField]
    private GameObject m_starParent = null;                          //星星特效父节点
    [SerializeField]
    private GameObject m_starPrefab = null;                          //星星预设
    [SerializeField]
    private float m_lTime = 0.05f;

    public string COMBAT_WIN = "combat_icon_win";

    public string COMBaT_LOSE = "combat_icon_win";

    public string SCORE_MAKE = "combat_icon_win_star";    //评分星星
    public string SCORE_LOSE = "combat_icon_lose_star";

    /// <summary>
    /// Filled in Awake from m_cardObjs; a slot stays null if its card object or component is
    /// missing, so every loop over it checks for null.
    /// </summary>
    private IcCombatSettlementCardUI[] settlementCardUIs = new IcCombatSettlementCardUI[4];

    /// <summary>
    /// Seconds left before a card is picked automatically; Update lowers it by one for each full
    /// second after OK is pressed.
    /// </summary>
    public int m_calCount = 30;

    /// <summary>
    /// -1 means no card has been picked yet; RecvDungeonCard ignores the packet unless this is in 0
    /// to CARD_NUM-1.
    /// </summary>
    public int m_selectIndex = -1;
    /// <summary>
    /// Time gathered toward the next whole second of the countdown.
    /// </summary>
    private float iOldTime = 0;
    [SerializeField]
    private UILabel m_tip;
    private string m_tipText;
    private bool m_bRandCard;


    void Start()
    {
        // Saves the current role-AI flag in the UI data manager before switching it off while the
        // screen is open; the back button switches it on again.
        CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
        CGameWorld.GetApp().m_updateRoleAI = false;

        initButton();
        // Stays hidden until RecvDungeonCard moves it over the picked card.
        m_selectEffect.SetActive(false);
    }

    void initButton()
    {

        UIEventListener.Get(m_backCity).onClick = OnTriggerBackButton;
        UIEventListener.Get(m_reEnter).onClick = OnTriggerReEnterButton;
        UIEventListener.Get(m_checkOk).onClick = OnTriggerOkButton;
        m_backCity.SetActive(false);
        m_reEnter.SetActive(false);	

        // Runs last because, with no items, it calls OnTriggerOkButton at once, and that needs the
        // buttons already wired.
        initItems();

    }
    void OnTriggerOkButton(GameObject go)
    {
        itemParent.SetActive(false);
        this.m_tip.enabled = true;
        // Brings in the cards one by one and starts the timer that turns off the coin effect.
        StartCoroutine(UpdateCard()); 
        m_checkOk.SetActive(false);
        // Starts the countdown in Update.
        hascheck = true;
    }

    void OnTriggerBackButton( GameObject go )
    {

        CGameWorld.GetApp().m_updateRoleAI = true;
        
        //清理掉挑战boss结束后的奖励信息的窗口，以免出现安全区boss的错误弹窗
        if (CGameWorld.IsGameOnline())
        {
            // After the two challenge map types, the manager is told to open "activitypanel" when
            // the fight-dead choice is handled, rather than showing the boss reward popup.
            if (IcCommonUIManager.Instance.MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Demon
                || IcCommonUIManager.Instance.MapSubType == eMapTypeSub.eMapTypeSub_TiaoZhan_Hero)
            {
                IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
                IcCommonUIManager.Instance.FightDeadChooseEnable = true;

            }
        }
        IcCommonUIManager.Instance.DeleteWindow("fightUI");


        CGameWorld.GetSceneManager().ReturnToCity();


       
    }

    void initItems()
    {
        this.m_tip.enabled = false;
        // Each entry in battleItemList gets one slot showing its m_pItem.
        int count = CGameWorld.GetUIDataManager().battleItemList.Count;
        if (count > 0)
        {



            for (int i = 0; i < count; i++)
            {
                GameObject obj = NGUITools.AddChild(itemParent, itemSlot);
                IcSlot slot = obj.GetComponent<IcSlot>();


                slot.ServedObj = CGameWorld.GetUIDataManager().battleItemList[i].m_pItem;
                slot.enabled = true;


                // Lays the slots out in rows of 5, 140 apart from x=-280, with each row 110 lower
                // than the row above, starting at y=65; for example item 7 is in column 2 of row
                // 1, at (0, -45).
                obj.transform.localPosition = new Vector3(-280 + 140 * (i % 5), 65 - 110 * (i / 5), 0);
            }
        }
        else
        {
            // With no items there is nothing to confirm, so the screen goes straight to the card
            // stage.
            OnTriggerOkButton(null);
        }

    }

    void OnTriggerReEnterButton( GameObject go )
    {
        CBaseMap now_map = CGameWorld.GetMap();
        eDungeonDifficulty enum_d = now_map.GetDungeonDifficulty();

        // Only the number put into the confirmation text changes: 5 on normal difficulty and 10 on
        // any other.
        if (enum_d == eDungeonDifficulty.normal)     //如果是普通难度，则一次消耗5点体力
        {
            IcMessageBox.ShowMessage(string.Format(Language.Get("TextReSaodangTip"), 5), Language.Get("OK"), Language.Get("Cancel"), confirmInto);
        }
        else                                        //非普通难度，消耗10点体力
        {
            IcMessageBox.ShowMessage(string.Format(Language.Get("TextReSaodangTip"), 10), Language.Get("OK"), Language.Get("Cancel"), confirmInto);
        }


    }

    void confirmInto(object[] param)
    {
        // The settlement window is removed only if the scene manager accepts the change back to
        // the current map.
        if (CGameWorld.GetSceneManager().ChangeToMapServerAgain(CGameWorld.GetSceneManager().GetCurrentMap().m_iId))
        {
            IcCommonUIManager.Instance.DeleteWindow("combatsettlement");
        }
    }

    void Awake()
    {
        for (int i=0;i<CARD_NUM;i++ )
        {
            if (m_cardObjs [i] != null)
            {
                settlementCardUIs [i] = m_cardObjs [i].GetComponent<IcCombatSettlementCardUI> ();
            }
            
        }
        // Other code reaches this screen through the manager, for example to call CalResult,
        // SetSelectedIndex or RecvDungeonCard; OnDestroy clears the link.
        IcCommonUIManager.Instance.CombatSettlementManage = this;
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.CombatSettlementManage = null;
    }

    IEnumerator InitData()
    {
        // Waits 0.4 seconds, so the gold step begins after the result and first star have started
        // animating.
        yield return new WaitForSeconds(0.4f);
        UpdateRoleGold();
    }

    private void UpdateRoleGold()
    {
        CGameWorld.GetApp().WaitClose( EWaitType.EWaitTypeEscort );
        if (null != m_goldObj)
        {
            m_goldObj.SetActive( true );
            // When this scale tween finishes, iTween calls OnCompleteGold on this object, which
            // goes on to the experience step.
            iTween.ScaleFrom( m_goldObj, iTween.Hash( "scale", new Vector3( 2f, 2f, 1f ), "time", m_lTime, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "OnCompleteGold", "oncompletetarget", gameObject ) );
        }
    }


    bool MoneyDropEffect
    {
        set
        {
            if (null != m_moneyDropEffect)
                m_moneyDropEffect.SetActive( value );
        }
    }

    /*金币钱的进度条*/
    private void OnUpdateGold( float val )
    {
        /*更新进度信息*/
        Gold = ( ( int )val ).ToString();
        // Set again on every tween update; UpdateMondeyDrop turns it off one second after the
        // cards start to appear.
        MoneyDropEffect = true;
    }
    /*战斗结算数字动画更新完毕*/
    private void OnCompleteGold()
    {
        StartCoroutine("UpdateRoleExp");
    }
    /*更新人物经验*/
    IEnumerator UpdateRoleExp()
    {
		// Counts the first three fight servants that exist and have a formation index of 0 or
		// more.
		int count = 0;
		for(int i=0; i < 3; ++i)
		{
        	IcRole role = CGameWorld.MainRole().GetFightServant(i);
			if(role != null && role.m_iZhenIndex >= 0)
			{
				count += 1;
			}
		}		                            //获得小伙伴个数

        stOldFightData pOldData = IcCommonUIManager.Instance.GetOldFightData();       //获得之前的战斗信息，包括等级和经验
        // Walks the first count servant slots; pOldData.m_oRoles must have an entry for each slot
        // that is shown.
        for (int i = 0; i < MAX_STAR_COUNT && i < count; i++)
        {
        	IcRole role = CGameWorld.MainRole().GetFightServant(i);
            if (role != null && null != m_servantRole[i])
            {
                // Each servant appears m_lTime after the one before it.
                yield return new WaitForSeconds(m_lTime);

                m_servantRole[i].SetActive(true);
                // When the servant finishes scaling in, OmCompleteEffectRole gets that servant
                // object and adds the level-up effect under it.
                iTween.ScaleFrom(m_servantRole[i], iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", m_lTime, "oncomplete", "OmCompleteEffectRole", "oncompletetarget", gameObject, "oncompleteparams", m_servantRole[i], "easetype", iTween.EaseType.easeInCubic));
                IcCombatSettlementServantUI servantUI = m_servantRole[i].GetComponent<IcCombatSettlementServantUI>();
                if (null != servantUI)
                {
                    // Servant i appears at (i+1)*m_lTime, and the delay passed here is
                    // (count-i)*m_lTime, so both add up to (count+1)*m_lTime for every servant;
                    // with count 3 and 0.05, that is 0.05+0.15 = 0.10+0.10 = 0.20 seconds.
                    servantUI.InitExp(i, pOldData.m_oRoles[i].Lvl, pOldData.m_oRoles[i].Exp, (count - i) * m_lTime);     //根据网络返回的战斗结算，计算经验结算条的动画
                }
            }
        }
        yield return new WaitForSeconds(m_lTime);
        // Gold earned is the saved gold now minus the gold stored before the fight; for example
        // 620 - 500 = 120. Any value below 1, including none earned, is shown as 1.
        int awardGold = CGameWorld.MainRole().GetSaveAttr((int)EAttributeIndex.Gold) - pOldData.m_iOldGold;
        if (awardGold < 1)
        {
            awardGold = 1;
        }
        // Counts from 0 up to the award in one second, calling OnUpdateGold with the current float
        // value on each update.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", awardGold, "time", 1f, "onupdate", "OnUpdateGold"));
     }

    /// <summary>
    /// obj is the servant GameObject passed through oncompleteparams.
    /// </summary>
    private void OmCompleteEffectRole(object obj)
    {
        if (null != m_effectRole)
        {
            GameObject parentObj = obj as GameObject;
            GameObject child = CUtil.AddChild(parentObj, m_effectRole);    
            // Places the effect 50 below the servant and 200 toward the camera, at scale 100.
            child.transform.localPosition = new Vector3(0, -50, -200);
            child.transform.localScale = new Vector3(100,100,1);
            
        }
    }


    IEnumerator UpdateCard()
    {
        // Started first so that it runs alongside the card reveal.
        StartCoroutine("UpdateMondeyDrop");

        for (int i=0;i<CARD_NUM;i++ )
        {
            // Each card appears m_lTime after the previous one, with any missing card object
            // skipped.
            yield return new WaitForSeconds(m_lTime);
            if (m_cardObjs [i] != null)
            {
                m_cardObjs [i].SetActive (true);
                iTween.ScaleFrom(m_cardObjs[i], iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1f), "time", m_lTime, "easetype", iTween.EaseType.easeInCubic));
            }
        }
        int temp_main_lvl = CGameWorld.MainRole().GetLevel();
        int map_id = CGameWorld.GetMap().m_iId;

        // Only for a main role at level 1 on map id 1011 is the card-flip guide step set.
        if (temp_main_lvl == 1 && map_id == 1011)
        {
            CGameWorld.GetUIDataManager().SetNewGuide(ENewGuideType.EGT_FanPai, Guide_State.EGS_None);
        }

     }

    IEnumerator UpdateMondeyDrop() //金币
    {
        yield return new WaitForSeconds(1f);
        MoneyDropEffect = false;
    }

    //战斗结算评分
    public void CalResult(int time, int starNum)
    {
        // The limit time keeps its previous value if there is no current map or setting.
        CBaseMap cbasemap = CGameWorld.GetSceneManager().GetCurrentMap();

        if (cbasemap != null)
        {
            IcMapSetting setting = cbasemap.m_setting;
            if (setting != null)
            {
                m_limitTime = setting.limitTime;
            }
        }

        int passTime = 0;
        passTime = (m_limitTime - time);
        string imageName = string.Empty;
        ClearanceTime = string.Empty;
        if (IcCommonUIManager.Instance.IsWin)
        {
            // Only a win shows the fight time, formatted from the map's FightUseTime.
            ClearanceTime = string.Format(Language.Get("FormatSumTime"), CUtil.GetFromTimeNum(cbasemap.FightUseTime));

            imageName = COMBAT_WIN;
            IsWin = true;
        }
        else
        {
            imageName = COMBaT_LOSE;
            IsWin = false;
            ClearanceTime =string.Empty;
        }
        m_starNum = starNum;

        if (m_result != null)
        {
            m_result.spriteName = imageName;
            iTween.ScaleFrom(m_result.gameObject, iTween.Hash("scale", new Vector3(404, 108, 1), "time", 0.1f, "easetype", iTween.EaseType.easeInCubic));
        }

        PlaySound();
        // Sets the lit and dark star sprites first, then starts the star animation and the gold
        // chain at the same time.
        SetScore(m_starNum);
        //评星结束后开始执行滚动字幕以及星星特效
        StartCoroutine("SetStarEffect");
        StartCoroutine("InitData");
    }

    void PlaySound()
    {
        if (IsWin)
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("FinishTask"));
        }
        else
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("losetask"));
        }
    }

    /// <summary>
    /// 按评分设置星星图片，先排亮星星再排暗星星
    /// </summary>
    /// <param name="score">评分(星星个数)</param>
    public void SetScore(int score)
    {
        // A score below 0 or above MAX_STAR_COUNT leaves every star sprite as it was.
        if (score<0||score>MAX_STAR_COUNT)
        {            
            return;
        }

        // For example, score 2 lights stars 0 and 1 and makes star 2 dark.
        for (int i = 0; i < score; i++)
        {
            m_starSet[i].spriteName = SCORE_MAKE;
        }
        for (int j = score; j < MAX_STAR_COUNT; j++)
        {
            m_starSet[j].spriteName = SCORE_LOSE;
        }
    }

    /// <summary>
    /// Animates all three stars, lit or dark, 0.3 seconds apart, with a sound and an effect for
    /// each; star i's effect is placed at the position of sprite i.
    /// </summary>
    IEnumerator SetStarEffect()
    {
        for (int i = 0; i < MAX_STAR_COUNT; i++)
        {
            yield return new WaitForSeconds(0.3f);

            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("star"));

            // OnStart gets the star sprite when the tween begins and enables it.
            iTween.ScaleFrom(m_starSet[i].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.1f, "easetype", iTween.EaseType.easeInCubic,
                                    "onstart", "OnStart", "onstarttarget", this.gameObject, "onstartparams", this.m_starSet[i]));

            if (null != m_starParent && null != m_starPrefab)
            {
                GameObject go = CUtil.AddChild(this.m_starParent, m_starPrefab);
                go.transform.localPosition = m_starSet[i].cachedTransform.localPosition;    //设置星星特效的位置
            }
        }

    }

    private void OnStart(UISprite sp)
    {
        sp.enabled = true;
    }

    void Update()
    {
       
        if (!hascheck)
        {
            return;
        }
        iOldTime += Time.deltaTime;
        // Subtracting one rather than resetting to 0 keeps the leftover fraction; for example 1.02
        // becomes 0.02, so the next tick comes after 0.98 more seconds.
        if (iOldTime >= 1)
        {
            iOldTime--;
            m_calCount--;
            CalCountDown();
        }
    }

    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    void CalCountDown()
    {
        // There is no countdown once the current map is a city or there is no map.
        if (CGameWorld.GetMap() == null || CGameWorld.GetMap().GetMapType() == eMapType.eMapTypeCity)
        {
            return;
        }
        m_tipText = Language.Get("SETTLEMENT_SELECT_CARD_AWARD");
        if (m_calCount > 0)
        {
            Tip = string.Format("{0}({1})", m_tipText, m_calCount);
        }
        else
        {
            // The flag makes sure the card is picked automatically only once, even though Update
            // keeps calling this after the count reaches zero.
            if (m_bRandCard == false)
            {
                Tip = m_tipText;
                m_bRandCard = true;
                // The integer Range leaves out its upper bound, so i is one of 0 to 3.
                int i = UnityEngine.Random.Range(0, CARD_NUM);
                if (i < 0 || i >= CARD_NUM)
                {
                    return;
                }
                if (null != m_cardObjs[i])
                {
                    IcCombatSettlementCardUI card = settlementCardUIs[i];

                    if (null != card)
                    {
                        // Acts as if the player had clicked the card, so it takes the same path as
                        // a real click.
                        card.OnClick();
                    }
                }
            }
        }
    }

    public void SetSelectedIndex(int index)
    {
        m_selectIndex = index;
    }

    public void SetSelectedCard(int index)
    {
        // Flop uses m_selectIndex, set through SetSelectedIndex, and not the index passed to this
        // method.
        StartCoroutine("Flop");
    }

    IEnumerator Flop()
    {
        // After half a second, every card flips with the picked index, so each card knows whether
        // it was the one picked.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < CARD_NUM; i ++)
        {
            if (null != settlementCardUIs[i])
            {
                settlementCardUIs[i].Flop(m_selectIndex);
            }
        }
    }

    public void SetCardEffect()
    {
        for (int i = 0; i < CARD_NUM; i++)
        {
            if (null != settlementCardUIs[i])
            {
                settlementCardUIs[i].SetClickEffect();
            }
        }
    }

    public void showButtons()
    {
        m_backCity.SetActive(true);

        CBaseMap curr_map = CGameWorld.GetMap();
        eMapTypeSub _subtype = curr_map.GetMapTypeSub();
        // The re-enter button is hidden when the map is a team map, when the role is level 5 or
        // lower, or when the subtype is not DuJie_Normal; then back-to-city is centred, and
        // otherwise it moves left to make room.
        if (curr_map != null && curr_map.IsTeamMap() || CGameWorld.MainRole().GetLevel() <= 5 || _subtype != eMapTypeSub.eMapTypeSub_DuJie_Normal)
        {
            m_reEnter.SetActive(false);
            m_backCity.transform.localPosition = new Vector3(0f, m_backCity.transform.localPosition.y, m_backCity.transform.localPosition.z);
        }
        else
        {
            m_reEnter.SetActive(true);
            m_backCity.transform.localPosition = new Vector3(-193f, m_backCity.transform.localPosition.y, m_backCity.transform.localPosition.z);
        }

        Vector3 zero = new Vector3(0.1f, 0.1f, 1);


        int temp_main_lvl = CGameWorld.MainRole().GetLevel();
        int map_id = CGameWorld.GetMap().m_iId;

          

    }

    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        // Closes the card wait state before anything else, so it also closes when the packet is
        // null or rejected.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCard);
        if (pPacket == null)
        {
            return;
        }
        // Packet layout: an sbyte result code, a short map id, an sbyte card id, then CARD_NUM
        // pairs of shorts (type, item id) in the server's card order.
        EToClientMsg errCode = (EToClientMsg)pPacket.ReadSByte();
        if (errCode == EToClientMsg.eToClientMsg_DungeonGetCard)       //成功从地下城拿到卡牌, card对应gc发送的dungeonResult结构类
        {

            // If no valid card was picked, the packet is left unread and SetCardEffect is not
            // called.
            if (this.m_selectIndex < 0 || this.m_selectIndex >= CARD_NUM)
            {
                return;
            }

            int mapId = (int)pPacket.ReadShort();

            CBaseMap currentMap = CGameWorld.GetSceneManager().GetCurrentMap();
            // If the map id does not match the current map, the cards are not filled in, but
            // SetCardEffect still runs.
            if (currentMap != null && currentMap.m_iId == mapId)
            {
                int cardId = (int)pPacket.ReadSByte();      //翻开的卡牌id(0-3)，当前玩家翻开的第几张卡
                if (cardId < 0) 
                {
                    //没有发卡牌id 则保持显示卡牌
                    return;
                }

                // Maps each server card index to a UI slot. The server's chosen card goes to the
                // slot the player picked, and the other cards fill the remaining slots in order.
                // For example, cardId 2 and pick 0 give {2:0, 0:1, 1:2, 3:3}.
                Dictionary<int, int> indexDict = new Dictionary<int, int>();
                //开始将选中的选中的其他卡牌与位置对应
                indexDict.Add(cardId, this.m_selectIndex);
                m_selectEffect.SetActive(true);
                m_selectEffect.transform.localPosition = new Vector3(this.m_cardObjs[this.m_selectIndex].transform.localPosition.x, this.m_selectEffect.transform.localPosition.y, 0f);

                int shunxu = 0; //牌id顺序记录
                for (int i = 0; i < CARD_NUM; i++)
                {
                    if (i == cardId)
                    {
                        continue;
                    }
                    // The slot the player picked is skipped, so no two server cards land on the
                    // same slot.
                    if (shunxu == m_selectIndex)        //注意顺序，否则会同时出现2张相同的卡牌
                    {
                        shunxu++;
                    }
                    if (shunxu > -1 && shunxu < CARD_NUM)
                    {
                        indexDict.Add(i, shunxu);
                        shunxu++;
                    }
                }

          
                //开始进行卡牌UI对应显示                
                for (int i = 0; i < CARD_NUM; i++)
                {
                    // Both shorts must be read for every card, even when its slot is null, to keep
                    // the packet position correct.
                    int type = (int)pPacket.ReadShort();
                    int itemId = (int)pPacket.ReadShort();
                    int index = indexDict[i];
                    IcCombatSettlementCardUI settlementCardUI = this.settlementCardUIs[index];
                    if (null != settlementCardUI)
                    {
                        settlementCardUI.UpdateItem(type, itemId);
                    }
                }
      
            }
            this.SetCardEffect();           //卡牌管理类函数
        }
    }

}
