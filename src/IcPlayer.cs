using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own role (CGameWorld.MainRole): an IcRole with the player's bag, heroes (servants),
/// formation and help places, VIP state, save attributes, values (daily counts and player
/// variables), count-downs, map stars and hit counter. Its state comes from the login answer
/// (ReadMainRoleInitInfo) and the packets CNetReceiver hands it.
/// </summary>
public class IcPlayer : IcRole
{
    /// <summary>
    /// Client commands: the servant (pet) command and the gift (libao) command.
    /// </summary>
    public const short CMD_PET = 1013;
    private const short CMD_LIBAO = 1009;
    /// <summary>
    /// Gift sub-command that buys a tier of the chained gift (sbyte tier from 1).
    /// </summary>
    private const sbyte LIBAO_BUY_LIANGOU = 58;
    /// <summary>
    /// Gift sub-commands of the seven-day sign-in: sign day n (sbyte day), take chest n (sbyte
    /// chest); answered by r2c_libao ReceQianDaoCmd and ReceLoginGiftCmd.
    /// </summary>
    private const sbyte LIBAO_QIRI_QIANDAO = 59;
    private const sbyte LIBAO_QIRI_QIANDAO_BOX = 60;
    /// <summary>
    /// The event command (answered by r2c_even with the same code): buy gold with gems (code 71,
    /// int today's buys so far).
    /// </summary>
    private const short CMD_EVEN = 1030;
    private const sbyte EVEN_BUY_GOLD = 71;
    /// <summary>
    /// A gold buy costs BUY_GOLD_PRICE gems times the buys made today plus one.
    /// </summary>
    private const int BUY_GOLD_PRICE = 10;
    /// <summary>
    /// The help places open at these player levels (place 0, 1, 2).
    /// </summary>
    private static readonly int[] g_iHelpOpenLevel = { 15, 25, 35 };
    /// <summary>
    /// The value type of the day's use counts (GetUseNumByDay): value (10, EUseNumType).
    /// </summary>
    private const long USE_NUM_TYPE = 10;
    /// <summary>
    /// Pet sub-commands that put a hero in a formation place and take it out (as the server
    /// answers them).
    /// </summary>
    private const sbyte PET_ZHEN_SET = 34;
    private const sbyte PET_ZHEN_REMOVE = 38;
    /// <summary>
    /// Pet sub-commands that put a hero in a help place (int hero data id, sbyte place) and empty a
    /// help place (sbyte place), numbered as the answers EPC_SERVANT_JIANG and EPC_SERVANT_JIANG_NOT.
    /// </summary>
    /// <summary>
    /// The secret realm request that explores a land (SendLookMijing).
    /// </summary>
    private const sbyte MIJING_EXPLORE = 1;
    private const sbyte PET_JIANG_SET = (sbyte)Command.EPC_SERVANT_JIANG;
    private const sbyte PET_JIANG_REMOVE = (sbyte)Command.EPC_SERVANT_JIANG_NOT;

    /// <summary>
    /// Seconds without a new hit after which the hit counter drops back to 0.
    /// </summary>
    private const float HIT_KEEP_TIME = 2.0f;
    /// <summary>
    /// Formation places and help places.
    /// </summary>
    public const int ZHEN_COUNT = 3;
    public const int HELP_COUNT = 3;
    /// <summary>
    /// The value type that holds the player variables (GetPlayerVar): value (0, index).
    /// </summary>
    private const long PLAYER_VAR_TYPE = 0;
    /// <summary>
    /// Save attribute indexes (see eCreatureSaveAttribute).
    /// </summary>
    private const int SAVE_STATE = 6;
    private const int SAVE_VIP_AWARD = 7;
    private const int SAVE_LEVEL_AWARD = 8;
    private const int SAVE_MONTH_CARD_DAYS = 9;
    private const int SAVE_HUODONG_STATE = 10;
    private const int SAVE_JUNXIAN_SKILL = 30;
    private const int JUNXIAN_SKILL_COUNT = 4;
    /// <summary>
    /// The seven-day activities run on days 0 to 6 after the role was made.
    /// </summary>
    private const int NEW_DAYS = 7;

    /// <summary>
    /// An operating activity the player takes part in (GetOpActivity): its kind and the day of it
    /// the player is on next.
    /// </summary>
    public class stOpActivity
    {
        public EOpActivityType eType;
        public int iNextCurDay;
    }

    /// <summary>
    /// A level map's stars (0 not passed) and how many times it was passed today.
    /// </summary>
    private struct stGuanKa
    {
        public int iStar;
        public int iNum;
    }

    private readonly List<IcRole> m_oServants = new List<IcRole>();
    /// <summary>
    /// The data id of the hero the player started with.
    /// </summary>
    public int m_iBornServantDataId;
    private int m_iVipMoney;
    /// <summary>
    /// Whether the player has topped up before (as ARV_UPDATE sends it: 0 not yet).
    /// </summary>
    private int m_iFirstState;
    /// <summary>
    /// The values keyed by (type, sub type): daily event counts (types 8, 9, ...) and the player
    /// variables (type PLAYER_VAR_TYPE); 0 when the server sent none.
    /// </summary>
    private readonly Dictionary<KeyValuePair<long, long>, int> m_oDoEven = new Dictionary<KeyValuePair<long, long>, int>();
    private readonly int[] m_iSaveAttrs = new int[(int)eCreatureSaveAttribute.eCSA_Number];
    private readonly IcRole[] m_pZhenServant = new IcRole[ZHEN_COUNT];
    private readonly Dictionary<int, stGuanKa> m_oGuanKa = new Dictionary<int, stGuanKa>();
    /// <summary>
    /// Count-downs by EPlayerTime: the Time.realtimeSinceStartup at which each ends.
    /// </summary>
    private readonly Dictionary<int, float> m_oDownTimeEnd = new Dictionary<int, float>();
    private readonly Dictionary<int, stOpActivity> m_oOpActivities = new Dictionary<int, stOpActivity>();
    /// <summary>
    /// The player's secret realms (mijing) by realm id: the bits of the realm's fights done.
    /// </summary>
    private readonly Dictionary<int, stMiJingPlayer> m_oMiJing = new Dictionary<int, stMiJingPlayer>();
    /// <summary>
    /// The heroes' hp in today's expedition (yuan zheng) by hero data id, and the hp of the
    /// expedition's monsters in order; the heroes' state of the day.
    /// </summary>
    private readonly Dictionary<int, int> m_oYuanZhengHp = new Dictionary<int, int>();
    private readonly List<int> m_oYuanZhengMonsterHp = new List<int>();
    private readonly CIsContainer m_pBackPack = new CIsContainer();
    private int m_iHitCount;
    private float m_fLastHitTime;

    /// <summary>
    /// The heroes that go into a fight: the formation's heroes in place order.
    /// </summary>
    public List<IcRole> m_fightServants = new List<IcRole>();
    /// <summary>
    /// The heroes in the help places 0 to HELP_COUNT - 1 (null for an empty place).
    /// </summary>
    public IcRole[] m_pHelpServant = new IcRole[HELP_COUNT];
    /// <summary>
    /// Give requests (IcRole.GivePetItem) still waiting for the server's answer.
    /// </summary>
    public int GivePetItemNum;
    public bool m_bInvitedByPromotion;
    /// <summary>
    /// The player's position in the guild (3 the leader, 0 none) and the guild flag.
    /// </summary>
    public int m_iGuildZhiWei;
    public int m_iGuildQiZhi;
    /// <summary>
    /// The map the player was on when it logged in.
    /// </summary>
    public int m_iMapId;

    /// <summary>
    /// The land (chapter) whose box can be taken now, null for none (CleckChapterBox).
    /// </summary>
    public stMapNodeTrace ChapterBox { get; private set; }

    public override ERoleType GetPlayerType()
    {
        return ERoleType.EROLE_PLAYER;
    }

    public int GetLevel()
    {
        return GetAttr(CRoleDefine.ATTR_LEVEL);
    }

    #region VIP
    public int GetVipLv()
    {
        return m_iVipLvl;
    }

    public int GetVipMoney()
    {
        return m_iVipMoney;
    }

    public void SetVipMoney(int iVipMoney)
    {
        m_iVipMoney = iVipMoney;
    }

    /// <summary>
    /// Whether the player has iNum gold (tong ban) to pay with; the server takes it.
    /// </summary>
    public bool TryUseTongBan(int iNum)
    {
        return iNum >= 0 && GetSaveAttr((int)EPlayerRoleAttr.Gold) >= iNum;
    }

    /// <summary>
    /// Whether the player has iNum of VIP currency to pay with; the server takes it and sends the
    /// new amount (ARV_UPDATE).
    /// </summary>
    public bool TryUseVipMoney(int iNum)
    {
        return iNum >= 0 && m_iVipMoney >= iNum;
    }

    public void SetFirstState(int iFirstState)
    {
        m_iFirstState = iFirstState;
    }

    /// <summary>
    /// Whether the pack of VIP level iVipLvl was taken.
    /// </summary>
    public bool IsVipAward(int iVipLvl)
    {
        return IsSaveBit(SAVE_VIP_AWARD, iVipLvl);
    }

    /// <summary>
    /// The server gave the pack of VIP level iPackType (r2c_lifeskill ELS_GernalVIPGift): it counts
    /// as taken and its row is shown so.
    /// </summary>
    public void AddVipBao(int iPackType)
    {
        if (iPackType < 0 || iPackType > 30)
        {
            return;
        }
        m_iSaveAttrs[SAVE_VIP_AWARD] |= 1 << iPackType;
        if (IcCommonUIManager.Instance.ViplibaoManager != null)
        {
            IcCommonUIManager.Instance.ViplibaoManager.UpdateVipItem(iPackType);
        }
    }

    public bool IsVIPMonth()
    {
        return m_iSaveAttrs[SAVE_MONTH_CARD_DAYS] > 0;
    }

    /// <summary>
    /// Whether today's month card award is still to take.
    /// </summary>
    public bool CanGetMonthCardAward()
    {
        return GetPlayerVar((int)ePropertyString.EPS_MonthCardAwardGet) == 0;
    }
    #endregion

    #region Save attributes and values
    /// <summary>
    /// A save attribute (see eCreatureSaveAttribute); 0 for an index outside 0 to eCSA_Number - 1.
    /// </summary>
    public int GetSaveAttr(long iIndex)
    {
        if (iIndex < 0 || iIndex >= m_iSaveAttrs.Length)
        {
            return 0;
        }
        return m_iSaveAttrs[iIndex];
    }

    public int GetSaveAttr(int iIndex)
    {
        return GetSaveAttr((long)iIndex);
    }

    public int GetSaveAttr(EPlayerRoleAttr eAttr)
    {
        return GetSaveAttr((long)eAttr);
    }

    /// <summary>
    /// Indexes outside 0 to eCSA_Number - 1 are ignored.
    /// </summary>
    public void SetSaveAttr(int iIndex, int iValue)
    {
        if (iIndex < 0 || iIndex >= m_iSaveAttrs.Length)
        {
            return;
        }
        m_iSaveAttrs[iIndex] = iValue;
    }

    /// <summary>
    /// One save attribute changed (r2c_even 88): sbyte index, int value.
    /// </summary>
    public void UpdateSaveAttr(CG_CmdPacket pPacket)
    {
        int iIndex = pPacket.ReadSByte();
        int iOld = GetSaveAttr(iIndex);
        SetSaveAttr(iIndex, pPacket.ReadInt());
        if (iIndex == SAVE_LEVEL_AWARD)
        {
            UpdateLevelAwards(iOld);
        }
    }

    /// <summary>
    /// The level awards taken changed (the server's answer to IcLevelLibao.SendGetLvlAward): the
    /// wait ends and the open level gift list shows each row newly taken.
    /// </summary>
    private void UpdateLevelAwards(int iOldBits)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLevelAward);
        IcLevelLibao pLibao = IcCommonUIManager.Instance.LevellibaoManager;
        int iNewBits = m_iSaveAttrs[SAVE_LEVEL_AWARD] & ~iOldBits;
        for (int i = 0; i < 31 && pLibao != null; ++i)
        {
            if ((iNewBits & (1 << i)) != 0)
            {
                pLibao.UpdateAwardItem(i);
            }
        }
    }

    /// <summary>
    /// Whether the bits of eState are set in the state save attribute.
    /// </summary>
    public bool IsSaveState(ESaveAttrStateType eState)
    {
        return (m_iSaveAttrs[SAVE_STATE] & (int)eState) != 0;
    }

    private bool IsSaveBit(int iSaveIndex, int iBit)
    {
        return iBit >= 0 && iBit < 31 && (m_iSaveAttrs[iSaveIndex] & (1 << iBit)) != 0;
    }

    /// <summary>
    /// Today's count for an event type and sub type, 0 when the server sent none.
    /// </summary>
    public int GetDoEven(long iType, long iSubType)
    {
        int iCount;
        m_oDoEven.TryGetValue(new KeyValuePair<long, long>(iType, iSubType), out iCount);
        return iCount;
    }

    /// <summary>
    /// A player variable (see ePropertyString), 0 when the server sent none.
    /// </summary>
    public int GetPlayerVar(int iIndex)
    {
        return GetDoEven(PLAYER_VAR_TYPE, iIndex);
    }

    public int GetPlayerVar(sbyte iIndex)
    {
        return GetPlayerVar((int)iIndex);
    }

    public int GetPlayerVar(EPlayerVar eVar)
    {
        return GetPlayerVar((int)eVar);
    }

    /// <summary>
    /// Whether any of the bits iMask is set in the player variable.
    /// </summary>
    public bool IsPlayerVar(EPlayerVar eVar, int iMask)
    {
        return (GetPlayerVar(eVar) & iMask) != 0;
    }

    /// <summary>
    /// Decimal digit iDigit (0 the ones) of player variable iVarIndex: a variable holds up to nine
    /// small counts, one a digit (e.g. the shop's bought counts); 0 for a negative index.
    /// </summary>
    public int GetCheckPlayerVarDec(int iVarIndex, int iDigit)
    {
        if (iVarIndex < 0 || iDigit < 0 || iDigit > 9)
        {
            return 0;
        }
        int iValue = GetPlayerVar(iVarIndex);
        for (int i = 0; i < iDigit; ++i)
        {
            iValue /= 10;
        }
        return iValue % 10;
    }

    /// <summary>
    /// How many times today the player did eType (the values of type USE_NUM_TYPE).
    /// </summary>
    public int GetUseNumByDay(EUseNumType eType)
    {
        return GetDoEven(USE_NUM_TYPE, (long)eType);
    }

    /// <summary>
    /// All values anew (r2c_even 77): short count, then count x (sbyte type, sbyte sub type, int
    /// value). Type 0 holds the player variables by index (ePropertyString), the other types the
    /// daily event counts.
    /// </summary>
    public void ReadValue(CG_CmdPacket pPacket)
    {
        m_oDoEven.Clear();
        int iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            UpdateValue(pPacket);
        }
    }

    /// <summary>
    /// A new day (r2c_even 78): sbyte type; every value of that type goes back to 0.
    /// </summary>
    public void ReadClearValue(CG_CmdPacket pPacket)
    {
        long iType = pPacket.ReadSByte();
        List<KeyValuePair<long, long>> keys = new List<KeyValuePair<long, long>>();
        foreach (KeyValuePair<long, long> key in m_oDoEven.Keys)
        {
            if (key.Key == iType)
            {
                keys.Add(key);
            }
        }
        foreach (KeyValuePair<long, long> key in keys)
        {
            m_oDoEven.Remove(key);
        }
    }

    /// <summary>
    /// One value changed (r2c_even 86): sbyte type, sbyte sub type, int value. The cumulative consume
    /// window, while open, shows its player variables anew: the diamonds spent (the total and the
    /// tiers they open), and the tiers taken (the server's answer to its claim, which also ends the
    /// claim's wait).
    /// </summary>
    public void UpdateValue(CG_CmdPacket pPacket)
    {
        long iType = pPacket.ReadSByte();
        long iSubType = pPacket.ReadSByte();
        KeyValuePair<long, long> key = new KeyValuePair<long, long>(iType, iSubType);
        int iOld;
        m_oDoEven.TryGetValue(key, out iOld);
        m_oDoEven[key] = pPacket.ReadInt();
        if (iType == PLAYER_VAR_TYPE)
        {
            UpdateConsumeWindow((int)iSubType, iOld, m_oDoEven[key]);
        }
    }

    private void UpdateConsumeWindow(int iVar, int iOld, int iNew)
    {
        IcLeijiConsumeManager pWindow = IcCommonUIManager.Instance.LeijiConsumeManage;
        if (iVar == (int)ePropertyString.EPS_TodayConsumeAwardGet)
        {
            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyConsume);
            for (int i = 0; i < 31 && pWindow != null; ++i)
            {
                if ((iNew & ~iOld & (1 << i)) != 0)
                {
                    pWindow.UpdateDailyConsumeAward(i);
                }
            }
        }
        else if ((iVar == (int)ERoleTempVariable.ERTV_Consume || iVar == (int)ePropertyString.EPS_TodayConsumeAccumVip) && pWindow != null)
        {
            pWindow.UpdateDailyConsume();
        }
    }

    /// <summary>
    /// Seconds left of a count-down, 0 when it has run out or was never started.
    /// </summary>
    public int GetPlayerDownTime(EPlayerTime eTime)
    {
        float fEnd;
        if (!m_oDownTimeEnd.TryGetValue((int)eTime, out fEnd))
        {
            return 0;
        }
        return Mathf.Max(0, Mathf.CeilToInt(fEnd - Time.realtimeSinceStartup));
    }

    /// <summary>
    /// A count-down (re)started (r2c_even 87): sbyte EPlayerTime, int seconds left.
    /// </summary>
    public void UpdateDownTime(CG_CmdPacket pPacket)
    {
        int iTime = pPacket.ReadSByte();
        int iSeconds = pPacket.ReadInt();
        m_oDownTimeEnd[iTime] = Time.realtimeSinceStartup + iSeconds;
    }
    #endregion

    #region Activities
    /// <summary>
    /// Whether level award row iIndex was taken.
    /// </summary>
    public bool IsLevelAward(int iIndex)
    {
        return IsSaveBit(SAVE_LEVEL_AWARD, iIndex);
    }

    /// <summary>
    /// Whether a level award is ready: a row not taken whose level the player has reached.
    /// </summary>
    public bool IsContainLevelTip()
    {
        List<stLevelAward> pAwards = CGameWorld.GetItemManager().m_pLvlAwardList;
        for (int i = 0; i < pAwards.Count; ++i)
        {
            if (pAwards[i] != null && !IsLevelAward(i) && GetLevel() >= pAwards[i].m_iNeedLvl)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether a daily activity (huoyue) award is ready to take.
    /// </summary>
    public bool IsContainDailyTip()
    {
        return CGameWorld.GetHuoYueData().IsHasNoTakeHuoYue();
    }

    /// <summary>
    /// Whether bit (int)eState of the activity state save attribute is set.
    /// </summary>
    public bool IsHuoDongState(EHuoDongStateType eState)
    {
        return IsSaveBit(SAVE_HUODONG_STATE, (int)eState);
    }

    /// <summary>
    /// Whether the role was made less than NEW_DAYS days ago (server days), when the seven-day
    /// activities run.
    /// </summary>
    public bool IsNew7Day()
    {
        CGameWorld app = CGameWorld.GetApp();
        TimeSpan ts = app.GetServerTime().Date - app.createRoleTime.Date;
        return ts.TotalDays < NEW_DAYS;
    }

    /// <summary>
    /// Whether the seven-day activity has something to take: its gift can be taken now.
    /// </summary>
    public bool IsHave7DayActivity()
    {
        return IsNew7Day() && IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can);
    }

    public int GetDailyChargeAccumDay()
    {
        return GetPlayerVar((int)ePropertyString.EPS_DailyChargeAccumDay);
    }

    /// <summary>
    /// Free fortune-wheel spins left today: what the player's VIP level gives (vippower) less those
    /// used; never below 0.
    /// </summary>
    public int GetFreeFortuneWheelChance()
    {
        stVipLevel pVip = CGameWorld.GetItemManager().GetVipPower(GetVipLv());
        int iChance = (pVip != null ? pVip.m_iZhuanPanNum : 0) - GetPlayerVar((int)ePropertyString.EPS_FortuneWheelUsed);
        return iChance > 0 ? iChance : 0;
    }

    /// <summary>
    /// The lowest VIP level whose vippower row gives fortune-wheel spins; past the last level when
    /// none does.
    /// </summary>
    public int GetFortuneWheelVipLvlLimit()
    {
        int iLvl = 0;
        stVipLevel pVip;
        while ((pVip = CGameWorld.GetItemManager().GetVipPower(iLvl)) != null)
        {
            if (pVip.m_iZhuanPanNum > 0)
            {
                return iLvl;
            }
            ++iLvl;
        }
        return iLvl;
    }

    /// <summary>
    /// The online gift the player is waiting for (IcOpActivityData.onlineGiftIndex), null past the
    /// last.
    /// </summary>
    public stOnlineGift GetOnlineActivityData()
    {
        return CGameWorld.GetItemManager().GetOnlineGift(IcOpActivityData.onlineGiftIndex);
    }

    /// <summary>
    /// The operating activity of this kind the player takes part in, null when none.
    /// </summary>
    public stOpActivity GetOpActivity(EOpActivityType eType)
    {
        stOpActivity pActivity;
        m_oOpActivities.TryGetValue((int)eType, out pActivity);
        return pActivity;
    }

    /// <summary>
    /// Asks to buy tier iCeng (from 1) of the chained gift: short CMD_LIBAO, sbyte
    /// LIBAO_BUY_LIANGOU, sbyte tier; answered by r2c_libao ReceConBuyCmd. False when nothing was
    /// sent.
    /// </summary>
    public bool SendBuyLianGouGift(int iCeng)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_LIBAO);
        pPacket.WriteByte(LIBAO_BUY_LIANGOU);
        pPacket.WriteByte((sbyte)iCeng);
        return pNet.Send(pPacket);
    }

    /// <summary>
    /// The gems the next gold buy costs after iUseNum buys today: BUY_GOLD_PRICE times (iUseNum + 1).
    /// </summary>
    public int GetNeedGoldByBuyGold(int iUseNum)
    {
        return BUY_GOLD_PRICE * (Mathf.Max(0, iUseNum) + 1);
    }

    /// <summary>
    /// Buys gold with gems: short CMD_EVEN, sbyte EVEN_BUY_GOLD, int today's buys so far (the price
    /// the player saw); answered by r2c_even 71 (ReturnBuyGold). False when nothing was sent.
    /// </summary>
    public bool SendBuyGold(int iUseNum)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_EVEN);
        pPacket.WriteByte(EVEN_BUY_GOLD);
        pPacket.WriteInt(iUseNum);
        return pNet.Send(pPacket);
    }

    /// <summary>
    /// The answer to buying gold (r2c_even 71): sbyte result (an EToClientMsg); when it is OK, int
    /// the gold got, which the gold window shows (or, when it is closed, a message).
    /// </summary>
    public void ReturnBuyGold(CG_CmdPacket pPacket)
    {
        EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
        if (ret != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(ret);
            return;
        }
        int iGold = pPacket.ReadInt();
        IcPointGoldManager pWindow = IcCommonUIManager.Instance.PointGoldManager;
        if (pWindow != null)
        {
            pWindow.receiveBuyGold(iGold);
        }
        else
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatBuyGold"), iGold));
        }
    }

    /// <summary>
    /// Whether the daily login award of day iDay was taken.
    /// </summary>
    public bool IsDayAward(int iDay)
    {
        return IsVarBit((int)ePropertyString.EPS_LoginAwardGet, iDay);
    }

    /// <summary>
    /// Whether the login award of day iDay (from 1, as the day rows show it) can be taken now: not
    /// taken, and the player has logged in on at least iDay days. With bShowMsg the player is told
    /// why not.
    /// </summary>
    public bool TryDayAward(int iDay, bool bShowMsg)
    {
        if (IsDayAward(iDay))
        {
            if (bShowMsg)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
            }
            return false;
        }
        if (GetPlayerVar((int)ePropertyString.EPS_LoginDays) < iDay)
        {
            if (bShowMsg)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// How many days of the seven-day sign-in the player has signed.
    /// </summary>
    public int GetQiRiQianDaoSum()
    {
        int iBits = GetPlayerVar((int)ePropertyString.EPS_QiRiQianDao);
        int iSum = 0;
        for (; iBits != 0; iBits &= iBits - 1)
        {
            ++iSum;
        }
        return iSum;
    }

    public bool IsQiRiQianDao(int iDay)
    {
        return IsVarBit((int)ePropertyString.EPS_QiRiQianDao, iDay);
    }

    /// <summary>
    /// Signs day iDay of the seven-day sign-in: short CMD_LIBAO, sbyte LIBAO_QIRI_QIANDAO, sbyte day;
    /// answered by r2c_libao ReceQianDaoCmd. False when nothing was sent.
    /// </summary>
    public bool SendGetQiRiQianDao(int iDay)
    {
        return SendLibao(LIBAO_QIRI_QIANDAO, iDay);
    }

    /// <summary>
    /// Takes sign-in chest iIndex: short CMD_LIBAO, sbyte LIBAO_QIRI_QIANDAO_BOX, sbyte chest;
    /// answered by r2c_libao ReceLoginGiftCmd. False when nothing was sent.
    /// </summary>
    public bool SendGetQiRiQianDaoBox(int iIndex)
    {
        return SendLibao(LIBAO_QIRI_QIANDAO_BOX, iIndex);
    }

    private bool SendLibao(sbyte iCode, int iValue)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort(CMD_LIBAO);
        pPacket.WriteByte(iCode);
        pPacket.WriteByte((sbyte)iValue);
        if (!pNet.Send(pPacket))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity);
        return true;
    }

    private bool IsVarBit(int iVarIndex, int iBit)
    {
        return iBit >= 0 && iBit < 31 && (GetPlayerVar(iVarIndex) & (1 << iBit)) != 0;
    }
    #endregion

    #region Map stars and chapter boxes
    public void ClearGuanInfo()
    {
        m_oGuanKa.Clear();
    }

    /// <summary>
    /// Level map iMapId has iStar stars and was passed iNum times today.
    /// </summary>
    public void AddGuanKaStar(int iMapId, int iStar, int iNum)
    {
        stGuanKa pGuanKa;
        pGuanKa.iStar = iStar;
        pGuanKa.iNum = iNum;
        m_oGuanKa[iMapId] = pGuanKa;
    }

    /// <summary>
    /// The stars of a level map, 0 while it is not passed.
    /// </summary>
    public int GetGuanStar(int iMapId)
    {
        stGuanKa pGuanKa;
        return m_oGuanKa.TryGetValue(iMapId, out pGuanKa) ? pGuanKa.iStar : 0;
    }

    /// <summary>
    /// How many times a level map was passed today.
    /// </summary>
    public int GetGuanNum(int iMapId)
    {
        stGuanKa pGuanKa;
        return m_oGuanKa.TryGetValue(iMapId, out pGuanKa) ? pGuanKa.iNum : 0;
    }

    /// <summary>
    /// Looks for a chapter box to take: on the lands of the maps the player has passed, a box not
    /// taken whose stars the land's maps reach (IcWorldMap.IsGetChapterBox, GetBaoXiangStarNum,
    /// GetFinishedStar). ChapterBox is the first such land, or null.
    /// </summary>
    public void CleckChapterBox()
    {
        ChapterBox = null;
        IcWorldMap pWorld = IcWorldMap.instance;
        HashSet<int> checkedLands = new HashSet<int>();
        foreach (int iMapId in m_oGuanKa.Keys)
        {
            int iLandId = pWorld.GetLandIdByMapId(iMapId);
            if (!checkedLands.Add(iLandId))
            {
                continue;
            }
            stMapNodeTrace pTrace = pWorld.FindLevelTrace(iLandId);
            if (pTrace == null)
            {
                continue;
            }
            int iStar = pWorld.GetFinishedStar(iLandId);
            for (int i = 0; i < IcWorldMap.MAX_CHAPTER_BOX; ++i)
            {
                int iNeed = pWorld.GetBaoXiangStarNum(iLandId, i);
                if (iNeed > 0 && iStar >= iNeed && !pWorld.IsGetChapterBox(iLandId, i))
                {
                    ChapterBox = pTrace;
                    return;
                }
            }
        }
    }
    #endregion

    #region Items
    public CIsContainer GetBackPack()
    {
        return m_pBackPack;
    }

    /// <summary>
    /// The container the item packets name: the bag; null for the debris store, which
    /// CDebrisManage keeps.
    /// </summary>
    public CIsContainer GetItemContainer(EItemContainer eContainer)
    {
        return eContainer == EItemContainer.ITEM_PACK ? m_pBackPack : null;
    }

    public int GetEmptyItemCount()
    {
        return m_pBackPack.GetEmptyItemCount();
    }

    /// <summary>
    /// Puts a new item in its container. Equipment also joins the new items the city offers to a
    /// hero that would wear it better (IcCommonUIManager.m_newItemList).
    /// </summary>
    public void AddItem(CIsObject pObj, EItemContainer eContainer)
    {
        CIsContainer pContainer = GetItemContainer(eContainer);
        if (pObj == null || pContainer == null || !pContainer.AddItem(pObj))
        {
            return;
        }
        CIsItem pItem = pObj.QueryItem();
        if (pItem != null && pItem.TryEquip())
        {
            IcCommonUIManager.Instance.m_newItemList.Add(pObj);
            if (IcCommonUIManager.Instance.CityHandUIManage != null)
            {
                IcCommonUIManager.Instance.CityHandUIManage.UpdateCheckNewItem();
            }
        }
    }

    /// <summary>
    /// Asks to compose the item of debris pItem, as IcEquipItem asks it: short ENetModule.Net_Mall,
    /// sbyte EMallID.EMA_COMPOSE_CURRENCY_DEBRIS, int debris item id; answered by r2c_use_item 14.
    /// False when nothing was sent.
    /// </summary>
    public bool CompoundItem(CIsItem pItem)
    {
        if (pItem == null)
        {
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort((short)ENetModule.Net_Mall);
        pPacket.WriteByte((sbyte)EMallID.EMA_COMPOSE_CURRENCY_DEBRIS);
        pPacket.WriteInt(pItem.m_iItemID);
        return pNet.Send(pPacket);
    }
    #endregion

    #region Servants
    /// <summary>
    /// The servant the player started with, or null while it is not among the servants.
    /// </summary>
    public IcRole GetBornServant()
    {
        return GetServantByDataId(m_iBornServantDataId);
    }

    /// <summary>
    /// The hero with data id iDataId, or the player itself for its own data id (the hero window
    /// lists it first, and the server tells its soul and favour as a hero's); null when none.
    /// </summary>
    public IcRole GetServantByDataId(int iDataId)
    {
        if (iDataId == m_iDataId)
        {
            return this;
        }
        foreach (IcRole servant in m_oServants)
        {
            if (servant != null && servant.m_iDataId == iDataId)
            {
                return servant;
            }
        }
        return null;
    }

    public int GetServantCount()
    {
        return m_oServants.Count;
    }

    /// <summary>
    /// The player's heroes, in the order the server sent them or with bSortByLvl highest level
    /// first.
    /// </summary>
    public List<IcRole> GetServantRoleList(bool bSortByLvl)
    {
        return bSortByLvl ? GetServantListByLvl() : new List<IcRole>(m_oServants);
    }

    /// <summary>
    /// The player's heroes, highest level first (heroes of one level keep their order).
    /// </summary>
    public List<IcRole> GetServantListByLvl()
    {
        List<IcRole> pList = new List<IcRole>(m_oServants);
        for (int i = 1; i < pList.Count; ++i)
        {
            IcRole pRole = pList[i];
            int j = i - 1;
            while (j >= 0 && pList[j].GetAttr(CRoleDefine.ATTR_LEVEL) < pRole.GetAttr(CRoleDefine.ATTR_LEVEL))
            {
                pList[j + 1] = pList[j];
                --j;
            }
            pList[j + 1] = pRole;
        }
        return pList;
    }

    /// <summary>
    /// The hero that wears the item with object id iObjId, or null.
    /// </summary>
    public IcRole FindServantByItemId(int iObjId)
    {
        foreach (IcRole servant in m_oServants)
        {
            if (servant != null && servant.GetEquipBox().FindPetItemById(iObjId) != null)
            {
                return servant;
            }
        }
        return null;
    }

    /// <summary>
    /// The hero leaves the player (it was dismissed): it leaves its formation or help place and is
    /// returned, still wearing its items; null when the player has no such hero.
    /// </summary>
    public CBaseCreature RemoveServant(int iDataId)
    {
        IcRole pRole = GetServantByDataId(iDataId);
        if (pRole == null)
        {
            return null;
        }
        if (pRole.m_iZhenIndex >= 0)
        {
            RemoveZhenServant(pRole.m_iZhenIndex, false);
        }
        if (pRole.m_iHelpIndex >= 0)
        {
            GetServantJiang(pRole.m_iHelpIndex);
        }
        m_oServants.Remove(pRole);
        pRole.m_eRoleType = ERoleType.EROLE_NPC;
        return pRole;
    }

    /// <summary>
    /// A new day: the heroes' expedition hp of the day is forgotten (all start whole again).
    /// </summary>
    public void ClearAllServantDayState()
    {
        m_oYuanZhengHp.Clear();
    }

    /// <summary>
    /// The hero in formation place iIndex (0 to ZHEN_COUNT - 1), or null.
    /// </summary>
    public IcRole GetZhenServant(int iIndex)
    {
        return iIndex >= 0 && iIndex < ZHEN_COUNT ? m_pZhenServant[iIndex] : null;
    }

    public bool IsZhenServant(CBaseCreature pRole)
    {
        IcRole pServant = pRole as IcRole;
        return pServant != null && GetZhenServant(pServant.m_iZhenIndex) == pServant;
    }

    /// <summary>
    /// Asks to put the hero in formation place iIndex: short CMD_PET, sbyte PET_ZHEN_SET, int hero
    /// data id, sbyte place; answered by pet command 34 (SetZhenServant). False when nothing was sent.
    /// </summary>
    public bool AddZhenServant(IcRole pRole, int iIndex)
    {
        if (pRole == null || iIndex < 0 || iIndex >= ZHEN_COUNT)
        {
            return false;
        }
        CG_CmdPacket pPacket = BeginPetCmd(PET_ZHEN_SET);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteInt(pRole.m_iDataId);
        pPacket.WriteByte((sbyte)iIndex);
        return CGameWorld.GetApp().MapNet.Send(pPacket);
    }

    /// <summary>
    /// Asks to take the hero out of formation place iIndex: short CMD_PET, sbyte PET_ZHEN_REMOVE,
    /// sbyte place; answered by pet command 38 (RemoveZhenServant). False when nothing was sent.
    /// </summary>
    public bool SendRemoveZhenServant(sbyte iIndex)
    {
        if (iIndex < 0 || iIndex >= ZHEN_COUNT)
        {
            return false;
        }
        CG_CmdPacket pPacket = BeginPetCmd(PET_ZHEN_REMOVE);
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteByte(iIndex);
        return CGameWorld.GetApp().MapNet.Send(pPacket);
    }

    private static CG_CmdPacket BeginPetCmd(sbyte iCode)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return null;
        }
        pPacket.WriteShort(CMD_PET);
        pPacket.WriteByte(iCode);
        return pPacket;
    }

    /// <summary>
    /// Puts the hero in formation place iIndex. With bSend it only asks the server (AddZhenServant);
    /// its answer (pet command 34) calls this without bSend, which moves the hero (out of any other
    /// place) and the hero there before out, and has the place's helper help the new hero.
    /// </summary>
    public void SetZhenServant(int iIndex, IcRole pRole, bool bSend)
    {
        if (iIndex < 0 || iIndex >= ZHEN_COUNT || pRole == null)
        {
            return;
        }
        if (bSend)
        {
            AddZhenServant(pRole, iIndex);
            return;
        }
        if (pRole.m_iZhenIndex >= 0 && pRole.m_iZhenIndex != iIndex)
        {
            RemoveZhenServant(pRole.m_iZhenIndex, false);
        }
        IcRole pOld = m_pZhenServant[iIndex];
        if (pOld != null && pOld != pRole)
        {
            RemoveZhenServant(iIndex, false);
        }
        m_pZhenServant[iIndex] = pRole;
        pRole.m_iZhenIndex = iIndex;
        IcRole pHelper = m_pHelpServant[iIndex];
        if (pHelper != null && pHelper != pRole)
        {
            pHelper.m_pHoster = pRole;
            pRole.AttachOrDetachServant(true, pHelper);
        }
        RefreshFightServants();
    }

    /// <summary>
    /// Takes the hero out of formation place iIndex and returns it (null when the place is empty).
    /// With bSend it only asks the server (SendRemoveZhenServant) and returns null; its answer (pet
    /// command 38) calls this without bSend. The place's helper stops lending.
    /// </summary>
    public IcRole RemoveZhenServant(int iIndex, bool bSend)
    {
        if (iIndex < 0 || iIndex >= ZHEN_COUNT)
        {
            return null;
        }
        if (bSend)
        {
            SendRemoveZhenServant((sbyte)iIndex);
            return null;
        }
        IcRole pRole = m_pZhenServant[iIndex];
        if (pRole == null)
        {
            return null;
        }
        IcRole pHelper = m_pHelpServant[iIndex];
        if (pHelper != null && pHelper.m_pHoster == pRole)
        {
            pRole.AttachOrDetachServant(false, pHelper);
            pHelper.m_pHoster = null;
        }
        m_pZhenServant[iIndex] = null;
        pRole.m_iZhenIndex = -1;
        RefreshFightServants();
        return pRole;
    }

    /// <summary>
    /// The iIndex-th hero that goes into a fight (m_fightServants), or null.
    /// </summary>
    public IcRole GetFightServant(int iIndex)
    {
        return iIndex >= 0 && iIndex < m_fightServants.Count ? m_fightServants[iIndex] : null;
    }

    private void RefreshFightServants()
    {
        m_fightServants.Clear();
        foreach (IcRole pRole in m_pZhenServant)
        {
            if (pRole != null)
            {
                m_fightServants.Add(pRole);
            }
        }
    }

    /// <summary>
    /// Whether the hero with this data id stands in a help place.
    /// </summary>
    public bool IsHasHelpServant(int iDataId)
    {
        foreach (IcRole pHelper in m_pHelpServant)
        {
            if (pHelper != null && pHelper.m_iDataId == iDataId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts the hero with data id iServantId in help place iJiang (pet command EPC_SERVANT_JIANG):
    /// the hero there before leaves it, and the new helper lends to the hero of formation place
    /// iJiang. With bSend it only asks the server (short CMD_PET, sbyte PET_JIANG_SET, int hero data
    /// id, sbyte place). False when the place or hero is unknown or nothing was sent.
    /// </summary>
    public bool GiveServantJiang(int iServantId, int iJiang, bool bSend = false)
    {
        IcRole pServant = GetServantByDataId(iServantId);
        if (pServant == null || iJiang < 0 || iJiang >= HELP_COUNT)
        {
            return false;
        }
        if (bSend)
        {
            CG_CmdPacket pPacket = BeginPetCmd(PET_JIANG_SET);
            if (pPacket == null)
            {
                return false;
            }
            pPacket.WriteInt(iServantId);
            pPacket.WriteByte((sbyte)iJiang);
            return CGameWorld.GetApp().MapNet.Send(pPacket);
        }
        if (pServant.m_iHelpIndex >= 0)
        {
            GetServantJiang(pServant.m_iHelpIndex);
        }
        GetServantJiang(iJiang);
        m_pHelpServant[iJiang] = pServant;
        pServant.m_iHelpIndex = iJiang;
        IcRole pHoster = GetZhenServant(iJiang);
        if (pHoster != null && pHoster != pServant)
        {
            pServant.m_pHoster = pHoster;
            pHoster.AttachOrDetachServant(true, pServant);
        }
        return true;
    }

    /// <summary>
    /// Empties help place iJiang (pet command EPC_SERVANT_JIANG_NOT): its hero stops lending. With
    /// bSend it only asks the server (short CMD_PET, sbyte PET_JIANG_REMOVE, sbyte place). False when
    /// the place was empty or unknown, or nothing was sent.
    /// </summary>
    public bool GetServantJiang(int iJiang, bool bSend = false)
    {
        if (iJiang < 0 || iJiang >= HELP_COUNT || m_pHelpServant[iJiang] == null)
        {
            return false;
        }
        if (bSend)
        {
            CG_CmdPacket pPacket = BeginPetCmd(PET_JIANG_REMOVE);
            if (pPacket == null)
            {
                return false;
            }
            pPacket.WriteByte((sbyte)iJiang);
            return CGameWorld.GetApp().MapNet.Send(pPacket);
        }
        IcRole pServant = m_pHelpServant[iJiang];
        if (pServant.m_pHoster != null)
        {
            pServant.m_pHoster.AttachOrDetachServant(false, pServant);
            pServant.m_pHoster = null;
        }
        pServant.m_iHelpIndex = -1;
        m_pHelpServant[iJiang] = null;
        return true;
    }

    /// <summary>
    /// Whether the hero already stands in another place than the one being chosen: a formation
    /// place other than iZhenIndex or a help place other than iHelpIndex.
    /// </summary>
    public bool IsHasExistServant(IcRole pRole, int iZhenIndex, int iHelpIndex)
    {
        if (pRole == null)
        {
            return false;
        }
        return (pRole.m_iZhenIndex >= 0 && pRole.m_iZhenIndex != iZhenIndex) ||
            (pRole.m_iHelpIndex >= 0 && pRole.m_iHelpIndex != iHelpIndex);
    }

    /// <summary>
    /// How many help places are open at the player's level (g_iHelpOpenLevel).
    /// </summary>
    public int GetMaxHelpIndex()
    {
        int iOpen = 0;
        while (iOpen < g_iHelpOpenLevel.Length && GetLevel() >= g_iHelpOpenLevel[iOpen])
        {
            ++iOpen;
        }
        return iOpen;
    }

    /// <summary>
    /// The player's heroes by data id.
    /// </summary>
    public Dictionary<long, IcRole> GetAllServant()
    {
        Dictionary<long, IcRole> pAll = new Dictionary<long, IcRole>();
        foreach (IcRole pRole in m_oServants)
        {
            pAll[pRole.m_iDataId] = pRole;
        }
        return pAll;
    }

    /// <summary>
    /// The player's heroes, highest level first (as GetServantListByLvl).
    /// </summary>
    public List<CBaseCreature> GetBasecreatureListByLvl()
    {
        return new List<CBaseCreature>(GetServantListByLvl());
    }

    /// <summary>
    /// The player's hero of role type iTypeId, or null.
    /// </summary>
    public IcRole FindServantByTypeId(int iTypeId)
    {
        foreach (IcRole pRole in m_oServants)
        {
            if (pRole.GetTypeId() == iTypeId)
            {
                return pRole;
            }
        }
        return null;
    }

    /// <summary>
    /// The recruitable heroes: those the player has first, then the others, each part by type id.
    /// Returns how many the player has (the list's first entries).
    /// </summary>
    public int GetServantListByAttr(out List<IcRoleInfo> pTypes)
    {
        List<IcRoleInfo> pOwned = new List<IcRoleInfo>();
        List<IcRoleInfo> pOthers = new List<IcRoleInfo>();
        foreach (IcRoleInfo pInfo in CGameWorld.GetRoleManager().GetAllZhaoMuJiang())
        {
            (FindServantByTypeId(pInfo.GetTypeId()) != null ? pOwned : pOthers).Add(pInfo);
        }
        pOwned.Sort((a, b) => a.GetTypeId().CompareTo(b.GetTypeId()));
        pOthers.Sort((a, b) => a.GetTypeId().CompareTo(b.GetTypeId()));
        int iOwned = pOwned.Count;
        pTypes = pOwned;
        pTypes.AddRange(pOthers);
        return iOwned;
    }

    /// <summary>
    /// The first fight hero whose type stands at ePosition (with bAlive, a living one), or null.
    /// </summary>
    public IcRole GetFightPositionServant(eFightPosition ePosition, bool bAlive)
    {
        foreach (IcRole pRole in m_fightServants)
        {
            IcRoleInfo pInfo = pRole != null ? pRole.GetRoleInfo() : null;
            if (pInfo != null && pInfo.GetFightPosition() == ePosition && (!bAlive || pRole.IsAlive()))
            {
                return pRole;
            }
        }
        return null;
    }

    /// <summary>
    /// The index among the fight heroes of pRole (or of the hero with its data id); false when it
    /// is none of them.
    /// </summary>
    public bool GetFightServantIndex(IcRole pRole, out int iIndex)
    {
        iIndex = 0;
        if (pRole == null)
        {
            return false;
        }
        for (int i = 0; i < m_fightServants.Count; ++i)
        {
            if (m_fightServants[i] == pRole || m_fightServants[i].m_iDataId == pRole.m_iDataId)
            {
                iIndex = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether every fight hero stands in the scene.
    /// </summary>
    public bool IsAllFightServantsLoaded()
    {
        foreach (IcRole pRole in m_fightServants)
        {
            if (pRole == null || !pRole.IsExist())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Lets the fight AI drive every fight hero (bAuto) or none.
    /// </summary>
    public void SetFightServantAutoFight(bool bAuto)
    {
        foreach (IcRole pRole in m_fightServants)
        {
            if (pRole != null)
            {
                pRole.SetAutoFight(bAuto);
            }
        }
    }

    /// <summary>
    /// The fight heroes other than the fight role follow it; the fight role follows no one.
    /// </summary>
    public void UpdateFollowTarget()
    {
        IcRole pFightRole = CGameWorld.FightRole();
        foreach (IcRole pRole in m_fightServants)
        {
            if (pRole == null)
            {
                continue;
            }
            bool bLeader = pRole == pFightRole || (pFightRole != null && pRole.m_iDataId == pFightRole.m_iDataId);
            pRole.m_pFollowTarget = bLeader ? null : pFightRole;
        }
    }

    /// <summary>
    /// The combat power of the formation: the sum of its heroes'.
    /// </summary>
    public int GetAllZhanLi()
    {
        int iZhanLi = 0;
        foreach (IcRole pRole in m_pZhenServant)
        {
            if (pRole != null)
            {
                iZhanLi += pRole.GetZhanLi();
            }
        }
        return iZhanLi;
    }

    /// <summary>
    /// The level of rank skill iIndex (0 to 3), from the save attributes 30 to 33; 0 for another
    /// index.
    /// </summary>
    public int GetJunXianSkillLvl(int iIndex)
    {
        return iIndex >= 0 && iIndex < JUNXIAN_SKILL_COUNT ? m_iSaveAttrs[SAVE_JUNXIAN_SKILL + iIndex] : 0;
    }

    /// <summary>
    /// The hp of the heroes of the line-up (r2c_even ERE_UPD_LINE_HP): sbyte count, then count x
    /// (int hero data id, int hp). The fight role that stands for one of them takes its hp too.
    /// </summary>
    public void UpLineHp(CG_CmdPacket pPacket)
    {
        int iCount = pPacket.ReadSByte();
        IcRole pFightRole = CGameWorld.FightRole();
        for (int i = 0; i < iCount; ++i)
        {
            int iDataId = pPacket.ReadInt();
            int iHp = pPacket.ReadInt();
            IcRole pServant = GetServantByDataId(iDataId);
            if (pServant != null)
            {
                pServant.SetAttr(CRoleDefine.ATTR_HP, iHp);
            }
            if (pFightRole != null && pFightRole != pServant && pFightRole.m_iDataId == iDataId)
            {
                pFightRole.SetAttr(CRoleDefine.ATTR_HP, iHp);
            }
        }
    }

    /// <summary>
    /// The heroes' expedition hp (EV_YUANZHENGBEGIN): sbyte count, then count x (int hero data id,
    /// int hp); replaces what was kept.
    /// </summary>
    public void ReadAllServantYuanZhengHp(CG_CmdPacket pPacket)
    {
        m_oYuanZhengHp.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iDataId = pPacket.ReadInt();
            m_oYuanZhengHp[iDataId] = pPacket.ReadInt();
        }
    }

    /// <summary>
    /// The expedition's monsters' hp (EV_YUANZHENGBEGIN, EV_YUANZHENGEND): sbyte count, then count x
    /// int hp, in the order of the monsters; replaces what was kept.
    /// </summary>
    public void ReadYuanZhengMonsterHp(CG_CmdPacket pPacket)
    {
        m_oYuanZhengMonsterHp.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            m_oYuanZhengMonsterHp.Add(pPacket.ReadInt());
        }
    }

    /// <summary>
    /// All secret realm states (EV_YUANZHENGUPDATE): sbyte count, then count x (short realm id, int
    /// state bits: bit n the realm's fight n done); replaces what was kept.
    /// </summary>
    public void ReadUpdateMijng(CG_CmdPacket pPacket)
    {
        m_oMiJing.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            UpdateMijingOne(pPacket);
        }
    }

    /// <summary>
    /// One secret realm's state (EV_MIJINGINFO 3): short realm id, int state bits.
    /// </summary>
    public void UpdateMijingOne(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadShort();
        int iState = pPacket.ReadInt();
        AddMijing(iId).iState = iState;
    }

    /// <summary>
    /// The player's record of secret realm iMiJingId, or null when it has none.
    /// </summary>
    public stMiJingPlayer FindMiJing(int iMiJingId)
    {
        stMiJingPlayer pPlayer;
        m_oMiJing.TryGetValue(iMiJingId, out pPlayer);
        return pPlayer;
    }

    /// <summary>
    /// The player's record of secret realm iMiJingId, made (nothing done) when it had none.
    /// </summary>
    public stMiJingPlayer AddMijing(int iMiJingId)
    {
        stMiJingPlayer pPlayer = FindMiJing(iMiJingId);
        if (pPlayer == null)
        {
            pPlayer = new stMiJingPlayer();
            pPlayer.pMiJingInfo = CGameWorld.GetRoleManager().FindMiJing(iMiJingId);
            m_oMiJing.Add(iMiJingId, pPlayer);
        }
        return pPlayer;
    }

    /// <summary>
    /// Explores the secret realm the realm panel shows (LorviVanDataManager.NowMiJingData, set by
    /// IcMiJingUI.SetBaseInfo): short ECGCmdType.eCmd_CG_MapEvent, sbyte Command.EV_MIJINGINFO, sbyte 1,
    /// short realm id; answered by r2c_new_2_even EV_MIJINGINFO 1 (the fight found). False when no
    /// realm is shown or nothing was sent.
    /// </summary>
    public bool SendLookMijing()
    {
        stMiJingData pRealm = CGameWorld.GetUIDataManager().NowMiJingData;
        if (pRealm == null)
        {
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket pPacket = pNet != null ? pNet.BeginWrite() : null;
        if (pPacket == null)
        {
            return false;
        }
        pPacket.WriteShort((short)ECGCmdType.eCmd_CG_MapEvent);
        pPacket.WriteByte((sbyte)Command.EV_MIJINGINFO);
        pPacket.WriteByte(MIJING_EXPLORE);
        pPacket.WriteShort((short)pRealm.iId);
        if (!pNet.Send(pPacket))
        {
            return false;
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing);
        return true;
    }
    #endregion

    #region Login
    /// <summary>
    /// Reads the player from the login answer (r2c_login_ret eLogin_InOk):
    /// int data id, short role type id, string name, short map id, sbyte VIP level, int VIP
    /// currency, int guild id, string guild name, sbyte guild position, sbyte guild flag, sbyte rank
    /// (junxian);
    /// role attributes: sbyte count, count x (sbyte attribute id, int value);
    /// its own skills: sbyte count, count x (short skill id, sbyte level);
    /// save attributes: eCSA_Number x int;
    /// values: short count, count x (sbyte type, sbyte sub type, int value) (see ReadValue);
    /// operating activities: sbyte count, count x (sbyte EOpActivityType, sbyte next day);
    /// the operating-activity tabs running: sbyte count, count x string (an eOperatingActivity name,
    /// IcOpActivityData); the activity screens the server opens: sbyte count, count x (sbyte
    /// EActivityUIType, int number, see IcOpActivityManager.AddActivityUIState);
    /// heroes: sbyte count, each: int data id, short role type id, sbyte formation place (-1 none),
    /// sbyte help place (-1 none), sbyte attribute count x (sbyte id, int value), sbyte skill count
    /// x (short skill id, sbyte level), sbyte worn item count x (int object id, item data as
    /// CIsObject.ReadDataInfo), the attributes without what is worn;
    /// int the data id of the hero the player started with.
    /// False when a role type or item is unknown (an unknown item leaves the rest unread).
    /// </summary>
    public bool ReadMainRoleInitInfo(CG_CmdPacket pPacket)
    {
        bool bOk = true;
        m_iDataId = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();
        string strName = pPacket.ReadString();
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
        if (pInfo == null)
        {
            IcLog.LogError(string.Format("ReadMainRoleInitInfo: role type {0} not found.", iTypeId));
            bOk = false;
        }
        else
        {
            Init(pInfo);
        }
        SetName(strName);
        m_iMapId = pPacket.ReadShort();
        m_iVipLvl = pPacket.ReadSByte();
        m_iVipMoney = pPacket.ReadInt();
        m_iGuildId = pPacket.ReadInt();
        guildName = pPacket.ReadString();
        m_iGuildZhiWei = pPacket.ReadSByte();
        m_iGuildQiZhi = pPacket.ReadSByte();
        m_iJunXianId = pPacket.ReadSByte();
        ReadSnapShot(pPacket);
        int iSkills = pPacket.ReadSByte();
        for (int i = 0; i < iSkills; ++i)
        {
            int iSkillId = pPacket.ReadShort();
            LearnSkill(iSkillId, pPacket.ReadSByte());
        }
        for (int i = 0; i < m_iSaveAttrs.Length; ++i)
        {
            m_iSaveAttrs[i] = pPacket.ReadInt();
        }
        ReadValue(pPacket);

        m_oOpActivities.Clear();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            stOpActivity pActivity = new stOpActivity();
            pActivity.eType = (EOpActivityType)pPacket.ReadSByte();
            pActivity.iNextCurDay = pPacket.ReadSByte();
            m_oOpActivities[(int)pActivity.eType] = pActivity;
        }
        IcOpActivityData.ClearActivities();
        iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            IcOpActivityData.PushActivity(pPacket.ReadString());
        }
        IcOpActivityManager.ClearActivityUIState();
        iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            EActivityUIType eType = (EActivityUIType)pPacket.ReadSByte();
            IcOpActivityManager.AddActivityUIState(eType, pPacket.ReadInt());
        }

        if (!ReadServants(pPacket))
        {
            return false;
        }
        m_iBornServantDataId = pPacket.ReadInt();
        CountAttr();
        return bOk;
    }

    /// <summary>
    /// The heroes part of ReadMainRoleInitInfo. The heroes kept before are let go; each hero is a
    /// role kept by CRoleManager under its data id, out of the scene until it fights.
    /// </summary>
    private bool ReadServants(CG_CmdPacket pPacket)
    {
        for (int i = 0; i < ZHEN_COUNT; ++i)
        {
            RemoveZhenServant(i, false);
        }
        for (int i = 0; i < HELP_COUNT; ++i)
        {
            GetServantJiang(i);
        }
        foreach (IcRole pOld in m_oServants)
        {
            pOld.m_eRoleType = ERoleType.EROLE_NPC;
        }
        m_oServants.Clear();

        bool bOk = true;
        List<KeyValuePair<int, int>> pHelpers = new List<KeyValuePair<int, int>>();
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iHelp;
            bool bRead;
            IcRole pRole = ReadServant(pPacket, out iHelp, out bRead);
            if (!bRead)
            {
                return false;
            }
            if (pRole == null)
            {
                bOk = false;
                continue;
            }
            if (iHelp >= 0 && iHelp < HELP_COUNT)
            {
                pHelpers.Add(new KeyValuePair<int, int>(pRole.m_iDataId, iHelp));
            }
        }
        // Helpers last, so each finds the hero of its formation place.
        foreach (KeyValuePair<int, int> pHelper in pHelpers)
        {
            GiveServantJiang(pHelper.Key, pHelper.Value);
        }
        return bOk;
    }

    /// <summary>
    /// A hero recruited (r2c_pet_command 33 on success): the hero in the layout of the heroes part of
    /// ReadMainRoleInitInfo. It joins the player's heroes (in its formation place, if it has one);
    /// null when its type is unknown or the packet is short.
    /// </summary>
    public IcRole ReadAddServant(CG_CmdPacket pPacket)
    {
        int iHelp;
        bool bRead;
        IcRole pRole = ReadServant(pPacket, out iHelp, out bRead);
        if (pRole != null && iHelp >= 0 && iHelp < HELP_COUNT)
        {
            GiveServantJiang(pRole.m_iDataId, iHelp);
        }
        return bRead ? pRole : null;
    }

    /// <summary>
    /// One hero of the heroes part: it is made (or the role kept under its data id is made anew),
    /// takes its attributes, skills and worn items, joins the player's heroes and takes its formation
    /// place; iHelp is its help place, left to the caller. Returns null for an unknown type (its
    /// fields are still read); bRead is false when the packet was short.
    /// </summary>
    private IcRole ReadServant(CG_CmdPacket pPacket, out int iHelp, out bool bRead)
    {
        bRead = false;
        int iDataId = pPacket.ReadInt();
        int iTypeId = pPacket.ReadShort();
        int iZhen = pPacket.ReadSByte();
        iHelp = pPacket.ReadSByte();
        IcRole pRole = MakeServant(iDataId, iTypeId);
        if (pRole == null)
        {
            // Read into a scratch role so the packet stays whole.
            pRole = new GameObject("servant_unknown").AddComponent<IcRole>();
        }
        pRole.ReadSnapShot(pPacket);
        int iSkills = pPacket.ReadSByte();
        for (int j = 0; j < iSkills; ++j)
        {
            int iSkillId = pPacket.ReadShort();
            pRole.LearnSkill(iSkillId, pPacket.ReadSByte());
        }
        int iWorn = pPacket.ReadSByte();
        for (int j = 0; j < iWorn; ++j)
        {
            CIsObject pObj = new CIsObject();
            pObj.m_oId = pPacket.ReadInt();
            if (!pObj.ReadDataInfo(pPacket, 0))
            {
                return null;
            }
            CIsItem pItem = pObj.QueryItem();
            if (pItem != null && pItem.m_ePart > EEquipPart.EEP_NULL && pItem.m_ePart < EEquipPart.EEP_ItemCount)
            {
                pRole.GetEquipBox().m_PetItem[(int)pItem.m_ePart] = pObj;
                pRole.PetAttachItem(pObj);
            }
        }
        bRead = true;
        if (pRole.m_eRoleType != ERoleType.EROLE_SERVANT)
        {
            Destroy(pRole.gameObject);
            return null;
        }
        pRole.CountAttr();
        m_oServants.Add(pRole);
        if (iZhen >= 0 && iZhen < ZHEN_COUNT)
        {
            SetZhenServant(iZhen, pRole, false);
        }
        return pRole;
    }

    /// <summary>
    /// The hero role with this data id made anew from its type, reusing the role kept under that
    /// id; null for an unknown type.
    /// </summary>
    private IcRole MakeServant(int iDataId, int iTypeId)
    {
        IcRoleInfo pInfo = CGameWorld.GetRoleManager().FindCreatureTP(iTypeId);
        if (pInfo == null)
        {
            IcLog.LogError(string.Format("ReadMainRoleInitInfo: hero type {0} not found.", iTypeId));
            return null;
        }
        IcRole pRole = CGameWorld.GetRoleManager().GetRole(iDataId);
        if (pRole == null)
        {
            pRole = CGameWorld.GetRoleManager().CreateRole(iTypeId, iDataId, false, false, true);
        }
        else
        {
            pRole.Init(pInfo);
        }
        if (pRole == null)
        {
            return null;
        }
        pRole.m_iDataId = iDataId;
        pRole.m_iZhenIndex = -1;
        pRole.m_iHelpIndex = -1;
        pRole.m_pHoster = null;
        pRole.m_eRoleType = ERoleType.EROLE_SERVANT;
        return pRole;
    }

    /// <summary>
    /// The player's snapshot (r2c_snapshot): its role attributes as IcRole.ReadSnapShot, then sbyte
    /// count, count x (sbyte save attribute index, int value).
    /// </summary>
    public void ReadSnapShotAsMainRole(CG_CmdPacket pPacket)
    {
        ReadSnapShot(pPacket);
        int iCount = pPacket.ReadSByte();
        for (int i = 0; i < iCount; ++i)
        {
            int iIndex = pPacket.ReadSByte();
            SetSaveAttr(iIndex, pPacket.ReadInt());
        }
    }
    #endregion

    #region Hits
    public void InitHitCounter()
    {
        m_iHitCount = 0;
        m_fLastHitTime = Time.time;
    }

    /// <summary>
    /// Ends the current run of hits once HIT_KEEP_TIME has passed since the last one.
    /// </summary>
    public void UpdateHitCounter()
    {
        if (m_iHitCount > 0 && Time.time - m_fLastHitTime > HIT_KEEP_TIME)
        {
            m_iHitCount = 0;
        }
    }
    #endregion
}
