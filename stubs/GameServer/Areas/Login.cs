// Stand-in game server, login area: login, registration, role creation, role choice, the server list, activation
// codes and the notices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// The login link's answers, as CNetReceiver reads them (net_r2c_login_chat, net_l2c_login_server): 1001 login,
	/// 1000 role creation (the client's IcCreateRolePanelManage), 1005 role choice, which hands the role over to the
	/// map link, 1102 code 7 the gifts waiting; and the web answers of the login screens: the server list, the
	/// activation of a code (IcLoginPanelManager.OpenActivation) and the notice list (IcAnnounceUI).
	/// </summary>
	sealed class Login : IArea
	{
		/// <summary>Login: sbyte login type, string account, string password, int server id, string app version.</summary>
		const short CMD_LOGIN = 1001;
		/// <summary>Role creation: string name, short role type id.</summary>
		const short CMD_CREATE_ROLE = 1000;
		/// <summary>Role choice: sbyte place in the account's role list (0 the newest).</summary>
		const short CMD_SELECT_ROLE = 1005;
		/// <summary>The event command's gifts waiting in the mailbox (IcMailDataManage), answered by l2c_even under the same code.</summary>
		const short CMD_EVEN = 1102, L2C_EVEN = 2045;
		const sbyte EEV_SEND_GIFT = 7;

		const short R2C_LOGIN_CHAT = 2001;
		const short L2C_LOGIN_SERVER = 2002;

		/// <summary>
		/// Login types, as the login screens send them: 0 the quick start (IcLoginPanelManager's start button and
		/// its device account: the account is made on its first login), 1 an account's login, 2 registration
		/// from the login screen (then in at once), 5 registration from the register window (ESDKType
		/// ESDK_Belrefen_Guest: answered "registered", the player then logs in). Any other type is a channel's
		/// sign-in, whose token cannot be checked here: it is refused. The register window sends its password
		/// hashed once (MD5, lower case), the login screen twice (MD5 of MD5, upper case): a password registered
		/// from the window is kept as the login screen will send it.
		/// </summary>
		const sbyte TYPE_QUICK = 0, TYPE_ACCOUNT = 1, TYPE_REGISTER = 2, TYPE_REGISTER_WINDOW = 5;

		/// <summary>EMRLoginChat.</summary>
		const sbyte LOGIN_OK = 0, LOGIN_HAVE_MAP = 2, LOGIN_REGISTERED = 3, LOGIN_ERR_NAME = 4, LOGIN_ERR_USER = 6, LOGIN_ERR_PASS = 7, LOGIN_HAVE_USER = 8;

		/// <summary>EMLServer: 0 created, 2 name taken, 3 not a type a player may be, 4 not logged in or no such role, 5 the account is full, 7 a name the server does not keep.</summary>
		const sbyte CREATE_OK = 0, CREATE_NAME_TAKEN = 2, CREATE_BAD_TYPE = 3, CREATE_SYS = 4, CREATE_FULL = 5, CREATE_BAD_NAME = 7;

		/// <summary>An account holds at most as many roles as the role selection shows.</summary>
		const int MAX_ROLES = 3;
		/// <summary>The longest name, counted as the client counts it (CUtil.GetServerEncodingLength: 2 for a character past ASCII).</summary>
		const int MAX_NAME_LENGTH = 12;

		/// <summary>What a new role starts with: gold, diamonds, full stamina and endurance (the city shows them out of 100 and 30), bag cells, and its first items (item id, count).</summary>
		const int NEW_GOLD = 1000, NEW_DIAMONDS = 100, NEW_STAMINA = 100, NEW_ENDURANCE = 30, NEW_BAG_CELLS = 50;
		static readonly (int ItemId, int Count)[] NEW_ITEMS = { (1001, 5), (2001, 1), (2002, 1) };

		/// <summary>
		/// The activation answers the login screen reads: "1" activated, "0" failed (no account named), "-22" not
		/// a code, "-23" a code used already.
		/// </summary>
		const string ACTIVATION_OK = "1", ACTIVATION_FAILED = "0", ACTIVATION_WRONG = "-22", ACTIVATION_USED = "-23";
		/// <summary>The activation codes handed out; each activates once.</summary>
		static readonly string[] ACTIVATION_CODES = { "BETA-2026-0001", "BETA-2026-0002", "BETA-2026-0003" };

		/// <summary>The notices: title and page, as the notice list shows them (the pages are the web view's).</summary>
		static readonly (string Title, string Page)[] NOTICES =
		{
			("Server opening", "http://notice.example/activity/notice.aspx?id=1"),
			("New heroes", "http://notice.example/activity/notice.aspx?id=2"),
		};

		/// <summary>Activation code to the account that used it.</summary>
		readonly Dictionary<string, string> m_usedCodes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		World m_world;

		public void Register(Router router, World world)
		{
			m_world = world;
			router.On(CMD_LOGIN, OnLogin);
			router.On(CMD_CREATE_ROLE, OnCreateRole);
			router.On(CMD_SELECT_ROLE, OnSelectRole);
			router.On(CMD_EVEN, EEV_SEND_GIFT, OnGifts);
			router.OnWeb("serverlist.txt", ServerList);
			router.OnWeb("mobile/userjh.aspx", Activate);
			router.OnWeb("activity/notice_menu.aspx", NoticeMenu);
		}

		/// <summary>
		/// Answers r2c_login_chat: eLogin_Ok with int key, sbyte GM level, sbyte GM power, int role count; else
		/// the result alone: 3 registered, 4 no account name, 6 no such account, 7 a wrong password (or a
		/// channel's sign-in), 8 the account exists already.
		/// </summary>
		void OnLogin(Link link, PacketReader request)
		{
			sbyte type = request.ReadSByte();
			string name = request.ReadString();
			string password = request.ReadString();
			int serverId = request.ReadInt();   // this server stands for every server of the list
			request.ReadString();   // app version

			Account account = m_world.FindAccount(name);
			sbyte result = LOGIN_OK;
			if (string.IsNullOrEmpty(name))
				result = LOGIN_ERR_NAME;
			else if (type == TYPE_QUICK)
				result = account == null ? LOGIN_OK : account.Password == password ? LOGIN_OK : LOGIN_ERR_PASS;
			else if (type == TYPE_ACCOUNT)
				result = account == null ? LOGIN_ERR_USER : account.Password == password ? LOGIN_OK : LOGIN_ERR_PASS;
			else if (type == TYPE_REGISTER)
				result = account == null ? LOGIN_OK : LOGIN_HAVE_USER;
			else if (type == TYPE_REGISTER_WINDOW)
				result = account == null ? LOGIN_REGISTERED : LOGIN_HAVE_USER;
			else
				result = LOGIN_ERR_PASS;

			if ((result == LOGIN_OK || result == LOGIN_REGISTERED) && account == null)
				account = m_world.AddAccount(name, type == TYPE_REGISTER_WINDOW ? Md5Upper(password) : password);
			var answer = new PacketWriter(R2C_LOGIN_CHAT).Byte(result);
			if (result == LOGIN_OK)
			{
				link.Account = account;
				account.LoginLink = link;
				account.Key = m_world.Random.Next(1, int.MaxValue);
				// The key, GM level and GM power (none), the role count.
				answer.Int(account.Key).Byte(0).Byte(0).Int(account.Roles.Count);
			}
			link.Send(answer);
			m_world.Log("login of '{0}' (type {1}) to server {2}: result {3}, {4} roles", name, type, serverId, result, account != null ? account.Roles.Count : 0);
		}

		/// <summary>
		/// Answers l2c_login_server: 0 with int data id, string name, short role type id, short level; another
		/// result alone. The role types a player may be are not marked in the role table, so the table's first
		/// type is the one.
		/// </summary>
		void OnCreateRole(Link link, PacketReader request)
		{
			string name = request.ReadString();
			int typeId = request.ReadShort();
			Account account = link.Account;
			RoleType type = m_world.Tables.Roles.FirstOrDefault();
			sbyte result = CREATE_OK;
			if (account == null)
				result = CREATE_SYS;
			else if (account.Roles.Count >= MAX_ROLES)
				result = CREATE_FULL;
			else if (type == null || type.TypeId != typeId)
				result = CREATE_BAD_TYPE;
			else if (string.IsNullOrEmpty(name) || name.Sum(c => c < 0x80 ? 1 : 2) > MAX_NAME_LENGTH)
				result = CREATE_BAD_NAME;
			else if (m_world.FindRoleByName(name) != null)
				result = CREATE_NAME_TAKEN;

			var answer = new PacketWriter(L2C_LOGIN_SERVER).Byte(result);
			if (result == CREATE_OK)
			{
				Role role = NewRole(account, name, type);
				answer.Int(role.DataId).String(role.Name).Short(role.TypeId).Short(role.Level);
			}
			link.Send(answer);
			m_world.Log("create role '{0}' (type {1}) for '{2}': result {3}", name, typeId, account != null ? account.Name : "nobody", result);
		}

		/// <summary>
		/// Answers r2c_login_chat eLogin_Have_Map: string map server address, short map port, int the role's data
		/// id; the map login then brings the role's data id and the login key. A place past the list, or no
		/// login, is answered l2c_login_server eLogin_Sys.
		/// </summary>
		void OnSelectRole(Link link, PacketReader request)
		{
			int index = request.ReadSByte();
			Account account = link.Account;
			if (account == null || index < 0 || index >= account.Roles.Count)
			{
				link.Send(new PacketWriter(L2C_LOGIN_SERVER).Byte(CREATE_SYS));
				m_world.Log("role choice {0} refused", index);
				return;
			}
			Role role = account.Roles[index];
			account.ChosenRoleId = role.DataId;
			link.Send(new PacketWriter(R2C_LOGIN_CHAT).Byte(LOGIN_HAVE_MAP).String(m_world.Host).Short(m_world.MapPort).Int(role.DataId));
			m_world.Log("'{0}' plays role {1} '{2}': map port {3}", account.Name, role.DataId, role.Name, m_world.MapPort);
		}

		/// <summary>
		/// The gifts waiting for the role: sbyte count, count x int gift id. The stand-in hands out no gifts: none wait.
		/// </summary>
		void OnGifts(Link link, PacketReader request)
		{
			link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_SEND_GIFT).Byte(0));
			m_world.Log("'{0}': no gifts wait", link.Account != null ? link.Account.Name : "nobody");
		}

		/// <summary>
		/// A new role of the type: its table level (or the world's NewRoleLevel when higher) and hp, at the first city of the map table, with the new role's
		/// gold, diamonds, stamina, endurance, bag and items, the first hero the role table lets a player recruit
		/// (in formation place 0, with its type's skills at level 1), nothing handed in or under way, and the
		/// daily tasks of its level offered (at most three, one star each).
		/// </summary>
		Role NewRole(Account account, string name, RoleType type)
		{
			var role = new Role
			{
				Account = account, DataId = m_world.NewDataId(), Name = name, TypeId = type.TypeId, CreateTime = World.Now,
				VipMoney = NEW_DIAMONDS, BagCapacity = NEW_BAG_CELLS,
				MapId = m_world.Tables.Maps.Where(m => m.Type == MapRow.TYPE_CITY).Select(m => m.Id).FirstOrDefault(),
			};
			role.Attrs[Role.ATTR_LEVEL] = System.Math.Max(type.Level, m_world.NewRoleLevel);
			role.Attrs[Role.ATTR_EXP] = 0;
			role.Attrs[Role.ATTR_MAX_HP] = type.MaxHp;
			role.Attrs[Role.ATTR_HP] = type.MaxHp;
			role.SaveAttrs[Role.SAVE_GOLD] = NEW_GOLD;
			role.SaveAttrs[Role.SAVE_STAMINA] = NEW_STAMINA;
			role.SaveAttrs[Role.SAVE_ENDURANCE] = NEW_ENDURANCE;
			foreach ((int itemId, int count) in NEW_ITEMS)
				if (!role.AddItem(m_world, itemId, count)) m_world.Log("new role: item {0} not given", itemId);

			RoleType heroType = m_world.Tables.Roles.FirstOrDefault(r => r.Recruitable);
			if (heroType != null)
			{
				var hero = new Hero { DataId = m_world.NewDataId(), TypeId = heroType.TypeId, Zhen = 0 };
				hero.Attrs[Role.ATTR_LEVEL] = heroType.Level;
				hero.Attrs[Role.ATTR_MAX_HP] = heroType.MaxHp;
				hero.Attrs[Role.ATTR_HP] = heroType.MaxHp;
				hero.Attrs[Role.ATTR_STAR] = 0;
				foreach (int skill in heroType.Skills) hero.Skills[skill] = 1;
				role.Heroes.Add(hero);
				role.BornHeroDataId = hero.DataId;
			}

			int place = 0;
			foreach (TaskRow task in m_world.Tables.Tasks.Where(t => t.Category == 2 && t.RequiredTask == 0 && t.Level <= role.Level).Take(RoleTasks.DAILY_COUNT))
			{
				role.Tasks.DailyIds[place] = task.Id;
				role.Tasks.DailyStars[place++] = 1;
			}
			m_world.AddRole(role);
			return role;
		}

		/// <summary>The password as the login screen sends it, from the register window's (MD5 of it, upper case).</summary>
		static string Md5Upper(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
		}

		/// <summary>
		/// The activation of a code (query: fgame, username, jhcode, dotype): "0" without an account name, "-22"
		/// for a code not handed out, "-23" for a code used already (by any account); "1" activates it for the
		/// account.
		/// </summary>
		string Activate(string query)
		{
			var fields = HttpUtility.ParseQueryString(query);
			string name = fields["username"], code = (fields["jhcode"] ?? string.Empty).Trim();
			string answer;
			if (string.IsNullOrEmpty(name))
				answer = ACTIVATION_FAILED;
			else if (!ACTIVATION_CODES.Contains(code, StringComparer.OrdinalIgnoreCase))
				answer = ACTIVATION_WRONG;
			else if (m_usedCodes.ContainsKey(code))
				answer = ACTIVATION_USED;
			else
			{
				m_usedCodes[code] = name;
				answer = ACTIVATION_OK;
			}
			m_world.Log("activation of '{0}' for '{1}': {2}", code, name, answer);
			return answer;
		}

		/// <summary>
		/// The notice list IcAnnounceUI reads (query: fgame, typeid; every release gets the same list), a table: a header line, "yinku,COUNT", then
		/// one line a notice: page address, title.
		/// </summary>
		string NoticeMenu(string query)
		{
			var text = new StringBuilder("page,title\n").AppendFormat("yinku,{0}\n", NOTICES.Length);
			foreach ((string title, string page) in NOTICES)
				text.AppendFormat("{0},{1}\n", page, title);
			return text.ToString();
		}

		/// <summary>The client's own server list (Resources/otherdata/config/serverlist.txt), each server at this server's login address.</summary>
		string ServerList(string query)
		{
			string text = m_world.Tables.ReadConfig("serverlist.txt");
			if (text == null) return null;
			JsonArray list = JsonNode.Parse(text).AsArray();
			foreach (JsonNode server in list)
			{
				server["serverIp"] = m_world.Host;
				server["serverPort"] = m_world.LoginPort;
			}
			return list.ToJsonString();
		}
	}
}
