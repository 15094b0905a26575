using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Activities and rewards: the activity panel and its parts, the operating events, the seven-day events,
	// the daily login, the online and level gifts, the cumulative consume and the daily-activity boxes, played through
	// the screens' own buttons against the stand-in server; then the rules they rest on (due, taken and locked states,
	// countdowns, level, day and point thresholds).
	public class ActivityTests : WayInTest
	{
		const string ROOT = "UIRoot/Camera/anchor_center/";
		const string ACTIVITY = ROOT + "activitypanel/activitypanel(Clone)/";
		const string OP = ROOT + "opActivity/opActivity(Clone)/";
		const string QIRI = ROOT + "QiRiActivity/QiRiActivity(Clone)/";
		const string DAILY = ROOT + "meiriqiandao/meiriqiandao(Clone)/";
		const string ONLINE = ROOT + "online/online(Clone)/";
		const string LEIJI = ROOT + "leijixfpanel/leijixfpanel(Clone)/";

		GameServer.Role Me { get { return Server.World.FindRoleByName("Brave01"); } }

		void EnterCityAtLevel(int level)
		{
			Server.World.NewRoleLevel = level;
			OpenLogin();
			EnterCity("Brave01");
			Frames(2);
		}

		/// <summary>A click as the player's, then more than the half second CGameWorld.CanClick wants between clicks.</summary>
		static void Click(string path)
		{
			Assert.Equal("clicked " + path, Commands.Click(path));
			Frames(6);
		}

		/// <summary>Opens a window from the city's menu and waits for its view.</summary>
		static void Open(string menuButton, string window)
		{
			Assert.True(Until(() => GameObject.Find(CITY + menuButton) != null));
			Click(CITY + menuButton);
			Assert.True(Until(() => GameObject.Find(ROOT + window + "/" + window + "(Clone)") != null));
			Frames(2);
		}

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		static GameObject Find(string path)
		{
			return GameObject.Find(path);
		}

		static int Var(GameServer.Role role, int index)
		{
			return role.Values.TryGetValue((0, index), out int value) ? value : 0;
		}

		[Fact]
		public void ActivityPanelOpensThePlunderScreenAndKeepsAnActivityAboveTheLevelShut()
		{
			EnterCityAtLevel(20);
			Open("menu/activities", "activitypanel");
			Assert.Equal(string.Format(Language.Get("FormatLvlOpen"), 8), Text(ACTIVITY + "panels/supply/tiaozhan/level"));

			// The plunder screen shows page 0 of the lueduo table, each debris with have/need.
			Click(ACTIVITY + "panels/supply/tiaozhan");
			Assert.True(Until(() => Find(ACTIVITY + "content/activity_tiaozhan(Clone)") != null));
			string screen = ACTIVITY + "content/activity_tiaozhan(Clone)/";
			int page0 = CGameWorld.GetItemManager().GetLueDuoList().Count(l => l.m_iPage == 0);
			Assert.Equal(page0, Find(screen + "debris").transform.childCount);
			stLueDuoInfo first = CGameWorld.GetItemManager().GetLueDuoList().First(l => l.m_iPage == 0);
			Assert.Equal("0/" + CGameWorld.GetItemManager().Search(first.m_iItemId).m_iVNum1, Text(screen + "debris/slot(Clone)/root/num"));

			// Its debris asks for players to plunder: the server's three, in the rows.
			Click(screen + "debris/slot(Clone)");
			Click("UIRoot/equipiteminfo(Clone)/normal/hecheng");
			Assert.True(Until(() => Find(screen + "players").transform.childCount == 3));
			Assert.Equal(CGameWorld.GetArenaDataManage().GetPlunderList().Select(p => string.Format("Lv.{0}  {1}", p.m_iLvl, p.m_szName)),
				Find(screen + "players").transform.Cast<Transform>().Select(t => t.Find("name").GetComponent<UILabel>().text));

			// The expedition opens at 35: a level-20 role is told so and nothing opens.
			Click(ACTIVITY + "tabs/journey");
			Frames(12);
			Click(ACTIVITY + "panels/journey/yuanzheng");
			Assert.True(Message(string.Format(Language.Get("Open_YuanZheng_Level"), 35)));
			Assert.Null(Find(ACTIVITY + "content/activity_yuanzhen(Clone)"));

			// So does the golden city, at 25: its refusal names it.
			Click(ACTIVITY + "tabs/hero");
			Frames(12);
			Click(ACTIVITY + "panels/hero/wugong");
			Assert.True(Message("The golden city opens at level 25."));
			Assert.Null(Find(ACTIVITY + "content/activity_hero(Clone)"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void OperatingEventsListTheServersTabsAndALevelGiftIsTakenAtItsLevel()
		{
			EnterCityAtLevel(10);
			Open("menu/others/activity", "opActivity");
			// The tabs the server runs, in its order, each button one row below the last; the first is open.
			string[] tabs = { "hero", "wheel", "online", "level", "daily", "achieve", "events", "vip" };
			for (int i = 0; i < tabs.Length; ++i)
				Assert.Equal(-i * 98, Find(OP + "buttons/" + tabs[i]).transform.localPosition.y);
			Assert.NotNull(Find(OP + "panels/hero"));

			Click(OP + "buttons/level");
			Transform rows = Find(OP + "panels/level/items").transform;
			Assert.Equal(CGameWorld.GetItemManager().GetLvlAwardCount(), rows.childCount);
			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Click(Commands.PathOf(rows.GetChild(0)) + "/take");
			Assert.True(Until(() => Me.SaveAttrs[8] == 1 && !rows.GetChild(0).Find("take").gameObject.activeSelf));
			Assert.Equal(gold + 1000, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.False(CGameWorld.GetApp().IsWaitUIOpen());
			// The level-20 gift stays shut at level 10.
			Assert.EndsWith("is disabled", Commands.Click(Commands.PathOf(rows.GetChild(2)) + "/take"));
		}

		[Fact]
		public void SevenDayEventsSignTodayAndKeepTomorrowAChestAndASpendingTierShut()
		{
			EnterCityAtLevel(1);
			Open("menu/others/sevenDay", "QiRiActivity");
			Transform days = Find(QIRI + "qiandao/days").transform;
			Assert.Equal(7, days.childCount);

			Click(Commands.PathOf(days.GetChild(0)) + "/sign");
			Assert.True(Until(() => Text(QIRI + "qiandao/signed") == string.Format(Language.Get("FormatQianDaoSum"), 1)));
			Assert.Equal(1, Var(Me, 13));
			// Day 2 is tomorrow for a role made today: the server refuses it.
			Click(Commands.PathOf(Find(QIRI + "qiandao/days").transform.GetChild(1)) + "/sign");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum))));
			Assert.Equal(1, Var(Me, 13));

			// The first chest needs three days signed.
			Click(QIRI + "qiandao/chests/chest0");
			Assert.False(Find(QIRI + "chestShow/get").GetComponent<BoxCollider>().enabled);
			// Nothing spent yet: the first spending tier cannot be taken.
			Assert.False(Find(QIRI + "consume/awards/qiriconsumeitem(Clone)/take").GetComponent<UIButton>().isEnabled);
		}

		[Fact]
		public void DailyLoginTakesTheFirstDaysAwardAndNotTheSecond()
		{
			EnterCityAtLevel(5);
			Open("menu/others/daily", "meiriqiandao");
			Transform days = Find(DAILY + "days").transform;
			Assert.Equal(CGameWorld.GetItemManager().GetDayAwardCount(), days.childCount);
			Assert.Equal("1", days.GetChild(0).Find("day").GetComponent<UILabel>().text);

			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Click(Commands.PathOf(days.GetChild(0)) + "/take");
			Assert.True(Until(() => days.GetChild(0).Find("day").GetComponent<UILabel>().text.StartsWith("1(")));
			Assert.Equal(1 << 1, Var(Me, 12));
			Assert.Equal(gold + 5000, Me.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			Assert.False(days.GetChild(0).Find("take").GetComponent<UIButton>().isEnabled);
			// One day logged in: day 2 waits.
			Assert.False(days.GetChild(1).Find("take").GetComponent<UIButton>().isEnabled);
		}

		[Fact]
		public void OnlineGiftCountsDownAndIsTakenWhenItReachesZero()
		{
			EnterCityAtLevel(1);
			Open("menu/others/onlineGift", "online");
			stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(0);
			Assert.False(Find(ONLINE + "get").GetComponent<BoxCollider>().enabled);
			Find(ONLINE.TrimEnd('/')).GetComponent<IcOnLineGiftManager>().LoopRefresh();
			Assert.Equal(string.Format(Language.Get("Format_RemainTime"), "\n[ffffff]" + CUtil.GetFromTimeNum(gift.GetLostSecond(), false)), Text(ONLINE + "time"));

			// The gift's time passes on both clocks.
			Frames(gift.iNeedTime * 2 + 20, 0.5f);
			GameServer.RoleActivity.Of(Me).OnlineFrom -= gift.iNeedTime + 10;
			Assert.True(Find(ONLINE + "get").GetComponent<BoxCollider>().enabled);
			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Click(ONLINE + "get");
			Assert.True(Until(() => IcOpActivityData.onlineGiftIndex == 1));
			Assert.Equal(gold + gift.iAwardNum[0], Me.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			// The next gift counts down from its own time.
			Assert.False(Find(ONLINE + "get").GetComponent<BoxCollider>().enabled);
			Assert.Equal(CGameWorld.GetItemManager().GetOnlineGift(1).iAwardNum[0].ToString(), Text(ONLINE + "awards/slot(Clone)/root/num"));
		}

		[Fact]
		public void CumulativeConsumeGivesATierOnceItsDiamondsAreSpent()
		{
			EnterCityAtLevel(1);
			Open("menu/others/totalSpent", "leijixfpanel");
			string tier0 = LEIJI + "awards/dayconsumeitem(Clone)/take";
			Assert.False(Find(tier0).GetComponent<UIButton>().isEnabled);

			int need = CGameWorld.GetItemManager().GetDayConsumeData(0).iNeedConsumeVipMoney;
			Server.World.SpentDiamonds(Me, need);
			Assert.True(Until(() => Text(LEIJI + "spent") == string.Format(Language.Get("Format_DailyConsume"), need)));
			Frames(2);
			Click(tier0);
			Assert.True(Until(() => Var(Me, 1) == 1 && !Find(LEIJI + "awards/dayconsumeitem(Clone)").transform.Find("take").gameObject.activeSelf));
		}

		[Fact]
		public void DailyActivityBoxIsLockedBelowItsPointsAndTakenOnce()
		{
			EnterCityAtLevel(5);
			Open("menu/others/daily", "meiriqiandao");
			string box0 = DAILY + "huoyue/boxes/box0/";
			// The login is the first deed: 10 points, box 0 needs 20.
			Assert.Equal(string.Format(Language.Get("FormatHuoYueFen"), 10), Text(DAILY + "huoyue/points"));
			Assert.True(Find(box0 + "inComplete").activeSelf);

			// A daily reward is the next deed: its 20 points (30 in all) open box 0.
			Click(Commands.PathOf(Find(DAILY + "days").transform.GetChild(0)) + "/take");
			Assert.True(Until(() => Find(box0 + "toTake") != null));
			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Click(box0 + "toTake/take");
			Assert.True(Until(() => Find(box0 + "took") != null));
			Assert.Equal(gold + 5000, Me.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			Assert.True(CGameWorld.GetHuoYueData().IsHuoYueAward(0));
		}
	
		/// <summary>A value as the server sends it (r2c_even 86: sbyte type, sbyte sub type, int value).</summary>
		static void SetValue(int type, int sub, int value)
		{
			var packet = new CG_CmdPacket();
			packet.WriteByte(type);
			packet.WriteByte(sub);
			packet.WriteInt(value);
			CGameWorld.MainRole().UpdateValue(packet);
		}

		[Fact]
		public void LoginSignInAndLevelAwardsFollowTheirDaysLevelsAndTakenBits()
		{
			EnterCityAtLevel(10);
			IcPlayer player = CGameWorld.MainRole();
			// Daily login: day n needs n days logged in and its bit not taken.
			SetValue(0, (int)ePropertyString.EPS_LoginDays, 3);
			SetValue(0, (int)ePropertyString.EPS_LoginAwardGet, 1 << 1);
			Assert.False(player.TryDayAward(1, false));
			Assert.True(player.TryDayAward(3, false));
			Assert.False(player.TryDayAward(4, false));
			Assert.True(player.IsDayAward(1));

			// Seven-day sign-in: the days signed are the bits set, whichever they are.
			SetValue(0, (int)ePropertyString.EPS_QiRiQianDao, 0b1011);
			Assert.Equal(3, player.GetQiRiQianDaoSum());
			Assert.True(player.IsQiRiQianDao(3));
			Assert.False(player.IsQiRiQianDao(2));

			// Level gifts: taken by bit; one is ready while an untaken row's level is reached.
			player.SetSaveAttr(8, 0b001);
			Assert.True(player.IsLevelAward(0));
			Assert.False(player.IsLevelAward(1));
			Assert.True(player.IsContainLevelTip());
			player.SetSaveAttr(8, 0b011);
			Assert.False(player.IsContainLevelTip());
		}

		[Fact]
		public void OperatingTabsAndScreensReadAsTheServerNamesThem()
		{
			IcOpActivityData.ClearActivities();
			IcOpActivityData.PushActivity("LevelLibao");
			IcOpActivityData.PushActivity("Unknown");
			IcOpActivityData.PushActivity("7");
			Assert.Equal(2, IcOpActivityData.Count());
			Assert.True(IcOpActivityData.GetAcivityAt(1, out eOperatingActivity second) && second == eOperatingActivity.VipLibao);
			Assert.False(IcOpActivityData.GetAcivityAt(2, out eOperatingActivity none));
			Assert.Equal(eOperatingActivity.Invalid, none);

			IcOpActivityManager.ClearActivityUIState();
			IcOpActivityManager.AddActivityUIState(EActivityUIType.EChallenge, 0);
			IcOpActivityManager.AddActivityUIState(EActivityUIType.ERedEnvelope_Probability, 4);
			Assert.False(IcOpActivityManager.IsOpenUI(EActivityUIType.EChallenge));
			Assert.False(IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity));
			Assert.True(IcOpActivityManager.IsOpenUI(EActivityUIType.ERedEnvelope_Probability));
			Assert.Equal(4, IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability));
			Assert.Equal(1, IcOpActivityManager.GetActivityUIState(EActivityUIType.EQiRiActivity));
			IcOpActivityManager.ClearActivityUIState();
			IcOpActivityData.ClearActivities();
		}

		[Fact]
		public void OnlineGiftAndActivityHoursCountTheSecondsLeft()
		{
			CGameWorld world = StartGame();
			stOnlineGift gift = CGameWorld.GetItemManager().GetOnlineGift(0);
			IcOpActivityData.onlineGiftIndex = 0;
			IcOpActivityData.onlineGiftGetTime = 1000;
			world.serverTime = 1000 + gift.iNeedTime - 5;
			Assert.Equal(5, gift.GetLostSecond());
			Assert.False(IcOpActivityData.HasOnlineGift());
			world.serverTime = 1000 + gift.iNeedTime;
			Assert.True(gift.IsOnlineTime());
			Assert.True(IcOpActivityData.HasOnlineGift());
			// A clock behind the last gift counts no time at all; past the last gift there is none.
			world.serverTime = 900;
			Assert.Equal(gift.iNeedTime, gift.GetLostSecond());
			IcOpActivityData.onlineGiftIndex = CGameWorld.GetItemManager().GetOnlineGiftCount();
			Assert.False(IcOpActivityData.HasOnlineGift());
			IcOpActivityData.onlineGiftIndex = 0;
			IcOpActivityData.onlineGiftGetTime = 0;

			// The challenge hours read the server clock (seconds since 1970 plus an hour) as HHMM.
			world.serverTime = 12 * 3600;               // 13:00
			Assert.True(IcActivityPanelManager.IsChallengeTime());
			world.serverTime = 20 * 3600 + 30 * 60;     // 21:30
			Assert.True(IcActivityPanelManager.IsChallengeTime());
			world.serverTime = 22 * 3600 + 1 * 60;      // 23:01
			Assert.False(IcActivityPanelManager.IsChallengeTime());
		}

		[Fact]
		public void DailyActivityBoxesShowTakenClaimableOrLockedByPoints()
		{
			StartGame();
			GameObject view = Object.Instantiate(Resources.Load("ui/window/meiriqiandao/meiriqiandao")) as GameObject;
			IcHuoYueDataManage data = CGameWorld.GetHuoYueData();
			// 50 points today (no deeds, no hero), box 0 taken.
			var all = new CG_CmdPacket();
			all.WriteInt(50);
			all.WriteByte(0);
			all.WriteInt(0);
			all.WriteByte(0);
			data.ReadAllHuoYueInfo(all);
			var boxes = new CG_CmdPacket();
			boxes.WriteInt(1);
			data.UpdateState(boxes);

			view.transform.Find("huoyue").GetComponent<IcHuoyuePanelMg>().UpdateHuoYue();
			Transform box = view.transform.Find("huoyue/boxes");
			Assert.True(box.Find("box0/took").gameObject.activeSelf);
			Assert.False(box.Find("box0/toTake").gameObject.activeSelf);
			// Box 1 needs exactly the points there are: claimable.
			Assert.Equal(50, data.GetAwardNeedFen(1));
			Assert.True(box.Find("box1/toTake").gameObject.activeSelf);
			Assert.False(box.Find("box1/inComplete").gameObject.activeSelf);
			Assert.True(box.Find("box2/inComplete").gameObject.activeSelf);
			Assert.Equal(string.Format(Language.Get("HuoYueRequest"), data.GetAwardNeedFen(2)), box.Find("box2/inComplete/request").GetComponent<UILabel>().text);
			Object.Destroy(view);
		}

		[Fact]
		public void SevenDaySignInOpensADayAServerDayAndAChestAtItsDaysSigned()
		{
			EnterCityAtLevel(1);
			// The role was made three server days ago: days 1 to 3 may be signed, not day 4.
			Me.CreateTime -= 3 * 86400;
			Open("menu/others/sevenDay", "QiRiActivity");
			for (int day = 0; day < 3; ++day)
			{
				Click(Commands.PathOf(Find(QIRI + "qiandao/days").transform.GetChild(day)) + "/sign");
				int signed = day + 1;
				Assert.True(Until(() => CGameWorld.MainRole().GetQiRiQianDaoSum() == signed));
				Frames(2);
			}
			Click(Commands.PathOf(Find(QIRI + "qiandao/days").transform.GetChild(4)) + "/sign");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum))));
			Assert.Equal(0b111, Var(Me, 13));
			// A signed day cannot be signed again.
			Assert.EndsWith("is disabled", Commands.Click(Commands.PathOf(Find(QIRI + "qiandao/days").transform.GetChild(0)) + "/sign"));

			// Chest 1 needs three days signed: open now, and taken once.
			Click(QIRI + "qiandao/chests/chest0");
			Assert.True(Find(QIRI + "chestShow/get").GetComponent<BoxCollider>().enabled);
			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Click(QIRI + "chestShow/get");
			Assert.True(Until(() => Me.SaveAttrs[GameServer.Role.SAVE_GOLD] == gold + CGameWorld.GetItemManager().m_qiriQianDaoAward[0].m_awardItems[0].m_iItemNum));
			Click(QIRI + "qiandao/chests/chest0");
			Click(QIRI + "chestShow/get");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet))));
			// Chest 2 needs five.
			Click(QIRI + "qiandao/chests/chest1");
			Assert.False(Find(QIRI + "chestShow/get").GetComponent<BoxCollider>().enabled);
		}

		[Fact]
		public void PromotionBindsToAnInvitersCodeAndGivesTheLevelAwardButNotTheInviteAward()
		{
			EnterCityAtLevel(20);
			const string SYSTEM = ROOT + "systempanel/systempanel(Clone)/";
			const string PROMOTER = SYSTEM + "second/tuiguangyuan(Clone)/";
			Open("menu/system", "systempanel");
			Click(SYSTEM + "tabs/forum");
			Click(SYSTEM + "pages/forum/promoter");
			Assert.True(Until(() => Find(PROMOTER + "level/awards") != null));
			Assert.False(CGameWorld.MainRole().m_bInvitedByPromotion);
			// Nobody is bound to this role: the invite awards stay shut.
			Assert.False(Find(PROMOTER + "invite/awards/promotionitem(Clone)/take").GetComponent<BoxCollider>().enabled);

			GameServer.Role inviter = Server.World.Roles.First(r => r != Me);
			Commands.Type(PROMOTER + "code/input", inviter.DataId.ToString());
			Click(PROMOTER + "code/bind");
			Assert.True(Until(() => CGameWorld.MainRole().m_bInvitedByPromotion && Find(PROMOTER + "code/invited") != null));
			Frames(2);
			stInviteAwardB award = CGameWorld.GetPromotionManage().GetInviteAwardBList()[0];
			Click(PROMOTER + "level/awards/promotionitem(Clone)/take");
			Assert.True(Until(() => CGameWorld.GetPromotionManage().IsInviteAwardBTaken(0)));
			Assert.True(Until(() => !Find(PROMOTER + "level/awards/promotionitem(Clone)").transform.Find("take").gameObject.activeSelf));
			Assert.True(Me.Debris.TryGetValue(award.iId, out int debris) && debris == award.iItemNum);
		}

		[Fact]
		public void MoreEventsGiveAGrowthStepAtItsLevelAndKeepAnUnpaidTopUpAndAnExchangeShut()
		{
			EnterCityAtLevel(10);
			Open("menu/others/activity", "opActivity");
			Click(OP + "buttons/events");
			string events = OP + "panels/events/";

			// The growth plan: a header row (the plan's total, no Take button), then one row a step; the level-10 step is given at level 10, not the 20.
			Click(events + "growth/show");
			Transform growth = Find(events + "growth/awards").transform;
			Assert.Equal(CGameWorld.GetItemManager().GetGrowthPlanDataCount() + 1, growth.childCount);
			Assert.Equal("growthplantop(Clone)", growth.GetChild(0).name);
			Assert.Null(growth.GetChild(0).Find("take"));
			Click(Commands.PathOf(growth.GetChild(1)) + "/take");
			Assert.True(Until(() => Var(Me, 3) == 1 && !growth.GetChild(1).Find("take").gameObject.activeSelf));
			Assert.EndsWith("is disabled", Commands.Click(Commands.PathOf(growth.GetChild(2)) + "/take"));

			// Nothing can be topped up from here (billing answers unpaid): even the first top-up day waits.
			Click(events + "charge/show");
			Assert.Equal(5, Find(events + "charge/awards").transform.childCount);
			Assert.False(Find(events + "charge/awards/daychargeitem(Clone)/take").GetComponent<UIButton>().isEnabled);

			// The exchanges need items the new role lacks.
			Click(events + "exchange/show");
			Assert.Equal(CGameWorld.GetItemManager().m_collExchangeItems.Count, Find(events + "exchange/items").transform.childCount);
			Assert.False(Find(events + "exchange/items/collectitem(Clone)/exchange").GetComponent<BoxCollider>().enabled);
		}

		[Fact]
		public void GoldenCityShowsTheAwardsOfItsLevelInTheMapTable()
		{
			EnterCityAtLevel(25);
			Open("menu/activities", "activitypanel");
			Frames(12);
			Click(ACTIVITY + "tabs/hero");
			Frames(12);
			// The golden city is open on a Monday; its first trial is level 2101, whose four awards (map table, as the
			// server reads it) are the screen's slots.
			CGameWorld.GetApp().serverTime = 1797249600;
			Click(ACTIVITY + "panels/hero/wugong");
			string awards = ACTIVITY + "content/activity_hero(Clone)/awards";
			Assert.True(Until(() => Find(awards) != null));
			int[] items = Server.World.Tables.Maps.Single(m => m.Id == 2101).Awards.Select(a => a.Item).ToArray();
			Assert.Equal(4, items.Length);
			Assert.Equal(items, Find(awards).GetComponentsInChildren<IcSlot>().Select(s => (int)((CIsItem)s.ServedObj).m_iItemID));
		}

		[Fact]
		public void TreasureCaveSettlementShowsTheGoldItsWinGave()
		{
			EnterCityAtLevel(20);
			Open("menu/activities", "activitypanel");
			int level = CGameWorld.MainRole().GetFightServant(0).GetAttr((int)RoleAttr.ROLE_ATT_LEVEL);
			// A level-20 role's cave is level 2034: its settlement shows the gold of the map table's row and the hero's
			// level before the fight.
			Click(ACTIVITY + "panels/supply/baoxiang");
			string settle = ROOT + "combatsettlement/combatsettlement(Clone)/";
			Assert.True(Until(() => Find(settle + "cards/card0") != null));
			Frames(25);
			Assert.Equal(Server.World.Tables.Maps.Single(m => m.Id == 2034).Money.ToString(), Text(settle + "gold/value"));
			Assert.Equal(level.ToString(), Text(settle + "heroes/hero0/level"));
		}
	}
}
