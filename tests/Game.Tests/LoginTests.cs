/*
 * Runs the login screens end to end as xunit facts. Each test clicks and types into UI objects
 * found by their scene paths through Commands. It then waits, with Until or a fixed count of
 * Frames, for windows to appear. Finally it checks the client's state (the CGameWorld app,
 * PlayerPrefs, Language) and the accounts recorded in Server.World. Restart starts the game again
 * within the same test, so what one start saved to PlayerPrefs is read by the next; the tests on
 * remembered accounts, servers and languages rely on that.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The login screens through the client's own code and the stand-in server: account login and the
	// remembered account, the login mode window, registration, the server list, activation codes, notices, the
	// language switch, the register log and a platform sign-in.
	public class LoginTests : WayInTest
	{
		/// <summary>
		/// Scene paths of the windows; in Unity an instantiated prefab's name ends in "(Clone)", so
		/// these paths only match windows the UI has already instantiated.
		/// </summary>
		const string ANCHOR = "UIRoot/Camera/anchor_center/";
		const string MODE = ANCHOR + "selectLoginMode/selectLoginMode(Clone)/";
		const string REGISTER = ANCHOR + "registerpanel/registerpanel(Clone)/";
		const string NOTICE = ANCHOR + "announcepanel/announcepanel(Clone)";

		// The password as the login screen sends it.
		static string LoginHash(string password)
		{
			// Md5 is applied twice and the result is upper-cased. Accounts seeded with any other
			// form of the password would not match what the client sends.
			return CUtil.Md5(CUtil.Md5(password)).ToUpper();
		}

		static bool Message(string text)
		{
			// Each line of the command dump is trimmed and must equal "message " plus text
			// exactly, so text has to be the whole message as shown.
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		static T Find<T>(string path) where T : Component
		{
			// Returns null instead of a component when the path is absent, so callers can poll it
			// inside Until.
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		// Clicks the child of parent whose label reads text.
		static void ClickChildShowing(string parent, string text)
		{
			// Only direct children are walked, each judged by the first label in its subtree; the
			// first match is clicked, and if none matches the test fails naming the text and the
			// parent.
			foreach (Transform child in GameObject.Find(parent).transform)
				if (child.GetComponentInChildren<UILabel>().text == text)
				{
					// SendMessage calls OnClick on the object's components, as a tap on it would.
					child.gameObject.SendMessage("OnClick");
					return;
				}
			Assert.Fail("no " + text + " under " + parent);
		}

		// The same device starts the game again: the login window with its server list.
		static void Restart()
		{
			FrameLoop.Reset();
			StartGame();
			// The window counts as ready once its server label has text, which needs the server
			// list to have arrived.
			Assert.True(Until(() => !string.IsNullOrEmpty(Text(LOGIN + "hasAccount/server"))));
		}

		// The login mode window, once it has its server list.
		static void OpenLoginMode()
		{
			Commands.Click(LOGIN + "hasAccount/selectLogin");
			Assert.True(Until(() => Shown("selectLoginMode")));
			// Two frames let the window start its list request before the wait check, so the loop
			// does not pass before any wait has opened.
			Frames(2);
			Assert.True(Until(() => !CGameWorld.GetApp().IsWaitUIOpen()));
		}

		[Fact]
		public void AccountLoginGoesInAndTheAccountIsRememberedAtTheNextStart()
		{
			// Seeded with the hash the client will send for "secret", so the typed password
			// matches.
			Server.World.AddAccount("hero01", LoginHash("secret"));
			OpenLogin();
			// changeAccount leaves the remembered-account view for the account and password
			// fields.
			Commands.Click(LOGIN + "hasAccount/changeAccount");
			Commands.Type(LOGIN + "common/login/account", "hero01");
			Commands.Type(LOGIN + "common/login/password", "secret");
			Commands.Click(LOGIN + "common/login/login");
			// Reaching role creation is the sign that the server accepted the login.
			Assert.True(Until(() => Shown("createrole")));
			Assert.Equal("hero01", CGameWorld.GetApp().UserName);

			// The next start shows the account, and its start button logs in with the remembered password.
			Restart();
			Assert.Equal("hero01", Text(LOGIN + "hasAccount/userName"));
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("createrole")));
			Assert.Equal("hero01", CGameWorld.GetApp().UserName);
			// No exception may have been caught by the frame loop over either start.
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void PasswordButtonChangesTheRememberedAccountToTheDevicesOwn()
		{
			// Set before the window opens, so the account fields are filled from them.
			PlayerPrefs.SetString("userName", "hero01");
			PlayerPrefs.SetString("userPassword", "secret");
			OpenLogin();
			Commands.Click(LOGIN + "hasAccount/changeAccount");
			Assert.Equal("hero01", Text(LOGIN + "common/login/account/text"));
			Assert.Equal("secret", Text(LOGIN + "common/login/password/text"));

			// The guest button logs in with an account named by the Md5 of the device id and
			// password 123456. That account is created on the server and written to PlayerPrefs in
			// place of hero01.
			Commands.Click(LOGIN + "common/login/guest");
			Assert.True(Until(() => Shown("createrole")));
			string device = CUtil.Md5(SystemInfo.deviceUniqueIdentifier);
			Assert.Equal(LoginHash("123456"), Server.World.FindAccount(device).Password);
			Assert.Equal(device, PlayerPrefs.GetString("userName"));
			Assert.Equal("123456", PlayerPrefs.GetString("userPassword"));

			// At the next start the account window shows the device's account as the visitor, and its login goes in with it.
			Restart();
			Commands.Click(LOGIN + "hasAccount/changeAccount");
			// The device account is shown under the visitor label rather than as its hash.
			Assert.Equal(Language.Get("LOGIN_VISITOR"), Text(LOGIN + "common/login/account/text"));
			Commands.Click(LOGIN + "common/login/login");
			Assert.True(Until(() => Shown("createrole")));
			Assert.Equal(device, CGameWorld.GetApp().UserName);
		}

		[Fact]
		public void LoginModeWindowOpensRegistrationAndTheGuestModeKeepsTheDeviceAccount()
		{
			OpenLogin();

			// With the server list out of reach, the window closes its wait at once and says so (its timeout is 15 s).
			WWW.HostMap["127.0.0.1:9501"] = "127.0.0.1:1";
			try
			{
				Commands.Click(LOGIN + "hasAccount/selectLogin");
				float clicked = Time.time;
				Frames(2);
				// The 5 s bound shows the wait closed because the request failed, not because it
				// timed out.
				Assert.True(Until(() => !CGameWorld.GetApp().IsWaitUIOpen()) && Time.time - clicked < 5);
				Assert.True(Until(() => Message(Language.Get("LOGIN_SERVER_SET_ERROR"))));
			}
			finally
			{
				WWW.HostMap.Remove("127.0.0.1:9501");
			}
			Commands.Click(MODE + "close");
			Frames(2);

			OpenLoginMode();
			// Registration replaces the mode window: the mode window is hidden two frames later
			// and shown again when the register window closes.
			Commands.Click(MODE + "register");
			Assert.True(Shown("registerpanel"));
			Frames(2);
			Assert.False(Shown("selectLoginMode"));
			Commands.Click(REGISTER + "close");
			Assert.True(Shown("selectLoginMode"));

			Frames(2);
			// Guest mode only stores the device account name and the guest SDK type in
			// PlayerPrefs; no login happens yet.
			Commands.Click(MODE + "guest");
			Assert.False(Shown("selectLoginMode"));
			Assert.Equal(CUtil.Md5(SystemInfo.deviceUniqueIdentifier), PlayerPrefs.GetString("userName"));
			Assert.Equal((int)ESDKType.ESDK_EUROPE_Guest, PlayerPrefs.GetInt("Europe_SDK_TYPE"));

			// The guest button of the login window goes in with the device's account.
			Commands.Click(LOGIN + "hasAccount/guest");
			Assert.True(Until(() => Shown("createrole")));
			Assert.NotNull(Server.World.FindAccount(CUtil.Md5(SystemInfo.deviceUniqueIdentifier)));
		}

		[Fact]
		public void RegisterWindowRegistersTheAccountAndGoesBackToTheLoginWindow()
		{
			OpenLogin();
			OpenLoginMode();
			Commands.Click(MODE + "register");
			Frames(2);
			Commands.Type(REGISTER + "account", "knight7");
			Commands.Type(REGISTER + "password", "pass1");
			Commands.Type(REGISTER + "passwordRepeat", "pass1");
			Commands.Click(REGISTER + "register");

			// On success the register window closes and the account input window returns.
			Assert.True(Until(() => !Shown("registerpanel") && Shown("loginAccountInput")));
			// Kept as the login screen will send it, so the account logs in from any device.
			Assert.Equal(LoginHash("pass1"), Server.World.FindAccount("knight7").Password);
			Assert.Equal("knight7", PlayerPrefs.GetString("userName"));

			// The account logs in with its password, and the next start remembers it and logs in.
			Frames(6);
			Commands.Click(LOGIN + "hasAccount/changeAccount");
			Commands.Type(LOGIN + "common/login/account", "knight7");
			Commands.Type(LOGIN + "common/login/password", "pass1");
			Commands.Click(LOGIN + "common/login/login");
			Assert.True(Until(() => Shown("createrole")));
			Restart();
			Assert.Equal("knight7", Text(LOGIN + "hasAccount/userName"));
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("createrole")));
			Assert.Equal("knight7", CGameWorld.GetApp().UserName);
		}

		[Fact]
		public void RegistrationRefusesEmptyFieldsAMismatchAChineseNameAndATakenAccount()
		{
			Server.World.AddAccount("taken", LoginHash("x"));
			OpenLogin();
			OpenLoginMode();
			Commands.Click(MODE + "register");
			Frames(2);

			// Each click validates one more field, in order: account, password, repeat, then
			// whether the two passwords are equal. The repeat here differs only in case, so the
			// comparison is case-sensitive.
			Commands.Click(REGISTER + "register");
			Assert.True(Until(() => Message(Language.Get("LOGIN_INPUT_ACCOUNT"))));
			Commands.Type(REGISTER + "account", "knight7");
			Commands.Click(REGISTER + "register");
			Assert.True(Until(() => Message(Language.Get("LOGIN_INPUT_PASSWORD"))));
			Commands.Type(REGISTER + "password", "pass1");
			Commands.Click(REGISTER + "register");
			Assert.True(Until(() => Message(Language.Get("LOGIN_INPUT_PASSWORD_REPEAT"))));
			Commands.Type(REGISTER + "passwordRepeat", "Pass1");
			Commands.Click(REGISTER + "register");
			Assert.True(Until(() => Message(Language.Get("LOGIN_INPUT_PASSWORD_NONCONTANT"))));
			Frames(10);
			// Ten frames with still no account show that none of the refused attempts reached the
			// server.
			Assert.Null(Server.World.FindAccount("knight7"));

			// The server's refusal: the window stays for another name.
			Commands.Type(REGISTER + "account", "taken");
			Commands.Type(REGISTER + "passwordRepeat", "pass1");
			Commands.Click(REGISTER + "register");
			Assert.True(Until(() => Message(Language.Get("error_user_have"))));
			Assert.True(Shown("registerpanel"));

			// The login window's own registration refuses a name with Chinese characters before sending it.
			Commands.Click(REGISTER + "close");
			// Clicking the mode window's background closes it, leaving the login window.
			Commands.Click(MODE + "background");
			Commands.Click(LOGIN + "hasAccount/changeAccount");
			Commands.Click(LOGIN + "common/registerTab");
			Commands.Type(LOGIN + "common/register/account", "勇者");
			Commands.Type(LOGIN + "common/register/password", "pass1");
			Commands.Type(LOGIN + "common/register/passwordRepeat", "pass1");
			Commands.Click(LOGIN + "common/register/sure");
			Assert.True(Until(() => Message(Language.Get("LOGIN_INPUT_ACCOUNT_CH"))));
			Frames(10);
			// The lookup shows the name never reached the server.
			Assert.Null(Server.World.FindAccount("勇者"));
		}

		[Fact]
		public void ServerListShowsItsAreasAndTheChosenServerIsUsedAndRemembered()
		{
			OpenLogin();
			Commands.Click(LOGIN + "hasAccount/selectServer");
			Frames(2);
			string[] areas = GameObject.Find(LOGIN + "selServer/areas").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
			// Area labels in display order, the higher range first.
			Assert.Equal(new[] { "11-12", "1-10" }, areas);

			// Picking an area fills the servers list with that area's servers.
			ClickChildShowing(LOGIN + "selServer/areas", "11-12");
			Frames(1);
			string[] servers = GameObject.Find(LOGIN + "selServer/servers").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
			Assert.Equal(new[] { "Nova", "Mistral" }, servers);
			ClickChildShowing(LOGIN + "selServer/servers", "Mistral");
			Assert.Equal("Mistral", Text(LOGIN + "hasAccount/server"));

			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("createrole")));
			// The chosen server's id is the one the app logs in with.
			Assert.Equal(11, CGameWorld.GetApp().ServerId);
			Restart();
			Assert.Equal("Mistral", Text(LOGIN + "hasAccount/server"));
		}

		[Fact]
		public void ActivationCodeIsCheckedByTheServerOnceForEveryone()
		{
			OpenLogin();
			Commands.Click(LOGIN + "activation/activate");
			Assert.True(Until(() => Message("请输入您的激活码")));
			Commands.Type(LOGIN + "activation/code", "NOPE-1");
			Commands.Click(LOGIN + "activation/activate");
			Assert.True(Until(() => Message("激活码错误")));

			// Another player used this one.
			HttpUtils.RequestGet("http://interface.example/mobile/userjh.aspx?fgame=local&username=other&jhcode=BETA-2026-0001&dotype=0", null, null);
			Commands.Type(LOGIN + "activation/code", "BETA-2026-0001");
			Commands.Click(LOGIN + "activation/activate");
			Assert.True(Until(() => Message("激活码已被使用")));

			Commands.Type(LOGIN + "activation/code", "BETA-2026-0002");
			Commands.Click(LOGIN + "activation/activate");
			Assert.True(Until(() => Message("激活成功")));
			// Success removes the activation panel and leaves the account panel, with no wait
			// window open.
			Assert.Null(GameObject.Find(LOGIN + "activation"));
			Assert.NotNull(GameObject.Find(LOGIN + "hasAccount"));
			Assert.False(CGameWorld.GetApp().IsWaitUIOpen());
		}

		[Fact]
		public void NoticesListTheServersNoticesAndTheWebViewGetsEachPage()
		{
			OpenLogin();
			EnterCity("Brave01");
			Commands.Click(CITY + "menu/others/notice");
			// Polls until the notice window exists and its web view has a page; the first notice
			// loads as the window opens.
			Assert.True(Until(() => Find<WebViewObject>(NOTICE) != null && Find<WebViewObject>(NOTICE).url != null));
			WebViewObject web = Find<WebViewObject>(NOTICE);
			Assert.Equal("http://notice.example/activity/notice.aspx?id=1", web.url);
			Assert.True(web.visibility);
			Assert.Equal("Server opening", Text(NOTICE + "/title"));

			// Tab objects are named by index and title; selecting one loads its page, retitles the
			// window and swaps the sprites of the selected and the other tab.
			Commands.Click(NOTICE + "/tabs/Web02-New heroes");
			Assert.Equal("http://notice.example/activity/notice.aspx?id=2", web.url);
			Assert.Equal("New heroes", Text(NOTICE + "/title"));
			Assert.Equal("icon_003", Find<UISprite>(NOTICE + "/tabs/Web02-New heroes").spriteName);
			Assert.Equal("icon_002", Find<UISprite>(NOTICE + "/tabs/Web01-Server opening").spriteName);

			Commands.Click(NOTICE + "/close");
			// Close removes the window from the UI manager rather than hiding it.
			Assert.False(CGameWorld.GetUIManager().IsHasWindow("announcepanel"));
			Assert.True(Shown("cityui"));
		}

		[Fact]
		public void RoleInfoForumOpensTheWebPanelWithItsAddressAndItsCloseRemovesIt()
		{
			const string INFO = ANCHOR + "roleinfopanel/roleinfopanel(Clone)/";
			OpenLogin();
			EnterCity("Brave01");
			Commands.Click(CITY + "hero/icon");
			Frames(2);
			Commands.Click(INFO + "forum");
			Frames(2);
			// The web panel is instantiated under the role info window's panels object.
			WebViewObject web = GameObject.Find(INFO + "panels/webviewpanel(Clone)").GetComponent<WebViewObject>();
			Assert.Equal("http://forum.example/viewforum.php?f=10", web.url);
			Assert.True(web.visibility);

			Commands.Click(INFO + "panels/webviewpanel(Clone)/close");
			Frames(1);
			// After a frame the panel is gone from the scene, not just hidden.
			Assert.Null(GameObject.Find(INFO + "panels/webviewpanel(Clone)"));
		}

		[Fact]
		public void LanguageSwitchChangesTheTextsToTheChosenSheetAndKeepsItForTheNextStart()
		{
			const string SYSTEM = ANCHOR + "systempanel/systempanel(Clone)/";
			const string CHOICE = SYSTEM + "second/switchlanguage(Clone)/";
			OpenLogin();
			EnterCity("Brave01");
			Commands.Click(CITY + "hero/icon");
			Frames(2);
			Commands.Click(ANCHOR + "roleinfopanel/roleinfopanel(Clone)/system");
			Frames(2);
			Commands.Click(SYSTEM + "tabs/land");
			Commands.Click(SYSTEM + "pages/land/language");
			Frames(2);
			Commands.Click(CHOICE + "german");
			// The switch takes effect at once: Language answers from the German sheet right after
			// the click.
			Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
			Assert.Equal("Falsches Passwort.", Language.Get("error_login_pwd"));
			// Where the sheet has no translation the English text stands.
			Assert.Equal("Village Elder", Language.Get("3001", "roleName"));
			// No key lookup failed while the switched screens were drawn.
			Assert.DoesNotContain("MISSING_LANG:", Commands.Show());
			Assert.True(Shown("roleinfopanel"));
			// The language already in use closes the choice.
			Commands.Click(CHOICE + "german");
			Frames(1);
			// TrimEnd drops the trailing slash so Find gets the choice object's own path.
			Assert.Null(GameObject.Find(CHOICE.TrimEnd('/')));

			Restart();
			// After the restart the login window is in German, so the choice was saved across
			// starts.
			Assert.Equal("Hinweis", Text(LOGIN + "tip"));
			Assert.Equal("Gast", Text(LOGIN + "hasAccount/userName"));
		}

		[Fact]
		public void RegisterLogShowsWhatTheGameLogsAndItsSwitchesFoldTheLogAndHideTheWindows()
		{
			OpenLogin();
			GameObject log = GameObject.Find(ANCHOR + "registerlog(Clone)");
			// The log panel starts folded; the fold button opens it.
			Assert.False(log.transform.Find("panel").gameObject.activeSelf);
			log.transform.Find("fold").gameObject.SendMessage("OnClick");
			Frames(1);
			UILabel text = log.transform.Find("panel/text").GetComponent<UILabel>();
			try
			{
				IcLog.AddLogText("first line");
				IcLog.LogError("bad line");
				// Lines added through AddLogText come out white and LogError lines red, as NGUI
				// colour tags in the label.
				Assert.Contains("[ffffff]first line", text.text);
				Assert.Contains("[ff0000]bad line", text.text);

				// The switch stops the log, clears it, and turns the game's log off.
				log.transform.Find("panel/switch").gameObject.SendMessage("OnClick");
				Assert.Equal("", text.text);
				Assert.False(IcLog.m_bLogError);
				// A Debug.Log after the switch adds nothing to the label.
				Debug.Log("unseen");
				Assert.Equal("", text.text);
			}
			finally
			{
				// The second click turns the log back on, which the develop flag below confirms.
				log.transform.Find("panel/switch").gameObject.SendMessage("OnClick");
			}
			Assert.True(IcLog.m_bLogDevelop);

			// hideUI toggles the windows: the first click hides them, the second shows them again.
			log.transform.Find("hideUI").gameObject.SendMessage("OnClick");
			Assert.False(Shown("loginAccountInput"));
			log.transform.Find("hideUI").gameObject.SendMessage("OnClick");
			Assert.True(Shown("loginAccountInput"));
		}

		[Fact]
		public void PlatformSignInGetsNoAnswerAndTheStartButtonAsksForALoginModeAgain()
		{
			OpenLogin();
			OpenLoginMode();
			Commands.Click(MODE + "google");
			// The Google button only sets the SDK type. No sign-in answer arrives, so ten frames
			// later the mode window remains and no channel user name is set.
			Assert.Equal(ESDKType.ESDK_EUROPE_Google, CGameWorld.GetSDKManager().m_eSDKType);
			Frames(10);
			Assert.True(Shown("selectLoginMode"));
			Assert.Equal("", SDKCallback.ChannelUserName);

			Commands.Click(MODE + "background");
			Assert.False(Shown("selectLoginMode"));
			// With no user name, start opens the mode window again instead of logging in.
			Commands.Click(LOGIN + "hasAccount/start");
			Assert.True(Until(() => Shown("selectLoginMode")));
			Assert.Equal("", Text(LOGIN + "hasAccount/userName"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void SkippedGuideLetsTheNextStartOpenTheCity()
		{
			OpenLogin();
			EnterCity("Oswin42");
			Commands.Click(ANCHOR + "newguide(Clone)/skip");
			// Skipping removes the guide's skip button.
			Assert.Null(GameObject.Find(ANCHOR + "newguide(Clone)/skip"));

			// The next start goes into the city, with the guide from its start, and no shop opens in the second after.
			Restart();
			Commands.Click(LOGIN + "hasAccount/start");
			// The city shown with LoginAllOk marks the whole login as done; the fifteen frames
			// then give a shop window time to open if one would.
			Assert.True(Until(() => Shown("cityui") && CGameWorld.GetApp().LoginAllOk));
			Frames(15);
			Assert.False(CGameWorld.GetUIManager().IsHasWindow("shopEurope") || CGameWorld.GetUIManager().IsHasWindow("shoppanel"));
			Assert.True(Shown("cityui"));
			Assert.NotNull(GameObject.Find(ANCHOR + "newguide(Clone)/skip"));
		}
	}
}
