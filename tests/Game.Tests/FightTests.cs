using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Fight and maps: the world map with its lands, levels and chests, a level's fight and its
	// settlement, the sweep, played through the screens' own buttons against the stand-in server; then the rules
	// of lands, modes, levels and chests the world map rests on.
	public class FightTests : WayInTest
	{
		const string MAP = "UIRoot/Camera/anchor_center/worldmapui/worldmapui(Clone)/";
		const string FIGHT = "UIRoot/Camera/anchor_center/fightUI/fightUI(Clone)/";
		const string SETTLE = "UIRoot/Camera/anchor_center/combatsettlement/combatsettlement(Clone)/";
		const string MIJING = MAP + "miJing/";
		const string MESSAGE_OK = "UIRoot/Camera/anchor_center/messageBox/messageRoot/button";
		const string RESURRECT = "UIRoot/Camera/anchor_center/resurrectpanel/resurrectpanel(Clone)/";
		const string ACTIVITY = "UIRoot/Camera/anchor_center/activitypanel/activitypanel(Clone)/";
		const string CHALLENGE = ACTIVITY + "content/challengepanel(Clone)/";
		const string PLUNDER = ACTIVITY + "content/activity_tiaozhan(Clone)/";
		const string SUCCESS = "UIRoot/Camera/anchor_center/fightSuccessPanel/fightSuccessPanel(Clone)/";

		static void OpenLand(int land)
		{
			Commands.Click(CITY + "adventure");
			Assert.True(Until(() => GameObject.Find(MAP + "lands/land1") != null));
			Frames(2);
			Commands.Click(MAP + "lands/land" + land);
			Frames(2);
		}

		static Collider ColliderOf(string path)
		{
			return GameObject.Find(path).GetComponent<Collider>();
		}

		static string Sprite(string path)
		{
			return GameObject.Find(path).GetComponent<UISprite>().spriteName;
		}

		static bool Message(string text)
		{
			return CGameWorld.GetUIManager().MessageQueue.GetComponentsInChildren<IcMessageQueueNode>().Any(n => n.content == text);
		}

		/// <summary>Clicks and lets the client's click throttle (CGameWorld.CanClick, half a second) pass.</summary>
		static void Tap(string path)
		{
			Assert.StartsWith("clicked", Commands.Click(path));
			Frames(6);
		}

		/// <summary>Waits for the object to show and take touches, lets its scripts start, then taps it.</summary>
		static void TapWhenShown(string path)
		{
			Assert.True(Until(() => GameObject.Find(path) != null && (GameObject.Find(path).GetComponent<Collider>() == null || GameObject.Find(path).GetComponent<Collider>().enabled)), path);
			Frames(2);
			Tap(path);
		}

		/// <summary>Heroes of these types join a new role, in the formation places given (-1 none).</summary>
		void GiveHeroes(params (int Type, int Zhen)[] heroes)
		{
			foreach (var hero in heroes) Server.World.NewRoleHeroes.Add((hero.Type, 0));
			Server.World.RoleCreated += role =>
			{
				foreach (var hero in heroes)
					foreach (GameServer.Hero h in role.Heroes)
						if (h.TypeId == hero.Type) h.Zhen = hero.Zhen;
			};
		}

		/// <summary>From the land screen: the level in this slot, enter, the fight, the settlement's card, the city.</summary>
		static void WinLevel(int slot)
		{
			Commands.Click(MAP + "land/levels/level" + slot);
			Frames(2);
			Commands.Click(MAP + "mapInfo/enter");
			Assert.True(Until(() => !string.IsNullOrEmpty(Text(SETTLE + "gold/value"))));
			if (GameObject.Find(SETTLE + "ok") != null) Commands.Click(SETTLE + "ok");
			Assert.True(Until(() => GameObject.Find(SETTLE + "cards/card0") != null));
			Commands.Click(SETTLE + "cards/card0");
			Assert.True(Until(() => GameObject.Find(SETTLE + "backCity") != null));
			Commands.Click(SETTLE + "backCity");
			Assert.True(Until(() => Shown("cityui") && GameObject.Find(CITY + "adventure") != null));
		}

		[Fact]
		public void LineUpPutsHeroesInFightAndOpenHelpPlacesAndTakesThemOut()
		{
			const string ATTR = "UIRoot/Camera/anchor_center/attributepanel/attributepanel(Clone)/";
			const string LINE_UP = "UIRoot/Camera/anchor_center/zhenpanel/zhenpanel(Clone)/prepare/";
			Server.World.NewRoleLevel = 20;
			Server.World.NewRoleHeroes.Add((2002, 0));
			Server.World.NewRoleHeroes.Add((2003, 3));
			OpenLogin();
			EnterCity("Brave01");
			// The line-up is a tab of the formation window, which the hero window opens to break down a hero above two stars.
			Tap(CITY + "menu/role");
			TapWhenShown("UIRoot/Camera/anchor_center/zhaohuanpanel/zhaohuanpanel(Clone)/heroes/grid/hero_2003");
			TapWhenShown(ATTR + "buttons/attr");
			Tap(ATTR + "panels/attr/decompose");
			Assert.True(Until(() => GameObject.Find(LINE_UP + "free/hero0") != null));
			IcRole archer = CGameWorld.MainRole().FindServantByTypeId(2002);
			GameServer.Hero server = Server.World.FindRoleByName("Brave01").Heroes.First(h => h.TypeId == 2002);
			Assert.Equal(archer.GetName(), Text(LINE_UP + "free/hero0/name"));

			// Level 20 opens the first help place (level 15), not the second (25): that one is refused by the server.
			Tap(LINE_UP + "free/hero0");
			Tap(LINE_UP + "helps/help1");
			Frames(10);
			Assert.Equal(-1, server.Help);
			Assert.Null(CGameWorld.MainRole().m_pHelpServant[1]);
			Tap(LINE_UP + "helps/help0");
			Assert.True(Until(() => CGameWorld.MainRole().m_pHelpServant[0] == archer));
			Assert.Equal(0, server.Help);
			Assert.Equal(archer.QualityName, Text(LINE_UP + "helps/help0/name"));
			Assert.Equal(CGameWorld.MainRole().GetAllZhanLi().ToString(), Text(LINE_UP + "power"));
			// A filled place clicked with no hero chosen is emptied.
			Tap(LINE_UP + "helps/help0");
			Assert.True(Until(() => CGameWorld.MainRole().m_pHelpServant[0] == null));
			Assert.Equal(-1, server.Help);

			Tap(LINE_UP + "free/hero0");
			Tap(LINE_UP + "fight/place1");
			Assert.True(Until(() => CGameWorld.MainRole().GetZhenServant(1) == archer));
			Assert.Equal(1, server.Zhen);
			Assert.Equal(archer.QualityName, Text(LINE_UP + "fight/place1/info/name"));
			Assert.Null(GameObject.Find(LINE_UP + "free/hero0"));
			Tap(LINE_UP + "fight/place1");
			Assert.True(Until(() => CGameWorld.MainRole().GetZhenServant(1) == null));
			Assert.Equal(-1, server.Zhen);
			Assert.NotNull(GameObject.Find(LINE_UP + "fight/place1/add"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void WorldMapShowsTheReachedLandWithItsLevelsAndLocks()
		{
			OpenLogin();
			EnterCity("Brave01");
			OpenLand(2);
			Assert.Null(GameObject.Find(MAP + "land/name"));
			OpenLand(1);
			Assert.Equal("Whispering Woods", Text(MAP + "land/name"));
			// Two levels a mode: 12 stars on the land, the chests at a third of them each.
			Assert.Equal("0/12", Text(MAP + "land/schedule"));
			Assert.Equal(new[] { "4", "8", "12" }, new[] { "copper", "silver", "gold" }.Select(b => Text(MAP + "land/boxes/" + b + "/stars")));
			Assert.Equal("Forest", Text(MAP + "land/levels/level0/name"));
			Assert.True(ColliderOf(MAP + "land/levels/level0").enabled);
			Assert.False(ColliderOf(MAP + "land/levels/level1").enabled);
			Assert.Equal("star_f", GameObject.Find(MAP + "land/levels/level0/star0").GetComponent<UISprite>().spriteName);
			Commands.Click(MAP + "land/hard");
			Assert.Equal("icon_008", GameObject.Find(MAP + "land/easy").GetComponent<UISprite>().spriteName);
			// Closed, the world map gives the screen back to the city window it hid.
			Commands.Click(MAP + "close");
			Assert.True(Until(() => Shown("cityui") && GameObject.Find(MAP) == null));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void WonLevelsStarsComeBackAtTheNextStart()
		{
			OpenLogin();
			EnterCity("Brave01");
			OpenLand(1);
			WinLevel(0);
			// The same device starts again: the role's stars come from the server, the next level stays open.
			FrameLoop.Reset();
			OpenLogin();
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetApp().LoginAllOk && CGameWorld.MainRole().GetGuanStar(2001) == 3));
			OpenLand(1);
			Assert.Equal("3/12", Text(MAP + "land/schedule"));
			Assert.True(ColliderOf(MAP + "land/levels/level1").enabled);
			Assert.Empty(FrameLoop.Exceptions);
		}

		/// <summary>How many of the first level's (2001) four table awards the role holds: three in the bag, the shard (4001) in the debris store.</summary>
		static int LevelAwards()
		{
			return new[] { 1004, 1005, 20016 }.Sum(item => CGameWorld.MainRole().GetBackPack().Count(item)) + CGameWorld.GetDebrisManage().GetDebrisCount(4001);
		}

		/// <summary>A new role holds a stack of each of the first level's bag awards, which its awards then join.</summary>
		void GiveAwardStacks()
		{
			foreach (int item in new[] { 1004, 1005, 20016 }) Server.World.NewRoleItems.Add((item, 1));
		}

		[Fact]
		public void LevelFightShowsTheHudThenTheSettlementAndGoesBackToTheCity()
		{
			GiveAwardStacks();
			OpenLogin();
			EnterCity("Brave01");
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			OpenLand(1);
			Commands.Click(MAP + "land/levels/level0");
			Frames(2);
			Assert.Equal("Forest Path", Text(MAP + "mapInfo/name"));
			Assert.Equal("5", Text(MAP + "mapInfo/cost"));
			Commands.Click(MAP + "mapInfo/enter");
			// The hero (800 hp) takes 15 a monster's hit: its hp falls as the server's rounds arrive.
			Assert.True(Until(() => Text(FIGHT + "heroes/hero0/hpText") == "770/800"));
			Assert.Equal("Forest", Text(FIGHT + "countDown"));
			// The level's roles are its monsters (map table), not the city's people.
			Assert.Contains(CGameWorld.GetRoleManager().GetSceneRole(true), r => r.GetName() == "Grey Wolf" && CGameWorld.GetMap().GetRole(r.GetId()) == r);
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "200"));
			Assert.Equal(gold + 200, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.Equal(3, CGameWorld.MainRole().GetGuanStar(2001));
			Assert.True(Until(() => Text(SETTLE + "heroes/hero0/exp") == "60"));
			// The card is one of the level's four awards in the map table.
			int items = LevelAwards(), free = CGameWorld.MainRole().GetEmptyItemCount();
			Assert.True(Until(() => GameObject.Find(SETTLE + "cards/card0") != null));
			Commands.Click(SETTLE + "cards/card0");
			Assert.True(Until(() => GameObject.Find(SETTLE + "backCity") != null && LevelAwards() > items));
			Assert.Equal(free, CGameWorld.MainRole().GetEmptyItemCount());
			// A second card is refused at once: the wait closes before its timeout.
			float clicked = Time.time;
			Commands.Click(SETTLE + "cards/card1");
			Assert.True(CGameWorld.GetApp().IsWaitUIOpen());
			Assert.True(Until(() => !CGameWorld.GetApp().IsWaitUIOpen()) && Time.time - clicked < 5);
			Commands.Click(SETTLE + "backCity");
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetMap().IsMainCityMap()));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ClearedLevelSweepsAndTheChestOpensOnceItsStarsAreReached()
		{
			GiveAwardStacks();
			OpenLogin();
			EnterCity("Brave01");
			OpenLand(1);
			Commands.Click(MAP + "land/boxes/copper");
			Frames(2);
			Assert.False(ColliderOf(MAP + "treasure/take").enabled);
			Commands.Click(MAP + "treasure/close");
			Assert.Null(GameObject.Find(MAP + "mapInfo/sweep"));
			WinLevel(0);

			OpenLand(1);
			Commands.Click(MAP + "land/levels/level0");
			Frames(2);
			int stamina = CGameWorld.MainRole().GetSaveAttr(1);
			int items = LevelAwards(), free = CGameWorld.MainRole().GetEmptyItemCount();
			Commands.Click(MAP + "mapInfo/sweep");
			Assert.True(Until(() => Text(MAP + "saoDang/list/template(Clone)/money") == "200"));
			Assert.True(Until(() => LevelAwards() > items));
			Assert.Equal(free, CGameWorld.MainRole().GetEmptyItemCount());
			Assert.Equal("60", Text(MAP + "saoDang/list/template(Clone)/exp"));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(1) == stamina - 5));
			Commands.Click(MAP + "saoDang/close");
			WinLevel(1);

			OpenLand(1);
			Assert.Equal("6/12", Text(MAP + "land/schedule"));
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			Commands.Click(MAP + "land/boxes/copper");
			Frames(2);
			Assert.True(ColliderOf(MAP + "treasure/take").enabled);
			Commands.Click(MAP + "treasure/take");
			Assert.True(Until(() => IcWorldMap.instance.IsGetChapterBox(1, 0)));
			Assert.Equal(gold + 500, CGameWorld.MainRole().GetSaveAttr(0));
			// The copper chest taken, its place shows the land's first secret realm; asked again, the server refuses it.
			Assert.True(Until(() => GameObject.Find(MAP + "land/boxes/copper") == null));
			Assert.NotNull(GameObject.Find(MAP + "land/boxes/miJing0"));
			IcWorldMap.instance.SendGetChapterAward(1, 0);
			Frames(10);
			Assert.Equal(gold + 500, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void LostFightAndRefusedRequestsChangeNothing()
		{
			OpenLogin();
			EnterCity("Brave01");
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			// The chest of too few stars, asked without the screen: the server refuses it.
			IcWorldMap.instance.SendGetChapterAward(1, 0);
			Assert.True(Until(() => CGameWorld.GetUIManager().MessageQueue.GetComponentsInChildren<IcMessageQueueNode>().Length > 0));
			Assert.False(IcWorldMap.instance.IsGetChapterBox(1, 0));
			// The hard level's boss outlasts a new role's hero: the fight is lost, no star, no gold.
			IcMapInfoUI.ChangeToMap(CGameWorld.GetSceneManager().GetMapSetting(2002));
			Assert.True(Until(() => Shown(LorviVanDefine.RESURRECT_PANEL)));
			Assert.Equal(0, CGameWorld.MainRole().GetGuanStar(2002));
			Assert.Equal(gold, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.False(IcCommonUIManager.Instance.IsWin);
			// Back to the city from the lost level: the server sends the role there.
			TapWhenShown(RESURRECT + "backToCity");
			Assert.True(Until(() => CGameWorld.GetMap().IsMainCityMap() && Shown("cityui")));
		}

		[Fact]
		public void FightHudShowsTheBossTheHeroesSkillsTheSwitchCoolDownAutoFightAndChat()
		{
			GiveHeroes((2002, 1));
			OpenLogin();
			EnterCity("Brave01");
			IcMapInfoUI.ChangeToMap(CGameWorld.GetSceneManager().GetMapSetting(2002));
			// The boss (1200 hp in three bars) and the first hero's learnt skills; its third place has no skill.
			Assert.True(Until(() => Text(FIGHT + "boss/hp/rows") == "X3"));
			Assert.Equal("Goblin(Forest Raider)", Text(FIGHT + "boss/name"));
			Assert.Equal(new[] { "Slash", "Whirlwind" }, new[] { 0, 1 }.Select(i => Text(FIGHT + "skills/skill" + i + "/name")));
			Assert.Null(GameObject.Find(FIGHT + "skills/skill2"));
			Assert.NotNull(GameObject.Find(FIGHT + "heroes/hero1"));

			// The second hero takes over: its skills show, and the switch buttons cool down for three seconds.
			IcFightUIMessage hud = IcCommonUIManager.Instance.FightUIMessageManage;
			Commands.Click(FIGHT + "heroes/hero1");
			Assert.Equal(2002, hud.CurrentRole.GetTypeId());
			Assert.True(Until(() => CGameWorld.FightRole().GetTypeId() == 2002));
			Assert.Equal("Arrow Rain", Text(FIGHT + "skills/skill1/name"));
			Assert.False(hud.CanClickServant(1));
			Frames(20);
			Assert.False(hud.CanClickServant(1));
			Frames(15);
			Assert.True(hud.CanClickServant(1));

			// Auto fight takes the tank (the first hero) and turns its button to "cancel", then off again.
			Assert.Equal("icon_fight_auto", Sprite(FIGHT + "auto"));
			Commands.Click(FIGHT + "auto");
			Assert.Equal("icon_concel_auto", Sprite(FIGHT + "auto"));
			Assert.Equal(2001, hud.CurrentRole.GetTypeId());
			Commands.Click(FIGHT + "auto");
			Assert.Equal("icon_fight_auto", Sprite(FIGHT + "auto"));

			// The fight's chat line goes out on the battle channel and comes back to the players in play.
			Commands.Type(FIGHT + "chat/input", "Hold the line!");
			Commands.Click(FIGHT + "chat/send");
			Assert.Equal("", GameObject.Find(FIGHT + "chat/input").GetComponent<UIInput>().text);
			Assert.True(Until(() => CGameWorld.GetUIManager().GetChatUIData().CurrentLogData != null
				&& CGameWorld.GetUIManager().GetChatUIData().CurrentLogData.m_msg == "Hold the line!"));
			Assert.Equal(5, CGameWorld.GetUIManager().GetChatUIData().CurrentLogData.m_type);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void SecretRealmOpensOnItsLandsStarsExploresForEnduranceAndEntersItsFight()
		{
			OpenLogin();
			EnterCity("Brave01");
			// Before the land has the realm's stars, the server refuses to explore it.
			CGameWorld.GetUIDataManager().NowMiJingData = CGameWorld.GetRoleManager().FindMiJing(100);
			Assert.True(CGameWorld.MainRole().SendLookMijing());
			Assert.True(Until(() => Message("Not enough map stars.")));
			Assert.Equal(30, CGameWorld.MainRole().GetSaveAttr(17));

			OpenLand(1);
			WinLevel(0);
			OpenLand(1);
			WinLevel(1);
			OpenLand(1);
			Commands.Click(MAP + "land/boxes/copper");
			Frames(2);
			Commands.Click(MAP + "treasure/take");
			Assert.True(Until(() => GameObject.Find(MAP + "land/boxes/miJing0") != null));
			Commands.Click(MAP + "treasure/close");
			Commands.Click(MAP + "land/boxes/miJing0");
			Frames(2);
			Assert.Equal("Hollow of Echoes", Text(MIJING + "name"));
			Assert.Equal("30/30", Text(MIJING + "naili/value"));
			Assert.Equal(new[] { "500", "2" }, new[] { "slot(Clone)", "slot(Clone)#2" }.Select(slot => Commands.Find(MIJING + "awards/" + slot + "/root/num").GetComponent<UILabel>().text));

			// The exchange lists the realm shop's goods.
			Commands.Click(MIJING + "exchange");
			Assert.True(Until(() => !string.IsNullOrEmpty(Text(MIJING + "shop/items/item5"))));

			// Each exploration takes five endurance; without it the server refuses.
			Commands.Click(MIJING + "explore");
			Assert.True(Until(() => Text(MIJING + "naili/value") == "25/30" && GameObject.Find(MESSAGE_OK) != null));
			for (int i = 0; i < 5; ++i) CGameWorld.MainRole().SendLookMijing();
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(17) == 0));
			CGameWorld.MainRole().SendLookMijing();
			Assert.True(Until(() => Message("Failed.")));
			Assert.Equal(0, CGameWorld.MainRole().GetSaveAttr(17));

			// The fight found is the realm's first: the client plays it on its map, against the map's monsters, its
			// heroes at full hp again; it ends in its settlement, listing no item of the earlier fights, and the realm
			// counts the fight won.
			Commands.Click(MESSAGE_OK);
			Assert.True(Until(() => CGameWorld.GetMap().m_iId == 2001 && CGameWorld.GetMap().IsClientDungeonMap() && Shown("fightUI")));
			Assert.True(Until(() => Text(FIGHT + "heroes/hero0/hpText") == "770/800"));
			Assert.Contains(CGameWorld.GetRoleManager().GetSceneRole(true), r => r.GetName() == "Grey Wolf" && CGameWorld.GetMap().GetRole(r.GetId()) == r);
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "200"));
			Assert.Empty(CGameWorld.GetUIDataManager().battleItemList);
			Assert.True(Until(() => CGameWorld.MainRole().FindMiJing(100).IsCheckEven(1)));
			Assert.True(Until(() => GameObject.Find(SETTLE + "cards/card0") != null));
			Commands.Click(SETTLE + "cards/card0");
			Assert.True(Until(() => GameObject.Find(SETTLE + "backCity") != null));
			Commands.Click(SETTLE + "backCity");
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetMap().IsMainCityMap() && GameObject.Find(CITY + "adventure") != null));

			// An exploration that finds the fight won asks to play it again: the server sends the role to its map, and it
			// is fought to its settlement as the first time.
			OpenLand(1);
			Commands.Click(MAP + "land/boxes/miJing0");
			Frames(2);
			IcCommonUIManager.Instance.WorldMapUIManage.SetFightMiJing(0);
			Assert.True(Until(() => CGameWorld.GetMap().m_iId == 2001 && CGameWorld.GetMap().IsClientDungeonMap() && Shown("fightUI")));
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "200"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ChallengeMatchesAStandInPlayerPicksHeroesRoundByRoundAndFights()
		{
			Server.World.NewRoleLevel = 30;
			GiveHeroes((2002, -1), (2003, -1));
			OpenLogin();
			EnterCity("Brave01");
			Assert.True(Until(() => CGameWorld.GetChallengeManage().GetChallengeNum() == 3));
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "tabs/hero");
			// The challenge opens 11:30 to 14:00 and 20:30 to 23:00 (server time): the clock stands at noon to open it.
			int now = CGameWorld.GetApp().serverTime;
			DateTime noon = CGameWorld.GetApp().GetServerTime().Date.AddHours(12);
			CGameWorld.GetApp().serverTime = now + (int)(noon - CGameWorld.GetApp().GetServerTime()).TotalSeconds;
			TapWhenShown(ACTIVITY + "panels/hero/challenge");
			CGameWorld.GetApp().serverTime = now;
			TapWhenShown(CHALLENGE + "begin/start");
			Assert.True(Until(() => GameObject.Find(CHALLENGE + "wait") != null));
			Assert.True(Until(() => GameObject.Find(CHALLENGE + "select/round0") != null));
			Assert.StartsWith("Aldric", Text(CHALLENGE + "select/tarName"));
			for (int round = 0; round < 3; ++round)
			{
				string row = CHALLENGE + "select/round" + round + "/";
				TapWhenShown(row + "my/pick");
				Assert.True(Until(() => GameObject.Find(CHALLENGE + "picker/list/slot(Clone)") != null));
				Frames(2);
				// A hero picked in an earlier round is not offered again.
				Assert.Equal(3 - round, GameObject.Find(CHALLENGE + "picker/list").transform.childCount);
				Commands.Click(CHALLENGE + "picker/list/slot(Clone)");
				Assert.True(Until(() => GameObject.Find(row + "my/have") != null && GameObject.Find(row + "enemy/have") != null));
			}
			// The picks fight on the challenge map, under the arena fight screen; a challenge is spent.
			Assert.True(Until(() => CGameWorld.GetMap().m_iId == 4001 && Shown("arenaFightUI")));
			Assert.Equal(2, CGameWorld.GetChallengeManage().GetChallengeNum());
			Assert.True(Until(() => Shown("combatsettlement") || Shown(LorviVanDefine.RESURRECT_PANEL)));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void PlunderWonOpensTheFightResultWithItsAward()
		{
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "panels/supply/tiaozhan");
			TapWhenShown(PLUNDER + "debris/slot(Clone)");
			TapWhenShown("UIRoot/equipiteminfo(Clone)/normal/hecheng");
			TapWhenShown(PLUNDER + "players/lueduoitem(Clone)/plunder");
			Assert.True(Until(() => Shown("fightSuccessPanel") && Text(SUCCESS + "items/slot(Clone)/root/num") != null));
			Assert.Equal((CGameWorld.MainRole().GetSaveAttr(0) - gold).ToString(), Text(SUCCESS + "items/slot(Clone)/root/num"));
			// A piece won, "next" goes back to the plunder screen.
			Assert.Equal("Return", Text(SUCCESS + "next/text"));
			Commands.Click(SUCCESS + "next");
			Assert.True(Until(() => !CGameWorld.GetUIManager().IsHasWindow("fightSuccessPanel") && Shown("activitypanel")));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void TreasureCaveCountsDownFromItsTimeLimit()
		{
			Server.World.NewRoleLevel = 20;
			OpenLogin();
			EnterCity("Brave01");
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "panels/supply/baoxiang");
			// Level 20 plays the cave 2034, whose sixty seconds (map table) count down on the fight screen.
			Assert.True(Until(() => CGameWorld.GetMap().m_iId == 2034 && Shown("fightUI") && (Text(FIGHT + "countDown") ?? "").Contains(":")));
			Frames(5);
			Assert.True(Shown("fightUI"));
			Assert.InRange(IcCommonUIManager.Instance.CountDown, 50, 60);
			Assert.False(CGameWorld.GetUIManager().IsHasWindow(LorviVanDefine.BAOXIANG_SUCCESS_PANEL));
		}

		[Fact]
		public void EscortSkipWinsTheEscortAtOnce()
		{
			Server.World.NewRoleLevel = 40;
			OpenLogin();
			EnterCity("Brave01");
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "panels/supply/husong");
			// Level 40 escorts on 2122; the HUD's skip, shown on an escort map, kills the monsters and reports the boss's kill.
			Assert.True(Until(() => CGameWorld.GetMap().m_iId == 2122 && !string.IsNullOrEmpty(Text(FIGHT + "boss/name"))));
			TapWhenShown(FIGHT + "goto");
			// Won before the first round, the hero untouched: three stars (two after the server's rounds) and the escort's gold.
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "600"));
			Assert.Equal(3, CGameWorld.MainRole().GetGuanStar(2122));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ExpeditionStageIsWonCountedAndReset()
		{
			const string EXPEDITION = ACTIVITY + "content/activity_yuanzhen(Clone)/";
			Server.World.NewRoleLevel = 35;
			OpenLogin();
			EnterCity("Brave01");
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "tabs/journey");
			TapWhenShown(ACTIVITY + "panels/journey/yuanzheng");
			TapWhenShown(EXPEDITION + "begin");
			// The begin answer opens the team choice; its fight on the expedition map (5001) ends in the win's awards.
			TapWhenShown(EXPEDITION + "select/start");
			Assert.True(Until(() => Shown("fightSuccessPanel") && Text(SUCCESS + "items/slot(Clone)/root/num") == "500"));
			Assert.Equal(gold + 500, CGameWorld.MainRole().GetSaveAttr(0));
			TapWhenShown(SUCCESS + "next");
			Assert.True(Until(() => Text(EXPEDITION + "level") == "Stages won: 1/15"));
			TapWhenShown(EXPEDITION + "reset");
			Assert.True(Until(() => Text(EXPEDITION + "level") == "Stages won: 0/15" && Message("The expedition has been reset.")));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void TeamBossIsFoughtToItsSettlementAndCard()
		{
			const string TEAM = ACTIVITY + "content/activity_team(Clone)/";
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			TapWhenShown(CITY + "menu/activities");
			TapWhenShown(ACTIVITY + "tabs/battle");
			TapWhenShown(ACTIVITY + "panels/battle/team");
			TapWhenShown(TEAM + "map/create");
			Assert.True(Until(() => Text(TEAM + "team/roles/role0/name") == "Brave01"));
			Tap(TEAM + "team/create/intoMap");
			// After the countdown the boss's map (2201) is fought against its boss (map table) to the settlement.
			Assert.True(Until(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == 2201));
			Assert.True(Until(() => Shown("combatsettlement") && GameObject.Find(SETTLE + "cards/card0") != null));
			Assert.Equal(gold + 800, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "800"));
			int items = new[] { 1002, 1004, 1005, 20016 }.Sum(item => CGameWorld.MainRole().GetBackPack().Count(item));
			Commands.Click(SETTLE + "cards/card0");
			Assert.True(Until(() => GameObject.Find(SETTLE + "backCity") != null));
			Assert.True(new[] { 1002, 1004, 1005, 20016 }.Sum(item => CGameWorld.MainRole().GetBackPack().Count(item)) > items);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ChallengeTakesOneMatchingAtATimeAndLeavingItEndsIt()
		{
			GiveHeroes((2002, -1), (2003, -1));
			OpenLogin();
			EnterCity("Brave01");
			IcChallengeDataMange challenge = CGameWorld.GetChallengeManage();
			// A second join while the first matches is refused.
			Assert.True(challenge.SendJoinChallenge());
			Assert.True(challenge.SendJoinChallenge());
			Assert.True(Until(() => Message("Failed.")));
			// Left, the matching is over: a new join is taken and matched once.
			Assert.True(challenge.SendExitChallenge());
			Frames(5);
			Assert.True(challenge.SendJoinChallenge());
			Assert.True(Until(() => challenge.GetPlayerInfo(false).m_szName == "Aldric"));
			Assert.True(challenge.IsMySelect);
			Assert.Equal(0, challenge.m_iNowSelectIndex);
			Assert.Equal(3, challenge.GetChallengeNum());
		}

		[Fact]
		public void LandsModesAndChestsFollowTheStars()
		{
			StartGame();
			IcWorldMap map = IcWorldMap.instance;
			IcPlayer role = CGameWorld.MainRole();
			Assert.True(map.IsCanOpenLand(1));
			Assert.False(map.IsCanOpenLand(2));
			Assert.False(map.IsCanOpenLand(3));
			Assert.False(map.IsCanOpenMode(1, IcWorldMap.MAP_HARD_MODE));
			Assert.Equal(2001, map.GetNewMapId(1, IcWorldMap.MAP_NORMAL_MODE));
			Assert.Equal(2002, map.GetNewMapId(1, IcWorldMap.MAP_HARD_MODE));

			role.AddGuanKaStar(2001, 2, 1);
			Assert.Equal(2004, map.GetNewMapId(1, IcWorldMap.MAP_NORMAL_MODE));
			Assert.False(map.IsCanOpenLand(2));
			role.AddGuanKaStar(2004, 3, 1);
			// Every normal level passed: the next land and the hard mode open; the last level stays the one to play.
			Assert.True(map.IsCanOpenLand(2));
			Assert.True(map.IsCanOpenMode(1, IcWorldMap.MAP_HARD_MODE));
			Assert.Equal(2004, map.GetNewMapId(1, IcWorldMap.MAP_NORMAL_MODE));
			Assert.Equal(5, map.GetFinishedStar(1));
			Assert.Equal(new[] { 4, 8, 12 }, new[] { 0, 1, 2 }.Select(i => map.GetBaoXiangStarNum(1, i)));
			Assert.Equal(0, map.GetBaoXiangStarNum(1, 3));

			// A chest reached and not taken is the one the city offers; taken (save attribute 11, bit (land-1)*3+box) it is not.
			role.CleckChapterBox();
			Assert.Equal(1, role.ChapterBox.id);
			role.SetSaveAttr(11, 1 << 0);
			Assert.True(map.IsGetChapterBox(1, 0));
			Assert.False(map.IsGetChapterBox(1, 1));
			Assert.False(map.IsGetChapterBox(2, 0));
			role.CleckChapterBox();
			Assert.Null(role.ChapterBox);
			role.SetSaveAttr(11, 1 << 3);
			Assert.True(map.IsGetChapterBox(2, 0));
			Assert.False(map.IsGetChapterBox(1, 0));

			map.ShowAllLevel(true);
			Assert.True(map.IsCanOpenLand(2) && map.IsCanOpenMode(2, IcWorldMap.MAP_HARD_MODE));
			Assert.False(map.IsCanOpenLand(3));
			map.ShowAllLevel(false);
		}
	}
}
