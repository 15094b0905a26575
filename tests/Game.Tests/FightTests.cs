using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Fight and maps (issue 12): the world map with its lands, levels and chests, a level's fight and its
	// settlement, the sweep, played through the screens' own buttons against the stand-in server; then the rules
	// of lands, modes, levels and chests the world map rests on.
	public class FightTests : WayInTest
	{
		const string MAP = "UIRoot/Camera/anchor_center/worldmapui/worldmapui(Clone)/";
		const string FIGHT = "UIRoot/Camera/anchor_center/fightUI/fightUI(Clone)/";
		const string SETTLE = "UIRoot/Camera/anchor_center/combatsettlement/combatsettlement(Clone)/";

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
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void LevelFightShowsTheHudThenTheSettlementAndGoesBackToTheCity()
		{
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
			Assert.True(Until(() => Text(SETTLE + "gold/value") == "200"));
			Assert.Equal(gold + 200, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.Equal(3, CGameWorld.MainRole().GetGuanStar(2001));
			Assert.True(Until(() => Text(SETTLE + "heroes/hero0/exp") == "60"));
			int items = CGameWorld.MainRole().GetBackPack().Count(1001) + CGameWorld.MainRole().GetBackPack().Count(1002) + CGameWorld.MainRole().GetBackPack().Count(1003);
			Assert.True(Until(() => GameObject.Find(SETTLE + "cards/card0") != null));
			Commands.Click(SETTLE + "cards/card0");
			Assert.True(Until(() => GameObject.Find(SETTLE + "backCity") != null));
			Assert.True(CGameWorld.MainRole().GetBackPack().Count(1001) + CGameWorld.MainRole().GetBackPack().Count(1002) + CGameWorld.MainRole().GetBackPack().Count(1003) > items);
			Commands.Click(SETTLE + "backCity");
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetMap().IsMainCityMap()));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ClearedLevelSweepsAndTheChestOpensOnceItsStarsAreReached()
		{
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
			Commands.Click(MAP + "mapInfo/sweep");
			Assert.True(Until(() => Text(MAP + "saoDang/list/template(Clone)/money") == "200"));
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
			Assert.Null(GameObject.Find(MAP + "land/boxes/copper"));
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
