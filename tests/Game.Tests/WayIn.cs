using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Game.Tests
{
	// A scene with the stand-in game server running in-process, and the way in as a player takes it through the
	// host's input: the login window's start, the role creation window, the city.
	public abstract class WayInTest : SceneTest
	{
		protected const string LOGIN = "UIRoot/Camera/anchor_center/loginAccountInput/loginAccountInput(Clone)/";
		protected const string CREATE = "UIRoot/Camera/anchor_center/createrole/createrole(Clone)/";
		protected const string CITY = "UIRoot/Camera/anchor_center/cityui/cityui(Clone)/";

		protected readonly GameServer.Server Server = new GameServer.Server { Output = Environment.GetEnvironmentVariable("GAME_SERVER_LOG") != null ? Console.Out : TextWriter.Null };

		protected WayInTest()
		{
			Server.Start(0);
		}

		public override void Dispose()
		{
			Server.Stop();
			base.Dispose();
		}

		/// <summary>Runs frames, as the host does while the server answers, until done or ten seconds pass.</summary>
		protected static bool Until(Func<bool> done)
		{
			var clock = Stopwatch.StartNew();
			while (!done())
			{
				if (clock.Elapsed.TotalSeconds > 10) return false;
				FrameLoop.Step(0.05f);
				Thread.Sleep(2);
			}
			return true;
		}

		protected static string Text(string path)
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		protected static bool Shown(string window)
		{
			return CGameWorld.GetUIManager().IsWindowShow(window);
		}

		/// <summary>Starts the game and waits for the login window with the server list.</summary>
		protected static void OpenLogin()
		{
			StartGame();
			if (!Until(() => Text(LOGIN + "hasAccount/server") == "Local")) throw new TimeoutException("no server list");
		}

		/// <summary>From the login window: the quick start, a new role of this name, the city.</summary>
		protected static void EnterCity(string roleName)
		{
			Commands.Click(LOGIN + "hasAccount/start");
			if (!Until(() => Shown("createrole"))) throw new TimeoutException("no role creation");
			Frames(2);
			Commands.Type(CREATE + "name", roleName);
			Commands.Click(CREATE + "create");
			// The city fills in the role's values on its next refresh.
			if (!Until(() => Shown("cityui") && CGameWorld.GetApp().LoginAllOk && !string.IsNullOrEmpty(Text(CITY + "hero/name"))))
				throw new TimeoutException("not in the city");
		}
	}
}
