// Stand-in game server, fight and maps area: the world map's levels (enter, a plain fight the server plays, the
// stars and awards of a win), the settlement's card, the sweep of a cleared level and the chapter boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The dungeon command 1112 of the world map's levels (IcSceneManager, IcCombatSettlementCardUI, IcWorldMap):
	/// code 1 enter a level (short map id, sbyte again), answered by r2c_dungeon eEnter with the level's monsters,
	/// then a plain fight the server plays a round a second (r2c_fight_hp, r2c_killed) from the heroes' and the
	/// monsters' attributes, ended by a win (the level's stars r2c_update_attr 67, gold in the save attributes,
	/// hero experience r2c_update_attr 35 / 43, then r2c_dungeon 50) or a loss (r2c_even 112, short 0); code 2
	/// leave the level; code 4 the escort's skip (the boss's kill); code 5 the settlement's card (r2c_dungeon 5 and
	/// the item given); code 6 sweep a level won with three stars (short map id, sbyte sweeps; r2c_dungeon 7); code 8
	/// a land's box (short land id, sbyte box; r2c_dungeon 8). The levels are the map table's rows that the world map
	/// table puts on a land, and the activity maps of the map table (expedition, trial, treasure cave, escort).
	/// Also: a land's secret realm (977 code 6, explore: the realm's next fight, paid with endurance, played when
	/// the client's map of it loads its wave, code 3; 977 code 1 a fight won played again), the weekly
	/// challenge (1106: match a stand-in player, pick heroes round by round, then fight on the challenge map), the
	/// expedition (977 code 3 begin a stage, fought on its map; code 2 reset), a team boss's map, the fight screen's
	/// chat line (channel 5) and the way back from a fight map (code 2 leave).
	/// </summary>
	sealed class Fight : IArea
	{
		const short CMD_DUNGEON = 1112;
		const sbyte DUNGEON_ENTER = 1, DUNGEON_LEAVE = 2, DUNGEON_KILL = 4, DUNGEON_CARD = 5, DUNGEON_SWEEP = 6, DUNGEON_BOX = 8;

		const short R2C_UPDATE_ATTR = 2005, R2C_EVEN = 2009, R2C_DUNGEON = 2022, R2C_FIGHT_HP = 2036, R2C_KILLED = 2038;
		const short R2C_NEW_2_EVEN = 2043, R2C_CHALLENGE = 2051, L2C_CHAT = 2026;
		/// <summary>r2c_dungeon 51: the role goes back to the city (CNetReceiver: IcSceneManager.ReturnToCity).</summary>
		const sbyte DUNGEON_TO_CITY = 51;
		/// <summary>r2c_update_attr: all save attributes, every level's stars, one level's stars.</summary>
		const sbyte ATTR_SAVE_ALL = 2, ATTR_STAR_ALL = 66, ATTR_STAR_ONE = 67;
		/// <summary>r2c_dungeon: enter, enter a client map, refused (sbyte EToClientMsg), card, sweep, box, won (sbyte stars, short seconds).</summary>
		const sbyte DUNGEON_ENTERED = 1, DUNGEON_ENTERED_CLIENT = 2, DUNGEON_FAIL = 3, DUNGEON_CARD_RESULT = 5, DUNGEON_SWEEP_RESULT = 7, DUNGEON_BOX_RESULT = 8, DUNGEON_WON = 50;
		/// <summary>
		/// r2c_even 112, short 0: the fight is lost (the revive choice); r2c_even 4: the heroes' hp (IcPlayer.UpLineHp);
		/// r2c_even 2: a team fight ends (sbyte 1 won, short seconds).
		/// </summary>
		const sbyte EVEN_FIGHT_LOST = 112, EVEN_LINE_HP = 4, EVEN_TEAM_FIGHT_END = 2;
		/// <summary>1009 code 18: a team fight settlement's card (IcCombatSettlementCardUI.SendGetTeamCardAward).</summary>
		const short CMD_TEAM_DUNGEON = 1009;
		const sbyte TEAM_CARD = 18;
		/// <summary>EToClientMsg: OK, the card drawn, the box already taken, no attempts left today, too few stars, failed.</summary>
		const sbyte MSG_OK = 0, MSG_CARD = 1, MSG_TAKEN = 31, MSG_NO_NUM = 35, MSG_STARS = 55, MSG_FAIL = 44;

		/// <summary>The save attribute whose bit (land - 1) * 3 + box marks a box taken.</summary>
		const int SAVE_BOXES = 11;
		const int BOXES = 3, MAX_STARS = 3;
		/// <summary>Seconds from the enter answer to the first round, and between rounds; rounds before a draw counts as lost.</summary>
		const double FIRST_ROUND = 2, ROUND = 1;
		const int MAX_ROUNDS = 30;

		World m_world;
		/// <summary>Land id to its level maps (the world map table), and to its boxes (stars, gold, three items).</summary>
		readonly Dictionary<int, List<int>> m_lands = new Dictionary<int, List<int>>();
		readonly Dictionary<int, Box[]> m_boxes = new Dictionary<int, Box[]>();
		/// <summary>Role data id to its levels' stars and today's wins (map id to (stars, wins)).</summary>
		readonly Dictionary<int, Dictionary<int, (int Stars, int Wins)>> m_stars = new Dictionary<int, Dictionary<int, (int, int)>>();
		/// <summary>Role data id to the fight it is in (null when none), and the card it may still draw (map id, 0 none).</summary>
		readonly Dictionary<int, Battle> m_battles = new Dictionary<int, Battle>();
		readonly Dictionary<int, int> m_cards = new Dictionary<int, int>();

		sealed class Box
		{
			public int Stars, Gold;
			public List<(int Item, int Count)> Items = new List<(int, int)>();
		}

		/// <summary>One fighter of a plain fight: data id, hp, the damage of its hit.</summary>
		sealed class Fighter
		{
			public int DataId, MaxHp, Hp, Damage;
			public Hero Hero;
		}

		sealed class Battle
		{
			public MapRow Map;
			public List<Fighter> Heroes = new List<Fighter>(), Monsters = new List<Fighter>();
			public int Rounds;
			public bool Over;
			/// <summary>A challenge fight: it counts no level star, a challenge is spent instead.</summary>
			public bool Challenge;
			/// <summary>A secret realm's fight (realm id, fight index; realm 0 none): it counts no level star, the realm's fight instead.</summary>
			public int Realm, RealmFight;
			/// <summary>An expedition's stage: it counts no level star, the stage instead, and its hp carry on.</summary>
			public bool Expedition;
			/// <summary>A team boss's fight: it counts no level star and ends on r2c_even 2.</summary>
			public bool Team;
		}

		/// <summary>Role data id to the last map it loaded.</summary>
		readonly Dictionary<int, int> m_onMap = new Dictionary<int, int>();

		public void Register(Router router, World world)
		{
			m_world = world;
			LoadLands();
			router.On(CMD_DUNGEON, DUNGEON_ENTER, OnEnter);
			router.On(CMD_DUNGEON, DUNGEON_LEAVE, OnLeave);
			router.On(CMD_DUNGEON, DUNGEON_KILL, OnKill);
			router.On(CMD_DUNGEON, DUNGEON_CARD, OnCard);
			router.On(CMD_TEAM_DUNGEON, TEAM_CARD, OnCard);
			router.On(CMD_DUNGEON, DUNGEON_SWEEP, OnSweep);
			router.On(CMD_DUNGEON, DUNGEON_BOX, OnBox);
			router.On(CMD_MAP_EVENT, EV_MIJINGINFO, OnMiJing);
			router.On(CMD_MAP_EVENT, EMET_MIJING_RESULT, OnMiJingAgain);
			router.On(CMD_MAP_EVENT, EV_YUANZHENGBEGIN, OnExpeditionBegin);
			router.On(CMD_MAP_EVENT, EV_YUANZHENGTIME, OnExpeditionReset);
			router.On(CMD_CHALLENGE, CHALLENGE_JOIN, OnChallengeJoin);
			router.On(CMD_CHALLENGE, CHALLENGE_EXIT, OnChallengeExit);
			router.On(CMD_CHALLENGE, CHALLENGE_SELECT, OnChallengeSelect);
			router.On(FIGHT_CHAT, OnFightChat);
			router.On(CMD_SERVANT, SERVANT_CHANGE_FIGHT, OnChangeFight);
			world.MapLoaded += OnMapLoaded;
		}

		/// <summary>
		/// The map the role has loaded: the secret realm's fight found for it starts when its map loads its wave (when
		/// no fight runs); on a team boss's map (the team lobby sends the role there) its fight against the map's
		/// monsters starts as a level's, unless it runs there already (its enter answer loads the map again); on a city
		/// its fight, if one still runs (the pause menu's way back), ends, and it hears how many challenges it has left
		/// today (r2c_challenge 6), every level's stars (r2c_update_attr 66: short count x
		/// (short map id, sbyte stars, sbyte wins); IcPlayer.AddGuanKaStar) and its realms' states (r2c_new_2_even 5:
		/// sbyte count x (short realm id, int state); IcPlayer.ReadUpdateMijng).
		/// </summary>
		void OnMapLoaded(Link link, Role role, int mapId)
		{
			m_onMap[role.DataId] = mapId;
			if (m_realmFights.TryGetValue(role.DataId, out var realm) && realm.MapId == mapId && !m_battles.ContainsKey(role.DataId)) StartRealmFight(link, role, realm);
			MapRow team = m_world.Tables.Maps.FirstOrDefault(m => m.Id == mapId && m.Type == MapRow.TYPE_TEAM_DUNGEON);
			if (team != null && !(m_battles.TryGetValue(role.DataId, out Battle running) && !running.Over && running.Map == team)) StartLevel(link, role, new Battle { Map = team, Team = true }, false);
			if (!m_world.Tables.Maps.Any(m => m.Id == mapId && m.Type == MapRow.TYPE_CITY)) return;
			if (m_battles.TryGetValue(role.DataId, out Battle battle)) battle.Over = true;
			m_battles.Remove(role.DataId);
			link.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_NUM).Short(ChallengesLeft(role)));
			var stars = new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_STAR_ALL).Short(Stars(role).Count);
			foreach (var level in Stars(role)) stars.Short(level.Key).Byte(level.Value.Stars).Byte(level.Value.Wins);
			link.Send(stars);
			m_realms.TryGetValue(role.DataId, out var realms);
			var states = new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_YUANZHENGUPDATE).Byte(realms == null ? 0 : realms.Count);
			foreach (var state in realms ?? new Dictionary<int, int>()) states.Short(state.Key).Int(state.Value);
			link.Send(states);
			m_world.Log("role {0} has the stars of {1} levels and the states of {2} realms", role.DataId, Stars(role).Count, realms == null ? 0 : realms.Count);
		}

		/// <summary>Reads the world map's lands, their boxes and the level experience, as the client does (IcWorldMap, CRoleManager).</summary>
		void LoadLands()
		{
			foreach (string[] row in Read("worldmap"))
				m_lands[Int(row, 0)] = row.Skip(2).Where(w => w.Trim().Length > 0).Select(w => int.Parse(w.Trim())).ToList();
			foreach (string[] row in Read("chapteraward"))
			{
				var boxes = new Box[BOXES];
				for (int i = 0; i < BOXES; ++i)
				{
					int c = 1 + i * 9;
					boxes[i] = new Box { Stars = Int(row, c), Gold = Int(row, c + 1) };
					for (int j = 0; j < 3; ++j)
						if (Int(row, c + 3 + j * 2) != 0) boxes[i].Items.Add((Int(row, c + 3 + j * 2), Int(row, c + 4 + j * 2)));
				}
				m_boxes[Int(row, 0)] = boxes;
			}
		}

		IEnumerable<string[]> Read(string table) { return m_world.Tables.Rows(table); }

		static int Int(string[] row, int column) { return int.Parse(row[column].Trim()); }

		/// <summary>A level of the world map, or an activity map (trial, treasure cave, escort) of the map table.</summary>
		MapRow FindLevel(int mapId)
		{
			if (!m_lands.Values.Any(maps => maps.Contains(mapId)) && !m_world.Tables.Maps.Any(m => m.Id == mapId && ACTIVITY_SUB_TYPES.Contains(m.SubType))) return null;
			return m_world.Tables.Maps.FirstOrDefault(m => m.Id == mapId && m.Type == MapRow.TYPE_DUNGEON);
		}

		/// <summary>The map table's sub-types of the activity maps: expedition, trial (the golden city), treasure cave, escort.</summary>
		static readonly int[] ACTIVITY_SUB_TYPES = { EXPEDITION_SUB_TYPE, 2, 3, 12 };

		Dictionary<int, (int Stars, int Wins)> Stars(Role role)
		{
			if (!m_stars.TryGetValue(role.DataId, out var stars)) m_stars[role.DataId] = stars = new Dictionary<int, (int, int)>();
			return stars;
		}

		/// <summary>
		/// Enters a level of the world map: refused (r2c_dungeon 3) for a map that is no level, too little stamina or
		/// no attempt left today; otherwise the stamina is paid, r2c_dungeon eEnter names the fight's roles (EnterAnswer)
		/// and the fight starts.
		/// </summary>
		void OnEnter(Link link, PacketReader request)
		{
			int mapId = request.ReadShort();
			request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			MapRow map = FindLevel(mapId);
			Stars(role).TryGetValue(mapId, out var done);
			sbyte refused = map == null ? MSG_FAIL
				: role.SaveAttrs[Role.SAVE_STAMINA] < map.Stamina ? MSG_FAIL
				: map.DailyLimit > 0 && done.Wins >= map.DailyLimit ? MSG_NO_NUM : MSG_OK;
			if (refused != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_FAIL).Byte(refused));
				m_world.Log("role {0} may not enter level {1} ({2})", role.DataId, mapId, refused);
				return;
			}
			role.SaveAttrs[Role.SAVE_STAMINA] -= map.Stamina;
			link.Send(SaveAttrs(role));

			StartLevel(link, role, new Battle { Map = map, Expedition = map.SubType == EXPEDITION_SUB_TYPE }, false);
		}

		/// <summary>
		/// The level's fight begins: the role's heroes of the line-up against the map's monsters (the map table's
		/// monster role type and count); r2c_dungeon eEnter, or eEnterClientDungeon on a map the client runs, names
		/// them, r2c_even 4 gives each hero its full hp, and the rounds follow.
		/// </summary>
		void StartLevel(Link link, Role role, Battle battle, bool clientMap)
		{
			MapRow map = battle.Map;
			foreach (Hero hero in role.Heroes.Where(h => h.Zhen >= 0).OrderBy(h => h.Zhen)) battle.Heroes.Add(FighterOf(hero));
			RoleType monster = m_world.Tables.FindRole(map.MonsterType);
			var monsters = new List<(int TypeId, int Level)>();
			for (int i = 0; monster != null && i < map.MonsterCount; ++i)
			{
				battle.Monsters.Add(new Fighter { DataId = m_world.NewDataId(), MaxHp = monster.MaxHp, Hp = monster.MaxHp, Damage = MonsterDamage(monster.Level, monster.MaxHp) });
				monsters.Add((monster.TypeId, monster.Level));
			}
			if (battle.Expedition) CarryHp(role, battle);
			link.Send(EnterAnswer(map.Id, battle, monsters, clientMap));
			link.Send(LineHp(battle));
			m_battles[role.DataId] = battle;
			m_cards.Remove(role.DataId);
			m_world.Log("role {0} enters level {1}: {2} heroes against {3} x {4}", role.DataId, map.Id, battle.Heroes.Count, map.MonsterCount, map.MonsterType);
			m_world.Later(FIRST_ROUND, () => PlayRound(role, battle));
		}

		/// <summary>r2c_even 4 (IcPlayer.UpLineHp): sbyte count, then count x (int hero data id, int hp): the heroes' hp as the fight starts.</summary>
		static PacketWriter LineHp(Battle battle)
		{
			var p = new PacketWriter(R2C_EVEN).Byte(EVEN_LINE_HP).Byte(battle.Heroes.Count);
			foreach (Fighter hero in battle.Heroes) p.Int(hero.DataId).Int(hero.Hp);
			return p;
		}

		/// <summary>
		/// r2c_dungeon eEnter (IcSceneManager.ReadFightBaseInfo): short map id (eEnterClientDungeon: then sbyte 1, the
		/// roles follow), sbyte count, then count x (int data id,
		/// short role type, short level, short x, short z): every role of the fight, the role's heroes first (the client
		/// puts its own heroes on the map, so they fight, follow and can be driven by auto fight), then the other side
		/// (data id of its fighter, the type and level given).
		/// </summary>
		static PacketWriter EnterAnswer(int mapId, Battle battle, List<(int TypeId, int Level)> others, bool clientMap = false)
		{
			var enter = new PacketWriter(R2C_DUNGEON).Byte(clientMap ? DUNGEON_ENTERED_CLIENT : DUNGEON_ENTERED).Short(mapId);
			if (clientMap) enter.Byte(1);
			enter.Byte(battle.Heroes.Count + others.Count);
			for (int i = 0; i < battle.Heroes.Count; ++i)
			{
				Hero hero = battle.Heroes[i].Hero;
				enter.Int(hero.DataId).Short(hero.TypeId).Short(hero.Attrs.TryGetValue(Role.ATTR_LEVEL, out int level) ? level : 1).Short(2 * i).Short(-6);
			}
			for (int i = 0; i < others.Count; ++i)
				enter.Int(battle.Monsters[i].DataId).Short(others[i].TypeId).Short(others[i].Level).Short(2 * i).Short(6);
			return enter;
		}

		/// <summary>A hero hits for twenty a level and a tenth of its hp; a monster for ten a level and a twentieth of its hp.</summary>
		static int HeroDamage(int level, int maxHp) { return level * 20 + maxHp / 10; }
		static int MonsterDamage(int level, int maxHp) { return level * 10 + maxHp / 20; }

		/// <summary>
		/// One round: each living hero hits the first living monster, then each living monster the first living
		/// hero (r2c_fight_hp: int attacker, int target, int damage; r2c_killed: int dead, int killer). The fight
		/// ends when a side has fallen or after MAX_ROUNDS rounds (lost); otherwise the next round follows.
		/// </summary>
		void PlayRound(Role role, Battle battle)
		{
			if (battle.Over || role.MapLink == null || !m_battles.TryGetValue(role.DataId, out Battle current) || current != battle) return;
			Link link = role.MapLink;
			battle.Rounds++;
			Strike(link, battle.Heroes, battle.Monsters);
			Strike(link, battle.Monsters, battle.Heroes);
			if (battle.Monsters.All(m => m.Hp <= 0)) Win(link, role, battle);
			else if (battle.Heroes.All(h => h.Hp <= 0) || battle.Rounds >= MAX_ROUNDS) Lose(link, role, battle);
			else m_world.Later(ROUND, () => PlayRound(role, battle));
		}

		static void Strike(Link link, List<Fighter> attackers, List<Fighter> targets)
		{
			foreach (Fighter attacker in attackers.Where(a => a.Hp > 0))
			{
				Fighter target = targets.FirstOrDefault(t => t.Hp > 0);
				if (target == null) return;
				int damage = Math.Min(attacker.Damage, target.Hp);
				target.Hp -= damage;
				link.Send(new PacketWriter(R2C_FIGHT_HP).Int(attacker.DataId).Int(target.DataId).Int(damage));
				if (target.Hp <= 0) link.Send(new PacketWriter(R2C_KILLED).Int(target.DataId).Int(attacker.DataId));
			}
		}

		/// <summary>Stars of a won fight: three with at least two thirds of the heroes' hp left, two with a third, else one.</summary>
		static int StarsOf(Battle battle)
		{
			int max = battle.Heroes.Sum(h => h.MaxHp), left = battle.Heroes.Sum(h => Math.Max(0, h.Hp));
			return left * 3 >= max * 2 ? 3 : left * 3 >= max ? 2 : 1;
		}

		/// <summary>
		/// A win: the level keeps its best stars and counts a win today (r2c_update_attr 67: short map, sbyte stars,
		/// sbyte wins), the level's gold goes to the role (all save attributes), its experience to each hero of the
		/// fight (Awards.HeroExp), a card may be drawn, then r2c_dungeon 50 (sbyte stars, short seconds: one a round). A
		/// team boss's fight counts no stars and ends on r2c_even 2 instead.
		/// </summary>
		void Win(Link link, Role role, Battle battle)
		{
			battle.Over = true;
			int stars = StarsOf(battle);
			if (battle.Challenge || battle.Expedition)
			{
				if (battle.Challenge) WinChallenge(link, role, battle, stars);
				else EndExpedition(link, role, battle, true);
				return;
			}
			if (battle.Realm != 0) WinRealm(link, role, battle);
			else if (!battle.Team)
			{
				var all = Stars(role);
				all.TryGetValue(battle.Map.Id, out var done);
				all[battle.Map.Id] = done = (Math.Max(done.Stars, stars), done.Wins + 1);
				link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_STAR_ONE).Short(battle.Map.Id).Byte(done.Stars).Byte(done.Wins));
			}
			role.SaveAttrs[Role.SAVE_GOLD] += battle.Map.Money;
			link.Send(SaveAttrs(role));
			foreach (Fighter hero in battle.Heroes) Awards.HeroExp(m_world, link, hero.Hero, battle.Map.Exp);
			m_cards[role.DataId] = battle.Map.Id;
			link.Send(battle.Team ? TeamFightEnd(true, battle) : new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_WON).Byte(stars).Short(battle.Rounds));
			m_world.OnLevelWon(link, role, battle.Map.Id, battle.Monsters.Count);
			m_world.Log("role {0} wins level {1} in {2} rounds: {3} stars, {4} gold, {5} experience", role.DataId, battle.Map.Id, battle.Rounds, stars, battle.Map.Money, battle.Map.Exp);
		}

		/// <summary>r2c_even 2 (IcSceneManager.TeamFightEnd): sbyte 1 won (0 lost), short seconds (one a round).</summary>
		static PacketWriter TeamFightEnd(bool won, Battle battle)
		{
			return new PacketWriter(R2C_EVEN).Byte(EVEN_TEAM_FIGHT_END).Byte(won ? 1 : 0).Short(battle.Rounds);
		}

		void Lose(Link link, Role role, Battle battle)
		{
			battle.Over = true;
			m_battles.Remove(role.DataId);
			if (battle.Challenge) m_challenges.Remove(role.DataId);
			if (battle.Expedition) EndExpedition(link, role, battle, false);
			else link.Send(battle.Team ? TeamFightEnd(false, battle) : new PacketWriter(R2C_EVEN).Byte(EVEN_FIGHT_LOST).Short(0));
			m_world.Log("role {0} loses level {1} after {2} rounds", role.DataId, battle.Map.Id, battle.Rounds);
		}

		/// <summary>The map table's sub-type of the escort maps, the kill type of a boss, the role level the escort's skip needs.</summary>
		const int ESCORT_SUB_TYPE = 12, KILL_BOSS = 3, ESCORT_SKIP_LEVEL = 40;

		/// <summary>
		/// The escort's skip (IcFightUIMessage.OnClickGoTo: the client kills the monsters on screen and reports the
		/// boss's kill, code 4: short map id, short monster type, short x, short z, sbyte kill type; sent again every 3 s
		/// until answered): the escort's fight on that map is won at once (Win: r2c_dungeon 50, the settlement). Any other
		/// report is let be.
		/// </summary>
		void OnKill(Link link, PacketReader request)
		{
			int mapId = request.ReadShort();
			request.ReadShort();
			request.ReadShort();
			request.ReadShort();
			int kill = request.ReadSByte();
			Role role = link.Role;
			if (role == null || kill != KILL_BOSS || role.Level < ESCORT_SKIP_LEVEL || !m_battles.TryGetValue(role.DataId, out Battle battle)
				|| battle.Over || battle.Map.Id != mapId || battle.Map.SubType != ESCORT_SUB_TYPE) return;
			foreach (Fighter monster in battle.Monsters) monster.Hp = 0;
			m_world.Log("role {0} skips the escort {1}", role.DataId, mapId);
			Win(link, role, battle);
		}

		/// <summary>
		/// The role leaves the fight map it is on (the revive panel's way back): its fight ends, and on a map that is no
		/// city it is sent back to the city (r2c_dungeon 51).
		/// </summary>
		void OnLeave(Link link, PacketReader request)
		{
			if (link.Role == null) return;
			if (m_battles.TryGetValue(link.Role.DataId, out Battle battle)) battle.Over = true;
			m_battles.Remove(link.Role.DataId);
			m_onMap.TryGetValue(link.Role.DataId, out int mapId);
			bool onFightMap = mapId != 0 && !m_world.Tables.Maps.Any(m => m.Id == mapId && m.Type == MapRow.TYPE_CITY);
			if (onFightMap) link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_TO_CITY));
			m_world.Log("role {0} leaves map {1}{2}", link.Role.DataId, mapId, onFightMap ? ": back to the city" : "");
		}

		/// <summary>
		/// The settlement's card (code 5; a team boss's: 1009 code 18), once after a win: a card drawn at random is given
		/// (GiveItem), then r2c_dungeon 5: sbyte 1 (drawn), short map id, sbyte the card drawn, four x (short item id,
		/// short count) in card order: the map table's four awards of the level. After a loss or a second time it is
		/// refused: r2c_dungeon 5 with sbyte 44 (failed).
		/// </summary>
		void OnCard(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			if (!m_cards.TryGetValue(role.DataId, out int mapId))
			{
				link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_CARD_RESULT).Byte(MSG_FAIL));
				m_world.Log("role {0} is refused a card", role.DataId);
				return;
			}
			m_cards.Remove(role.DataId);
			var cards = m_world.Tables.Maps.First(m => m.Id == mapId).Awards;
			int card = m_world.Random.Next(cards.Count);
			GiveItem(link, role, cards[card].Item, cards[card].Count);
			var answer = new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_CARD_RESULT).Byte(MSG_CARD).Short(mapId).Byte(card);
			foreach ((int item, int count) in cards) answer.Short(item).Short(count);
			link.Send(answer);
			m_world.Log("role {0} draws card {1} of level {2}: item {3} x{4}", role.DataId, card, mapId, cards[card].Item, cards[card].Count);
		}

		/// <summary>
		/// Gives the item as an award (Awards.Give: debris to the debris store, else onto the bag's stacks) and sends
		/// what changed; nothing when the bag is full.
		/// </summary>
		void GiveItem(Link link, Role role, int itemId, int count)
		{
			var changes = new Changes();
			Awards.Give(m_world, role, -itemId, count, changes);
			Awards.Send(link, role, changes);
		}

		/// <summary>
		/// Sweeps a level won with three stars: each sweep pays the stamina and gives the level's gold, its
		/// experience to the heroes in the line-up and one of its four awards (the map table's), drawn as a card is.
		/// r2c_dungeon 7: sbyte sweeps, then per sweep int gold, int experience, sbyte 1, short item id, short count. A
		/// level without three stars, or too little stamina for a sweep, is refused (r2c_dungeon 3) and answered with no
		/// sweep.
		/// </summary>
		void OnSweep(Link link, PacketReader request)
		{
			int mapId = request.ReadShort();
			int times = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			MapRow map = FindLevel(mapId);
			Stars(role).TryGetValue(mapId, out var done);
			int can = map == null || done.Stars < MAX_STARS ? 0 : Math.Min(times, map.Stamina > 0 ? role.SaveAttrs[Role.SAVE_STAMINA] / map.Stamina : times);
			if (map != null && map.DailyLimit > 0) can = Math.Min(can, Math.Max(0, map.DailyLimit - done.Wins));
			if (can <= 0)
			{
				link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_FAIL).Byte(map == null || done.Stars < MAX_STARS ? MSG_STARS : MSG_FAIL));
				link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_SWEEP_RESULT).Byte(0));
				return;
			}
			var answer = new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_SWEEP_RESULT).Byte(can);
			for (int i = 0; i < can; ++i)
			{
				role.SaveAttrs[Role.SAVE_STAMINA] -= map.Stamina;
				role.SaveAttrs[Role.SAVE_GOLD] += map.Money;
				foreach (Hero hero in role.Heroes.Where(h => h.Zhen >= 0)) Awards.HeroExp(m_world, link, hero, map.Exp);
				(int item, int count) = map.Awards[m_world.Random.Next(map.Awards.Count)];
				GiveItem(link, role, item, count);
				answer.Int(map.Money).Int(map.Exp).Byte(1).Short(item).Short(count);
			}
			Stars(role)[mapId] = (done.Stars, done.Wins + can);
			link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_STAR_ONE).Short(mapId).Byte(done.Stars).Byte(done.Wins + can));
			link.Send(SaveAttrs(role));
			link.Send(answer);
			m_world.Log("role {0} sweeps level {1} {2} times", role.DataId, mapId, can);
		}

		/// <summary>
		/// A land's box: taken once the stars on the land's levels reach the box's (else r2c_dungeon 8 with 55), once
		/// only (31); its gold goes to the role and the box's bit into save attribute 11 (all save attributes), its
		/// items to the bag, then r2c_dungeon 8 with 0.
		/// </summary>
		void OnBox(Link link, PacketReader request)
		{
			int landId = request.ReadShort();
			int box = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			sbyte result = MSG_OK;
			int bit = (landId - 1) * BOXES + box;
			m_lands.TryGetValue(landId, out List<int> maps);
			m_boxes.TryGetValue(landId, out Box[] boxes);
			if (maps == null || boxes == null || box < 0 || box >= BOXES) result = MSG_FAIL;
			else if ((role.SaveAttrs[SAVE_BOXES] & (1 << bit)) != 0) result = MSG_TAKEN;
			else if (maps.Sum(m => Stars(role).TryGetValue(m, out var s) ? s.Stars : 0) < boxes[box].Stars) result = MSG_STARS;
			if (result == MSG_OK)
			{
				role.SaveAttrs[SAVE_BOXES] |= 1 << bit;
				role.SaveAttrs[Role.SAVE_GOLD] += boxes[box].Gold;
				foreach ((int item, int count) in boxes[box].Items) GiveItem(link, role, item, count);
				link.Send(SaveAttrs(role));
			}
			link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_BOX_RESULT).Byte(result));
			m_world.Log("role {0} asks for box {1} of land {2}: {3}", role.DataId, box, landId, result);
		}

		#region Secret realms (mijing)
		/// <summary>977, the map event command; code 6 (Command.EV_MIJINGINFO), then sbyte 1 explore.</summary>
		const short CMD_MAP_EVENT = 977;
		const sbyte EV_MIJINGINFO = 6, MIJING_EXPLORE = 1;
		/// <summary>r2c_new_2_even 5 (Command.EV_YUANZHENGUPDATE): every realm's state.</summary>
		const sbyte EV_YUANZHENGUPDATE = 5;
		/// <summary>A realm's fights (each a bit of the realm's state), and the endurance an exploration costs.</summary>
		const int MIJING_FIGHTS = 5, MIJING_ENDURANCE = 5;

		/// <summary>Role data id to its realms' states (realm id to the bits of the fights won).</summary>
		readonly Dictionary<int, Dictionary<int, int>> m_realms = new Dictionary<int, Dictionary<int, int>>();
		/// <summary>Role data id to the realm fight its last exploration found (realm id, fight index, map id).</summary>
		readonly Dictionary<int, (int Realm, int Fight, int MapId)> m_realmFights = new Dictionary<int, (int, int, int)>();
		/// <summary>r2c_new_2_even EV_MIJINGINFO 3: sbyte EToClientMsg, short realm id, int state bits (IcPlayer.UpdateMijingOne).</summary>
		const sbyte MIJING_STATE = 3;
		/// <summary>977 code 1 (EMET_MiJingResult), sbyte 1 (ERC_AfreshPlay); answered by EV_MIJINGINFO 5 (sbyte EToClientMsg).</summary>
		const sbyte EMET_MIJING_RESULT = 1, MIJING_AGAIN = 1, MIJING_OPEN = 5;

		/// <summary>
		/// Explores a secret realm (IcPlayer.SendLookMijing: sbyte 1, short realm id; mijing.csv: realm id, land id,
		/// index, five fight maps, stars needed): refused with 55 while the stars on the realm's land are fewer than
		/// it needs, with 44 without MIJING_ENDURANCE endurance; otherwise the endurance is paid (all save attributes)
		/// and the realm's first fight not won yet is found (all won: any of them), r2c_new_2_even EV_MIJINGINFO 1:
		/// sbyte EToClientMsg, on OK sbyte the fight's index.
		/// </summary>
		void OnMiJing(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null || request.ReadSByte() != MIJING_EXPLORE) return;
			int realmId = request.ReadShort();
			string[] realm = Read("mijing").FirstOrDefault(row => Int(row, 0) == realmId);
			var answer = new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_MIJINGINFO).Byte(MIJING_EXPLORE);
			sbyte result = MSG_OK;
			if (realm == null) result = MSG_FAIL;
			else if (LandStars(role, Int(realm, 1)) < Int(realm, 3 + MIJING_FIGHTS)) result = MSG_STARS;
			else if (role.SaveAttrs[Role.SAVE_ENDURANCE] < MIJING_ENDURANCE) result = MSG_FAIL;
			if (result != MSG_OK)
			{
				link.Send(answer.Byte(result));
				m_world.Log("role {0} may not explore realm {1} ({2})", role.DataId, realmId, result);
				return;
			}
			role.SaveAttrs[Role.SAVE_ENDURANCE] -= MIJING_ENDURANCE;
			link.Send(SaveAttrs(role));
			if (!m_realms.TryGetValue(role.DataId, out var states)) m_realms[role.DataId] = states = new Dictionary<int, int>();
			states.TryGetValue(realmId, out int state);
			int fight = Enumerable.Range(0, MIJING_FIGHTS).Where(i => (state & (1 << i)) == 0).DefaultIfEmpty(m_world.Random.Next(MIJING_FIGHTS)).First();
			link.Send(answer.Byte(MSG_OK).Byte(fight));
			m_realmFights[role.DataId] = (realmId, fight, Int(realm, 3 + fight));
			m_world.Log("role {0} explores realm {1}: fight {2} (map {3})", role.DataId, realmId, fight, Int(realm, 3 + fight));
		}

		/// <summary>
		/// Plays a realm's fight won before again (IcMiJingUI.SetFightMijing, when the exploration found it: 977 code 1
		/// EMET_MiJingResult, sbyte 1 ERC_AfreshPlay, short realm id, sbyte fight index): r2c_new_2_even EV_MIJINGINFO 5
		/// (sbyte EToClientMsg; 44 for a fight not won), then r2c_dungeon eEnterClientDungeon (short map id, sbyte 0) sends
		/// the role to the fight's map, where it is played as the first time.
		/// </summary>
		void OnMiJingAgain(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null || request.ReadSByte() != MIJING_AGAIN) return;
			int realmId = request.ReadShort();
			int fight = request.ReadSByte();
			string[] realm = Read("mijing").FirstOrDefault(row => Int(row, 0) == realmId);
			int state = 0;
			if (m_realms.TryGetValue(role.DataId, out var states)) states.TryGetValue(realmId, out state);
			bool won = realm != null && fight >= 0 && fight < MIJING_FIGHTS && (state & (1 << fight)) != 0;
			link.Send(new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_MIJINGINFO).Byte(MIJING_OPEN).Byte(won ? MSG_OK : MSG_FAIL));
			m_world.Log("role {0} plays fight {1} of realm {2} again{3}", role.DataId, fight, realmId, won ? "" : ": not won yet");
			if (!won) return;
			m_realmFights[role.DataId] = (realmId, fight, Int(realm, 3 + fight));
			link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_ENTERED_CLIENT).Short(Int(realm, 3 + fight)).Byte(0));
		}

		/// <summary>
		/// The client's map of the realm's fight loads its wave (CBaseMap.LoadWave, code 3 with the map id): the fight
		/// is played there as a level's, on the map the client runs (r2c_dungeon eEnterClientDungeon), without stamina.
		/// </summary>
		void StartRealmFight(Link link, Role role, (int Realm, int Fight, int MapId) realm)
		{
			m_realmFights.Remove(role.DataId);
			MapRow map = m_world.Tables.Maps.FirstOrDefault(m => m.Id == realm.MapId && m.Type == MapRow.TYPE_DUNGEON);
			if (map == null) return;
			StartLevel(link, role, new Battle { Map = map, Realm = realm.Realm, RealmFight = realm.Fight }, true);
		}

		/// <summary>
		/// A realm's fight won: its bit joins the realm's state (EV_MIJINGINFO 3); the level's gold, experience and card
		/// follow as a level's do.
		/// </summary>
		void WinRealm(Link link, Role role, Battle battle)
		{
			var states = m_realms[role.DataId];
			states.TryGetValue(battle.Realm, out int state);
			states[battle.Realm] = state |= 1 << battle.RealmFight;
			link.Send(new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_MIJINGINFO).Byte(MIJING_STATE).Byte(MSG_OK).Short(battle.Realm).Int(state));
			m_world.Log("role {0} wins fight {1} of realm {2}: realm state {3}", role.DataId, battle.RealmFight, battle.Realm, state);
		}

		/// <summary>The stars the role has won on the land's levels.</summary>
		int LandStars(Role role, int landId)
		{
			return m_lands.TryGetValue(landId, out List<int> maps) ? maps.Sum(m => Stars(role).TryGetValue(m, out var s) ? s.Stars : 0) : 0;
		}
		#endregion

		#region The expedition
		/// <summary>
		/// 977 codes (Command) of the expedition (IcActivityYuanZhengUI): 2 reset, 3 begin; r2c_new_2_even answers with
		/// the same code, 4 ends a stage's fight. The map table's sub-type of its map, its stages, the save attribute of
		/// the stages won.
		/// </summary>
		const sbyte EV_YUANZHENGTIME = 2, EV_YUANZHENGBEGIN = 3, EV_YUANZHENGEND = 4;
		const int EXPEDITION_SUB_TYPE = 1, EXPEDITION_STAGES = 15, SAVE_EXPEDITION = 24;

		/// <summary>
		/// Role data id to its expedition's hp that carry on: the heroes' (data id to hp left) and the stage's opponents'
		/// (in order; none at a new stage).
		/// </summary>
		readonly Dictionary<int, (Dictionary<int, int> Heroes, List<int> Opponents)> m_expeditions = new Dictionary<int, (Dictionary<int, int>, List<int>)>();

		(Dictionary<int, int> Heroes, List<int> Opponents) ExpeditionOf(Role role)
		{
			if (!m_expeditions.TryGetValue(role.DataId, out var e)) m_expeditions[role.DataId] = e = (new Dictionary<int, int>(), new List<int>());
			return e;
		}

		/// <summary>The stage's fighters take the hp they were left with in the expedition (a hero at 0 does not fight).</summary>
		void CarryHp(Role role, Battle battle)
		{
			var e = ExpeditionOf(role);
			foreach (Fighter hero in battle.Heroes) hero.Hp = e.Heroes.TryGetValue(hero.DataId, out int hp) ? hp : hero.Hp;
			for (int i = 0; i < battle.Monsters.Count && i < e.Opponents.Count; ++i) battle.Monsters[i].Hp = e.Opponents[i];
		}

		/// <summary>
		/// Begins the next stage (44 once all are won): r2c_new_2_even 3, sbyte EToClientMsg, then on OK the heroes' hp
		/// (sbyte count x (int data id, int hp)) and the opponents' hp (sbyte count x int hp) as the stage's fight will
		/// have them (the expedition map's monsters, the hp carried on); the client then opens the team choice.
		/// </summary>
		void OnExpeditionBegin(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			MapRow map = m_world.Tables.Maps.FirstOrDefault(m => m.Type == MapRow.TYPE_DUNGEON && m.SubType == EXPEDITION_SUB_TYPE);
			var answer = new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_YUANZHENGBEGIN);
			if (map == null || role.SaveAttrs[SAVE_EXPEDITION] >= EXPEDITION_STAGES)
			{
				link.Send(answer.Byte(MSG_FAIL));
				return;
			}
			var battle = new Battle { Map = map };
			battle.Heroes.AddRange(role.Heroes.Select(FighterOf));
			RoleType monster = m_world.Tables.FindRole(map.MonsterType);
			for (int i = 0; monster != null && i < map.MonsterCount; ++i) battle.Monsters.Add(new Fighter { Hp = monster.MaxHp });
			CarryHp(role, battle);
			answer.Byte(MSG_OK).Byte(battle.Heroes.Count);
			foreach (Fighter hero in battle.Heroes) answer.Int(hero.DataId).Int(hero.Hp);
			answer.Byte(battle.Monsters.Count);
			foreach (Fighter opponent in battle.Monsters) answer.Int(opponent.Hp);
			link.Send(answer);
			m_world.Log("role {0} begins expedition stage {1}", role.DataId, role.SaveAttrs[SAVE_EXPEDITION] + 1);
		}

		/// <summary>
		/// A stage's fight ends: the heroes' hp left carry on, and a lost stage's opponents' too. Won, the stage counts
		/// (save attribute 24) and its awards are given: the map's gold and one of its four items, drawn as a card is.
		/// r2c_new_2_even 4: sbyte EToClientMsg, sbyte 1 won (0 lost: the client's revive panel), then when won the
		/// opponents' hp (sbyte count x int hp) and the awards (sbyte count x (int EAwardType or item id, int count)).
		/// </summary>
		void EndExpedition(Link link, Role role, Battle battle, bool won)
		{
			var e = ExpeditionOf(role);
			foreach (Fighter hero in battle.Heroes) e.Heroes[hero.DataId] = Math.Max(0, hero.Hp);
			e.Opponents.Clear();
			if (!won) e.Opponents.AddRange(battle.Monsters.Select(m => Math.Max(0, m.Hp)));
			var end = new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_YUANZHENGEND).Byte(MSG_OK).Byte(won ? 1 : 0);
			if (won)
			{
				(int item, int count) = battle.Map.Awards[m_world.Random.Next(battle.Map.Awards.Count)];
				var changes = new Changes();
				Awards.Give(m_world, role, Awards.MONEY, battle.Map.Money, changes);
				Awards.Give(m_world, role, -item, count, changes);
				role.SaveAttrs[SAVE_EXPEDITION]++;
				changes.SaveAttrs.Add(SAVE_EXPEDITION);
				Awards.Send(link, role, changes);
				end.Byte(battle.Monsters.Count);
				foreach (Fighter opponent in battle.Monsters) end.Int(Math.Max(0, opponent.Hp));
				end.Byte(2).Int(Awards.MONEY).Int(battle.Map.Money).Int(item).Int(count);
			}
			link.Send(end);
			m_world.Log("role {0} {1} expedition stage {2}: {3} stages won", role.DataId, won ? "wins" : "loses", role.SaveAttrs[SAVE_EXPEDITION] + (won ? 0 : 1), role.SaveAttrs[SAVE_EXPEDITION]);
		}

		/// <summary>Resets the expedition: no stage won (all save attributes), every hp full again; r2c_new_2_even 2, sbyte OK.</summary>
		void OnExpeditionReset(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			m_expeditions.Remove(role.DataId);
			role.SaveAttrs[SAVE_EXPEDITION] = 0;
			link.Send(SaveAttrs(role));
			link.Send(new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_YUANZHENGTIME).Byte(MSG_OK));
			m_world.Log("role {0} resets its expedition", role.DataId);
		}
		#endregion

		#region The weekly challenge
		/// <summary>1106 (IcChallengeDataMange): 1 join the matching, 2 leave it, 3 pick a hero (int hero data id).</summary>
		const short CMD_CHALLENGE = 1106;
		const sbyte CHALLENGE_JOIN = 1, CHALLENGE_EXIT = 2, CHALLENGE_SELECT = 3;
		/// <summary>r2c_challenge: join answer, left, picking begins, a round, a pick, challenges left, picking ended.</summary>
		const sbyte CH_JOIN = 1, CH_EXIT = 2, CH_BEGIN = 3, CH_ROUND = 4, CH_SELECTED = 5, CH_NUM = 6, CH_END = 7;
		/// <summary>
		/// Challenges a day; seconds from joining to the match, a side's seconds to pick (the server picks for the
		/// role when they run out), the opponent's seconds to pick; the challenge map (map.csv sub-type 7).
		/// </summary>
		const int CHALLENGES_A_DAY = 3, ROUNDS = 3;
		const double MATCH_SECONDS = 3, OPPONENT_PICK = 2;
		const int PICK_SECONDS = 20;
		const int CHALLENGE_SUB_TYPE = 7;

		/// <summary>A role's challenge: the opponent, the round, whose pick it is, both sides' picks.</summary>
		sealed class Challenge
		{
			public Role Opponent;
			public int Round;
			public bool Matched, MyPick;
			public Hero[] Mine = new Hero[ROUNDS], Theirs = new Hero[ROUNDS];
		}

		/// <summary>Role data id to its challenge under way, and to the challenges it has spent today.</summary>
		readonly Dictionary<int, Challenge> m_challenges = new Dictionary<int, Challenge>();
		readonly Dictionary<int, int> m_challengesSpent = new Dictionary<int, int>();

		int ChallengesLeft(Role role)
		{
			m_challengesSpent.TryGetValue(role.DataId, out int spent);
			return Math.Max(0, CHALLENGES_A_DAY - spent);
		}

		/// <summary>
		/// Joins the matching (r2c_challenge 1: sbyte EToClientMsg; 35 with no challenge left today, 44 with fewer than
		/// three heroes or a challenge under way); MATCH_SECONDS later the stand-in player of at least three heroes
		/// nearest the role's level is the opponent and the picking begins.
		/// </summary>
		void OnChallengeJoin(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			sbyte result = ChallengesLeft(role) <= 0 ? MSG_NO_NUM : role.Heroes.Count < ROUNDS || m_challenges.ContainsKey(role.DataId) ? MSG_FAIL : MSG_OK;
			link.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_JOIN).Byte(result));
			if (result != MSG_OK) return;
			var challenge = new Challenge();
			m_challenges[role.DataId] = challenge;
			m_world.Log("role {0} joins the challenge matching", role.DataId);
			m_world.Later(MATCH_SECONDS, () => Match(role, challenge));
		}

		/// <summary>
		/// The match: r2c_challenge 3 (string own name, short own level, string opponent's name, short opponent's
		/// level, then the first round as 4 has it: sbyte round, int server time the pick ends, sbyte 1 the role's pick).
		/// </summary>
		void Match(Role role, Challenge challenge)
		{
			if (role.MapLink == null || !m_challenges.TryGetValue(role.DataId, out Challenge current) || current != challenge) return;
			Role opponent = StandInPlayers.Get(m_world).Where(r => StandInPlayers.Formation(r).Count >= ROUNDS)
				.OrderBy(r => Math.Abs(r.Level - role.Level)).FirstOrDefault();
			if (opponent == null)
			{
				m_challenges.Remove(role.DataId);
				role.MapLink.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_END));
				return;
			}
			challenge.Opponent = opponent;
			challenge.Matched = true;
			challenge.MyPick = true;
			var begin = new PacketWriter(R2C_CHALLENGE).Byte(CH_BEGIN).String(role.Name).Short(role.Level).String(opponent.Name).Short(opponent.Level);
			role.MapLink.Send(RoundWords(begin, challenge));
			m_world.Log("role {0} meets {1} in the challenge", role.DataId, opponent.Name);
			StartPickClock(role, challenge);
		}

		PacketWriter RoundWords(PacketWriter p, Challenge challenge)
		{
			return p.Byte(challenge.Round).Int(World.Now + PICK_SECONDS).Byte(challenge.MyPick ? 1 : 0);
		}

		/// <summary>When the role has not picked in time, the server picks its first hero not picked yet.</summary>
		void StartPickClock(Role role, Challenge challenge)
		{
			int round = challenge.Round;
			m_world.Later(PICK_SECONDS, () =>
			{
				if (m_challenges.TryGetValue(role.DataId, out Challenge current) && current == challenge && challenge.MyPick && challenge.Round == round)
				{
					Hero hero = role.Heroes.OrderBy(h => h.Zhen < 0 ? int.MaxValue : h.Zhen).FirstOrDefault(h => !challenge.Mine.Contains(h));
					if (hero != null) Pick(role, challenge, hero);
				}
			});
		}

		/// <summary>Leaves the matching (r2c_challenge 2), or the picking (7); nothing is spent.</summary>
		void OnChallengeExit(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null || !m_challenges.TryGetValue(role.DataId, out Challenge challenge)) return;
			m_challenges.Remove(role.DataId);
			link.Send(new PacketWriter(R2C_CHALLENGE).Byte(challenge.Matched ? CH_END : CH_EXIT));
			m_world.Log("role {0} leaves the challenge", role.DataId);
		}

		/// <summary>The role's pick of its hero for the round, taken on its turn only and once a hero.</summary>
		void OnChallengeSelect(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null || !m_challenges.TryGetValue(role.DataId, out Challenge challenge) || !challenge.MyPick) return;
			Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == dataId);
			if (hero == null || challenge.Mine.Contains(hero)) return;
			Pick(role, challenge, hero);
		}

		/// <summary>
		/// The role's pick (r2c_challenge 5: sbyte 1 own, sbyte round, int hero data id, int hero type), then the
		/// opponent's turn (4) and, OPPONENT_PICK seconds later, its formation's hero of the round (5 with side 0); then the
		/// next round, or after the last the fight.
		/// </summary>
		void Pick(Role role, Challenge challenge, Hero hero)
		{
			Link link = role.MapLink;
			challenge.Mine[challenge.Round] = hero;
			challenge.MyPick = false;
			link.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_SELECTED).Byte(1).Byte(challenge.Round).Int(hero.DataId).Int(hero.TypeId));
			link.Send(RoundWords(new PacketWriter(R2C_CHALLENGE).Byte(CH_ROUND), challenge));
			m_world.Later(OPPONENT_PICK, () =>
			{
				if (role.MapLink == null || !m_challenges.TryGetValue(role.DataId, out Challenge current) || current != challenge) return;
				Hero theirs = StandInPlayers.Formation(challenge.Opponent)[challenge.Round];
				challenge.Theirs[challenge.Round] = theirs;
				role.MapLink.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_SELECTED).Byte(0).Byte(challenge.Round).Int(theirs.DataId).Int(theirs.TypeId));
				if (challenge.Round + 1 < ROUNDS)
				{
					challenge.Round++;
					challenge.MyPick = true;
					role.MapLink.Send(RoundWords(new PacketWriter(R2C_CHALLENGE).Byte(CH_ROUND), challenge));
					StartPickClock(role, challenge);
				}
				else StartChallengeFight(role, challenge);
			});
		}

		/// <summary>
		/// The picks fight on the challenge map: a challenge is spent (r2c_challenge 6), r2c_dungeon eEnter names the
		/// opponent's picks as the fight's roles, and the fight is played as a level's.
		/// </summary>
		void StartChallengeFight(Role role, Challenge challenge)
		{
			MapRow map = m_world.Tables.Maps.FirstOrDefault(m => m.Type == MapRow.TYPE_DUNGEON && m.SubType == CHALLENGE_SUB_TYPE);
			Link link = role.MapLink;
			m_challengesSpent.TryGetValue(role.DataId, out int spent);
			m_challengesSpent[role.DataId] = spent + 1;
			link.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_NUM).Short(ChallengesLeft(role)));
			if (map == null)
			{
				m_challenges.Remove(role.DataId);
				link.Send(new PacketWriter(R2C_CHALLENGE).Byte(CH_END));
				return;
			}
			var battle = new Battle { Map = map, Challenge = true };
			foreach (Hero hero in challenge.Mine) battle.Heroes.Add(FighterOf(hero));
			foreach (Hero hero in challenge.Theirs) battle.Monsters.Add(FighterOf(hero));
			link.Send(EnterAnswer(map.Id, battle, challenge.Theirs.Select(h => (h.TypeId, StandInPlayers.HeroLevel(h))).ToList()));
			link.Send(LineHp(battle));
			m_battles[role.DataId] = battle;
			m_cards.Remove(role.DataId);
			m_world.Log("role {0} fights {1}'s picks on map {2}", role.DataId, challenge.Opponent.Name, map.Id);
			m_world.Later(FIRST_ROUND, () => PlayRound(role, battle));
		}

		/// <summary>A hero as a fighter, hitting as a hero of the world map's levels does.</summary>
		static Fighter FighterOf(Hero hero)
		{
			int maxHp = hero.Attrs.TryGetValue(Role.ATTR_MAX_HP, out int hp) ? hp : 1;
			int level = hero.Attrs.TryGetValue(Role.ATTR_LEVEL, out int lv) ? lv : 1;
			return new Fighter { DataId = hero.DataId, MaxHp = maxHp, Hp = maxHp, Damage = HeroDamage(level, maxHp), Hero = hero };
		}

		/// <summary>A challenge fight won: the settlement's card may be drawn, then r2c_dungeon 50 (sbyte stars, short seconds).</summary>
		void WinChallenge(Link link, Role role, Battle battle, int stars)
		{
			m_challenges.Remove(role.DataId);
			m_cards[role.DataId] = battle.Map.Id;
			link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_WON).Byte(stars).Short(battle.Rounds));
			m_world.Log("role {0} wins its challenge in {1} rounds", role.DataId, battle.Rounds);
		}
		#endregion

		#region The fight role
		/// <summary>1007 (ClientServant) code 30, the fight HUD's switch: int hero data id; r2c_pet_command 30 answers.</summary>
		const short CMD_SERVANT = 1007, R2C_PET_COMMAND = 2020;
		const sbyte SERVANT_CHANGE_FIGHT = 30;

		/// <summary>
		/// The hero the player takes over in a running fight (int hero data id): one of the fight's heroes. Answer
		/// r2c_pet_command 30: int hero data id (CRoleManager.ChangeServant makes it the fight role); none otherwise.
		/// </summary>
		void OnChangeFight(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null || !m_battles.TryGetValue(role.DataId, out Battle battle) || battle.Over || !battle.Heroes.Any(h => h.DataId == dataId)) return;
			link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_CHANGE_FIGHT).Int(dataId));
			m_world.Log("role {0} fights as hero {1}", role.DataId, dataId);
		}
		#endregion

		#region The fight screen's chat
		/// <summary>
		/// The fight screen's chat line (IcFightUIManager.SendChat, channel 5, "battle world"): command 5 * 256 + 16 as
		/// the chat's lines come (string sender name, string text, string target), relayed as l2c_chat to every player
		/// in play, as the world channel is (Areas/Chat.cs): sbyte 5, int sender data id, string sender name, sbyte VIP
		/// level, string target (empty), string text. An empty line, or one of more than 100 characters, is dropped.
		/// </summary>
		const short FIGHT_CHAT = 5 * 256 + 16;
		const int FIGHT_CHANNEL = 5, CHAT_MAX_LENGTH = 100;

		void OnFightChat(Link link, PacketReader request)
		{
			Role role = link.Role;
			request.ReadString();
			string text = request.ReadString();
			if (role == null || string.IsNullOrWhiteSpace(text) || text.Length > CHAT_MAX_LENGTH) return;
			var line = new PacketWriter(L2C_CHAT).Byte(FIGHT_CHANNEL).Int(role.DataId).String(role.Name).Byte(role.VipLevel).String("").String(text);
			int heard = 0;
			foreach (Role r in m_world.Roles.Where(r => r.Account != null && r.Account.LoginLink != null && r.Account.LoginLink.IsOpen && r.Account.ChosenRoleId == r.DataId))
			{
				r.Account.LoginLink.Send(line);
				++heard;
			}
			m_world.Log("role {0} says in the fight: '{1}' ({2} players hear it)", role.DataId, text, heard);
		}
		#endregion

		/// <summary>r2c_update_attr 2: the role's save attributes, all of them in order.</summary>
		static PacketWriter SaveAttrs(Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_SAVE_ALL);
			foreach (int value in role.SaveAttrs) p.Int(value);
			return p;
		}
	}
}
