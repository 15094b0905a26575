using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Chat and tasks through the client's own code and the stand-in server: the chat window's channels,
	// the city's chat tip, the server commands typed in the chat, the GM chat, the daily task panel and the main-line
	// task followed from the city to its NPCs.
	public class ChatTests : WayInTest
	{
		const string ANCHOR = "UIRoot/Camera/anchor_center/";
		const string CHAT = ANCHOR + "citychat/citychat(Clone)/";
		const string SYSTEM = ANCHOR + "systempanel/systempanel(Clone)/";
		const string GM = SYSTEM + "second/gmchat(Clone)/";
		const string ACTIVITY = ANCHOR + "activitypanel/activitypanel(Clone)/";
		const string TASKS = ACTIVITY + "content/taskpanel(Clone)/";
		const string MAP = ANCHOR + "worldmapui/worldmapui(Clone)/";
		const string SETTLE = ANCHOR + "combatsettlement/combatsettlement(Clone)/";
		const string DIALOG = ANCHOR + "taskdialogpanel/taskdialogpanel(Clone)/";

		/// <summary>l2c_chat, as the server relays a line: sbyte channel, int sender, string name, sbyte VIP level, string target, string text.</summary>
		const short L2C_CHAT = 2026;

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		/// <summary>Whether the object of a host path (siblings of one name as name#2...) is on screen.</summary>
		static bool Active(string path)
		{
			return Commands.Find(path) != null;
		}

		static string Label(string path)
		{
			GameObject go = Commands.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		static void Click(string path)
		{
			Assert.Equal("clicked " + path, Commands.Click(path));
		}

		/// <summary>Clicks once the button takes clicks (the activities window's tabs and entries wait a little).</summary>
		static void Press(string path)
		{
			Assert.True(Until(() => Commands.Click(path) == "clicked " + path), path);
		}

		GameServer.Role Me { get { return Server.World.FindRoleByName("Brave01"); } }

		/// <summary>The n-th (from 0) of the siblings made from one prefab, as the host names them.</summary>
		static string Nth(string name, int n)
		{
			return n == 0 ? name : name + "#" + (n + 1);
		}

		static void OpenChat()
		{
			Click(CITY + "menu/others/chat");
			Assert.True(Until(() => Active(CHAT + "send")));
			Frames(1);
		}

		/// <summary>Types the line and sends it.</summary>
		static void Say(string text)
		{
			Commands.Type(CHAT + "input", text);
			Click(CHAT + "send");
		}

		/// <summary>Lets the chat's two seconds between two lines of a channel pass.</summary>
		static void Pause()
		{
			Frames(25);
		}

		static string White(string text)
		{
			return IcColorDB.GetColorFormatStr(Color.white, text);
		}

		/// <summary>The activities window's journey tab, then its daily task entry (the tabs wait a second after opening).</summary>
		static void OpenDailyTasks()
		{
			Click(CITY + "menu/activities");
			Frames(2);
			Press(ACTIVITY + "tabs/journey");
			Frames(2);
			Press(ACTIVITY + "panels/journey/fumo");
			Assert.True(Until(() => Active(TASKS + "refresh")));
			Frames(1);
		}

		/// <summary>The names the daily task panel lists, in its order.</summary>
		static string[] DailyNames()
		{
			Transform list = GameObject.Find(TASKS + "list").transform;
			return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("name").GetComponent<UILabel>().text).ToArray();
		}

		[Fact]
		public void ChatLineGoesToTheServerAndComesBackInItsChannel()
		{
			OpenLogin();
			EnterCity("Brave01");
			OpenChat();
			Assert.Equal("World", Text(CHAT + "channel"));

			Say("Hello everyone");
			Assert.True(Until(() => Text(CHAT + "logs/world/chatlog(Clone)/text") == White("Hello everyone")));
			Assert.Contains("Brave01", Text(CHAT + "logs/world/chatlog(Clone)/name"));
			Assert.Equal("", Commands.Find(CHAT + "input").GetComponent<UIInput>().text);
			LogData line = CGameWorld.GetUIManager().GetChatUIData().GetWorldList().Single();
			Assert.Equal(Me.DataId, line.m_id);
			Assert.Equal((int)EMsgChannel.EMC_World, line.m_type);

			// The system channel is shown but nobody speaks on it.
			Click(CHAT + "tabs/system");
			Assert.Equal("System", Text(CHAT + "channel"));
			Say("anyone?");
			Assert.True(Until(() => Message(Language.Get("Error_Chat_System"))));
			Assert.Single(CGameWorld.GetUIManager().GetChatUIData().GetChatList());
		}

		[Fact]
		public void CityChatTipShowsTheNewestLine()
		{
			OpenLogin();
			EnterCity("Brave01");
			// Two players speak on the world channel; the tip shows the newer, a VIP sender with the VIP mark.
			Me.Account.LoginLink.Send(new GameServer.PacketWriter(L2C_CHAT).Byte(0).Int(20001).String("Aria").Byte(0).String("").String("first"));
			Me.Account.LoginLink.Send(new GameServer.PacketWriter(L2C_CHAT).Byte(0).Int(20002).String("Brienne").Byte(3).String("").String("second"));
			string expected = string.Format("[ffff00][VIP3][-]{0}:second", IcColorDB.GetColorFormatStr(IcColorDB.blue, "Brienne"));
			Assert.True(Until(() => Text(CITY + "chatTip/line") == expected));
		}

		[Fact]
		public void WhisperSetsTheReplyTargetAndTheServerAnswersForAnOfflineReceiver()
		{
			OpenLogin();
			EnterCity("Brave01");
			var aria = new GameServer.Role { Account = new GameServer.Account("aria", "x"), DataId = Server.World.NewDataId(), Name = "Aria" };
			Server.World.AddRole(aria);
			OpenChat();
			Click(CHAT + "tabs/private");
			Say("psst");
			Assert.True(Until(() => Message(Language.Get("Error_Chat_NoTarget"))));

			// Aria whispers: the line shows on the private channel and she becomes the target of the reply.
			Me.Account.LoginLink.Send(new GameServer.PacketWriter(L2C_CHAT).Byte(3).Int(aria.DataId).String("Aria").Byte(0).String("Brave01").String("are you there?"));
			Assert.True(Until(() => Text(CHAT + "target") == "Aria"));
			Assert.Equal(White("are you there?"), Text(CHAT + "logs/private/chatlog(Clone)/text"));
			string channel = IcColorDB.GetColorFormatStr(new Color(251 / 255.0f, 163 / 255.0f, 0 / 255.0f), Language.Get("TextPrivateMsg"));
			Assert.Equal(string.Format(Language.Get("TextPrivateSomeOneSay2"), channel, "Aria"),
				Text(CHAT + "logs/private/chatlog(Clone)/name"));

			// She has left the game: the server says so instead of relaying the reply.
			Say("yes");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1604|Aria"))));
			Assert.Single(CGameWorld.GetUIManager().GetChatUIData().GetPrivateList());
		}

		[Fact]
		public void ServerCommandTypedInTheChatGivesTheItemAndChangesTheMap()
		{
			OpenLogin();
			EnterCity("Brave01");
			int potions = CGameWorld.MainRole().GetBackPack().Count(1001);
			OpenChat();
			Say("/additem 1001 2");
			Assert.True(Until(() => CGameWorld.MainRole().GetBackPack().Count(1001) == potions + 2));
			Assert.Equal(potions + 2, Me.Bag.Where(i => i.ItemId == 1001).Sum(i => i.Count));
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1608|&1001|2"))));
			// A command is not a chat line.
			Assert.Empty(CGameWorld.GetUIManager().GetChatUIData().GetChatList());

			Pause();
			Say("/changescene 2001");
			Assert.True(Until(() => CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId == 2001));
		}

		[Fact]
		public void GmChatSendsTheQuestionAndShowsTheRecordWithTheServicesAnswer()
		{
			OpenLogin();
			EnterCity("Brave01");
			WWW.HostMap["interface.chatservice.example"] = "127.0.0.1:" + Server.World.WebPort;
			Click(CITY + "menu/system");
			Assert.True(Until(() => Active(SYSTEM + "tabs/gm")));
			Frames(1);
			Click(SYSTEM + "tabs/gm");
			Click(SYSTEM + "pages/gm/gmChat");
			Assert.True(Until(() => Active(GM + "send")));
			Frames(1);
			Assert.Null(GameObject.Find(GM + "logs/gmchatlog(Clone)"));

			Commands.Type(GM + "input", "Where is my sword, please?");
			Click(GM + "send");
			Assert.True(Until(() => Active(GM + "logs/gmchatlog(Clone)#2/text")));
			Assert.Equal("Where is my sword， please?", Label(GM + "logs/gmchatlog(Clone)/text"));
			Assert.StartsWith(Language.Get("TextGmMe"), Label(GM + "logs/gmchatlog(Clone)/header"));
			Assert.StartsWith(Language.Get("TextGmService"), Label(GM + "logs/gmchatlog(Clone)#2/header"));

			// A second question: the record is shown anew, with no row of the first one left in front.
			Commands.Type(GM + "input", "And my shield?");
			Click(GM + "send");
			Assert.True(Until(() => Active(GM + "logs/gmchatlog(Clone)#4/text")));
			Frames(1);
			Assert.Equal(4, GameObject.Find(GM + "logs").transform.childCount);
			Assert.StartsWith(Language.Get("TextGmMe"), Label(GM + "logs/gmchatlog(Clone)/header"));
			Assert.Equal("And my shield?", Label(GM + "logs/gmchatlog(Clone)#3/text"));

			Click(GM + "close");
			Frames(1);
			Assert.False(Active(GM + "send"));
		}

		[Fact]
		public void DailyTaskPanelRefreshesTakesAndHandsInAWonTask()
		{
			Server.World.NewRoleLevel = 20;
			OpenLogin();
			EnterCity("Brave01");
			OpenDailyTasks();
			Assert.Equal(Me.Tasks.DailyIds.Select(id => Language.Get(id.ToString(), "taskName")), DailyNames());
			Assert.Equal(string.Format(Language.Get("DailyTask_ReaminCount"), 5), Text(TASKS + "refreshesLeft"));

			Click(TASKS + "refresh");
			Assert.True(Until(() => Text(TASKS + "refreshesLeft") == string.Format(Language.Get("DailyTask_ReaminCount"), 4)));
			Assert.Equal(Me.Tasks.DailyIds, CGameWorld.GetTaskManager().m_oNowDailyTask);
			Assert.Equal(Me.Tasks.DailyIds.Select(id => Language.Get(id.ToString(), "taskName")), DailyNames());

			// Task 5 kills three monsters on the Forest Path (level 2001): select it and take it.
			int place = Array.IndexOf(Me.Tasks.DailyIds, 5);
			Click(TASKS + "list/" + Nth("taskitem(Clone)", place));
			Assert.Equal(Language.Get("5", "taskName"), Text(TASKS + "detail/name"));
			Click(TASKS + "detail/receive");
			Assert.True(Until(() => CGameWorld.GetTaskManager().IsNowTask(5)));
			Assert.Equal(-5, Me.Tasks.DailyIds[place]);
			Assert.True(Until(() => Text(TASKS + "detail/receive/text") == Language.Get("Task_Track")));
			// The task under way is not marked finished.
			Assert.False(Active(TASKS + "list/" + Nth("taskitem(Clone)", place) + "/finished"));

			// The level won on the world map counts the kills.
			Click(ACTIVITY + "close");
			Assert.True(Until(() => Active(CITY + "adventure")));
			Click(CITY + "adventure");
			Assert.True(Until(() => Active(MAP + "lands/land1")));
			Frames(2);
			Click(MAP + "lands/land1");
			Frames(2);
			Click(MAP + "land/levels/level0");
			Frames(2);
			Click(MAP + "mapInfo/enter");
			Assert.True(Until(() => CGameWorld.GetTaskManager().m_nowTasks[1].CheckFinished()));
			Assert.Equal(3, CGameWorld.GetTaskManager().m_nowTasks[1].m_nowCount);
			Assert.True(Until(() => Active(SETTLE + "cards/card0")));
			Click(SETTLE + "cards/card0");
			Assert.True(Until(() => Active(SETTLE + "backCity")));
			Click(SETTLE + "backCity");
			Assert.True(Until(() => Shown("cityui") && Active(CITY + "menu/activities")));
			Frames(2);

			// Handed in from the activities window: its gold, one daily task fewer, the place done.
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			OpenDailyTasks();
			Assert.True(Until(() => !CGameWorld.GetTaskManager().IsNowTask(5) && CGameWorld.MainRole().GetSaveAttr(0) == gold + 100));
			Assert.Equal(0, Me.Tasks.DailyIds[place]);
			Assert.Equal(2, CGameWorld.MainRole().GetDoEven(8, 3));
			Assert.True(Until(() => DailyNames().Length == 2));
			Assert.Equal(string.Format(Language.Get("DailyTask_FinishCount"), 2), Text(TASKS + "tasksLeft"));
		}

		[Fact]
		public void MainTaskIsTakenAndHandedInAtItsNpcsFollowedFromTheCity()
		{
			OpenLogin();
			EnterCity("Brave01");
			Assert.Equal("#u2" + Language.Get("3001", "roleName"), Text(CITY + "task/target"));

			// The city's task goes to the Village Elder, whose dialog offers task 1.
			Click(CITY + "task/target");
			Assert.True(Until(() => Active(DIALOG + "take")));
			Assert.Equal(Language.Get("3001", "roleName"), Text(DIALOG + "npc"));
			Assert.Equal(Language.Get("1", "taskName"), Text(DIALOG + "name"));
			Click(DIALOG + "take");
			Assert.True(Until(() => CGameWorld.GetTaskManager().IsNowTask(1)));
			Assert.Equal("city_icon_task_take", GameObject.Find(CITY + "taskState/icon").GetComponent<UISprite>().spriteName);
			Assert.False(Active(DIALOG + "take"));
			Assert.False(Active(DIALOG + "finish"));

			// A carried word is met at once: the city's task now goes to the Blacksmith, who takes it back in the
			// dialog still open.
			int gold = CGameWorld.MainRole().GetSaveAttr(0);
			int potions = CGameWorld.MainRole().GetBackPack().Count(1001);
			Click(CITY + "task/target");
			Assert.True(Until(() => Active(DIALOG + "finish")));
			Assert.Equal(Language.Get("3002", "roleName"), Text(DIALOG + "npc"));
			Click(DIALOG + "finish");
			Assert.True(Until(() => CGameWorld.GetTaskManager().IsTaskHistory(1)));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(0) == gold + 100 && CGameWorld.MainRole().GetBackPack().Count(1001) == potions + 2));
			Assert.Equal(50, CGameWorld.MainRole().GetAttr(CRoleDefine.ATTR_EXP));
			Assert.Equal("city_icon_task_finish", GameObject.Find(CITY + "taskState/icon").GetComponent<UISprite>().spriteName);
			Assert.Contains(1, Me.Tasks.Done);

			// The Blacksmith gives the next task at once, and the city follows it.
			Assert.True(Until(() => Text(DIALOG + "name") == Language.Get("2", "taskName")));
			Assert.True(Active(DIALOG + "take"));
			Assert.True(Until(() => Text(CITY + "task/target") == "#u2" + Language.Get("3002", "roleName")));

			// Task 2 kills on level 2001: taken, the city's task enters that level, whose settlement shows the gold the
			// win gave (the map table's) and the hero's level before it.
			Click(DIALOG + "take");
			Assert.True(Until(() => CGameWorld.GetTaskManager().IsNowTask(2)));
			int level = CGameWorld.MainRole().GetFightServant(0).GetAttr((int)RoleAttr.ROLE_ATT_LEVEL);
			Click(CITY + "task/target");
			Assert.True(Until(() => Active(SETTLE + "cards/card0")));
			Frames(25);
			Assert.Equal(Server.World.Tables.Maps.Single(m => m.Id == 2001).Money.ToString(), Text(SETTLE + "gold/value"));
			Assert.Equal(level.ToString(), Text(SETTLE + "heroes/hero0/level"));
		}

		[Fact]
		public void ChatRefusesEmptyLongForbiddenTooFastAndUnreachableLines()
		{
			OpenLogin();
			EnterCity("Brave01");
			OpenChat();
			Say("");
			Say("   ");
			Say(new string('a', 101));
			Assert.True(Until(() => Message(Language.Get("Error_Chat_TooLong"))));
			Say("what the FUCK");
			Assert.True(Until(() => Message(Language.Get("Error_Chat_Forbid"))));
			Assert.Empty(CGameWorld.GetUIManager().GetChatUIData().GetChatList());

			// One line a channel every two seconds.
			Say("one");
			Say("two");
			Assert.True(Until(() => Message(Language.Get("Error_Chat_TooFast"))));
			Assert.True(Until(() => CGameWorld.GetUIManager().GetChatUIData().GetWorldList().Count == 1));
			Assert.Equal("one", CGameWorld.GetUIManager().GetChatUIData().GetWorldList()[0].m_msg);

			// Without a guild the guild tab stays shut; without a team the server refuses the team line.
			Click(CHAT + "tabs/guild");
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_71"))));
			Assert.Equal("World", Text(CHAT + "channel"));
			Click(CHAT + "tabs/team");
			Say("team?");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1602"))));
			Assert.Empty(CGameWorld.GetUIManager().GetChatUIData().GetTeamList());
		}

		[Fact]
		public void ServerCommandsAreTheSlashFormsTheClientKnowsAndTheServerRefusesBadOnes()
		{
			OpenLogin();
			EnterCity("Brave01");
			CGameWorld game = CGameWorld.GetApp();
			Assert.Equal(0, game.ParseText("/additem 5 1"));
			Assert.Equal(0, game.ParseText("/changescene 2001"));
			Assert.Equal(0, game.ParseText("/additemx"));
			Assert.Equal(-1, game.ParseText("additem 5 1"));
			Assert.Equal(-1, game.ParseText("/AddItem 5 1"));
			Assert.Equal(-1, game.ParseText("/dance"));
			Assert.Equal(-1, game.ParseText(""));

			int bag = Me.Bag.Count;
			OpenChat();
			Say("/additem 5 1");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1606|5"))));
			Pause();
			Say("/additem 1001 0");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1606|1001"))));
			Pause();
			Say("/changescene 12345");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1609|12345"))));
			Pause();
			Say("/additemx 1001");
			Assert.True(Until(() => Message(Language.GetServerMsg("$|1605"))));
			Assert.Equal(bag, Me.Bag.Count);
			// Not a command: a chat line like any other.
			Pause();
			Say("/dance");
			Assert.True(Until(() => CGameWorld.GetUIManager().GetChatUIData().GetWorldList().Count == 1));
			Assert.True(CGameWorld.GetMap().IsMainCityMap());
		}

		[Fact]
		public void TaskRulesKeepTheOrderTheGoalsAndTheDailyLimits()
		{
			Server.World.NewRoleLevel = 20;
			OpenLogin();
			EnterCity("Brave01");
			IcTaskManager tasks = CGameWorld.GetTaskManager();
			// Task 2 needs task 1 handed in; a task not under way or not met cannot be handed in; a daily task must be offered.
			Assert.False(tasks.AddTask(2, 0));
			Assert.False(tasks.AwardTask(1, 0));
			Assert.False(tasks.AddFuMoTask(4));
			Assert.True(tasks.AddTask(1, 0));
			Assert.True(Until(() => tasks.IsNowTask(1)));
			Assert.False(tasks.AddTask(1, 0));

			// A daily task under way: no refresh, no second daily task; the one under way taken again keeps its progress.
			int first = Me.Tasks.DailyIds[0], second = Me.Tasks.DailyIds[1];
			Assert.True(tasks.AddFuMoTask(first));
			Assert.True(Until(() => tasks.IsNowTask(first)));
			Assert.False(tasks.AddFuMoTask(second));
			Assert.True(Until(() => Message(Language.Get("DailyTask_HasOne"))));
			Me.Tasks.Doing[Me.Tasks.Doing.FindIndex(t => t.Id == first)] = (first, 2);
			Assert.True(tasks.AddFuMoTask(first));
			Assert.True(Until(() => tasks.m_nowTasks[1].m_nowCount == 2));
			Assert.False(tasks.AwardFuMoTask(first));
			CNet net = CGameWorld.GetApp().MapNet;
			CG_CmdPacket refresh = net.BeginWrite();
			refresh.WriteShort(1004);
			refresh.WriteByte(4);
			refresh.WriteShort(0);
			net.Send(refresh);
			Assert.True(Until(() => Message(Language.Get("EToClientMsg_44"))));
			Assert.Equal(5, Me.Values[(8, 2)]);
			Assert.Equal(-first, tasks.m_oNowDailyTask[0]);

			// No refresh left: the client does not ask.
			Me.Values[(8, 2)] = 0;
			Me.MapLink.Send(new GameServer.PacketWriter(2009).Byte(86).Byte(8).Byte(2).Int(0));
			Assert.True(Until(() => CGameWorld.MainRole().GetDoEven(8, 2) == 0));
			Assert.False(tasks.CheckSendUpdateDaily());
		}
	}
}
