/*
 * Shows the victory screen after a fight: it lists the rewards for the kind of fight just won and
 * sends the player back to the city or on to the next screen. Start first wires the two buttons,
 * then InitData reads IcCommonUIManager.Instance.gotoTarget, stores it in m_nowUI and resets the
 * shared value to EMD_None. The stored kind decides which reward list is laid out as a centred row
 * of slots, and later which branch the next button takes. Before changing scene, the next button
 * writes gotoTarget again, so the shared manager carries the choice to the screen that follows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 胜利界面
/// </summary>
public class IcFightSuccessUI : MonoBehaviour
{
    //------------------------------------ 变量 ------------------------------------//
    
    private const int SPCING_X = 150;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    [SerializeField]
    private GameObject m_closeButton;
    /// <summary>
    /// 下一次按钮
    /// </summary>
    [SerializeField]
    private GameObject m_nextButton;
    /// <summary>
    /// 掉落物品的提示
    /// </summary>
    [SerializeField]
    private UILabel m_tip;
    /// <summary>
    /// 掉落物品的父亲
    /// </summary>
    [SerializeField]
    private GameObject m_itemParent;
    /// <summary>
    /// 掉落物品的格子
    /// </summary>
    [SerializeField]
    private GameObject m_itemSlot;
    /// <summary>
    /// 掠夺是否获得了碎片的信息
    /// </summary>
    [SerializeField]
    private UILabel m_lueDuoInfo;
    /// <summary>
    /// 当前是哪类的胜利
    /// </summary>
    private EMaterialDefault m_nowUI = EMaterialDefault.EMD_None;

    /// <summary>
    /// 再次掠夺时是否还有符文
    /// </summary>
    private bool bHaveFuWen = false;
    //------------------------------------ 方法 ------------------------------------//

    /// <summary>
    /// 游戏开始
    /// </summary>
    private void Start()
    {
        // Buttons are wired before InitData, which can change the next button's label text.
        InitButtons();
        InitData();
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    private void InitButtons()
    {
        if (null != m_closeButton)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }

        if (null != m_nextButton)
        {
            UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton;
        }
    }

    /// <summary>
    /// 触发关闭按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnTriggerCloseButton(GameObject go)
    {
        // Resetting the shared target before leaving means whatever reads it next sees no pending
        // destination; the next button reuses this method as its fallback exit.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;      //因为胜利界面的再次挑战功能与此相同
		IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");           //关闭胜利界面
        CGameWorld.GetSceneManager().ReturnToCity();                            //回到城中
    }

    /// <summary>
    /// 触发下一步按钮
    /// </summary>
    private void OnTriggerNextButton(GameObject go)
    {
        // Each branch matches one kind stored by InitData; any kind without a branch falls through
        // to a plain close and return to the city.
        if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
        {
            //精锐属性小于15
            int iJingRui = CGameWorld.MainRole().GetSaveAttr(24);
            // Below the limit the screen hands EMD_YuanZhengAward back to the activity panel
            // through gotoTarget; at or above it a localized message is queued and the screen
            // closes as if the close button were pressed.
            if (iJingRui < 15)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel");
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("IsYuanZhengMax"));
                OnTriggerCloseButton(null);
            }
        }
        else if (m_nowUI == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            // When a fragment was won the button reads "Return" and goes to the activity panel;
            // otherwise it reads "TextAgain" and asks the arena data manager for another plunder
            // fight without closing this window here.
            if (bHaveFuWen)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel");
            }
            else
            {
                CGameWorld.GetArenaDataManage().AgainPlunderFight();
            }
        }
        else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
        {
            // The target, the window name and its enable flag are stored in the shared manager
            // before ReturnToCity, so they are already in place when the scene changes.
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
            IcCommonUIManager.Instance.FightDeadChoose = "worldmapui";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ShiLianAward)
        {
            // The stored target is EMD_HeroShiLian, not the award kind this screen was opened
            // with.
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_GuildFuBen)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
            IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true;
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if(m_nowUI == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
            IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
            IcCommonUIManager.Instance.ShowWindow("activitypanel");
        }
        else
        {
            //其他功能的胜利结果显示或自定义胜利界面显示结果暂定此功能
            OnTriggerCloseButton(null);
        }
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    private void InitData()
    {
        // Cleared first, so the plunder-without-fragment text is the only case in which this label
        // shows anything.
        m_lueDuoInfo.text = string.Empty;      
        //默认是怪物打玩家 胜利
        m_nowUI = IcCommonUIManager.Instance.gotoTarget;
        stGetAwardData pData = null;
        
        // The expedition reward goes through UpdateInfo with a single stGetAwardData; every other
        // kind passes a plain List<stItemInfo> to UpdateItemList through its own Update method.
        if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
        {
            pData = CGameWorld.GetArenaDataManage().GetYuanZhengAwardData();
            if (pData != null)
            {
                UpdateInfo(pData);
            }
		}
		else if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_LueDuoAward_OK)
		{
			UpdateLueDuoInfo();
		}
        else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
        {
            UpdateMiJingInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ShiLianAward)
        {
            UpdateShiLianInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_GuildFuBen)
        {
            UpdateGuildFuBenInfo();
        }

        // Consumed here, so the same target is not picked up again when another window opens
        // later.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Write-only; when no tip label is assigned, the text is dropped.
    /// </summary>
    private string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="pData">数据</param>
    private void UpdateInfo(stGetAwardData pData)
    {
        // Without a parent and a slot prefab, nothing is cleared or built and the old slots and
        // tip stay as they were.
        if (null == m_itemParent || null == m_itemSlot)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_itemParent);

        // The count includes entries that end up with no slot, so slot positions are based on list
        // index and a skipped entry leaves a gap in the row.
        int iMaxItemNum = pData.m_iItems.Count;
        if (iMaxItemNum == 0)
        {
            Tip = Language.Get("AwardNoItems");
        }
        else
        {
            Tip = Language.Get("TextGetItem");
        }

        GameObject pAdd = null;
        for (int i = 0; i < iMaxItemNum; i++)
        {
            // Item ids are split three ways: 1 to 15 are EAwardType values, 16 and above are
            // looked up in the item manager, and 0 or less are negated and looked up as creature
            // templates.
            if (pData.m_iItems[i].m_iItemId > 0)
            {
                //如果大于0,那么是装备,人物属性,政令
                if (pData.m_iItems[i].m_iItemId < 16)
                {
                    //获得的东西为,功勋,金币,钻石,体力等...
                    pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                    // Centres the row on x = 0. With 3 entries, iMaxItemNum / 2 is 1, giving -150,
                    // 0 and 150. With 4 entries it is 2, and adding half a spacing (75) gives
                    // -225, -75, 75 and 225.
                    if (iMaxItemNum % 2 != 0)
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X, 0f, 0f);
                    }
                    else
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                    }
                    IcSlot slot1 = pAdd.GetComponent<IcSlot>();
                    // Award types are drawn from the award type and amount alone; they have no
                    // served object.
                    slot1.SetAwardSlot((EAwardType)pData.m_iItems[i].m_iItemId, pData.m_iItems[i].m_iItemNum, false);
                    slot1.Name = IcSlot.GetAwardName((EAwardType)pData.m_iItems[i].m_iItemId);
                    slot1.IsEnable = false;
                }
                else
                {
                    //普通道具
                    CIsItem pItem = CGameWorld.GetItemManager().Search(pData.m_iItems[i].m_iItemId);
                    // An id the item manager cannot find ends the whole method, so entries after
                    // it get no slot; UpdateItemList skips such an entry instead and carries on.
                    if (pItem == null)
                    {
                        return;
                    }
                    pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (iMaxItemNum % 2 != 0)
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X, 0f, 0f);
                    }
                    else
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                    }
                    IcSlot pSlot = pAdd.GetComponent<IcSlot>();
                    pSlot.ServedObj = pItem;
                    pSlot.Name = pItem.QualityName;
                    pSlot.Num = pData.m_iItems[i].m_iItemNum;
                    pSlot.IsEnable = false;
                }
            }
            else
            {
                //工具需要使用武将TP, 获得武将方式
                IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(-pData.m_iItems[i].m_iItemId);
                // For an id of -7, template 7 is searched; an id of 0 searches template 0. A
                // template that is not found just gets no slot.
                if (pCreature != null)
                {
                    pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (iMaxItemNum % 2 != 0)
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X, 0f, 0f);
                    }
                    else
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                    }
                    if (null != pAdd)
                    {
                        IcSlot slot2 = pAdd.GetComponent<IcSlot>();
						slot2.ServedObj = pCreature;
                        slot2.Num = pData.m_iItems[i].m_iItemNum;
                        slot2.Name = pCreature.GetName();
                        // Only creature slots set SlotScale.
                        slot2.SlotScale = true;
                        slot2.IsEnable = false;
                    }
                }
            }
        }
    }

	/// <summary>
	/// 刷新掠夺信息
	/// </summary>
	private void UpdateLueDuoInfo()
	{
		// The flag is reset only after this check, so a missing prefab or parent leaves it as it
		// was.
		if (null == m_itemParent || null == m_itemSlot)
		{
			return;
		}

        bHaveFuWen = false;

        // The list is built before the button label is set; UpdateItemList clears the old slots
        // and sets the tip even when the list is empty, but does nothing when the list is null.
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pLueDuoAward);

        //按钮显示状态变化
        int iFragment = CGameWorld.GetArenaDataManage().DebrisId;
        // The fragment flag is set only when the next button has a UILabel child, so without one
        // the button always starts another plunder fight.
        UILabel label = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            if (iFragment > 0)
            {
                bHaveFuWen = true;
                label.text = Language.Get("Return");
            }
            else
            {
                m_lueDuoInfo.text = Language.Get("TextDuoBaoNoRewardItem");
                label.text = Language.Get("TextAgain");
            }
        }
	}

    private void UpdateMiJingInfo()
    {
        if (null == m_itemParent || null == m_itemSlot)
        {
            return;
        }

        // The secret-realm, trial and guild-dungeon screens differ only in which reward list they
        // read; each one relabels the next button "TextAgain".
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pMiJingAward);

        UILabel label = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.text = Language.Get("TextAgain");
        }
    }

    private void UpdateShiLianInfo()
    {
        if (null == m_itemParent || null == m_itemSlot)
        {
            return;
        }

        UpdateItemList(CGameWorld.GetArenaDataManage().m_pShiLianAward);

        UILabel label = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.text = Language.Get("TextAgain");
        }
    }

    private void UpdateGuildFuBenInfo()
    {
        if (null == m_itemParent || null == m_itemSlot)
        {
            return;
        }

        UpdateItemList(CGameWorld.GetGuildDataManage().GetGuildFuBenAward());

        UILabel label = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != label)
        {
            label.text = Language.Get("TextAgain");
        }
    }

    /// <summary>
    /// Does the same layout as UpdateInfo for a bare item list.
    /// </summary>
    private void UpdateItemList(List<stItemInfo> pList)
    {
        if (null == pList)
        {
            return;
        }

        CUtil.DeleteAllChildren(m_itemParent);

        int iMaxItemNum = pList.Count;
        if (iMaxItemNum == 0)
        {
            Tip = Language.Get("AwardNoItems");
        }
        else
        {
            Tip = Language.Get("TextGetItem");
        }

        GameObject pAdd = null;
        // Each slot gets a localized name and a count and is built with IsEnable false.
        for (int i = 0; i < pList.Count; i++)
        {
            if (pList[i].m_iItemId > 0)
            {
                //如果大于0,那么是装备,人物属性,政令
                if (pList[i].m_iItemId < 16)
                {
                    //获得的东西为,功勋,金币,钻石,体力等...
                    pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (iMaxItemNum%2 != 0)
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum/2)*SPCING_X, 0f, 0f);
                    }
                    else
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum/2)*SPCING_X + SPCING_X / 2, 0f, 0f);
                    }
                    IcSlot slot1 = pAdd.GetComponent<IcSlot>();
                    slot1.SetAwardSlot((EAwardType) pList[i].m_iItemId, pList[i].m_iItemNum, false);
                    slot1.Name = IcSlot.GetAwardName((EAwardType)pList[i].m_iItemId);
                    slot1.IsEnable = false;
                }
                else
                {
                    //普通道具
					CIsItem pItem = CGameWorld.GetItemManager().Search(pList[i].m_iItemId);
                    // An unknown item id only skips its own entry, keeping its position in the row
                    // empty.
                    if (pItem != null)
                    {
                        pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                        if (iMaxItemNum % 2 != 0)
                        {
                            pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X, 0f, 0f);
                        }
                        else
                        {
                            pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                        }
                        IcSlot pSlot = pAdd.GetComponent<IcSlot>();
                        pSlot.ServedObj = pItem;
                        pSlot.Name = pItem.QualityName;
                        pSlot.Num = pList[i].m_iItemNum;
                        pSlot.IsEnable = false;
                    }
                }
            }
            else
            {
                // 工具需要使用武将TP
                IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(-pList[i].m_iItemId);
                if (pCreature != null)
                {
                    pAdd = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (iMaxItemNum % 2 != 0)
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X, 0f, 0f);
                    }
                    else
                    {
                        pAdd.transform.localPosition = new Vector3((i - iMaxItemNum / 2) * SPCING_X + SPCING_X / 2, 0f, 0f);
                    }
                    if (null != pAdd)
                    {
                        IcSlot slot2 = pAdd.GetComponent<IcSlot>();
                        slot2.ServedObj = pCreature;
                        slot2.Num = pList[i].m_iItemNum;
                        slot2.Name = pCreature.GetName();
                        slot2.SlotScale = true;
                        slot2.IsEnable = false;
                    }
                }
            }
        }
    }
}
