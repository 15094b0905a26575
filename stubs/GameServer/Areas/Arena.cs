// Stand-in game server, arena area: the arena ladder, its fights, records and rank awards, and the ranking lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServer
{
	/// <summary>
	/// The other players of the stand-in server: a few roles of a stand-in account, made once per run, so that
	/// the arena has opponents, the rankings have rows and the guilds have members before anyone else plays.
	/// They are never on line. Their fighting power is counted as the client counts a role's (the sum over
	/// its formation heroes of each attribute times its zhanlifen weight, in tenths).
	/// </summary>
	static class StandInPlayers
	{
		public const string ACCOUNT = "stand-in";
		public const int ATTR_ATTACK_MAGIC = 20, ATTR_ATTACK_PHYSICAL = 21;
		public const int SAVE_REPUTATION = 3;

		/// <summary>Name, role level, trial floor, reputation, formation heroes (type id, level).</summary>
		static readonly (string Name, int Level, int Floor, int Reputation, (int Type, int Level)[] Heroes)[] PLAYERS =
		{
			("Aldric", 32, 12, 800, new[] { (2003, 30), (2001, 30), (2002, 28) }),
			("Brienne", 27, 9, 500, new[] { (2001, 25), (2002, 24) }),
			("Cedric", 21, 6, 300, new[] { (2002, 20) }),
			("Dalia", 15, 3, 120, new[] { (2001, 14) }),
			("Edwin", 3, 1, 40, new[] { (2002, 1) }),
		};

		static readonly ConditionalWeakTable<World, Dictionary<int, int>> s_floors = new ConditionalWeakTable<World, Dictionary<int, int>>();
		static readonly ConditionalWeakTable<Tables, Dictionary<int, int>> s_weights = new ConditionalWeakTable<Tables, Dictionary<int, int>>();

		/// <summary>The stand-in players in the order above (best first), made on the first call of a run.</summary>
		public static List<Role> Get(World world)
		{
			Account account = world.FindAccount(ACCOUNT);
			if (account != null) return account.Roles.AsEnumerable().Reverse().ToList();
			account = world.AddAccount(ACCOUNT, "");
			var floors = s_floors.GetOrCreateValue(world);
			foreach (var player in PLAYERS)
			{
				RoleType type = world.Tables.Roles.FirstOrDefault(r => !r.Recruitable && r.Metier != 0);
				var role = new Role
				{
					Account = account, DataId = world.NewDataId(), Name = player.Name, TypeId = type != null ? type.TypeId : 0,
					CreateTime = World.Now, MapId = world.Tables.Maps.Where(m => m.Type == MapRow.TYPE_CITY).Select(m => m.Id).FirstOrDefault(),
				};
				role.Attrs[Role.ATTR_LEVEL] = player.Level;
				role.SaveAttrs[SAVE_REPUTATION] = player.Reputation;
				int place = 0;
				foreach ((int heroType, int heroLevel) in player.Heroes)
					role.Heroes.Add(NewHero(world, heroType, heroLevel, place++));
				floors[role.DataId] = player.Floor;
				world.AddRole(role);
			}
			return Get(world);
		}

		/// <summary>
		/// A hero of the type at the level, in formation place zhen: its table hp plus 60 a level above the first,
		/// and 10 attack of each kind a level above the first.
		/// </summary>
		static Hero NewHero(World world, int typeId, int level, int zhen)
		{
			RoleType type = world.Tables.FindRole(typeId);
			var hero = new Hero { DataId = world.NewDataId(), TypeId = typeId, Zhen = zhen };
			int hp = (type != null ? type.MaxHp : 100) + 60 * (level - 1);
			hero.Attrs[Role.ATTR_LEVEL] = level;
			hero.Attrs[Role.ATTR_MAX_HP] = hp;
			hero.Attrs[Role.ATTR_HP] = hp;
			hero.Attrs[ATTR_ATTACK_MAGIC] = 10 * (level - 1);
			hero.Attrs[ATTR_ATTACK_PHYSICAL] = 10 * (level - 1);
			return hero;
		}

		/// <summary>The highest trial floor the role reached (the stand-in players' own; 0 for the others).</summary>
		public static int TrialFloor(World world, Role role)
		{
			return s_floors.GetOrCreateValue(world).TryGetValue(role.DataId, out int floor) ? floor : 0;
		}

		/// <summary>The role's formation heroes (places 0 to 2), in place order.</summary>
		public static List<Hero> Formation(Role role)
		{
			return role.Heroes.Where(h => h.Zhen >= 0 && h.Zhen < 3).OrderBy(h => h.Zhen).ToList();
		}

		/// <summary>The type id shown for a role: its first formation hero's, or the role's own when it has none.</summary>
		public static int ShownType(Role role)
		{
			Hero first = Formation(role).FirstOrDefault();
			return first != null ? first.TypeId : role.TypeId;
		}

		public static int HeroLevel(Hero hero)
		{
			return hero.Attrs.TryGetValue(Role.ATTR_LEVEL, out int level) ? level : 1;
		}

		/// <summary>A hero's fighting power: each attribute times its weight in zhanlifen.csv, divided by 10.</summary>
		public static int HeroPower(World world, Hero hero)
		{
			Dictionary<int, int> weights = s_weights.GetValue(world.Tables, tables => tables.Rows("zhanlifen").ToDictionary(row => int.Parse(row[0]), row => int.Parse(row[1])));
			int sum = 0;
			foreach (var attr in hero.Attrs)
				if (weights.TryGetValue(attr.Key, out int weight)) sum += attr.Value * weight;
			return sum / 10;
		}

		/// <summary>A role's fighting power: the sum of its formation heroes'.</summary>
		public static int Power(World world, Role role)
		{
			return Formation(role).Sum(h => HeroPower(world, h));
		}
	}

	/// <summary>
	/// The arena (jingjichang) and the ranking lists, on the login link's event command 1102 (sbyte code, then the
	/// code's words; each answered by l2c_even under the same code) and the arena command 1104:
	/// 10 the opponents (sbyte 0), or buy off the challenge cooldown (sbyte 1, 50 diamonds); 11 challenge (int rank,
	/// int data id); 13 the fight records; 15 take the rank award (int rank); 1104 code 16 look at a player (int
	/// data id); 106 a ranking list (sbyte kind 0 level, 1 power, 2 arena, 3 trial, 5 reputation); -74 and -73
	/// the realm-war and famous-player lists (sbyte realm).
	/// Rules: a role joins the ladder at the bottom when it first loads a map (or asks the arena first); it may
	/// challenge 5 times a day (the value 8/1 the client reads), not while the cooldown of 600 seconds after a fight
	/// runs, and only the players it is offered; a challenge is refused (EEV_PVP_OUT_RANGE) when the rank asked for is no longer that player's. The fight is on arena map
	/// 3001: the role is sent there (r2c_dungeon eEnter with the opponent's heroes) and, once it has loaded the
	/// map, the fight is decided by fighting power (the challenger wins when its power is at least the
	/// opponent's); a winner ranked below its opponent takes the opponent's rank and the opponent takes the
	/// winner's. A win gives 1000 gold, 20 honour and 60 experience to each formation hero; a loss 400, 5 and 20.
	/// The rank award (pvpaward.csv: the bracket holding the rank) can be taken once a day, for the rank the
	/// role holds (Msg_Err_PvpRankChange otherwise).
	/// </summary>
	public sealed class Arena : IArea
	{
		const short CMD_EVEN = 1102, CMD_PVP = 1104;
		const sbyte EEV_PVP_LEVEL = 10, EEV_PVP_FIGHT_INFO = 11, EEV_PVP_LIST = 12, EEV_PVP_ADD = 13, EEV_PVP_OUT_RANGE = 14;
		const sbyte EEV_PVP_RANK_CHANGE = 15, EEV_CHECK_PVP_INFO = 16, EEV_RANK_AWEAR = 106, EEV_PK_LIST = -74, EEV_FAMOUS_LIST = -73;
		/// <summary>The word of code 10 that buys off the cooldown (0 only asks for the opponents).</summary>
		const sbyte PVP_BUY_DOWN_TIME = 1;

		const short L2C_EVEN = 2045, R2C_EVEN = 2009, R2C_VIP = 2010, R2C_UPDATE_ATTR = 2005, R2C_DUNGEON = 2022;
		/// <summary>r2c_even codes: 86 one value (sbyte type, sbyte sub type, int), 87 a count-down (sbyte EPlayerTime, int seconds), 88 one save attribute (sbyte index, int).</summary>
		const sbyte EVEN_VALUE = 86, EVEN_DOWN_TIME = 87, EVEN_SAVE_ATTR = 88;
		const sbyte ARV_UPDATE = 1, ESA_SET_FIGHT = 3, DUNGEON_ENTER = 1, DUNGEON_PVP_RESULT = 9;

		/// <summary>EToClientMsg numbers.</summary>
		const sbyte MSG_OK = 0, MSG_ERR_ALREADY_GET = 31, MSG_ERR_RANK_CHANGE = 33, MSG_ERR_PVP = 40, MSG_ERR_PVP_TIME = 41, MSG_FAIL = 44;

		/// <summary>The value (type 8 daily deeds, sub type 1) of the challenges left today; EPlayerTime_Pvp.</summary>
		const int DAILY_TYPE = 8, DAILY_PVP = 1, TIME_PVP = 0;
		public const int DAILY_CHALLENGES = 5, COOLDOWN_SECONDS = 600, BUY_COOLDOWN_DIAMONDS = 50;
		const int OPPONENTS = 4, MAX_RECORDS = 20, MAX_RANK_ROWS = 20, MAP_TYPE_ARENA = 3;
		public const int SAVE_HONOUR = 15, SAVE_BEST_RANK = 14;
		const int WIN_GOLD = 1000, WIN_HONOUR = 20, WIN_EXP = 60, LOSS_GOLD = 400, LOSS_HONOUR = 5, LOSS_EXP = 20;
		const int SECONDS_A_DAY = 86400;
		/// <summary>The client reads the two links in turn: a list sent with the map link's news would be read first.</summary>
		const double LIST_AFTER_COOLDOWN_SECONDS = 0.2;

		/// <summary>One fight of a role's record, as stJiLuData reads it.</summary>
		sealed class Record
		{
			public bool Win;
			public int Change, Level, TypeId, Time;
			public string Name;
		}

		/// <summary>What the arena keeps of a role besides its place on the ladder.</summary>
		sealed class State
		{
			public int Wins, Day = -1, AwardDay = -1, CooldownEnd;
			/// <summary>The player of the challenge under way (0 none), fought once the role is on the arena map.</summary>
			public int OpponentId;
			public List<Record> Records = new List<Record>();
		}

		/// <summary>A rank award bracket of pvpaward.csv.</summary>
		sealed class Award
		{
			public int Best, Worst, Diamonds, Gold, Honour;
			public List<(int Id, int Count)> Items = new List<(int, int)>();
		}

		World m_world;
		/// <summary>Data ids by rank: the first holds rank 1.</summary>
		readonly List<int> m_ladder = new List<int>();
		readonly Dictionary<int, State> m_states = new Dictionary<int, State>();
		readonly List<Award> m_awards = new List<Award>();
		int m_arenaMap, m_fights;

		public void Register(Router router, World world)
		{
			m_world = world;
			foreach (Role player in StandInPlayers.Get(world)) Join(player);
			foreach (string[] row in world.Tables.Rows("pvpaward"))
			{
				int[] n = row.Select(c => int.Parse(c.Trim())).ToArray();
				var award = new Award { Best = n[0], Worst = n[1], Diamonds = n[2], Gold = n[3], Honour = n[4] };
				for (int i = 5; i + 1 < n.Length; i += 2)
					if (n[i] > 0) award.Items.Add((n[i], n[i + 1]));
				m_awards.Add(award);
			}
			m_arenaMap = world.Tables.Maps.Where(m => m.Type == MAP_TYPE_ARENA).Select(m => m.Id).FirstOrDefault();

			router.On(CMD_EVEN, EEV_PVP_LEVEL, OnOpponents);
			router.On(CMD_EVEN, EEV_PVP_FIGHT_INFO, OnChallenge);
			router.On(CMD_EVEN, EEV_PVP_ADD, OnRecords);
			router.On(CMD_EVEN, EEV_PVP_RANK_CHANGE, OnRankAward);
			router.On(CMD_PVP, EEV_CHECK_PVP_INFO, OnLook);
			router.On(CMD_EVEN, EEV_RANK_AWEAR, OnRanking);
			router.On(CMD_EVEN, EEV_PK_LIST, (link, request) => OnPkList(link, EEV_PK_LIST));
			router.On(CMD_EVEN, EEV_FAMOUS_LIST, (link, request) => OnPkList(link, EEV_FAMOUS_LIST));
			world.MapLoaded += OnMapLoaded;
		}

		/// <summary>The role a login link plays, or null; the link is kept as the role's, for the answers that come later.</summary>
		Role RoleOf(Link link)
		{
			Role role = link.Account == null ? null : m_world.FindRole(link.Account.ChosenRoleId);
			if (role != null) m_loginLinks[role.DataId] = link;
			return role;
		}

		/// <summary>The role's arena rank, 0 when it is not on the ladder.</summary>
		public int RankOf(Role role)
		{
			return m_ladder.IndexOf(role.DataId) + 1;
		}

		State StateOf(Role role)
		{
			if (!m_states.TryGetValue(role.DataId, out State state)) m_states[role.DataId] = state = new State();
			return state;
		}

		/// <summary>Puts the role on the ladder at the bottom (once) and starts its day: the challenges of a new day.</summary>
		void Join(Role role)
		{
			State state = StateOf(role);
			if (RankOf(role) == 0)
			{
				m_ladder.Add(role.DataId);
				SetSave(role, SAVE_BEST_RANK, m_ladder.Count);
			}
			int today = World.Now / SECONDS_A_DAY;
			if (state.Day != today)
			{
				state.Day = today;
				SetValue(role, DAILY_TYPE, DAILY_PVP, DAILY_CHALLENGES);
			}
		}

		/// <summary>Sets a value (IcPlayer.GetDoEven) and tells the role's client (r2c_even 86).</summary>
		static void SetValue(Role role, int type, int sub, int value)
		{
			role.Values[(type, sub)] = value;
			role.MapLink?.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(type).Byte(sub).Int(value));
		}

		/// <summary>Sets a save attribute and tells the role's client (r2c_even 88).</summary>
		static void SetSave(Role role, int index, int value)
		{
			role.SaveAttrs[index] = value;
			role.MapLink?.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_SAVE_ATTR).Byte(index).Int(value));
		}

		int Cooldown(Role role)
		{
			return Math.Max(0, StateOf(role).CooldownEnd - World.Now);
		}

		/// <summary>
		/// The players a role at this rank may challenge: the OPPONENTS ranks just above it, or, when fewer are
		/// above, the best ranks other than its own.
		/// </summary>
		List<int> Opponents(int rank)
		{
			int first = Math.Max(1, rank - OPPONENTS);
			var ranks = Enumerable.Range(first, Math.Min(OPPONENTS, m_ladder.Count)).ToList();
			if (ranks.Contains(rank))
			{
				ranks.Remove(rank);
				if (ranks.Count < OPPONENTS && first + OPPONENTS <= m_ladder.Count) ranks.Add(first + OPPONENTS);
			}
			return ranks.Where(r => r >= 1 && r <= m_ladder.Count).ToList();
		}

		/// <summary>
		/// 1102 code 10: sbyte 0 the opponents; sbyte 1 buys off a running challenge cooldown for 50 diamonds (when
		/// the role has them; r2c_vip and r2c_even 87 tell it), the list coming a little later. Answer, l2c_even 10: int the
		/// role's rank, sbyte count, count x (int data id, string name, short level, int rank, int fighting power,
		/// int shown hero type id).
		/// </summary>
		void OnOpponents(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			int what = request.ReadSByte();
			Join(role);
			if (what == PVP_BUY_DOWN_TIME && Cooldown(role) > 0)
			{
				if (role.VipMoney < BUY_COOLDOWN_DIAMONDS)
				{
					m_world.Log("arena: '{0}' cannot buy off the cooldown ({1} diamonds)", role.Name, role.VipMoney);
				}
				else
				{
					role.VipMoney -= BUY_COOLDOWN_DIAMONDS;
					role.MapLink?.Send(new PacketWriter(R2C_VIP).Byte(ARV_UPDATE).Int(role.VipMoney).Int(0));
					StateOf(role).CooldownEnd = 0;
					role.MapLink?.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_DOWN_TIME).Byte(TIME_PVP).Int(0));
					m_world.Log("arena: '{0}' bought off the cooldown, {1} diamonds left", role.Name, role.VipMoney);
				}
			}
			if (what == PVP_BUY_DOWN_TIME)
			{
				// The panel reads the cooldown when the list comes: the list follows the map link's cooldown news.
				m_world.Later(LIST_AFTER_COOLDOWN_SECONDS, () => SendOpponents(link, role));
				return;
			}
			SendOpponents(link, role);
		}

		void SendOpponents(Link link, Role role)
		{
			int rank = RankOf(role);
			var answer = new PacketWriter(L2C_EVEN).Byte(EEV_PVP_LEVEL).Int(rank);
			List<int> ranks = Opponents(rank);
			answer.Byte(ranks.Count);
			foreach (int r in ranks)
			{
				Role other = m_world.FindRole(m_ladder[r - 1]);
				answer.Int(other.DataId).String(other.Name).Short(other.Level).Int(r).Int(StandInPlayers.Power(m_world, other)).Int(StandInPlayers.ShownType(other));
			}
			link.Send(answer);
			m_world.Log("arena: '{0}' rank {1}, opponents at {2}", role.Name, rank, string.Join(" ", ranks));
		}

		/// <summary>
		/// 1102 code 11: int rank, int data id. Refused when no challenge is left today or the cooldown runs (the
		/// client checks both first; l2c_even 15 with the reason), or, when that rank is no longer the player's,
		/// answered l2c_even 14: int rank, string its holder's name, int its holder's power. Otherwise one
		/// challenge is used, l2c_even 11 answers (int the role's rank, int the fight's number) and the role is
		/// sent to the arena map with the opponent's formation heroes (r2c_dungeon eEnter: short map id, sbyte
		/// count, count x (int data id, short type id, short level, short x, short z)).
		/// </summary>
		void OnChallenge(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			int rank = request.ReadInt();
			int dataId = request.ReadInt();
			Join(role);
			State state = StateOf(role);
			int left = role.Values.TryGetValue((DAILY_TYPE, DAILY_PVP), out int n) ? n : 0;
			string refusal = left < 1 ? "no challenge left" : Cooldown(role) > 0 ? "cooldown" : role.MapLink == null ? "not on a map" : null;
			if (refusal != null)
			{
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PVP_RANK_CHANGE).Byte(left < 1 ? MSG_ERR_PVP : Cooldown(role) > 0 ? MSG_ERR_PVP_TIME : MSG_FAIL));
				m_world.Log("arena: challenge of '{0}' refused: {1}", role.Name, refusal);
				return;
			}
			int myRank = RankOf(role);
			if (rank < 1 || rank > m_ladder.Count || m_ladder[rank - 1] != dataId || rank == myRank || !Opponents(myRank).Contains(rank))
			{
				Role holder = rank >= 1 && rank <= m_ladder.Count ? m_world.FindRole(m_ladder[rank - 1]) : null;
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PVP_OUT_RANGE).Int(rank).String(holder != null ? holder.Name : "").Int(holder != null ? StandInPlayers.Power(m_world, holder) : 0));
				m_world.Log("arena: '{0}' challenges rank {1} (data id {2}): out of range", role.Name, rank, dataId);
				return;
			}
			Role opponent = m_world.FindRole(dataId);
			SetValue(role, DAILY_TYPE, DAILY_PVP, left - 1);
			state.OpponentId = dataId;
			link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PVP_FIGHT_INFO).Int(myRank).Int(++m_fights));
			List<Hero> heroes = StandInPlayers.Formation(opponent);
			var enter = new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_ENTER).Short(m_arenaMap).Byte(heroes.Count);
			for (int i = 0; i < heroes.Count; ++i)
				enter.Int(heroes[i].DataId).Short(heroes[i].TypeId).Short(StandInPlayers.HeroLevel(heroes[i])).Short(2 * i - 2).Short(4);
			role.MapLink.Send(enter);
			m_world.Log("arena: '{0}' (rank {1}) challenges '{2}' (rank {3}), fight {4}, {5} left today", role.Name, myRank, opponent.Name, rank, m_fights, left - 1);
		}

		/// <summary>
		/// A role that has loaded a map is on the ladder and has today's challenges (Join). When it is on the arena
		/// map with a challenge pending, the fight is decided and its end sent,
		/// r2c_dungeon 9: sbyte 1 won / 0 lost, int the role's rank, int gold, int honour, int experience of each
		/// formation hero; the gold, honour, best rank, heroes' experience and the cooldown go with it, and the
		/// new record (l2c_even 12) on the login link.
		/// </summary>
		void OnMapLoaded(Link link, Role role, int mapId)
		{
			Join(role);
			if (mapId != m_arenaMap || !m_states.TryGetValue(role.DataId, out State state) || state.OpponentId == 0) return;
			Role opponent = m_world.FindRole(state.OpponentId);
			state.OpponentId = 0;
			if (opponent == null) return;
			int myPower = StandInPlayers.Power(m_world, role), theirPower = StandInPlayers.Power(m_world, opponent);
			bool win = myPower >= theirPower;
			int oldRank = RankOf(role), theirRank = RankOf(opponent);
			if (win && theirRank < oldRank)
			{
				m_ladder[theirRank - 1] = role.DataId;
				m_ladder[oldRank - 1] = opponent.DataId;
			}
			int newRank = RankOf(role), change = oldRank - newRank;
			if (win) ++state.Wins;
			AddRecord(role, new Record { Win = win, Change = change, Name = opponent.Name, Level = opponent.Level, TypeId = StandInPlayers.ShownType(opponent), Time = World.Now });
			AddRecord(opponent, new Record { Win = !win, Change = -change, Name = role.Name, Level = role.Level, TypeId = StandInPlayers.ShownType(role), Time = World.Now });
			if (newRank < role.SaveAttrs[SAVE_BEST_RANK] || role.SaveAttrs[SAVE_BEST_RANK] == 0) SetSave(role, SAVE_BEST_RANK, newRank);

			int gold = win ? WIN_GOLD : LOSS_GOLD, honour = win ? WIN_HONOUR : LOSS_HONOUR, exp = win ? WIN_EXP : LOSS_EXP;
			SetSave(role, Role.SAVE_GOLD, role.SaveAttrs[Role.SAVE_GOLD] + gold);
			SetSave(role, SAVE_HONOUR, role.SaveAttrs[SAVE_HONOUR] + honour);
			foreach (Hero hero in StandInPlayers.Formation(role))
			{
				hero.Attrs[Role.ATTR_EXP] = (hero.Attrs.TryGetValue(Role.ATTR_EXP, out int had) ? had : 0) + exp;
				link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ESA_SET_FIGHT).Int(hero.DataId).Byte(Role.ATTR_EXP).Int(hero.Attrs[Role.ATTR_EXP]));
			}
			state.CooldownEnd = World.Now + COOLDOWN_SECONDS;
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_DOWN_TIME).Byte(TIME_PVP).Int(COOLDOWN_SECONDS));
			link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_PVP_RESULT).Byte(win ? 1 : 0).Int(newRank).Int(gold).Int(honour).Int(exp));
			Link login = FindLoginLink(role);
			login?.Send(WriteRecord(new PacketWriter(L2C_EVEN).Byte(EEV_PVP_LIST), state.Records[0]));
			m_world.Log("arena: '{0}' (power {1}) {2} '{3}' (power {4}): rank {5} -> {6}", role.Name, myPower, win ? "beats" : "loses to", opponent.Name, theirPower, oldRank, newRank);
		}

		/// <summary>The login link of the role's account, where the arena's answers go; null when none is open.</summary>
		Link FindLoginLink(Role role)
		{
			return m_loginLinks.TryGetValue(role.DataId, out Link link) && link.IsOpen ? link : null;
		}

		readonly Dictionary<int, Link> m_loginLinks = new Dictionary<int, Link>();

		void AddRecord(Role role, Record record)
		{
			List<Record> records = StateOf(role).Records;
			records.Insert(0, record);
			if (records.Count > MAX_RECORDS) records.RemoveAt(records.Count - 1);
		}

		/// <summary>A record as stJiLuData.ReadCmd reads it: sbyte won, int rank change, string name, short level, int type id, int time.</summary>
		static PacketWriter WriteRecord(PacketWriter p, Record record)
		{
			return p.Byte(record.Win ? 1 : 0).Int(record.Change).String(record.Name).Short(record.Level).Int(record.TypeId).Int(record.Time);
		}

		/// <summary>1102 code 13: the role's records, newest first. Answer, l2c_even 13: sbyte count, count x record.</summary>
		void OnRecords(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			Join(role);
			List<Record> records = StateOf(role).Records;
			var answer = new PacketWriter(L2C_EVEN).Byte(EEV_PVP_ADD).Byte(records.Count);
			foreach (Record record in records) WriteRecord(answer, record);
			link.Send(answer);
			m_world.Log("arena: '{0}' reads {1} records", role.Name, records.Count);
		}

		/// <summary>The award bracket holding the rank, or null.</summary>
		Award AwardOf(int rank)
		{
			return m_awards.FirstOrDefault(a => rank >= a.Best && rank <= a.Worst);
		}

		/// <summary>
		/// 1102 code 15: int the rank the client shows. Answer, l2c_even 15: sbyte Msg_Err_PvpRankChange when the
		/// role's rank is another, Msg_Err_IsAlreadyGet when it took today's award, Msg_Fail when no bracket holds
		/// its rank or the items do not fit the bag; else OK, with the bracket's diamonds, gold, honour and items.
		/// </summary>
		void OnRankAward(Link link, PacketReader request)
		{
			Role role = RoleOf(link);
			if (role == null) return;
			int rank = request.ReadInt();
			Join(role);
			State state = StateOf(role);
			int today = World.Now / SECONDS_A_DAY;
			Award award = AwardOf(RankOf(role));
			sbyte result = rank != RankOf(role) ? MSG_ERR_RANK_CHANGE : state.AwardDay == today ? MSG_ERR_ALREADY_GET : award == null ? MSG_FAIL : MSG_OK;
			if (result == MSG_OK)
			{
				var before = role.Bag.Select(i => (Item: i, i.Count)).ToList();
				foreach ((int id, int count) in award.Items)
				{
					if (!role.AddItem(m_world, id, count))
					{
						result = MSG_FAIL;
						break;
					}
				}
				if (result != MSG_OK)
				{
					role.Bag.Clear();
					foreach (var had in before)
					{
						had.Item.Count = had.Count;
						role.Bag.Add(had.Item);
					}
				}
			}
			if (result == MSG_OK)
			{
				state.AwardDay = today;
				role.VipMoney += award.Diamonds;
				role.MapLink?.Send(new PacketWriter(R2C_VIP).Byte(ARV_UPDATE).Int(role.VipMoney).Int(0));
				SetSave(role, Role.SAVE_GOLD, role.SaveAttrs[Role.SAVE_GOLD] + award.Gold);
				SetSave(role, SAVE_HONOUR, role.SaveAttrs[SAVE_HONOUR] + award.Honour);
				if (award.Items.Count > 0) role.MapLink?.Send(Enter.WriteBag(role));
			}
			link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PVP_RANK_CHANGE).Byte(result));
			m_world.Log("arena: '{0}' asks the award of rank {1} (holds {2}): {3}", role.Name, rank, RankOf(role), result);
		}

		/// <summary>
		/// 1104 code 16: int data id. Answer, l2c_even 16: sbyte OK, then int data id, string name, short level, int
		/// rank, int wins, int power, int shown hero type id, string guild name, sbyte heroes, heroes x (int type id,
		/// short level); or sbyte Msg_Fail alone for an unknown player.
		/// </summary>
		void OnLook(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role other = m_world.FindRole(dataId);
			if (other == null)
			{
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_CHECK_PVP_INFO).Byte(MSG_FAIL));
				return;
			}
			var answer = new PacketWriter(L2C_EVEN).Byte(EEV_CHECK_PVP_INFO).Byte(MSG_OK);
			answer.Int(other.DataId).String(other.Name).Short(other.Level).Int(RankOf(other)).Int(StateOf(other).Wins);
			answer.Int(StandInPlayers.Power(m_world, other)).Int(StandInPlayers.ShownType(other)).String(other.GuildName ?? "");
			List<Hero> heroes = StandInPlayers.Formation(other);
			answer.Byte(heroes.Count);
			foreach (Hero hero in heroes) answer.Int(hero.TypeId).Short(StandInPlayers.HeroLevel(hero));
			link.Send(answer);
			m_world.Log("arena: look at '{0}'", other.Name);
		}

		/// <summary>
		/// 1102 code 106: sbyte kind. Answer, l2c_even 106: sbyte kind, int the role's place (0 when not listed),
		/// short count, count x row (at most 20), best first. Kind 2, the arena ladder: string name, string guild,
		/// int shown type id, int level, int power, int arena wins; the others: string name, string guild, int
		/// shown type id, int level, int experience, int power, int trial floor, int reputation, ordered by level
		/// (and experience) for 0, power for 1, trial floor (and power) for 3, reputation for 5.
		/// </summary>
		void OnRanking(Link link, PacketReader request)
		{
			Role me = RoleOf(link);
			int kind = request.ReadSByte();
			IEnumerable<Role> all = m_world.Roles;
			List<Role> order;
			switch (kind)
			{
				case 0: order = all.OrderByDescending(r => r.Level).ThenByDescending(Exp).ThenBy(r => r.DataId).ToList(); break;
				case 2: order = m_ladder.Select(id => m_world.FindRole(id)).ToList(); break;
				case 3: order = all.OrderByDescending(r => StandInPlayers.TrialFloor(m_world, r)).ThenByDescending(r => StandInPlayers.Power(m_world, r)).ThenBy(r => r.DataId).ToList(); break;
				case 5: order = all.OrderByDescending(r => r.SaveAttrs[StandInPlayers.SAVE_REPUTATION]).ThenBy(r => r.DataId).ToList(); break;
				default: order = all.OrderByDescending(r => StandInPlayers.Power(m_world, r)).ThenBy(r => r.DataId).ToList(); break;
			}
			int mine = me == null ? 0 : order.IndexOf(me) + 1;
			var answer = new PacketWriter(L2C_EVEN).Byte(EEV_RANK_AWEAR).Byte(kind).Int(mine);
			List<Role> rows = order.Take(MAX_RANK_ROWS).ToList();
			answer.Short(rows.Count);
			foreach (Role r in rows)
			{
				answer.String(r.Name).String(r.GuildName ?? "").Int(StandInPlayers.ShownType(r)).Int(r.Level);
				if (kind == 2)
					answer.Int(StandInPlayers.Power(m_world, r)).Int(StateOf(r).Wins);
				else
					answer.Int(Exp(r)).Int(StandInPlayers.Power(m_world, r)).Int(StandInPlayers.TrialFloor(m_world, r)).Int(r.SaveAttrs[StandInPlayers.SAVE_REPUTATION]);
			}
			link.Send(answer);
			m_world.Log("ranking {0}: {1} rows, '{2}' at {3}", kind, rows.Count, me != null ? me.Name : "", mine);
		}

		static int Exp(Role role)
		{
			return role.Attrs.TryGetValue(Role.ATTR_EXP, out int exp) ? exp : 0;
		}

		/// <summary>
		/// 1102 code -74 (realm war and cross-server) or -73 (famous players): sbyte realm. The stand-in has one
		/// realm and one server: the players by power. Answer, l2c_even with the same code: int the role's place,
		/// sbyte count, count x (string name, int power, sbyte heroes, heroes x (int type id, short level)).
		/// </summary>
		void OnPkList(Link link, sbyte code)
		{
			Role me = RoleOf(link);
			List<Role> order = m_world.Roles.OrderByDescending(r => StandInPlayers.Power(m_world, r)).ThenBy(r => r.DataId).ToList();
			List<Role> rows = order.Take(MAX_RANK_ROWS).ToList();
			var answer = new PacketWriter(L2C_EVEN).Byte(code).Int(me == null ? 0 : order.IndexOf(me) + 1).Byte(rows.Count);
			foreach (Role r in rows)
			{
				List<Hero> heroes = StandInPlayers.Formation(r);
				answer.String(r.Name).Int(StandInPlayers.Power(m_world, r)).Byte(heroes.Count);
				foreach (Hero hero in heroes) answer.Int(hero.TypeId).Short(StandInPlayers.HeroLevel(hero));
			}
			link.Send(answer);
			m_world.Log("ranking {0}: {1} rows", code, rows.Count);
		}
	}
}
