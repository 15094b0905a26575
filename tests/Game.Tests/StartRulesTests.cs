/*
 * Exercises client services away from the network: language sheets and server-message formatting,
 * window creation, reuse and removal, the wait overlay's timeout, the message queue's order and
 * capacity, delay-event callbacks and the CSV word reader. Each test starts from the fresh scene,
 * prefs and resources that SceneTest sets up. The language test swaps in its own sheets through
 * UseResourcesWith.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartRulesTests : WayInTest
	{
		/// <summary>
		/// The "" section holds keys looked up without a sheet name; roleName and itemName are
		/// named sheets that server messages use for ids.
		/// </summary>
		const string Sheet = "{ \"\": { \"OK\": \"Fine\", \"ServerMsg_7\": \"{0} gave you {1}\", \"EToClientMsg_57\": \"Bag full\" }," +
			" \"roleName\": { \"3001\": \"Elder\" }, \"itemName\": { \"1001\": \"Potion\" } }";

		[Fact]
		public void LanguageLooksUpBySheetAndShowsWhatIsMissing()
		{
			StartGame();
			// Loads read from the copied resources from here on, so the switch that follows picks
			// up this sheet instead of the shipped one.
			UseResourcesWith("Languages/EN.json", Sheet);
			Assert.True(Language.SwitchLanguage(LanguageCode.EN));
			Assert.Equal("Fine", Language.Get("OK"));
			Assert.Equal("Elder", Language.Get("3001", "roleName"));
			// An absent key comes back as the marker, the sheet name and the key joined with
			// nothing between them.
			Assert.Equal("MISSING_LANG:roleName9999", Language.Get("9999", "roleName"));
			// Server messages name NPCs (#) and items (&) by id; an unknown id keeps its raw field.
			Assert.Equal("Elder gave you Potion", Language.GetServerMsg("$|7|#3001|&1001"));
			// Message 7 is "{0} gave you {1}"; 42 is not in roleName, so its field stays "#42",
			// while &1001 becomes Potion.
			Assert.Equal("#42 gave you Potion", Language.GetServerMsg("$|7|#42|&1001"));
			// Text without the leading "$|" form is passed through unchanged.
			Assert.Equal("not local", Language.GetServerMsg("not local"));
			Assert.Equal("Bag full", Language.GetToClientMsg((EToClientMsg)57));
			Assert.Equal("", Language.GetToClientMsg(EToClientMsg.Msg_Panel_Jump));
			Assert.Equal("", Language.GetToClientMsg(EToClientMsg.Msg_Normal_End));

			// A language that is not shipped keeps the current one.
			Assert.False(Language.SwitchLanguage("JA"));
			Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
			Assert.Equal("Fine", Language.Get("OK"));
			// The saved language preference also stays EN after the refused switch.
			Assert.Equal("EN", PlayerPrefs.GetString("MINEVEL_lastLanguage"));

			// A malformed sheet leaves no texts: every lookup is empty.
			UseResourcesWith("Languages/EN.json", "{ \"\": [1, 2] }");
			// The switch still succeeds, but a "" section that is an array instead of an object
			// leaves no texts, so lookups give "".
			Assert.True(Language.SwitchLanguage(LanguageCode.EN));
			Assert.Equal("", Language.Get("OK"));
		}

		[Fact]
		public void WindowsOpenOnceAndTheLoginSetIsNotRebuilt()
		{
			OpenLogin();
			LorviVanManager ui = CGameWorld.GetUIManager();
			IcWindow login = ui.GetWindow("loginAccountInput");
			// Returning to the login set keeps the existing window object instead of building a
			// new one.
			ui.ChangeToLogin();
			Assert.Same(login, ui.GetWindow("loginAccountInput"));

			IcCommonUIManager.Instance.ShowWindow("taskpanel");
			IcWindow task = ui.GetWindow("taskpanel");
			Assert.True(ui.IsWindowShow("taskpanel"));
			Assert.Same(login.transform.parent, task.transform.parent);
			IcCommonUIManager.Instance.SetWindow("taskpanel", false);
			Assert.False(ui.IsWindowShow("taskpanel"));
			// Adding a window that already exists reuses the hidden instance and shows it again.
			ui.AddWindow("taskpanel");
			Assert.Same(task, ui.GetWindow("taskpanel"));
			Assert.True(ui.IsWindowShow("taskpanel"));

			IcCommonUIManager.Instance.DeleteWindow("taskpanel");
			Assert.False(ui.IsHasWindow("taskpanel"));
			// The deleted window's object is only destroyed after a frame runs; the == null check
			// relies on Unity treating destroyed objects as null.
			Frames(1);
			Assert.True(task == null);

			// Only the current map's main window survives; with no map that is the city window.
			ui.AddWindow("cityui");
			ui.ShowWindow("cityui", false);
			// cityui is hidden but survives, since removal keeps the main window, not just the
			// visible ones.
			ui.RemoveAllWindowExceptMain();
			Frames(1);
			Assert.Equal(new[] { "cityui" }, Object.FindObjectsOfType<IcWindow>().Select(w => w.GetName()).ToArray());
		}

		[Fact]
		public void WindowViewLoadsIntoItsWindowAndAMissingOneFails()
		{
			OpenLogin();
			LorviVanManager ui = CGameWorld.GetUIManager();
			IcWindow wait = ui.GetReconnectPanel();
			Assert.True(wait.IsLoaded());
			// The reconnect panel hides itself once loaded; its view holds the wait overlay.
			Assert.False(wait.gameObject.activeSelf);
			Assert.Single(wait.GetComponentsInChildren<IcWaitConnect>(true));
			Assert.True(ui.GetWindow("loginAccountInput").IsLoaded());
			ui.AddWindow("noSuchWindow");
			// An unknown window is still created, but its view fails to load.
			Assert.False(ui.GetWindow("noSuchWindow").IsLoaded());
		}

		[Fact]
		public void WaitOverlayTimesOutIntoItsCallbackOnce()
		{
			OpenLogin();
			CGameWorld world = CGameWorld.GetApp();
			CGameWorld.GetUIManager().ShowWaiting(true);
			Frames(2);
			int ended = 0;
			world.WaitStart(EWaitType.EWaitTypeWeb, () => ended++);
			Assert.True(world.IsWaitUIOpen());
			// A second start while the overlay is open must not run the first callback twice or
			// keep the overlay up once the run ends.
			world.WaitStart(EWaitType.EWaitTypeLogin);
			FrameLoop.Run(16f);
			Assert.Equal(1, ended);
			Assert.False(world.IsWaitUIOpen());
			Assert.False(CGameWorld.GetUIManager().GetReconnectPanel().gameObject.activeSelf);
		}

		[Fact]
		public void MessageQueueShowsMessagesInOrderUpToItsCapacity()
		{
			StartGame();
			IcMessageQueue queue = CGameWorld.GetUIManager().MessageQueue;
			// At most two nodes may be on screen at once; the rest wait their turn in order.
			queue.capacity = 2;
			IcMessageQueue.PushMessage("first");
			// The empty message never shows up in what is seen.
			IcMessageQueue.PushMessage("");
			IcMessageQueue.PushMessage("second");
			IcMessageQueue.PushMessage("third");
			var seen = new List<string>();
			for (int i = 0; i < 20; i++)
			{
				// 20 frames of 0.05 s cover one second, long enough for all three messages to pass
				// through the two places.
				Frames(1, 0.05f);
				foreach (IcMessageQueueNode node in queue.GetComponentsInChildren<IcMessageQueueNode>())
					if (!seen.Contains(node.content)) seen.Add(node.content);
				Assert.True(queue.GetComponentsInChildren<IcMessageQueueNode>().Length <= 2);
			}
			Assert.Equal(new[] { "first", "second", "third" }, seen);
			// Each message stays for delayTime, fades over alphaTime and is then put away.
			FrameLoop.Run(queue.delayTime + queue.alphaTime + 0.5f);
			Assert.Empty(queue.GetComponentsInChildren<IcMessageQueueNode>());
		}

		[Fact]
		public void DelayEventHandsItsPositionToTheCallback()
		{
			var ev = new IcDelayEvent { position = new Vector3(1f, 2f, 3f) };
			Vector3 got = Vector3.zero;
			ev.delayFunc += v => { got = v; return true; };
			ev.CallDelayFunc();
			Assert.Equal(new Vector3(1f, 2f, 3f), got);
		}

		[Fact]
		public void TableReaderReadsWordByWordAndFailsPastTheRow()
		{
			var csv = new IcCSVFile("header, text\n\n yinku , 2\n1, 2.5, name\n3\n");
			// On success the reader stands on the word after the keyword, the 2 on the same row.
			Assert.True(csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
			// NEXTLINE moves on to the next row after reading, here "1, 2.5, name".
			Assert.True(csv.TextGetInt(out int count, IcCSVFile.NEXTLINE));
			Assert.Equal(2, count);
			Assert.True(csv.TextGetInt(out int first, IcCSVFile.NEXTWORD));
			// The failed int read on 2.5 does not move on, so the float read below still finds
			// 2.5.
			Assert.False(csv.TextGetInt(out int notInt, IcCSVFile.NEXTWORD));
			Assert.True(csv.TextGetFloat(out float f, IcCSVFile.NEXTWORD));
			Assert.Equal(2.5f, f);
			Assert.True(csv.TextGetString(out string name, IcCSVFile.NEXTWORD));
			Assert.Equal("name", name);
			// Reading past the row's last word fails instead of running into the next row.
			Assert.False(csv.TextGetString(out string past, IcCSVFile.NEXTWORD));
			csv.NextLine();
			Assert.True(csv.TextGetInt(out int last, IcCSVFile.NEXTLINE));
			Assert.Equal(3, last);
			Assert.False(csv.TextGetInt(out int none, IcCSVFile.NEXTWORD));
			// The search starts from the current position at the end, so the keyword behind it is
			// not found again.
			Assert.False(csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD));
		}
	}
}
