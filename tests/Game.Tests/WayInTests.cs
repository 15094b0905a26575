/*
 * Drives login and role creation through the client's own code against the server that WayInTest
 * starts for each test, and compares what the city shows with the server's record of the role. Two
 * tests answer the client from their own TcpListener instead, writing length-prefixed frames by
 * hand. Messages are found by scanning the text of Commands.Show.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The way in through the client's own code and the stand-in server: login, role creation, the city.
	public class WayInTests : WayInTest
	{
		static bool Message(string text)
		{
			// Matches a whole trimmed line, so a message that is only a prefix of a longer one
			// does not count.
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		[Fact]
		public void NewAccountCreatesARoleAndReachesTheCityWithItsNameAndMoney()
		{
			OpenLogin();
			EnterCity("Brave01");

			Assert.Equal(EGameStatusType.EGameStatusPlay, CGameWorld.GetApp().CurrentGameStatus);
			// The labels are compared with the server's own record, so the test follows its values
			// and uses no fixed numbers.
			GameServer.Role role = Server.World.FindRoleByName("Brave01");
			Assert.Equal("Brave01", Text(CITY + "hero/name"));
			Assert.Equal(role.Level.ToString(), Text(CITY + "hero/level"));
			Assert.Equal(role.SaveAttrs[GameServer.Role.SAVE_GOLD].ToString(), Text(CITY + "money/gold"));
			Assert.Equal(role.VipMoney.ToString(), Text(CITY + "money/gem"));
			Assert.Equal(role.DataId, CGameWorld.MainRole().m_iDataId);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void UnknownAccountAndWrongPasswordShowTheirMessageAndStayOnTheLoginWindow()
		{
			// The stored hash is MD5 applied twice to the password, then upper-cased; the second
			// attempt sends a different password for alice and must be refused.
			string hash = CUtil.Md5(CUtil.Md5("right")).ToUpper();
			Server.World.AddAccount("alice", hash);
			OpenLogin();
			Commands.Click(LOGIN + "hasAccount/changeAccount");

			Commands.Type(LOGIN + "common/login/account", "bob");
			Commands.Type(LOGIN + "common/login/password", "right");
			Commands.Click(LOGIN + "common/login/login");
			Assert.True(Until(() => Message(Language.Get("error_login_user"))));

			Frames(6);
			Commands.Type(LOGIN + "common/login/account", "alice");
			Commands.Type(LOGIN + "common/login/password", "wrong");
			Commands.Click(LOGIN + "common/login/login");
			Assert.True(Until(() => Message(Language.Get("error_login_pwd"))));
			Assert.True(Shown("loginAccountInput"));
			Assert.False(Shown("createrole"));
			Assert.Equal(EGameStatusType.EGameStatusAccountInput, CGameWorld.GetApp().CurrentGameStatus);
		}

		[Fact]
		public void RoleCreationRefusesAShortNameItselfAndATakenNameFromTheServer()
		{
			OpenLogin();
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("createrole")));
			Frames(2);

			// The client's own length rule: nothing is sent.
			Commands.Type(CREATE + "name", "Ab");
			Commands.Click(CREATE + "create");
			// The role being absent on the server afterwards shows that the client refused the
			// name before any request created it.
			Assert.True(Until(() => Message(Language.Get("LoginInError_20"))));
			Assert.Null(Server.World.FindRoleByName("Ab"));

			// A name another account holds: the server's refusal, and the window stays for another name.
			Frames(6);
			Server.World.AddRole(new GameServer.Role { Account = Server.World.AddAccount("other", "x"), DataId = Server.World.NewDataId(), Name = "Taken01", TypeId = 1001 });
			// Lower case against the stored Taken01, so this refusal needs the server to compare
			// names without regard to case.
			Commands.Type(CREATE + "name", "taken01");
			Commands.Click(CREATE + "create");
			Assert.True(Until(() => Message(Language.Get("LoginInError_2"))));
			Assert.True(Shown("createrole"));
			Assert.False(CGameWorld.GetApp().IsWaitUIOpen());
		}

		// A login server of the test's own: each answer comes over a fresh login link, as the client reconnects.
		static TcpClient Answer(CGameWorld world, TcpListener listener, params byte[] body)
		{
			// Every call opens a new login link and accepts it, so each answer arrives on its own
			// connection; the body follows a four-byte length from BitConverter, in the machine's
			// byte order.
			Assert.True(world.ConnectLoginServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
			TcpClient peer = listener.AcceptTcpClient();
			peer.GetStream().Write(BitConverter.GetBytes(body.Length));
			peer.GetStream().Write(body);
			return peer;
		}

		[Fact]
		public void LoginRefusalsShowTheirTextAndCloseTheWaitAndACreationRefusalToo()
		{
			CGameWorld world = StartGame();
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				// Each pair is a result byte, sent after the same two leading bytes, and the
				// language key whose text must then appear.
				var answers = new (byte Result, string Key)[] { (4, "error_login_name"), (6, "error_login_user"), (7, "error_login_pwd"), (8, "error_user_have"), (9, "error_game_ver") };
				foreach (var answer in answers)
				{
					Frames(6);
					// Opening the login wait first lets the assert check that handling the refusal
					// closed it.
					world.WaitStart(EWaitType.EWaitTypeLogin);
					using TcpClient peer = Answer(world, listener, 0xD1, 0x07, answer.Result);
					Assert.True(Until(() => Message(Language.Get(answer.Key))));
					Assert.False(world.IsWaitUIOpen());
				}

				// Role creation (l2c_login_server): a refusal shows its numbered text, the level refusal none.
				foreach (byte result in new byte[] { 2, 7, 8 })
				{
					Frames(6);
					world.WaitStart(EWaitType.EWaitTypeCreate);
					using TcpClient peer = Answer(world, listener, 0xD2, 0x07, result);
					// Waits for the wait to close rather than for a message, because result 8
					// shows no text.
					Assert.True(Until(() => !world.IsWaitUIOpen()));
				}
				// Checked after the loop: the texts for 2 and 7 must appear and the one for 8 must
				// not.
				Assert.True(Message(Language.Get("LoginInError_2")));
				Assert.True(Message(Language.Get("LoginInError_7")));
				Assert.False(Message(Language.Get("LoginInError_8")));
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void AnswerReadPastItsEndLosesOnlyItselfAndTheNextIsHandled()
		{
			CGameWorld world = StartGame();
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				Assert.True(world.ConnectLoginServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
				using TcpClient peer = listener.AcceptTcpClient();
				// eLogin_Ok without its key and role count, then "no such account".
				peer.GetStream().Write(new byte[] { 3, 0, 0, 0, 0xD1, 0x07, 0, 3, 0, 0, 0, 0xD1, 0x07, 6 });
				// The second frame's text appearing shows that the short first frame was dropped
				// without taking the second with it.
				Assert.True(Until(() => Message(Language.Get("error_login_user"))));
				// The link's caller logs the read past the end and goes on: nothing escapes the frame.
				Assert.Empty(FrameLoop.Exceptions);
				// The cut-off first answer must not have moved the client on toward role creation.
				Assert.NotEqual(EGameStatusType.EGameStatusCreateRole, world.NextGameStatus);
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
