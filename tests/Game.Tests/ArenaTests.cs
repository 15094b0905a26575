using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Arena, ranking and guild: the arena's opponents, a challenge and its result, the records and the
	// rank award, the ranking lists, the role's guild and its mercenaries, played through the screens' own buttons
	// against the stand-in server; then the rules they rest on (award brackets, challenge limits and cooldown,
	// guild rights).
	public class ArenaTests : WayInTest
	{
		const string GUILD_LIST = "UIRoot/Camera/anchor_center/guildpanel/guildpanel(Clone)/";
		const string MY_GUILD = "UIRoot/Camera/anchor_center/myguildpanel/myguildpanel(Clone)/";
		const string RANKING = "UIRoot/Camera/anchor_center/rankingpanel/rankingpanel(Clone)/";
		const string LOST = "UIRoot/Camera/anchor_center/resurrectpanel/resurrectpanel(Clone)/";
		const string MESSAGE_OK = "UIRoot/Camera/anchor_center/messageBox/messageRoot/button";

		/// <summary>A fresh role at a level that opens the arena and the guilds (10 and 15), in the city.</summary>
		void EnterCityAtLevel20(string name = "Brave01")
		{
			Server.World.NewRoleLevel = 20;
			OpenLogin();
			EnterCity(name);
		}

		/// <summary>A click as the player's, then more than the half second CGameWorld.CanClick wants between clicks.</summary>
		static void Click(string path)
		{
			Assert.Equal("clicked " + path, Commands.Click(path));
			Frames(6);
		}

		/// <summary>Clicks the n-th (from 0) child of this object (the rows made from one template share a name).</summary>
		static void ClickRow(string parent, int index)
		{
			Click(Commands.PathOf(GameObject.Find(parent).transform.GetChild(index)));
		}

		static List<string> Texts(string parent, string label)
		{
			GameObject go = GameObject.Find(parent);
			return go == null ? new List<string>() : go.transform.Cast<Transform>().Select(t => t.Find(label)).Where(t => t != null).Select(t => t.GetComponent<UILabel>().text).ToList();
		}

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		static string Arena(string path)
		{
			return Commands.PathOf(IcCommonUIManager.Instance.ArenaPanelManage.transform) + "/" + path;
		}

		GameServer.Role Me { get { return Server.World.FindRoleByName("Brave01"); } }

		/// <summary>The city's arena button: the activity window opens on the arena, with its opponents.</summary>
		static void OpenArena()
		{
			Assert.True(Until(() => GameObject.Find(CITY + "menu/others/arena") != null));
			Frames(2);
			Click(CITY + "menu/others/arena");
			Assert.True(Until(() => IcCommonUIManager.Instance.ArenaPanelManage != null && GameObject.Find(Arena("opponents")).transform.childCount > 0));
			// The rows wire their challenge buttons when they start.
			Frames(2);
		}

		static void OpenMyGuild(string guildRow = "Iron Wolves  Lv.3")
		{
			Click(CITY + "menu/guild");
			Assert.True(Until(() => GameObject.Find(GUILD_LIST + "list") != null && GameObject.Find(GUILD_LIST + "list").transform.childCount > 0));
			Frames(2);
			int row = GameObject.Find(GUILD_LIST + "list").transform.Cast<Transform>().ToList().FindIndex(t => t.GetComponent<UILabel>().text == guildRow);
			Click(Commands.PathOf(GameObject.Find(GUILD_LIST + "list").transform.GetChild(row)) + "/join");
			Assert.True(Until(() => Text(MY_GUILD + "info/name") == guildRow.Split("  ")[0]));
			Frames(2);
		}

		[Fact]
		public void ArenaShowsRankHonourAndOpponentsAndALostChallengeShowsItsResult()
		{
			EnterCityAtLevel20();
			OpenArena();
			GameServer.Role me = Me;
			Assert.Equal(string.Format(Language.Get("FormatMyRank"), 6), Text(Arena("me/rank")));
			Assert.Equal(GameServer.Arena.DAILY_CHALLENGES.ToString(), Text(Arena("me/challenges")));
			Assert.Equal(CGameWorld.MainRole().GetAllZhanLi().ToString(), Text(Arena("me/fight")));
			Assert.Equal(new[] { "[Brienne]", "[Cedric]", "[Dalia]", "[Edwin]" }, Texts(Arena("opponents"), "name"));

			// Look at the first: the server's player, with its two heroes.
			ClickRow(Arena("opponents"), 0);
			Assert.True(Until(() => Text(Arena("look/name")) == "Brienne"));
			Assert.Equal(2, GameObject.Find(Arena("look/heroes")).transform.childCount);

			// Challenge the stronger Brienne: the arena map, then the loss window with the loss's gold and honour.
			Click(Commands.PathOf(GameObject.Find(Arena("opponents")).transform.GetChild(0)) + "/challenge");
			Assert.True(Until(() => Shown("resurrectpanel") && !string.IsNullOrEmpty(Text(LOST + "award/gold"))));
			Assert.True(CGameWorld.GetMap().IsArenaMap());
			Assert.Equal("400", Text(LOST + "award/gold"));
			Assert.Equal("5", Text(LOST + "award/honour"));
			Assert.Equal(6, CGameWorld.GetArenaDataManage().m_iMyRank);
			Assert.Equal(GameServer.Arena.DAILY_CHALLENGES - 1, CGameWorld.MainRole().GetDoEven(8, 1));
			Assert.Equal(5, CGameWorld.MainRole().GetSaveAttr((int)pb.Role_Attr.ERA_Pvp_Jifen));
			Assert.True(CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp) > 0);

			// A way to grow stronger: back to the city, where the hero window opens instead of the arena.
			Click(LOST + "grow/hero");
			Assert.True(Until(() => CGameWorld.GetMap().IsMainCityMap() && Shown("attributepanel")));
			Assert.False(Shown("activitypanel"));
		}

		[Fact]
		public void AWonChallengeTakesTheRankAndTheRecordsAndTheRankAwardFollow()
		{
			EnterCityAtLevel20();
			OpenArena();
			int gold = Me.SaveAttrs[GameServer.Role.SAVE_GOLD];
			// Edwin (rank 5) is weaker than a new role: the win swaps the two ranks.
			Click(Commands.PathOf(GameObject.Find(Arena("opponents")).transform.GetChild(3)) + "/challenge");
			Assert.True(Until(() => Shown("resurrectpanel") && Text(LOST + "award/gold") == "1000"));
			Assert.Equal(5, CGameWorld.GetArenaDataManage().m_iMyRank);
			Assert.Equal(5, CGameWorld.MainRole().GetSaveAttr((int)pb.Role_Attr.ERA_HistoryMaxPvpRank));
			Assert.Equal(gold + 1000, CGameWorld.MainRole().GetSaveAttr((int)EPlayerSaveAttrEnum.EPSAE_Gold));

			// Back in the city, the arena opens again.
			Click(LOST + "backToCity");
			Assert.True(Until(() => CGameWorld.GetMap().IsMainCityMap() && IcCommonUIManager.Instance.ArenaPanelManage != null && GameObject.Find(Arena("opponents")).transform.childCount > 0));
			Frames(10);
			Assert.Equal(string.Format(Language.Get("FormatMyRank"), 5), Text(Arena("me/rank")));
			Click(Arena("buttons/records"));
			Assert.True(Until(() => Texts(Arena("records/list"), "name").Count == 1));
			Assert.Equal("Edwin", Texts(Arena("records/list"), "name")[0]);
			Assert.Equal(Language.Get("TextWin"), Texts(Arena("records/list"), "result")[0]);
			Assert.Equal("1", Texts(Arena("records/list"), "change")[0]);

			// Rank 5 is in the 2-10 bracket: its diamonds, once.
			Click(Arena("records/close"));
			Click(Arena("buttons/awards"));
			Assert.Equal(string.Format(Language.Get("FormatArenaRank"), "2-10"), Texts(Arena("awards/mine"), "rank")[0]);
			int diamonds = CGameWorld.MainRole().GetVipMoney();
			Click(Arena("awards/take"));
			Assert.True(Until(() => CGameWorld.MainRole().GetVipMoney() == diamonds + 100));
			Click(Arena("awards/take"));
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_31"))));
			Assert.Equal(diamonds + 100, Me.VipMoney);
		}

		[Fact]
		public void RankingListsShowEachKindInTheServersOrderWithMyPlace()
		{
			EnterCityAtLevel20();
			Click(CITY + "menu/others/ranking");
			// Level: the stand-in players and the role (20) by level.
			Assert.True(Until(() => Texts(RANKING + "list", "name").Count == 6));
			Assert.Equal(new[] { "Aldric", "Brienne", "Cedric", "Brave01", "Dalia", "Edwin" }, Texts(RANKING + "list", "name"));
			Assert.Equal(string.Format(Language.Get("FormatMyRank"), 4), Text(RANKING + "myRank"));

			// The arena: the ladder, the new role last.
			Click(RANKING + "tabs/arena");
			Assert.True(Until(() => Texts(RANKING + "list", "name").LastOrDefault() == "Brave01"));
			Assert.Equal(string.Format(Language.Get("FormatMyRank"), 6), Text(RANKING + "myRank"));

			// Guilds: the guild list by level.
			Click(RANKING + "tabs/guild");
			Assert.True(Until(() => Texts(RANKING + "list", "name").SequenceEqual(new[] { "Iron Wolves", "Silver Hawks" })));
			Assert.Equal(new[] { "3", "1" }, Texts(RANKING + "list", "guildLevel/value"));

			// Realm war: the players by power, in its own layout.
			Click(RANKING + "tabs/realm");
			Assert.True(Until(() => Texts(RANKING + "list", "realm/power").Count == 6));
			List<int> powers = Texts(RANKING + "list", "realm/power").Select(int.Parse).ToList();
			Assert.Equal(powers.OrderByDescending(p => p), powers);
			Assert.Equal(string.Format(Language.Get("FormatMyRank"), 5), Text(RANKING + "realmHead/myRank"));
		}

		[Fact]
		public void JoiningAGuildShowsItsWindowMembersNoticeAndADonation()
		{
			EnterCityAtLevel20();
			OpenMyGuild();
			Assert.Equal("Lv.3", Text(MY_GUILD + "info/level"));
			Assert.Equal("2500/6000", Text(MY_GUILD + "info/exp"));
			Assert.Equal("Donate daily; the arena awaits.", Text(MY_GUILD + "info/notice"));

			Click(MY_GUILD + "buttons/members");
			Assert.True(Until(() => GameObject.Find(MY_GUILD + "levelTwo/guildchengyuan(Clone)/list").transform.childCount == 3));
			Assert.StartsWith("Brave01  Lv.20", GameObject.Find(MY_GUILD + "levelTwo/guildchengyuan(Clone)/list").transform.GetChild(2).GetComponent<UILabel>().text);
			Click(MY_GUILD + "levelTwo/guildchengyuan(Clone)/close");

			// Diamonds: 500 guild experience and contribution, 50 diamonds less.
			int diamonds = Me.VipMoney;
			Click(MY_GUILD + "buttons/donate");
			Click(MY_GUILD + "levelTwo/guildjuanxian(Clone)/gem");
			Assert.True(Until(() => Text(MY_GUILD + "info/exp") == "3000/6000"));
			Assert.Equal("3000/6000", Text(MY_GUILD + "levelTwo/guildjuanxian(Clone)/exp"));
			Assert.True(Until(() => Text(MY_GUILD + "money/contribution") == "500"));
			Assert.Equal(diamonds - GameServer.Guild.DONATE_DIAMONDS, Me.VipMoney);
		}

		[Fact]
		public void AHeroLentAsMercenaryShowsAmongMineAndTheGuildsAndLeavesThePicker()
		{
			EnterCityAtLevel20();
			OpenMyGuild();
			Click(MY_GUILD + "buttons/mercenary");
			string mercenaries = MY_GUILD + "levelTwo/guildyongbing(Clone)/";
			Assert.True(Until(() => GameObject.Find(mercenaries + "mine/list") != null && GameObject.Find(mercenaries + "mine/list").transform.childCount > 0));
			Assert.Equal(GameServer.Guild.MERCENARY_SLOTS, GameObject.Find(mercenaries + "mine/list").transform.childCount);

			Click(mercenaries + "send");
			Assert.Equal(1, GameObject.Find(mercenaries + "picker/servantselect(Clone)/list").transform.childCount);
			Click(mercenaries + "picker/servantselect(Clone)/list/slot(Clone)");
			Click(MESSAGE_OK);
			Assert.True(Until(() => !string.IsNullOrEmpty(Text(mercenaries + "mine/list/guildmercenarymine(Clone)/info"))));
			Assert.Equal(string.Format(Language.Get("FormatMyMercenary"), 20, 0, 0), Text(mercenaries + "mine/list/guildmercenarymine(Clone)/info"));
			Assert.Equal("Lv20", Text(mercenaries + "mine/list/guildmercenarymine(Clone)/slot/root/lvl/level"));

			Click(mercenaries + "tabs/all");
			Assert.Equal(new[] { "Aldric", "Brienne", "Brave01" }, CGameWorld.GetGuildDataManage().GetAllMecenary().Select(m => m.m_szOwnerName));
			Assert.Equal(3, GameObject.Find(mercenaries + "all/list").transform.childCount);
			// Each slot shows its hero's level.
			Assert.Equal(CGameWorld.GetGuildDataManage().GetAllMecenary().Select(m => "Lv" + m.m_iLevel),
				GameObject.Find(mercenaries + "all/list").GetComponentsInChildren<IcSlot>().Select(slot => slot.transform.Find("root/lvl/level").GetComponent<UILabel>().text));

			// The lent hero is not offered again.
			Click(mercenaries + "tabs/mine");
			Click(mercenaries + "send");
			Assert.Equal(0, GameObject.Find(mercenaries + "picker/servantselect(Clone)/list").transform.childCount);
		}

		[Fact]
		public void RankAwardBracketsAndTheRankTheClaimIsFor()
		{
			EnterCityAtLevel20();
			CItemManager items = CGameWorld.GetItemManager();
			Assert.Equal(new[] { 1, 2, 2, 11, 101 }, new[] { 1, 2, 10, 11, 1000 }.Select(r => items.GetPvpAwardByRank(r).m_iRank.Min));
			Assert.Null(items.GetPvpAwardByRank(1001));
			Assert.Null(items.GetPvpAwardByRank(0));

			// A claim for a rank the role no longer holds: the server says the rank changed, and the open arena asks
			// for its list again.
			OpenArena();
			Click(Arena("buttons/awards"));
			CGameWorld.GetArenaDataManage().m_iMyRank = 3;
			int diamonds = Me.VipMoney;
			Click(Arena("awards/take"));
			Assert.True(Until(() => Message(Language.Get("TextPvpRankingIsChange"))));
			Assert.True(Until(() => CGameWorld.GetArenaDataManage().m_iMyRank == 6));
			Assert.Equal(diamonds, Me.VipMoney);
		}

		[Fact]
		public void ChallengesStopAtTheCooldownUntilItIsBoughtOffAndAtTheDailyLimit()
		{
			EnterCityAtLevel20();
			OpenArena();
			string first = Commands.PathOf(GameObject.Find(Arena("opponents")).transform.GetChild(0));

			// A rank that moved to another player: the server names its holder, and nothing is fought or used.
			stArenaData shown = CGameWorld.GetArenaDataManage().m_pLookInfo[0];
			int brienne = shown.m_iDataId;
			shown.m_iDataId = Server.World.FindRoleByName("Cedric").DataId;
			Click(first + "/challenge");
			Assert.True(Until(() => !CGameWorld.GetApp().IsWaitUIOpen()));
			Assert.Equal(GameServer.Arena.DAILY_CHALLENGES, Me.Values[(8, 1)]);
			Assert.False(CGameWorld.GetMap().IsArenaMap());

			// A fight starts the cooldown: the next challenge is refused by the client itself.
			shown.m_iDataId = brienne;
			Click(first + "/challenge");
			Assert.True(Until(() => Shown("resurrectpanel")));
			CGameWorld.GetSceneManager().ReturnToCity();
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetMap().IsMainCityMap()));
			OpenArena();
			Assert.NotNull(GameObject.Find(Arena("top/gemBuy/buy")));
			Assert.Null(GameObject.Find(Arena("top/refresh")));
			Click(Commands.PathOf(GameObject.Find(Arena("opponents")).transform.GetChild(0)) + "/challenge");
			Assert.True(Message(Language.Get("EToClientMsg_41")));
			Assert.Equal(GameServer.Arena.DAILY_CHALLENGES - 1, Me.Values[(8, 1)]);

			// Bought off for 50 diamonds: the server ends it and sends the list again.
			int diamonds = Me.VipMoney;
			Click(Arena("top/gemBuy/buy"));
			Click(MESSAGE_OK);
			Assert.True(Until(() => GameObject.Find(Arena("top/refresh")) != null));
			Assert.Equal(diamonds - GameServer.Arena.BUY_COOLDOWN_DIAMONDS, Me.VipMoney);
			Assert.Equal(diamonds - GameServer.Arena.BUY_COOLDOWN_DIAMONDS, CGameWorld.MainRole().GetVipMoney());
			Assert.Equal(0, CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Pvp));

			// The day's challenges used: the server refuses a challenge that reaches it.
			Me.Values[(8, 1)] = 0;
			Assert.True(CGameWorld.GetArenaDataManage().SendFightPlayerByRank(CGameWorld.GetArenaDataManage().m_pLookInfo[0]));
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_40"))));
			Assert.False(CGameWorld.GetMap().IsArenaMap());
		}

		[Fact]
		public void GuildRightsLeaderOnlyOneGuildAndOneDonationADay()
		{
			EnterCityAtLevel20();
			OpenMyGuild();
			IcGuildDataManage guild = CGameWorld.GetGuildDataManage();

			// A member may not expel; the server answers that the post is too low.
			guild.SendKickMember(Server.World.FindRoleByName("Brienne").DataId);
			Assert.True(Until(() => Message(Language.Get("TextPositionLow"))));
			Assert.Equal(3, Server.World.Roles.Count(r => r.GuildName == "Iron Wolves"));

			// In a guild, no other can be made.
			guild.SendCreateGuild("Second", "", 0);
			Assert.True(Until(() => Message(Language.Get("GuildHasBeGuildMember"))));

			// Gold the role lacks: refused. Then one donation a day: the second is refused.
			Me.SaveAttrs[GameServer.Role.SAVE_GOLD] = GameServer.Guild.DONATE_GOLD - 1;
			int diamonds = Me.VipMoney;
			guild.SendJuanXian(0);
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_24"))));
			guild.SendJuanXian(1);
			Assert.True(Until(() => Text(MY_GUILD + "money/contribution") == "500"));
			guild.SendJuanXian(1);
			Assert.True(Until(() => Message(Language.Get("TextDonateFull"))));
			Assert.Equal(GameServer.Guild.DONATE_DIAMONDS_EXP, Me.SaveAttrs[26]);
			Assert.Equal(diamonds - GameServer.Guild.DONATE_DIAMONDS, Me.VipMoney);

			// Leaving, then leading a new guild: the leader's rights.
			guild.TuiChuGuild();
			Assert.True(Until(() => CGameWorld.MainRole().m_iGuildId == 0));
			guild.SendCreateGuild("Dragons", "We fly", 1);
			Assert.True(Until(() => Text(MY_GUILD + "info/name") == "Dragons"));
			Assert.Equal(3, CGameWorld.MainRole().m_iGuildZhiWei);
			guild.SendSetGongGao("Meet at dusk");
			Assert.True(Until(() => Text(MY_GUILD + "info/notice") == "Meet at dusk"));
		}
	}
}
