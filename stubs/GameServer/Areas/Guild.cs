// Stand-in game server, guild area: the guilds, their members, notice, log, donations and mercenaries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The guilds, on the login link's guild command 1103 (sbyte operation, then its words; answered by
	/// l2c_guild_command under the same number unless said): 1 the guild list (string name filter, short first
	/// place, short count); 2 create (string name, string declaration, sbyte flag); 4 join (int guild id); 6 the
	/// role's guild; 8 the players asking to join; 9 / 10 refuse / let in (int data id); 15 the members; 17 the
	/// declaration (string); 18 the notice (string); 19 a page of the log (sbyte page); 20 leave; 21 expel (int
	/// data id); 23 change a member's post (int data id, sbyte post); 24 the mercenaries; 26 lend a hero as a
	/// mercenary (int hero data id); 30 donate (sbyte 0 gold, 1 diamonds); 42 the XinYang city (answered by
	/// l2c_new_2_even).
	/// Rules: posts are 0 member, 1 elder, 2 vice leader, 3 the leader (one a guild). Only the leader lets in,
	/// refuses, expels, changes posts (to 0..2) and sets the notice and the declaration (others get 3,
	/// EG_C_POST_TOO_LOW). A role in a guild cannot create or join another (14, EG_C_ALREADYIN); a guild takes
	/// members up to its level's cap in guild.csv (22, EG_C_FULLMEMBERSLOT). A stand-in leader lets a player in at
	/// once; a player's guild keeps the request for its leader to answer. A leader who leaves hands the guild to the member
	/// of the highest post (the guild ends with its last member). A role lends at most 2 heroes (the value 8/0 the
	/// client reads), each once. A role donates once a day: 10000 gold for 100 guild experience, or 50 diamonds
	/// for 500, and as much guild contribution (save attribute 26); the guild rises a level when its experience
	/// reaches the level's need, the surplus carried.
	/// </summary>
	public sealed class Guild : IArea
	{
		const short CMD_GUILD = 1103;
		const sbyte OP_LIST = 1, OP_CREATE = 2, OP_POST_TOO_LOW = 3, OP_JOIN = 4, OP_MY_GUILD = 6, OP_REQUESTS = 8;
		const sbyte OP_REFUSE = 9, OP_ALLOW = 10, OP_JOINED_ME = 11, OP_ALREADY_IN = 14, OP_MEMBERS = 15, OP_DECLARATION = 17, OP_NOTICE = 18;
		const sbyte OP_LOG = 19, OP_LEAVE = 20, OP_KICK = 21, OP_FULL = 22, OP_POST = 23, OP_MERCENARIES = 24, OP_LEND = 26;
		const sbyte OP_DONATE = 30, OP_CITY_INFO = 42, OP_MERCENARY_REFUSED = 45, OP_GUILD_REFUSED = 91;
		const short L2C_GUILD = 2048, L2C_NEW_2_EVEN = 2050, R2C_GUILD = 2049, R2C_EVEN = 2009, R2C_VIP = 2010;
		const sbyte R2C_DONATE_FULL = 39, EVEN_VALUE = 86, EVEN_SAVE_ATTR = 88, ARV_UPDATE = 1;

		public const int POST_MEMBER = 0, POST_LEADER = 3;
		/// <summary>The value (type 8, sub type 0) of the heroes a role may lend.</summary>
		const int DAILY_TYPE = 8, DAILY_MERCENARIES = 0;
		/// <summary>EActivityUIType.EGuildMecenary: the guild window's mercenary tab opens when the login answer names it.</summary>
		const int SCREEN_MERCENARY = 1;
		public const int MERCENARY_SLOTS = 2;
		public const int DONATE_GOLD = 10000, DONATE_GOLD_EXP = 100, DONATE_DIAMONDS = 50, DONATE_DIAMONDS_EXP = 500;
		const int SAVE_CONTRIBUTION = 26, LOG_PAGE = 5, SECONDS_A_DAY = 86400, MAX_NAME_LENGTH = 12;
		/// <summary>EToClientMsg numbers.</summary>
		const sbyte MSG_ERR_GEM = 23, MSG_ERR_GOLD = 24, MSG_FAIL = 44;
		/// <summary>The log's texts, Language "ServerMsg_N" with the names as {0} and {1} ("$|N|name|...").</summary>
		const int LOG_CREATED = 15001, LOG_JOINED = 15002, LOG_LEFT = 15003, LOG_EXPELLED = 15004, LOG_DONATED = 15005, LOG_LEVEL_UP = 15006;

		sealed class GuildData
		{
			public int Id, Flag, Level = 1, Exp;
			public string Name, Declaration = "", Notice = "";
			/// <summary>Members in joining order, with their posts.</summary>
			public List<int> Members = new List<int>();
			public Dictionary<int, int> Posts = new Dictionary<int, int>();
			public List<int> Requests = new List<int>();
			/// <summary>Newest first.</summary>
			public List<(int Time, string Text)> Log = new List<(int, string)>();
			public List<Mercenary> Mercenaries = new List<Mercenary>();
		}

		sealed class Mercenary
		{
			public int HeroId, OwnerId, HireNum, Gold;
		}

		World m_world;
		readonly List<GuildData> m_guilds = new List<GuildData>();
		readonly List<(int Exp, int Cap)> m_levels = new List<(int, int)>();
		readonly Dictionary<int, int> m_donateDay = new Dictionary<int, int>();
		int m_nextId = 1;

		public void Register(Router router, World world)
		{
			m_world = world;
			foreach (string[] row in world.Tables.Rows("guild"))
				m_levels.Add((int.Parse(row[1].Trim()), int.Parse(row[2].Trim())));

			List<Role> players = StandInPlayers.Get(world);
			GuildData wolves = NewGuild("Iron Wolves", 1, players[0], "Strength in the pack.");
			wolves.Level = 3;
			wolves.Exp = 2500;
			wolves.Notice = "Donate daily; the arena awaits.";
			AddMember(wolves, players[1], 2);
			GuildData hawks = NewGuild("Silver Hawks", 2, players[2], "Sharp eyes, swift wings.");
			hawks.Exp = 300;
			foreach (Role lender in new[] { players[0], players[1] })
				wolves.Mercenaries.Add(new Mercenary { HeroId = StandInPlayers.Formation(lender)[0].DataId, OwnerId = lender.DataId, HireNum = 3, Gold = 600 });

			world.ActivityScreens[SCREEN_MERCENARY] = 1;

			router.On(CMD_GUILD, OP_LIST, OnList);
			router.On(CMD_GUILD, OP_CREATE, OnCreate);
			router.On(CMD_GUILD, OP_JOIN, OnJoin);
			router.On(CMD_GUILD, OP_MY_GUILD, OnMyGuild);
			router.On(CMD_GUILD, OP_REQUESTS, OnRequests);
			router.On(CMD_GUILD, OP_REFUSE, (link, request) => OnAnswerRequest(link, request, false));
			router.On(CMD_GUILD, OP_ALLOW, (link, request) => OnAnswerRequest(link, request, true));
			router.On(CMD_GUILD, OP_MEMBERS, OnMembers);
			router.On(CMD_GUILD, OP_DECLARATION, OnDeclaration);
			router.On(CMD_GUILD, OP_NOTICE, OnNotice);
			router.On(CMD_GUILD, OP_LOG, OnLog);
			router.On(CMD_GUILD, OP_LEAVE, OnLeave);
			router.On(CMD_GUILD, OP_KICK, OnKick);
			router.On(CMD_GUILD, OP_POST, OnPost);
			router.On(CMD_GUILD, OP_MERCENARIES, OnMercenaries);
			router.On(CMD_GUILD, OP_LEND, OnLend);
			router.On(CMD_GUILD, OP_DONATE, OnDonate);
			router.On(CMD_GUILD, OP_CITY_INFO, OnCityInfo);
			world.MapLoaded += (link, role, mapId) =>
			{
				if (!role.Values.ContainsKey((DAILY_TYPE, DAILY_MERCENARIES))) SetValue(role, DAILY_TYPE, DAILY_MERCENARIES, MERCENARY_SLOTS);
			};
		}

		GuildData NewGuild(string name, int flag, Role leader, string declaration)
		{
			var guild = new GuildData { Id = m_nextId++, Name = name, Flag = flag, Declaration = declaration ?? "" };
			m_guilds.Add(guild);
			AddMember(guild, leader, POST_LEADER);
			AddLog(guild, LOG_CREATED, leader.Name);
			return guild;
		}

		void AddMember(GuildData guild, Role role, int post)
		{
			guild.Members.Add(role.DataId);
			guild.Posts[role.DataId] = post;
			guild.Requests.Remove(role.DataId);
			foreach (GuildData other in m_guilds) other.Requests.Remove(role.DataId);
			role.GuildId = guild.Id;
			role.GuildName = guild.Name;
			role.GuildPost = post;
			role.GuildFlag = guild.Flag;
		}

		void RemoveMember(GuildData guild, Role role)
		{
			guild.Members.Remove(role.DataId);
			guild.Posts.Remove(role.DataId);
			guild.Mercenaries.RemoveAll(m => m.OwnerId == role.DataId);
			role.GuildId = 0;
			role.GuildName = "";
			role.GuildPost = 0;
			role.GuildFlag = 0;
			if (guild.Members.Count == 0) m_guilds.Remove(guild);
		}

		static void AddLog(GuildData guild, int text, params string[] names)
		{
			guild.Log.Insert(0, (World.Now, "$|" + text + "|" + string.Join("|", names)));
		}

		/// <summary>The member cap of a guild level (the last row's above the table).</summary>
		int Cap(int level)
		{
			return m_levels.Count == 0 ? 0 : m_levels[Math.Min(Math.Max(level, 1), m_levels.Count) - 1].Cap;
		}

		/// <summary>The role a login link plays, or null.</summary>
		Role RoleOf(Link link)
		{
			return link.Account == null ? null : m_world.FindRole(link.Account.ChosenRoleId);
		}

		GuildData GuildOf(Role role)
		{
			return role == null ? null : m_guilds.FirstOrDefault(g => g.Id == role.GuildId && g.Posts.ContainsKey(role.DataId));
		}

		static PacketWriter Answer(sbyte op)
		{
			return new PacketWriter(L2C_GUILD).Byte(op);
		}

		static void SetValue(Role role, int type, int sub, int value)
		{
			role.Values[(type, sub)] = value;
			role.MapLink?.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(type).Byte(sub).Int(value));
		}

		static void SetSave(Role role, int index, int value)
		{
			role.SaveAttrs[index] = value;
			role.MapLink?.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_SAVE_ATTR).Byte(index).Int(value));
		}

		/// <summary>The role, its guild and whether it leads it; answers EG_C_POST_TOO_LOW and gives null when it does not lead one.</summary>
		GuildData LeadersGuild(Link link, Role role)
		{
			GuildData guild = GuildOf(role);
			if (guild != null && guild.Posts[role.DataId] == POST_LEADER) return guild;
			link.Send(Answer(OP_POST_TOO_LOW));
			m_world.Log("guild: '{0}' is not a leader", role != null ? role.Name : "");
			return null;
		}

		/// <summary>
		/// 1: string name filter (empty for all), short first place, short count. Answer 1: short count, count x (int
		/// guild id, sbyte flag, short level, string name), by level and experience, best first.
		/// </summary>
		void OnList(Link link, PacketReader request)
		{
			string filter = request.ReadString();
			int first = request.ReadShort(), count = request.ReadShort();
			List<GuildData> list = m_guilds.Where(g => filter.Length == 0 || g.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
				.OrderByDescending(g => g.Level).ThenByDescending(g => g.Exp).ThenBy(g => g.Id).Skip(Math.Max(0, first)).Take(Math.Max(0, count)).ToList();
			var answer = Answer(OP_LIST).Short(list.Count);
			foreach (GuildData g in list) answer.Int(g.Id).Byte(g.Flag).Short(g.Level).String(g.Name);
			link.Send(answer);
			m_world.Log("guild list '{0}' from {1}: {2} guilds", filter, first, list.Count);
		}

		/// <summary>
		/// 2: string name, string declaration, sbyte flag (0 to 3). Answer 2: sbyte 1 made (the role leads it), 0 when
		/// the name is empty, longer than 12 or taken; 14 alone when the role is in a guild.
		/// </summary>
		void OnCreate(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			string name = request.ReadString().Trim();
			string declaration = request.ReadString();
			int flag = request.ReadSByte();
			if (role == null) return;
			if (GuildOf(role) != null)
			{
				link.Send(Answer(OP_ALREADY_IN));
				return;
			}
			bool ok = name.Length > 0 && name.Length <= MAX_NAME_LENGTH && !m_guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
			if (ok) NewGuild(name, Math.Min(Math.Max(flag, 0), 3), role, declaration);
			link.Send(Answer(OP_CREATE).Byte(ok ? 1 : 0));
			m_world.Log("guild: '{0}' creates '{1}': {2}", role.Name, name, ok ? "made" : "refused");
		}

		/// <summary>
		/// 4: int guild id. A role in a guild gets 14; a full guild 22. A guild led by a stand-in player takes the role
		/// at once: answer 11, string guild name, int the role's data id, string its name. A player's guild keeps the
		/// request for its leader's management tab (no answer); Msg_Fail (91) when there is no such guild.
		/// </summary>
		void OnJoin(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			int id = request.ReadInt();
			if (role == null) return;
			GuildData guild = m_guilds.FirstOrDefault(g => g.Id == id);
			if (GuildOf(role) != null)
			{
				link.Send(Answer(OP_ALREADY_IN));
				return;
			}
			if (guild == null)
			{
				link.Send(Answer(OP_GUILD_REFUSED).Byte(MSG_FAIL));
				return;
			}
			if (guild.Members.Count >= Cap(guild.Level))
			{
				link.Send(Answer(OP_FULL));
				m_world.Log("guild: '{0}' is full", guild.Name);
				return;
			}
			Role leader = m_world.FindRole(guild.Members.First(m => guild.Posts[m] == POST_LEADER));
			if (leader.Account.Name == StandInPlayers.ACCOUNT)
			{
				AddMember(guild, role, POST_MEMBER);
				AddLog(guild, LOG_JOINED, role.Name);
				link.Send(Answer(OP_JOINED_ME).String(guild.Name).Int(role.DataId).String(role.Name));
				m_world.Log("guild: '{0}' joins '{1}'", role.Name, guild.Name);
				return;
			}
			if (!guild.Requests.Contains(role.DataId)) guild.Requests.Add(role.DataId);
			m_world.Log("guild: '{0}' asks to join '{1}'", role.Name, guild.Name);
		}

		/// <summary>
		/// 6. Answer 6: int guild id, 0 alone when the role is in none; then string name, sbyte flag, sbyte the role's
		/// post, short level, short members, int experience, string declaration, string notice.
		/// </summary>
		void OnMyGuild(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			GuildData guild = GuildOf(role);
			if (guild == null)
			{
				link.Send(Answer(OP_MY_GUILD).Int(0));
				return;
			}
			link.Send(Answer(OP_MY_GUILD).Int(guild.Id).String(guild.Name).Byte(guild.Flag).Byte(guild.Posts[role.DataId])
				.Short(guild.Level).Short(guild.Members.Count).Int(guild.Exp).String(guild.Declaration).String(guild.Notice));
		}

		/// <summary>8 (the leader). Answer 8: short count, count x (int data id, string name, short level).</summary>
		void OnRequests(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			GuildData guild = LeadersGuild(link, role);
			if (guild == null) return;
			var answer = Answer(OP_REQUESTS).Short(guild.Requests.Count);
			foreach (int id in guild.Requests)
			{
				Role asker = m_world.FindRole(id);
				answer.Int(id).String(asker.Name).Short(asker.Level);
			}
			link.Send(answer);
		}

		/// <summary>
		/// 9 / 10 (the leader): int data id of a player asking. Answer 9 or 10: int that data id (the request ends
		/// either way); a player taken in when the guild is full gets 22 instead, and the request stays.
		/// </summary>
		void OnAnswerRequest(Link link, PacketReader request, bool allow)
		{
			Role role = RoleOf(link);
			int id = request.ReadInt();
			GuildData guild = LeadersGuild(link, role);
			if (guild == null) return;
			Role asker = m_world.FindRole(id);
			if (asker == null || !guild.Requests.Contains(id)) return;
			if (allow && (guild.Members.Count >= Cap(guild.Level) || GuildOf(asker) != null))
			{
				link.Send(Answer(OP_FULL));
				return;
			}
			guild.Requests.Remove(id);
			if (allow)
			{
				AddMember(guild, asker, POST_MEMBER);
				AddLog(guild, LOG_JOINED, asker.Name);
			}
			link.Send(Answer(allow ? OP_ALLOW : OP_REFUSE).Int(id));
		}

		/// <summary>
		/// 15. Answer 15: short count, count x (int data id, string name, short level, sbyte post, sbyte 1 on line), in
		/// joining order.
		/// </summary>
		void OnMembers(Link link, PacketReader request)
		{
			GuildData guild = GuildOf(RoleOf(link));
			if (guild == null) return;
			var answer = Answer(OP_MEMBERS).Short(guild.Members.Count);
			foreach (int id in guild.Members)
			{
				Role member = m_world.FindRole(id);
				answer.Int(id).String(member.Name).Short(member.Level).Byte(guild.Posts[id]).Byte(member.MapLink != null ? 1 : 0);
			}
			link.Send(answer);
		}

		/// <summary>17 (the leader): string declaration. Answer 17: sbyte 1 taken, 0 when empty.</summary>
		void OnDeclaration(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			string text = request.ReadString();
			GuildData guild = LeadersGuild(link, role);
			if (guild == null) return;
			bool ok = text.Trim().Length > 0;
			if (ok) guild.Declaration = text;
			link.Send(Answer(OP_DECLARATION).Byte(ok ? 1 : 0));
		}

		/// <summary>18 (the leader): string notice. Answer 18: int the leader's data id, string the notice.</summary>
		void OnNotice(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			string text = request.ReadString();
			GuildData guild = LeadersGuild(link, role);
			if (guild == null) return;
			guild.Notice = text;
			link.Send(Answer(OP_NOTICE).Int(role.DataId).String(text));
			m_world.Log("guild '{0}': notice '{1}'", guild.Name, text);
		}

		/// <summary>
		/// 19: sbyte page (from 0). Answer 19: sbyte page, sbyte count (at most 5), count x (int time, string text
		/// "$|N|name..." for Language.GetServerMsg), newest first.
		/// </summary>
		void OnLog(Link link, PacketReader request)
		{
			int page = Math.Max(0, (int)request.ReadSByte());
			GuildData guild = GuildOf(RoleOf(link));
			var lines = guild == null ? new List<(int, string)>() : guild.Log.Skip(page * LOG_PAGE).Take(LOG_PAGE).ToList();
			var answer = Answer(OP_LOG).Byte(page).Byte(lines.Count);
			foreach ((int time, string text) in lines) answer.Int(time).String(text);
			link.Send(answer);
		}

		/// <summary>
		/// 20: the role leaves its guild (a leader hands it to the member of the highest post, the longest in it
		/// first). Answer 20: int the role's data id.
		/// </summary>
		void OnLeave(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			GuildData guild = GuildOf(role);
			if (guild == null) return;
			bool leader = guild.Posts[role.DataId] == POST_LEADER;
			RemoveMember(guild, role);
			AddLog(guild, LOG_LEFT, role.Name);
			if (leader && guild.Members.Count > 0)
			{
				int heir = guild.Members.OrderByDescending(m => guild.Posts[m]).First();
				guild.Posts[heir] = POST_LEADER;
				m_world.FindRole(heir).GuildPost = POST_LEADER;
			}
			link.Send(Answer(OP_LEAVE).Int(role.DataId));
			m_world.Log("guild: '{0}' leaves '{1}'", role.Name, guild.Name);
		}

		/// <summary>21 (the leader): int data id of a member other than the leader. Answer 21: int that data id, string its name.</summary>
		void OnKick(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			int id = request.ReadInt();
			GuildData guild = LeadersGuild(link, role);
			if (guild == null || id == role.DataId || !guild.Posts.ContainsKey(id)) return;
			Role member = m_world.FindRole(id);
			RemoveMember(guild, member);
			AddLog(guild, LOG_EXPELLED, member.Name);
			link.Send(Answer(OP_KICK).Int(id).String(member.Name));
		}

		/// <summary>23 (the leader): int data id of another member, sbyte post 0 to 2. Answer 23: int that data id, sbyte the post.</summary>
		void OnPost(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			int id = request.ReadInt();
			int post = request.ReadSByte();
			GuildData guild = LeadersGuild(link, role);
			if (guild == null || id == role.DataId || !guild.Posts.ContainsKey(id) || post < POST_MEMBER || post >= POST_LEADER) return;
			guild.Posts[id] = post;
			m_world.FindRole(id).GuildPost = post;
			link.Send(Answer(OP_POST).Int(id).Byte(post));
		}

		/// <summary>
		/// A mercenary as stGuildMecenary.ReadCmd reads it: int hero data id, int type id, short level, int power, int
		/// owner's data id, string owner's name, short times hired, int gold earned.
		/// </summary>
		PacketWriter WriteMercenary(PacketWriter p, Mercenary m)
		{
			Role owner = m_world.FindRole(m.OwnerId);
			Hero hero = owner.Heroes.First(h => h.DataId == m.HeroId);
			return p.Int(hero.DataId).Int(hero.TypeId).Short(StandInPlayers.HeroLevel(hero)).Int(StandInPlayers.HeroPower(m_world, hero))
				.Int(owner.DataId).String(owner.Name).Short(m.HireNum).Int(m.Gold);
		}

		/// <summary>24. Answer 24: sbyte count, count x mercenary, the guild's in lending order.</summary>
		void OnMercenaries(Link link, PacketReader request)
		{
			GuildData guild = GuildOf(RoleOf(link));
			List<Mercenary> list = guild != null ? guild.Mercenaries : new List<Mercenary>();
			var answer = Answer(OP_MERCENARIES).Byte(list.Count);
			foreach (Mercenary m in list) WriteMercenary(answer, m);
			link.Send(answer);
		}

		/// <summary>
		/// 26: int hero data id. Answer 26: the new mercenary; or 45, sbyte Msg_Fail, when the role is in no guild, the
		/// hero is not its own or is lent already, or its lending places (value 8/0) are taken.
		/// </summary>
		void OnLend(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			int heroId = request.ReadInt();
			GuildData guild = GuildOf(role);
			if (role == null) return;
			int slots = role.Values.TryGetValue((DAILY_TYPE, DAILY_MERCENARIES), out int n) ? n : 0;
			bool ok = guild != null && role.Heroes.Any(h => h.DataId == heroId) && !guild.Mercenaries.Any(m => m.HeroId == heroId)
				&& guild.Mercenaries.Count(m => m.OwnerId == role.DataId) < slots;
			if (!ok)
			{
				link.Send(Answer(OP_MERCENARY_REFUSED).Byte(MSG_FAIL));
				m_world.Log("guild: '{0}' cannot lend hero {1}", role.Name, heroId);
				return;
			}
			var mercenary = new Mercenary { HeroId = heroId, OwnerId = role.DataId };
			guild.Mercenaries.Add(mercenary);
			link.Send(WriteMercenary(Answer(OP_LEND), mercenary));
			m_world.Log("guild: '{0}' lends hero {1} to '{2}'", role.Name, heroId, guild.Name);
		}

		/// <summary>
		/// 30: sbyte 0 gold, 1 diamonds. Answer 30: sbyte the guild's level, int its experience, short the contribution
		/// given (IcMyGuildPanelManage.UpdateJuanXianInfo shows level and experience), after the money and
		/// contribution updates; a second donation the same day gets r2c_guild_command 39, int -2; too little money
		/// 91, sbyte Msg_Err_Gold / Msg_Err_Gem.
		/// </summary>
		void OnDonate(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			int type = request.ReadSByte();
			GuildData guild = GuildOf(role);
			if (guild == null) return;
			int today = World.Now / SECONDS_A_DAY;
			if (m_donateDay.TryGetValue(role.DataId, out int day) && day == today)
			{
				role.MapLink?.Send(new PacketWriter(R2C_GUILD).Byte(R2C_DONATE_FULL).Int(-2));
				return;
			}
			int exp;
			if (type == 0)
			{
				if (role.SaveAttrs[Role.SAVE_GOLD] < DONATE_GOLD)
				{
					link.Send(Answer(OP_GUILD_REFUSED).Byte(MSG_ERR_GOLD));
					return;
				}
				SetSave(role, Role.SAVE_GOLD, role.SaveAttrs[Role.SAVE_GOLD] - DONATE_GOLD);
				exp = DONATE_GOLD_EXP;
			}
			else
			{
				if (role.VipMoney < DONATE_DIAMONDS)
				{
					link.Send(Answer(OP_GUILD_REFUSED).Byte(MSG_ERR_GEM));
					return;
				}
				role.VipMoney -= DONATE_DIAMONDS;
				role.MapLink?.Send(new PacketWriter(R2C_VIP).Byte(ARV_UPDATE).Int(role.VipMoney).Int(0));
				exp = DONATE_DIAMONDS_EXP;
			}
			m_donateDay[role.DataId] = today;
			SetSave(role, SAVE_CONTRIBUTION, role.SaveAttrs[SAVE_CONTRIBUTION] + exp);
			AddLog(guild, LOG_DONATED, role.Name, exp.ToString());
			guild.Exp += exp;
			while (guild.Level <= m_levels.Count && m_levels[guild.Level - 1].Exp > 0 && guild.Exp >= m_levels[guild.Level - 1].Exp)
			{
				guild.Exp -= m_levels[guild.Level - 1].Exp;
				++guild.Level;
				AddLog(guild, LOG_LEVEL_UP, guild.Name, guild.Level.ToString());
			}
			link.Send(Answer(OP_DONATE).Byte(guild.Level).Int(guild.Exp).Short(exp));
			m_world.Log("guild: '{0}' donates to '{1}': level {2}, experience {3}", role.Name, guild.Name, guild.Level, guild.Exp);
		}

		/// <summary>
		/// 42. Answer l2c_new_2_even 42: int the guild holding the city (0 none), string its name, int the server second
		/// its next war starts (0 none). The stand-in's guilds fight no city wars: none holds it, no war is set.
		/// </summary>
		void OnCityInfo(Link link, PacketReader request)
		{
			link.Send(new PacketWriter(L2C_NEW_2_EVEN).Byte(OP_CITY_INFO).Int(0).String("").Int(0));
			m_world.Log("guild: the XinYang city is held by no guild");
		}
	}
}
