using System;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The city through the client's own code and the stand-in server: the city screen, its menu, the
	// role information, the system window, the frame rate and network state, and the team lobby.
	public class CityTests : WayInTest
	{
		const string ANCHOR = "UIRoot/Camera/anchor_center/";
		const string ROLEINFO = ANCHOR + "roleinfopanel/roleinfopanel(Clone)/";
		const string SYSTEM = ANCHOR + "systempanel/systempanel(Clone)/";
		const string ACTIVITY = ANCHOR + "activitypanel/activitypanel(Clone)/";
		const string TEAM = ACTIVITY + "content/activity_team(Clone)/";
		const string OP = ANCHOR + "opActivity/opActivity(Clone)/";
		const string HEROES = ANCHOR + "zhaohuanpanel/zhaohuanpanel(Clone)/";
		const string MESSAGE_BOX_OK = ANCHOR + "messageBox/messageRoot/button";

		/// <summary>The server's packets the tests send as the server would (r2c_update_attr, r2c_vip, l2c_friend_command).</summary>
		const short R2C_UPDATE_ATTR = 2005, R2C_EVEN = 2009, R2C_VIP = 2010, L2C_FRIEND_COMMAND = 2023, L2C_TEAM = 2044, L2C_EVEN = 2045;

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		static T Find<T>(string path) where T : Component
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		static bool Active(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>Waits for a window's object, then for the window's start (its scripts' Start runs on its first frame).</summary>
		static void WaitFor(string path)
		{
			Assert.True(Until(() => Active(path)), path);
			Frames(1);
		}

		GameServer.Role Role(string name)
		{
			return Server.World.FindRoleByName(name);
		}

		// What the map server sends when a role's saved attributes or diamonds change.
		static void SendSaveAttrs(GameServer.Role role)
		{
			var p = new GameServer.PacketWriter(R2C_UPDATE_ATTR).Byte(2);
			foreach (int value in role.SaveAttrs) p.Int(value);
			role.MapLink.Send(p);
		}

		static void SendDiamonds(GameServer.Role role)
		{
			role.MapLink.Send(new GameServer.PacketWriter(R2C_VIP).Byte(1).Int(role.VipMoney).Int(0));
		}

		// The public boss fights left today (value (9, 3)), on both sides.
		static void SetBossTries(GameServer.Role role, int tries)
		{
			role.Values[(9, 3)] = tries;
			role.MapLink.Send(new GameServer.PacketWriter(R2C_EVEN).Byte(86).Byte(9).Byte(3).Int(tries));
			Assert.True(Until(() => CGameWorld.MainRole().GetDoEven(9, 3) == tries));
		}

		// The sound channels are read from the settings at their first use, once a run.
		public override void Dispose()
		{
			base.Dispose();
			typeof(IcAudioSystem).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>Opens the team lobby as its player does: the city's activities, the battle tab, the team boss.</summary>
		static void OpenTeamLobby()
		{
			// The activity panel's tabs wait a second after it opens, its entries half a second after a click.
			Commands.Click(CITY + "menu/activities");
			WaitFor(ACTIVITY + "tabs/battle");
			Frames(11);
			Commands.Click(ACTIVITY + "tabs/battle");
			Frames(6);
			Commands.Click(ACTIVITY + "panels/battle/team");
			WaitFor(TEAM + "map/create");
		}

		// The settings of the game as a start reads them: PlayerPrefs from the device, the sound channels anew.
		static void Restart()
		{
			FrameLoop.Reset();
			PlayerPrefs.Reload();
			typeof(IcAudioSystem).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			OpenLogin();
		}

		[Fact]
		public void CityScreenShowsTheRoleAndFollowsTheServersNewValues()
		{
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");

			Assert.Equal(role.Level.ToString(), Text(CITY + "hero/level"));
			Assert.Equal(role.SaveAttrs[GameServer.Role.SAVE_STAMINA] + "/100", Text(CITY + "tili/value"));
			Assert.Equal(role.SaveAttrs[GameServer.Role.SAVE_ENDURANCE] + "/30", Text(CITY + "naili/value"));
			Assert.Equal(role.Attrs[GameServer.Role.ATTR_EXP] + "/" + CGameWorld.GetRoleManager().GetLevelExe(role.Level), Text(CITY + "exp/value"));

			// The server's new values: money in ten thousands from 100000 up.
			role.SaveAttrs[GameServer.Role.SAVE_GOLD] = 123456;
			role.SaveAttrs[GameServer.Role.SAVE_STAMINA] = 45;
			role.SaveAttrs[GameServer.Role.SAVE_ENDURANCE] = 12;
			role.VipMoney = 2345;
			SendSaveAttrs(role);
			SendDiamonds(role);
			Assert.True(Until(() => Text(CITY + "money/gold") == "12" + Language.Get("UnitWan") && Text(CITY + "money/gem") == "2345"
				&& Text(CITY + "tili/value") == "45/100" && Text(CITY + "naili/value") == "12/30"));
			Assert.Equal(0.45f, Find<UISlider>(CITY + "tili/slider").sliderValue, 3);
			Assert.Equal(0.4f, Find<UISlider>(CITY + "naili/slider").sliderValue, 3);

			// A private chat line lights the chat button's tip, which twinkles (its alpha falls from 1 to 0 and back).
			UISprite chatTip = Find<UISprite>(CITY + "menu/others/chat/tip");
			IcCommonUIManager.Instance.ChatTip = true;
			Frames(3);
			Assert.True(chatTip.enabled && chatTip.color.a < 1f);
			IcCommonUIManager.Instance.ChatTip = false;
			Frames(1);
			Assert.False(chatTip.enabled);

			// The task's "go to NPC" walks the role towards the NPC.
			Vector3 start = CGameWorld.FightRole().GetPosition();
			Commands.Click(CITY + "task/target");
			Frames(10);
			Assert.NotEqual(start, CGameWorld.FightRole().GetPosition());
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void MenuFoldsAndOpensAndEachButtonOpensItsWindow()
		{
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			string[] main = { "role", "bag", "strengthen", "summon", "social", "guild", "shop", "activities" };

			Commands.Click(CITY + "menu/rotate/fold");
			Assert.All(main, b => Assert.False(Active(CITY + "menu/" + b)));
			Assert.True(Active(CITY + "menu/more/system") && Active(CITY + "menu/more/shop"));
			Commands.Click(CITY + "menu/rotate/open");
			Assert.All(main, b => Assert.True(Active(CITY + "menu/" + b)));
			Assert.False(Active(CITY + "menu/more/system"));

			var windows = new (string Button, string Window)[]
			{
				("role", "zhaohuanpanel"), ("bag", "equippanel"), ("strengthen", "makenewpanel"), ("summon", "lotterypanel"),
				("social", "socialitypanel"), ("guild", "guildpanel"), ("shop", "shopEurope"), ("activities", "activitypanel"),
				("others/daily", "meiriqiandao"), ("others/arena", "activitypanel"), ("others/ranking", "rankingpanel"),
				("others/wheel", "opActivity"), ("others/chat", "citychat"), ("others/activity", "opActivity"),
				("others/helper", "aidepanel"), ("others/notice", "announcepanel"), ("others/blackMarket", "heishipanel"),
				("others/monthCard", "libaoshouchong"), ("others/sevenDay", "QiRiActivity"), ("others/totalSpent", "leijixfpanel"),
				("system", "systempanel"),
			};
			foreach (var (button, window) in windows)
			{
				Commands.Click(CITY + "menu/" + button);
				Assert.True(CGameWorld.GetUIManager().GetWindow(window) != null, button + " opens " + window);
				IcCommonUIManager.Instance.DeleteWindow(window);
				IcCommonUIManager.Instance.SetWindow("cityui", true);
				// The main buttons take one click a second.
				Frames(11);
			}
		}

		[Fact]
		public void RoleInfoShowsTheRoleRenamesItForDiamondsAndChangesAccount()
		{
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");
			Commands.Click(CITY + "hero/icon");
			WaitFor(ROLEINFO + "info");
			Assert.StartsWith("Brave01\n\n" + CGameWorld.GetApp().UserName, Text(ROLEINFO + "info"));

			role.VipMoney = 600;
			SendDiamonds(role);
			Commands.Click(ROLEINFO + "changeName");
			Commands.Type(ROLEINFO + "rename/name", "Hero0002");
			Commands.Click(ROLEINFO + "rename/ok");
			Commands.Click(MESSAGE_BOX_OK);
			Assert.True(Until(() => role.Name == "Hero0002" && CGameWorld.MainRole().GetName() == "Hero0002"));
			Assert.Equal(100, CGameWorld.MainRole().GetVipMoney());
			Assert.True(Until(() => Message(Language.Get("TextChangeNameSucess"))));

			Commands.Click(ROLEINFO + "changeAccount");
			Assert.True(Until(() => Shown("loginAccountInput")));
			Assert.Equal(EGameStatusType.EGameStatusAccountInput, CGameWorld.GetApp().CurrentGameStatus);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void SystemWindowExchangesAGiftCodeOnceAndReturnsToTheLogin()
		{
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");
			int gold = role.SaveAttrs[GameServer.Role.SAVE_GOLD], gems = role.VipMoney;
			Commands.Click(CITY + "menu/system");
			WaitFor(SYSTEM + "pages/update/giftCode");

			Commands.Click(SYSTEM + "pages/update/giftCode");
			Commands.Type(SYSTEM + "gift/code", "WELCOME2026");
			Commands.Click(SYSTEM + "gift/exchange");
			Assert.True(Until(() => CGameWorld.MainRole().GetVipMoney() == gems + 600));
			Assert.Equal(gold + 5000, CGameWorld.MainRole().GetSaveAttr(0));
			Assert.True(Until(() => Message(Language.Get("TextExchangeSucess")) && !Active(SYSTEM + "gift")));

			Frames(6);
			Commands.Click(SYSTEM + "pages/update/giftCode");
			Commands.Type(SYSTEM + "gift/code", "WELCOME2026");
			Commands.Click(SYSTEM + "gift/exchange");
			Assert.True(Until(() => Message(Language.Get("EXCHANGE_MSG_3"))));
			Assert.Equal(gems + 600, role.VipMoney);

			// With the exchange service out of reach, the error closes the wait at once (its timeout is 15 s).
			string portal = WWW.HostMap["interface.pay-portal.example"];
			WWW.HostMap["interface.pay-portal.example"] = "127.0.0.1:1";
			try
			{
				Frames(6);
				Commands.Click(SYSTEM + "gift/exchange");
				float clicked = Time.time;
				Assert.True(CGameWorld.GetApp().IsWaitUIOpen());
				Assert.True(Until(() => !CGameWorld.GetApp().IsWaitUIOpen()) && Time.time - clicked < 5);
			}
			finally
			{
				WWW.HostMap["interface.pay-portal.example"] = portal;
			}

			Commands.Click(SYSTEM + "tabs/land");
			Commands.Click(SYSTEM + "pages/land/returnLogin");
			Assert.True(Until(() => Shown("loginAccountInput")));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void FrameRateAndLinkStatesAreShown()
		{
			OpenLogin();
			EnterCity("Brave01");
			Frames(20, 0.05f);
			Assert.Equal("20.0 FPS", Text(CITY + "fps/value"));
			Assert.StartsWith("[login] tcpState=NET_STATE_CONNECTED", Text(CITY + "netStatus/login"));
			Assert.Equal(Color.green, Find<UILabel>(CITY + "netStatus/map").color);

			Server.Stop();
			Assert.True(Until(() => !Text(CITY + "netStatus/map").Contains("NET_STATE_CONNECTED")));
			Assert.Equal(Color.red, Find<UILabel>(CITY + "netStatus/map").color);
		}

		[Fact]
		public void TeamLobbyPicksABossMakesATeamAndCountsDownIntoItsMap()
		{
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			OpenTeamLobby();

			// Both team bosses are listed; the role's level picks the first, a click the other.
			Transform levels = GameObject.Find(TEAM + "levels").transform;
			Assert.Equal(2, levels.childCount);
			Assert.Equal(Language.Get("2201", "mapName"), Text(TEAM + "map/name"));
			levels.GetChild(1).gameObject.SendMessage("OnClick");
			Assert.Equal(Language.Get("2202", "mapName"), Text(TEAM + "map/name"));
			levels.GetChild(0).gameObject.SendMessage("OnClick");

			Commands.Click(TEAM + "map/create");
			Assert.True(Until(() => Text(TEAM + "team/roles/role0/name") == "Brave01"));
			Assert.False(Active(TEAM + "team/roles/role1"));
			Commands.Click(TEAM + "team/create/intoMap");
			Assert.True(Until(() => Text(TEAM + "team/create/tip") == string.Format(Language.Get("FormatTimeIntoMap"), 5)));
			Assert.True(Until(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == 2201));
			Assert.Equal(2, Role("Brave01").Values[(9, 3)]);
			Assert.Equal(2, CGameWorld.MainRole().GetDoEven(9, 3));
			Assert.Empty(FrameLoop.Exceptions);
		}

		// ---- the rules these jobs rest on ----

		[Fact]
		public void NamesTheClientRefusesAreNotSentAndTheServerRefusesATakenNameOrTooFewDiamonds()
		{
			Server.World.AddRole(new GameServer.Role { Account = Server.World.AddAccount("other", "x"), DataId = Server.World.NewDataId(), Name = "Taken01", TypeId = 1001 });
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");
			Commands.Click(CITY + "hero/icon");
			WaitFor(ROLEINFO + "changeName");
			Commands.Click(ROLEINFO + "changeName");

			var refusals = new (string Name, string Key)[]
			{
				("Brave01", "TextNewNameSame"), ("Abc", "LoginInError_20"), ("ThirteenChars", "LoginInError_20"),
				("GMhelper", "LoginInError_21"), ("Bad Name", "LoginInError_21"),
			};
			foreach (var (name, key) in refusals)
			{
				Frames(6);
				Commands.Type(ROLEINFO + "rename/name", name);
				Commands.Click(ROLEINFO + "rename/ok");
				Assert.True(Until(() => Message(Language.Get(key))), name);
				Assert.False(Active(MESSAGE_BOX_OK));
			}
			Assert.Equal("Brave01", role.Name);

			// Sent, and refused by the server: a name another role holds (even with diamonds), then too few diamonds.
			role.VipMoney = 500;
			SendDiamonds(role);
			foreach (var (name, gems) in new[] { ("taken01", 500), ("Free0001", 499) })
			{
				role.VipMoney = gems;
				Frames(6);
				Commands.Click(ROLEINFO + "changeName");
				Commands.Type(ROLEINFO + "rename/name", name);
				Commands.Click(ROLEINFO + "rename/ok");
				Commands.Click(MESSAGE_BOX_OK);
				Assert.True(Until(() => Message(Language.Get("TextChangeNameFail"))), name);
				Assert.Equal("Brave01", role.Name);
				Assert.Equal(gems, role.VipMoney);
			}
			Assert.Equal("Brave01", CGameWorld.MainRole().GetName());
		}

		[Fact]
		public void SettingsAreKeptAcrossStartsAndRestoredOnTheSystemWindow()
		{
			OpenLogin();
			EnterCity("Brave01");
			Commands.Click(CITY + "menu/system");
			WaitFor(SYSTEM + "pages/update/music");
			Assert.True(Find<UICheckbox>(SYSTEM + "pages/update/music").isChecked);

			Commands.Click(SYSTEM + "pages/update/music");
			Commands.Click(SYSTEM + "pages/update/omitInvitation");
			Find<UISlider>(SYSTEM + "pages/update/effectVolume").sliderValue = 0.25f;
			Commands.Click(SYSTEM + "tabs/performance");
			Assert.False(Active(SYSTEM + "pages/update"));
			Frames(1);
			Commands.Click(SYSTEM + "pages/performance/quality/low");
			Commands.Click(SYSTEM + "pages/performance/surround/twenty");
			Assert.True(IcSystemConfig.audioSystem.GetMute(eAudioType.Music));
			Assert.False(Find<UICheckbox>(SYSTEM + "pages/performance/quality/standard").isChecked);
			Assert.Equal(IcColorDB.blue, Find<UILabel>(SYSTEM + "pages/performance/quality/low/text").color);
			Assert.Equal(IcColorDB.white, Find<UILabel>(SYSTEM + "pages/performance/quality/standard/text").color);
			Commands.Click(SYSTEM + "close");
			Assert.True(Until(() => Shown("cityui") && !Shown("systempanel")));

			Restart();
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetApp().LoginAllOk && !string.IsNullOrEmpty(Text(CITY + "hero/name"))));
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(eSurroundCount.High, IcSystemConfig.surround);
			Assert.True(IcSystemConfig.omitInvitation);
			Assert.True(IcAudioSystem.Instance.GetMute(eAudioType.Music));
			Assert.False(IcAudioSystem.Instance.GetMute(eAudioType.SoundUI));
			Assert.Equal(0.25f, IcAudioSystem.Instance.GetVolume(eAudioType.SoundEffect), 3);

			Commands.Click(CITY + "menu/system");
			WaitFor(SYSTEM + "pages/update/music");
			Assert.False(Find<UICheckbox>(SYSTEM + "pages/update/music").isChecked);
			Assert.True(Find<UICheckbox>(SYSTEM + "pages/update/musicMute").isChecked);
			Assert.Equal(0.25f, Find<UISlider>(SYSTEM + "pages/update/effectVolume").sliderValue, 3);
			Commands.Click(SYSTEM + "tabs/performance");
			Frames(1);
			Assert.True(Find<UICheckbox>(SYSTEM + "pages/performance/quality/low").isChecked);
			Assert.True(Find<UICheckbox>(SYSTEM + "pages/performance/surround/twenty").isChecked);
			Assert.False(Find<UICheckbox>(SYSTEM + "pages/performance/surround/ten").isChecked);
		}

		[Fact]
		public void RoleModelTimingsComeFromTheClipsEventsAndTheScrollingBackgroundFollowsTheClock()
		{
			// An attack clip of 2 s: moving from 0.2 to 0.7, hits at 0.3 and 0.5, over at 0.9 (events in any order).
			var model = new IcRoleModel { id = 1, modelName = "hero" };
			var clip = new IcAnimatorModelInfo { modelName = "hero" };
			clip.states.Add(new IcAnimatorInfoEntry { modelName = "hero", stateTagName = "atk0", animationClipLength = 2f });
			model.SetAnimatorModelInfo(clip);
			foreach (var (type, time) in new[] { ("OnExit", 0.9f), ("OnHit", 0.5f), ("OnMoveStart", 0.2f), ("OnHit", 0.3f), ("OnMoveEnd", 0.7f) })
				model.AddAnimatorTimerEvent(new IcAnimatorTimerEvent { state = eAnimatorState.atk0, eventType = type, normalizedTime = time });
			Assert.True(model.SortAndCheckEvent());
			model.InitTimeSpan();
			IcAnimatorStateInfo info = model.GetAnimatorStateInfo(eAnimatorState.atk0);
			Assert.Equal(1.0f, info.GetMoveTimeSpan(false, 0f), 3);
			Assert.Equal(1.8f, info.GetTimeSpan(false, 0f), 3);
			Assert.Equal(1.0f, info.GetOnHitTime(false, 0f), 3);
			Assert.Equal(0.9f, info.GetTimeSpan(true, 1f), 3);
			Assert.Equal(2, info.hitCount);
			Assert.Equal(new[] { 0, 1 }, info.GetAnimatorTimerEventList().Where(e => e.eventType == "OnHit").Select(e => e.hitIndex));
			Assert.True(model.IsLastAtk(eAnimatorState.atk0));

			// A clip whose last event is not its end is refused; an event of a state without a clip is dropped.
			var broken = new IcRoleModel { id = 2, modelName = "broken" };
			broken.SetAnimatorModelInfo(clip);
			broken.AddAnimatorTimerEvent(new IcAnimatorTimerEvent { state = eAnimatorState.atk0, eventType = "OnExit", normalizedTime = 0.5f });
			broken.AddAnimatorTimerEvent(new IcAnimatorTimerEvent { state = eAnimatorState.atk0, eventType = "OnHit", normalizedTime = 0.8f });
			broken.AddAnimatorTimerEvent(new IcAnimatorTimerEvent { state = eAnimatorState.run, eventType = "OnExit", normalizedTime = 1f });
			Assert.False(broken.SortAndCheckEvent());
			Assert.Null(broken.GetAnimatorStateInfo(eAnimatorState.run));

			// The scrolling background moves its texture by its speed times the clock.
			var bg = new GameObject("background");
			UITexture texture = bg.AddComponent<UITexture>();
			bg.AddComponent<IcScrollingBg>().m_speed = 0.1f;
			Frames(10, 0.5f);
			Assert.Equal(0.1f * Time.time, texture.uvRect.x, 3);
			Assert.True(texture.uvRect.x > 0f);
		}

		// A second player on its own login link, as a raw client: logged in, with a role chosen.
		sealed class Friend : IDisposable
		{
			readonly TcpClient m_client;

			public Friend(GameServer.Server server, string name)
			{
				m_client = new TcpClient("127.0.0.1", server.World.LoginPort);
				Send(new GameServer.PacketWriter(1001).Byte(0).String(name).String("x").Int(1).String("1.0"));
				Read(2001);
				Send(new GameServer.PacketWriter(1000).String(name).Short(1001));
				Read(2002);
				Send(new GameServer.PacketWriter(1005).Byte(0));
				Read(2001);
			}

			public void Send(GameServer.PacketWriter packet)
			{
				m_client.GetStream().Write(packet.ToFrame());
			}

			/// <summary>The next packet of this id (others are passed over).</summary>
			public GameServer.PacketReader Read(short id)
			{
				m_client.ReceiveTimeout = 10000;
				while (true)
				{
					byte[] length = ReadBytes(4);
					var packet = new GameServer.PacketReader(ReadBytes(BitConverter.ToInt32(length, 0)));
					if (packet.Id == id) return packet;
				}
			}

			byte[] ReadBytes(int count)
			{
				byte[] bytes = new byte[count];
				for (int read = 0; read < count;) read += m_client.GetStream().Read(bytes, read, count - read);
				return bytes;
			}

			public void Dispose()
			{
				m_client.Dispose();
			}
		}

		[Fact]
		public void TeamInvitationJoinsAFriendAndTheTeamFollowsLeavingAndLocking()
		{
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			using var friend = new Friend(Server, "Friend01");
			GameServer.Role other = Role("Friend01");
			GameServer.Role role = Role("Brave01");

			// No friend on line: nothing to invite.
			OpenTeamLobby();
			Commands.Click(TEAM + "map/create");
			WaitFor(TEAM + "team/inviteFriend");
			Commands.Click(TEAM + "team/inviteFriend");
			Assert.True(Until(() => Message(Language.Get("TextGoAddFriend"))));
			Assert.False(Active(TEAM + "team/friends"));

			// The friend list (l2c_friend_command 1: short count, then data id, name, level, on line, black list).
			role.Account.LoginLink.Send(new GameServer.PacketWriter(L2C_FRIEND_COMMAND).Byte(1).Short(1)
				.Int(other.DataId).String(other.Name).Short(other.Level).Byte(1).Byte(0));
			Assert.True(Until(() => CGameWorld.GetSocialityData().GetFriendCount(true) == 1));
			Commands.Click(TEAM + "team/inviteFriend");
			Assert.True(Until(() => Text(TEAM + "team/friends/list/teamfriend(Clone)/name") == "Friend01"));
			Commands.Click(TEAM + "team/friends/list/teamfriend(Clone)/invite");

			GameServer.PacketReader invitation = friend.Read(L2C_TEAM);
			Assert.Equal(2, invitation.ReadSByte());
			Assert.Equal(role.DataId, invitation.ReadInt());
			Assert.Equal("Brave01", invitation.ReadString());
			short boss = invitation.ReadShort();
			friend.Send(new GameServer.PacketWriter(1110).Byte(4).Int(role.DataId).Short(boss).Byte(1));
			Assert.True(Until(() => Text(TEAM + "team/roles/role1/name") == "Friend01"));
			Assert.Equal(string.Format(Language.Get("LvlFormat"), 30), Text(TEAM + "team/roles/role1/level"));

			// The friend leaves: its place empties; invited again it comes back, then the owner starts: nobody may leave.
			friend.Send(new GameServer.PacketWriter(1110).Byte(6));
			Assert.True(Until(() => !Active(TEAM + "team/roles/role1")));
			Commands.Click(TEAM + "team/inviteFriend");
			Frames(1);
			Commands.Click(TEAM + "team/friends/list/teamfriend(Clone)/invite");
			friend.Read(L2C_TEAM);
			friend.Send(new GameServer.PacketWriter(1110).Byte(4).Int(role.DataId).Short(boss).Byte(1));
			Assert.True(Until(() => Text(TEAM + "team/roles/role1/name") == "Friend01"));

			Commands.Click(TEAM + "team/create/intoMap");
			Assert.True(Until(() => CGameWorld.GetTeamManager().GetNowBigBoss().m_bLock));
			Assert.True(Find<BoxCollider>(TEAM + "team/wait").enabled);
			Commands.Click(TEAM + "team/leave");
			Assert.True(Until(() => Message(Language.Get("TextTeamLocked"))));
			Assert.True(Active(TEAM + "team/leave"));
			friend.Send(new GameServer.PacketWriter(1110).Byte(6));
			GameServer.PacketReader refusal = friend.Read(L2C_TEAM);
			Assert.Equal(1, refusal.ReadSByte());
		}

		[Fact]
		public void QuickJoinNeedsATryLeftAndOnlyTheOwnerStartsAFight()
		{
			Server.World.NewRoleLevel = 30;
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");
			using var friend = new Friend(Server, "Friend01");
			OpenTeamLobby();

			// The client's own rule: no public boss tries left today, nothing is sent.
			SetBossTries(role, 0);
			Commands.Click(TEAM + "map/quick");
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_35"))));
			Assert.False(Active(TEAM + "team"));

			// With a try, the friend's matched team takes the role; a player who is not its owner cannot start it.
			SetBossTries(role, 1);
			friend.Send(new GameServer.PacketWriter(1110).Byte(1).Short(5));
			friend.Read(L2C_EVEN);
			Frames(6);
			Commands.Click(TEAM + "map/quick");
			Assert.True(Until(() => Text(TEAM + "team/roles/role1/name") == "Brave01" && Text(TEAM + "team/roles/role0/name") == "Friend01"));
			Assert.True(Active(TEAM + "team/match/tip") && !Active(TEAM + "team/create"));
			CGameWorld.GetTeamManager().SendBeginFriendBigBoss();
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_44"))));
			Assert.False(CGameWorld.GetTeamManager().GetNowBigBoss().m_bLock);
		}

		[Fact]
		public void AchievementsFollowTheRolesLevelAndHeroesAndGiveAnAwardOnce()
		{
			// A level-30 role with two heroes and the mage's debris (item 4005) to recruit a third.
			Server.World.NewRoleLevel = 30;
			Server.World.NewRoleHeroes.Add((2002, 0));
			Server.World.RoleCreated += r => r.Debris[4005] = 100;
			OpenLogin();
			EnterCity("Brave01");
			GameServer.Role role = Role("Brave01");
			IcChengJiuDataManage data = CGameWorld.GetChengJiuData();
			Assert.True(Until(() => data.GetProgress(1) == 30 && data.GetProgress(3) == 2));
			// The level goal is reached and its award waits: the city's achievement tip lights.
			Assert.True(Until(() => GameObject.Find(CITY + "menu/others/activity/tip").GetComponent<UISprite>().enabled));

			// A recruit in the hero window: the server tells the new count of heroes.
			Commands.Click(CITY + "menu/role");
			WaitFor(HEROES + "tavern/grid/tavern_2003/recruit");
			Commands.Click(HEROES + "tavern/grid/tavern_2003/recruit");
			Assert.True(Until(() => data.GetProgress(3) == 3));
			Commands.Click(HEROES + "close");
			Frames(11);
			Commands.Click(CITY + "menu/others/activity");
			WaitFor(OP + "buttons/achieve");
			Commands.Click(OP + "buttons/achieve");
			Transform lines = GameObject.Find(OP + "panels/achieve/items").transform;
			Assert.Equal(new[] { Language.Get("1", "chengJiu") + "  10/10", Language.Get("2", "chengJiu") + "  0/3", Language.Get("3", "chengJiu") + "  3/3" },
				lines.Cast<Transform>().Select(t => t.GetComponent<UILabel>().text));

			// A double tap on the reached level goal: the award (5 of item 1001) is given once, the second is refused.
			int had = role.Bag.Where(i => i.ItemId == 1001).Sum(i => i.Count);
			Commands.Click(Commands.PathOf(lines.GetChild(0)));
			Commands.Click(Commands.PathOf(lines.GetChild(0)));
			Assert.True(Until(() => data.IsTaken(1) && Message(Language.Get("EToClientMsg_31"))));
			Assert.Equal(had + 5, role.Bag.Where(i => i.ItemId == 1001).Sum(i => i.Count));
			// The open tab follows the answer: the line reads as taken.
			Assert.True(Until(() => lines.childCount == 3 && lines.GetChild(0).GetComponent<UILabel>().text.EndsWith("(" + Language.Get("Got") + ")")));
		}
	}
}
