// Stand-in game server, city area: a role's change of name, the system window's gift codes, and the big boss
// teams of the team lobby.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// The city's answers: 1030 code -50, a new name for the role (IcRoleInfoPanel), answered by r2c_vip with the
	/// diamonds left and r2c_even -50; the gift code of the system window (IcSystemConfigUI), a web request whose
	/// answer is the number the client shows as EXCHANGE_MSG_n, its gold and diamonds sent to the role's map link;
	/// and the big boss teams of the team lobby (IcTeamManager) on the login link's command 1110: code 1 sign up
	/// for a boss and be matched into a team, 2 make a team, 3 invite a friend, 4 answer an invitation, 5 start the
	/// team's fight, 6 leave; the team's changes go to its players as l2c_even 1 to 5, invitations and refusals as
	/// l2c_team. The fight starts after a countdown: each player is sent into the boss's map (r2c_change_scene).
	/// </summary>
	sealed class City : IArea
	{
		/// <summary>The event command; code -50 a new name: string name.</summary>
		const short CMD_EVENT = 1030;
		const sbyte EVENT_RENAME = -50;
		/// <summary>The team command on the login link: sbyte code, then its words (IcTeamManager).</summary>
		const short CMD_TEAM = 1110;
		const sbyte TEAM_ADD_BOSS = 1, TEAM_CREATE = 2, TEAM_INVITE = 3, TEAM_ANSWER = 4, TEAM_BEGIN = 5, TEAM_LEAVE = 6;
		/// <summary>The web path of the gift codes (IcSystemConfigUI.URL_LPREQUEST, mapped here by webhosts.json).</summary>
		const string GIFT_PATH = "PayInterface/NewUserInterface/00000000-0000-0000-0000-000000000000.aspx";

		const short R2C_UPDATE_ATTR = 2005, R2C_EVEN = 2009, R2C_VIP = 2010, R2C_CHANGE_SCENE = 2021, L2C_TEAM = 2044, L2C_EVEN = 2045;
		/// <summary>r2c_update_attr eSA_SET_SAVEATTR (all save attributes); r2c_vip ARV_UPDATE (int diamonds, int first-charge state); r2c_change_scene eEnterScene.</summary>
		const sbyte ATTR_SAVE_ALL = 2, VIP_UPDATE = 1, SCENE_ENTER = 1;
		/// <summary>r2c_even 86: one of the role's values (sbyte type, sbyte sub type, int value).</summary>
		const sbyte EVEN_VALUE = 86;
		/// <summary>r2c_even -50's result: 1 renamed (then the name), anything else refused.</summary>
		const sbyte RENAME_OK = 1, RENAME_REFUSED = 0;
		/// <summary>l2c_even: the team joined, a player joined, a player left, a team made, the fight's countdown.</summary>
		const sbyte EVEN_TEAM = 1, EVEN_JOINED = 2, EVEN_LEFT = 3, EVEN_MADE = 4, EVEN_START = 5;
		/// <summary>l2c_team: a refusal (sbyte EToClientMsg), an invitation (int inviter data id, string name, short boss id).</summary>
		const sbyte TEAM_REFUSED = 1, TEAM_INVITATION = 2;
		/// <summary>EToClientMsg: no tries left today, failed.</summary>
		const sbyte MSG_NO_NUM = 35, MSG_FAIL = 44;

		/// <summary>The diamonds a new name costs (the client's confirmation warns below it).</summary>
		const int RENAME_COST = 500;
		/// <summary>A name's length as the client counts it (CUtil.GetServerEncodingLength: 2 for a character past ASCII).</summary>
		const int MIN_NAME_LENGTH = 4, MAX_NAME_LENGTH = 12;

		/// <summary>The gift code answers: 1 exchanged, 2 not a code, 3 used by this account already, 4 no role of the account in play.</summary>
		const string GIFT_OK = "1", GIFT_WRONG = "2", GIFT_USED = "3", GIFT_NO_ROLE = "4";

		/// <summary>
		/// The counter of the public boss fights left today (IcPlayer.GetDoEven(9, 3)), what a new role gets of
		/// them, the players of a team and the seconds from the start to the boss's map.
		/// </summary>
		const int BOSS_TRIES_TYPE = 9, BOSS_TRIES_SUB = 3, BOSS_TRIES_A_DAY = 3;
		const int TEAM_SIZE = 3, START_SECONDS = 5;

		/// <summary>A big boss of the team lobby (bigboss.csv rows of style 0): id, map, the level it needs, and where its map puts a role (map.csv).</summary>
		sealed class Boss
		{
			public int Id, MapId, Level, BornX, BornZ;
		}

		/// <summary>
		/// A team: its boss, its players (place 0 the owner; null an empty place), whether the server matched it
		/// (signed-up players: it starts by itself once full), locked once its fight starts.
		/// </summary>
		sealed class Team
		{
			public Boss Boss;
			public Role[] Players = new Role[TEAM_SIZE];
			public bool Matched, Locked;
			public IEnumerable<Role> Members { get { return Players.Where(p => p != null); } }
		}

		World m_world;
		readonly Dictionary<int, Boss> m_bosses = new Dictionary<int, Boss>();
		/// <summary>Gift code to its gold and diamonds (giftcode.csv), and the codes each account used.</summary>
		readonly Dictionary<string, (int Gold, int Diamonds)> m_gifts = new Dictionary<string, (int, int)>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, HashSet<string>> m_usedGifts = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
		/// <summary>Role data id to its team.</summary>
		readonly Dictionary<int, Team> m_teams = new Dictionary<int, Team>();

		public void Register(Router router, World world)
		{
			m_world = world;
			world.TeamOf = role => m_teams.TryGetValue(role.DataId, out Team team) ? team.Members : Enumerable.Empty<Role>();
			foreach (string[] row in world.Tables.Rows("bigboss"))
				if (Int(row, 2) == 0) m_bosses[Int(row, 0)] = new Boss { Id = Int(row, 0), MapId = Int(row, 1), Level = Int(row, 3) };
			foreach (string[] row in world.Tables.Rows("map"))
				foreach (Boss boss in m_bosses.Values.Where(b => b.MapId == Int(row, 0)))
				{
					boss.BornX = Int(row, 7);
					boss.BornZ = Int(row, 8);
				}
			foreach (string[] row in world.Tables.Rows("giftcode"))
				m_gifts[row[0].Trim()] = (Int(row, 1), Int(row, 2));
			world.RoleCreated += role => role.Values[(BOSS_TRIES_TYPE, BOSS_TRIES_SUB)] = BOSS_TRIES_A_DAY;
			router.On(CMD_EVENT, EVENT_RENAME, OnRename);
			router.OnWeb(GIFT_PATH, OnGiftCode);
			router.On(CMD_TEAM, TEAM_ADD_BOSS, OnAddBoss);
			router.On(CMD_TEAM, TEAM_CREATE, OnCreate);
			router.On(CMD_TEAM, TEAM_INVITE, OnInvite);
			router.On(CMD_TEAM, TEAM_ANSWER, OnAnswer);
			router.On(CMD_TEAM, TEAM_BEGIN, OnBegin);
			router.On(CMD_TEAM, TEAM_LEAVE, OnLeave);
		}

		static int Int(string[] row, int column) { return int.Parse(row[column].Trim()); }

		#region Name and gift codes

		/// <summary>
		/// A new name: 4 to 12 long as the client counts it, letters, digits and CJK characters only, no other
		/// role's (letter case ignored), and 500 diamonds. Renamed: r2c_vip with the diamonds left, then r2c_even
		/// -50 1 and the name; refused: r2c_even -50 0.
		/// </summary>
		void OnRename(Link link, PacketReader request)
		{
			string name = request.ReadString();
			Role role = link.Role;
			if (role == null) return;
			int length = name.Sum(c => c < 0x80 ? 1 : 2);
			Role holder = m_world.FindRoleByName(name);
			bool ok = length >= MIN_NAME_LENGTH && length <= MAX_NAME_LENGTH && name.All(char.IsLetterOrDigit)
				&& name != role.Name && (holder == null || holder == role) && role.VipMoney >= RENAME_COST;
			if (ok)
			{
				role.VipMoney -= RENAME_COST;
				role.Name = name;
				link.Send(new PacketWriter(R2C_VIP).Byte(VIP_UPDATE).Int(role.VipMoney).Int(0));
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVENT_RENAME).Byte(RENAME_OK).String(name));
			}
			else
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVENT_RENAME).Byte(RENAME_REFUSED));
			}
			m_world.Log("role {0} asks for the name '{1}': {2}", role.DataId, name, ok ? "renamed" : "refused");
		}

		/// <summary>
		/// A gift code (query: businessId, username, areaid, newcardid the code, time, sign): the account's role in
		/// play gets the code's gold and diamonds, once per account and code; the answer is the number the
		/// client shows.
		/// </summary>
		string OnGiftCode(string query)
		{
			var fields = HttpUtility.ParseQueryString(query);
			string name = fields["username"] ?? string.Empty, code = (fields["newcardid"] ?? string.Empty).Trim();
			Account account = m_world.FindAccount(name);
			Role role = account == null ? null : m_world.FindRole(account.ChosenRoleId);
			string answer;
			if (!m_gifts.TryGetValue(code, out var gift))
				answer = GIFT_WRONG;
			else if (role == null || role.MapLink == null)
				answer = GIFT_NO_ROLE;
			else if (m_usedGifts.TryGetValue(name, out var used) && used.Contains(code))
				answer = GIFT_USED;
			else
			{
				if (!m_usedGifts.ContainsKey(name)) m_usedGifts[name] = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				m_usedGifts[name].Add(code);
				role.SaveAttrs[Role.SAVE_GOLD] += gift.Gold;
				role.VipMoney += gift.Diamonds;
				var attrs = new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_SAVE_ALL);
				foreach (int value in role.SaveAttrs) attrs.Int(value);
				role.MapLink.Send(attrs);
				role.MapLink.Send(new PacketWriter(R2C_VIP).Byte(VIP_UPDATE).Int(role.VipMoney).Int(0));
				answer = GIFT_OK;
			}
			m_world.Log("gift code '{0}' of '{1}': {2}", code, name, answer);
			return answer;
		}

		#endregion

		#region Big boss teams

		/// <summary>The role playing on this login link; null when none.</summary>
		Role RoleOf(Link link)
		{
			return link.Account == null ? null : m_world.FindRole(link.Account.ChosenRoleId);
		}

		static bool Online(Role role)
		{
			return role.Account != null && role.Account.LoginLink != null && role.Account.LoginLink.IsOpen && role.Account.ChosenRoleId == role.DataId;
		}

		static void Send(Role role, PacketWriter packet)
		{
			if (Online(role)) role.Account.LoginLink.Send(packet);
		}

		static void Refuse(Link link, sbyte msg)
		{
			link.Send(new PacketWriter(L2C_TEAM).Byte(TEAM_REFUSED).Byte(msg));
		}

		/// <summary>CBigBossPlayer.ReadCmd: int data id, string name, short level, int fighting power, int hero type id.</summary>
		PacketWriter WritePlayer(PacketWriter p, Role role)
		{
			return p.Int(role.DataId).String(role.Name).Short(role.Level).Int(StandInPlayers.Power(m_world, role)).Int(StandInPlayers.ShownType(role));
		}

		/// <summary>l2c_even 1, the team as it is: short boss id, sbyte count, count x player in place order.</summary>
		PacketWriter WriteTeam(Team team)
		{
			var p = new PacketWriter(L2C_EVEN).Byte(EVEN_TEAM).Short(team.Boss.Id).Byte(team.Members.Count());
			foreach (Role member in team.Members) WritePlayer(p, member);
			return p;
		}

		/// <summary>The boss of a request that the role may fight: known, of the team lobby, at the role's level; else refused.</summary>
		Boss BossFor(Link link, Role role, int bossId)
		{
			if (role == null || !m_bosses.TryGetValue(bossId, out Boss boss) || role.Level < boss.Level)
			{
				Refuse(link, MSG_FAIL);
				return null;
			}
			return boss;
		}

		/// <summary>Takes the role out of its team (the others hear of it); a team without its owner breaks up.</summary>
		void Leave(Role role)
		{
			if (!m_teams.TryGetValue(role.DataId, out Team team)) return;
			m_teams.Remove(role.DataId);
			int place = Array.IndexOf(team.Players, role);
			team.Players[place] = null;
			if (place == 0)
			{
				foreach (Role member in team.Members.ToList())
				{
					m_teams.Remove(member.DataId);
					Send(member, new PacketWriter(L2C_EVEN).Byte(EVEN_LEFT).Int(member.DataId));
				}
				Array.Clear(team.Players, 0, TEAM_SIZE);
			}
			else
			{
				foreach (Role member in team.Members) Send(member, new PacketWriter(L2C_EVEN).Byte(EVEN_LEFT).Int(role.DataId));
			}
		}

		/// <summary>Puts the role in the team's first empty place: it gets the team (l2c_even 1), the others the new player (l2c_even 2).</summary>
		void Join(Team team, Role role)
		{
			int place = Array.IndexOf(team.Players, null);
			team.Players[place] = role;
			m_teams[role.DataId] = team;
			Send(role, WriteTeam(team));
			foreach (Role member in team.Members.Where(m => m != role))
				Send(member, WritePlayer(new PacketWriter(L2C_EVEN).Byte(EVEN_JOINED), role));
		}

		static bool Open(Team team)
		{
			return !team.Locked && team.Players.Contains(null) && team.Players[0] != null;
		}

		/// <summary>
		/// Code 1, sign up for a boss (short boss id): with a try left today the role leaves its team and joins an
		/// open matched team of that boss whose players are on line, or starts one; a full one starts its fight.
		/// </summary>
		void OnAddBoss(Link link, PacketReader request)
		{
			int bossId = request.ReadShort();
			Role role = RoleOf(link);
			Boss boss = BossFor(link, role, bossId);
			if (boss == null) return;
			if (!role.Values.TryGetValue((BOSS_TRIES_TYPE, BOSS_TRIES_SUB), out int tries) || tries < 1)
			{
				Refuse(link, MSG_NO_NUM);
				return;
			}
			Leave(role);
			Team team = m_teams.Values.Distinct().FirstOrDefault(t => t.Matched && t.Boss == boss && Open(t) && t.Members.All(Online));
			if (team == null)
			{
				team = new Team { Boss = boss, Matched = true };
			}
			Join(team, role);
			m_world.Log("role {0} signs up for boss {1}: a team of {2}", role.DataId, boss.Id, team.Members.Count());
			if (!team.Players.Contains(null)) Start(team);
		}

		/// <summary>Code 2, make a team (short boss id): the role leaves its team and owns a new one (l2c_even 4: short boss id, the owner).</summary>
		void OnCreate(Link link, PacketReader request)
		{
			int bossId = request.ReadShort();
			Role role = RoleOf(link);
			Boss boss = BossFor(link, role, bossId);
			if (boss == null) return;
			Leave(role);
			var team = new Team { Boss = boss };
			team.Players[0] = role;
			m_teams[role.DataId] = team;
			link.Send(WritePlayer(new PacketWriter(L2C_EVEN).Byte(EVEN_MADE).Short(boss.Id), role));
			m_world.Log("role {0} makes a team for boss {1}", role.DataId, boss.Id);
		}

		/// <summary>
		/// Code 3, invite a player (int data id, short boss id) into the role's open team of that boss: the player,
		/// on line, gets l2c_team 2; otherwise the role gets a refusal.
		/// </summary>
		void OnInvite(Link link, PacketReader request)
		{
			int friendId = request.ReadInt();
			int bossId = request.ReadShort();
			Role role = RoleOf(link);
			Role friend = m_world.FindRole(friendId);
			if (role == null || friend == null || friend == role || !Online(friend)
				|| !m_teams.TryGetValue(role.DataId, out Team team) || team.Boss.Id != bossId || !Open(team))
			{
				Refuse(link, MSG_FAIL);
				return;
			}
			Send(friend, new PacketWriter(L2C_TEAM).Byte(TEAM_INVITATION).Int(role.DataId).String(role.Name).Short(bossId));
			m_world.Log("role {0} invites role {1} to boss {2}", role.DataId, friend.DataId, bossId);
		}

		/// <summary>
		/// Code 4, an answer to an invitation (int inviter data id, short boss id, sbyte 1 agree): agreed, the role
		/// joins the inviter's team while it is open (else it is refused); refused, the inviter hears it.
		/// </summary>
		void OnAnswer(Link link, PacketReader request)
		{
			int inviterId = request.ReadInt();
			int bossId = request.ReadShort();
			bool agree = request.ReadSByte() == 1;
			Role role = RoleOf(link);
			Role inviter = m_world.FindRole(inviterId);
			if (role == null || inviter == null) return;
			m_teams.TryGetValue(inviter.DataId, out Team team);
			if (!agree)
			{
				Send(inviter, new PacketWriter(L2C_TEAM).Byte(TEAM_REFUSED).Byte(MSG_FAIL));
			}
			else if (team == null || team.Boss.Id != bossId || !Open(team) || role.Level < team.Boss.Level)
			{
				Refuse(link, MSG_FAIL);
			}
			else
			{
				Leave(role);
				Join(team, role);
			}
			m_world.Log("role {0} {1} the invitation of role {2}", role.DataId, agree ? "agrees to" : "refuses", inviterId);
		}

		/// <summary>
		/// Code 5, the owner starts the team's fight: the team is locked, each player gets the countdown (l2c_even
		/// 5, sbyte seconds) and, when it is over, a try less (r2c_even 86) and the boss's map (r2c_change_scene on
		/// its map link). Refused to a player who is not an owner, or whose team is starting already.
		/// </summary>
		void OnBegin(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null || !m_teams.TryGetValue(role.DataId, out Team team) || team.Players[0] != role || team.Locked)
			{
				Refuse(link, MSG_FAIL);
				return;
			}
			m_world.Log("role {0} starts the fight of boss {1}", role.DataId, team.Boss.Id);
			Start(team);
		}

		/// <summary>Locks the team and counts down to its boss's map: each player gets l2c_even 5 (sbyte seconds).</summary>
		void Start(Team team)
		{
			team.Locked = true;
			foreach (Role member in team.Members) Send(member, new PacketWriter(L2C_EVEN).Byte(EVEN_START).Byte(START_SECONDS));
			m_world.Later(START_SECONDS, () => IntoMap(team));
		}

		/// <summary>Sends the team's players into the boss's map; the team is over.</summary>
		void IntoMap(Team team)
		{
			foreach (Role member in team.Members.ToList())
			{
				m_teams.Remove(member.DataId);
				member.Values.TryGetValue((BOSS_TRIES_TYPE, BOSS_TRIES_SUB), out int tries);
				tries = Math.Max(0, tries - 1);
				member.Values[(BOSS_TRIES_TYPE, BOSS_TRIES_SUB)] = tries;
				if (member.MapLink != null)
				{
					member.MapLink.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(BOSS_TRIES_TYPE).Byte(BOSS_TRIES_SUB).Int(tries));
					member.MapLink.Send(new PacketWriter(R2C_CHANGE_SCENE).Byte(SCENE_ENTER).Short(team.Boss.MapId).Short(team.Boss.BornX).Short(team.Boss.BornZ));
				}
				m_world.Log("role {0} goes into map {1}", member.DataId, team.Boss.MapId);
			}
		}

		/// <summary>Code 6, leave the team: refused while its fight starts; the others hear of it.</summary>
		void OnLeave(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			if (m_teams.TryGetValue(role.DataId, out Team team) && team.Locked)
			{
				Refuse(link, MSG_FAIL);
				return;
			}
			Leave(role);
			m_world.Log("role {0} leaves its team", role.DataId);
		}

		#endregion
	}
}
