// Stand-in game server, heroes area: recruiting, skills and skill points, soul (zhuhun), favour, advance (jin jie),
// stars, and the military rank with its skills.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The answers of the hero screens, each computed from the role's state and the game's own tables (the files the
	/// client reads): 1007 the hero commands (ClientServant: 4 a star with the hero's debris, 5 an advance, 31 a skill
	/// level, 33 a recruit), 1010 code 1 a soul level, 977 code 95 favour from an item, 1011 code 1 a rank skill level
	/// (breaking heroes down, 1013 code 39, is the items area's). A refusal sends the EToClientMsg the client shows and
	/// changes nothing.
	/// Skill points (save attribute 2) come back one every SKILL_POINT_SECONDS up to MAX_SKILL_POINTS, from the role's
	/// creation on; the rank (junxian) follows the role's reputation (save attribute 3) by the rank table. Both are
	/// brought up to date when the role loads a map; the points are told to the client then and as each comes back,
	/// the rank with the role's data at its next login. To play the hero screens with a fresh role, a new role may
	/// start with debris and save attributes given by the environment when the server starts:
	/// GAME_SERVER_NEW_ROLE_DEBRIS="4002:30,4003:2" (item id:count into the debris store) and
	/// GAME_SERVER_NEW_ROLE_SAVE="2:10,3:1600,4:200,5:10" (save attribute index:value: skill points, reputation, exploit,
	/// map stars); a new role's rank is the one its reputation gives.
	/// </summary>
	sealed class Heroes : IArea
	{
		const short CMD_SERVANT = 1007, CMD_HERO_STAR = 1010, CMD_LOGIC_UI = 977, CMD_COMPOSE = 1011, CMD_PET = 1013;
		/// <summary>1013 (IcPlayer's pet command) codes of the line-up; the answer's r2c_pet_command code is the same number.</summary>
		const sbyte PET_HELP_SET = 6, PET_HELP_REMOVE = 7, PET_ZHEN_SET = 34, PET_ZHEN_REMOVE = 38;
		/// <summary>The formation and help places, and the role level each help place opens at (IcPlayer's).</summary>
		const int ZHEN_COUNT = 3;
		static readonly int[] HELP_OPEN_LEVEL = { 15, 25, 35 };
		/// <summary>ClientServant codes (the r2c_pet_command code of their answer is the same number).</summary>
		const sbyte SERVANT_ADD_STAR = 4, SERVANT_JINJIE = 5, SERVANT_SKILL = 31, SERVANT_ADD = 33;
		/// <summary>CS_BATY_STAR_OPER_TYPE.MATYPE_ZHUHUN, EILogicUi.ELU_Favor, ENetComposeCmd.ENC_LearnSkill.</summary>
		const sbyte ZHUHUN = 1, FAVOR = 95, RANK_SKILL = 1;

		const short R2C_UPDATE_ATTR = 2005, R2C_UPDATE_ITEM = 2006, R2C_EVEN = 2009, R2C_ADD_ITEM = 2012, R2C_REMOVE_ITEM = 2013;
		const short R2C_PET_COMMAND = 2020, R2C_DUNGEON = 2022, R2C_NEW_2_EVEN = 2043;
		/// <summary>r2c_update_attr 43: one attribute of a hero (int data id, sbyte attribute id, int value).</summary>
		const sbyte ATTR_HERO = 43;
		/// <summary>r2c_update_item codes: 22 a stack's new count (int object id, short count); containers 0 the bag, 1 the debris store.</summary>
		const sbyte ITEM_COUNT = 22, CONTAINER_BAG = 0, CONTAINER_DEBRIS = 1;
		/// <summary>r2c_even codes: 87 a count-down (sbyte EPlayerTime, int seconds), 88 one save attribute (sbyte index, int).</summary>
		const sbyte EVEN_DOWN_TIME = 87, EVEN_SAVE_ATTR = 88;
		/// <summary>r2c_new_2_even Command.EV_ZHUHUN; r2c_dungeon Command_R2C_Dungeon.eUpdateJunXianSkill.</summary>
		const sbyte EV_ZHUHUN = 1, DUNGEON_RANK_SKILL = 11;
		/// <summary>EPlayerTime_Skill.</summary>
		const sbyte TIME_SKILL = 4;

		/// <summary>EToClientMsg numbers.</summary>
		const sbyte MSG_OK = 0, MSG_ERR_GOLD = 24, MSG_ERR_MAX_LVL = 26, MSG_ERR_RANK = 27, MSG_ERR_EXPLOIT = 28;
		const sbyte MSG_ERR_ITEM = 34, MSG_ERR_FULL_STAR = 37, MSG_ERR_NO_SKILL = 39, MSG_ERR_SKILL_POINT = 42, MSG_FAIL = 44, MSG_ERR_MAP_STAR = 55;

		/// <summary>Role attribute ids (CRoleDefine).</summary>
		const int ATTR_MAX_HP = 1, ATTR_HP = 14, ATTR_LEVEL = 22, ATTR_QUALITY = 42, ATTR_STAR = 43, ATTR_FAVOR_LEVEL = 44, ATTR_FAVOR_EXP = 45, ATTR_ZHUHUN = 46;
		/// <summary>Save attribute indexes (eCreatureSaveAttribute).</summary>
		const int SAVE_GOLD = 0, SAVE_SKILL_POINTS = 2, SAVE_REPUTATION = 3, SAVE_EXPLOIT = 4, SAVE_MAP_STARS = 5, SAVE_RANK_SKILL = 30;
		/// <summary>Item types (EIsType): favour items, item debris and hero debris (kept in the debris store).</summary>
		const int TYPE_FAVOR = 14, TYPE_ITEM_DEBRIS = 15, TYPE_HERO_DEBRIS = 16;

		public const int MAX_SKILL_POINTS = 10, SKILL_POINT_SECONDS = 60;
		/// <summary>The client's caps: skill level (IcHeroSkillUi), stars (IcRoleInfo.MAX_STAR), favour level (CRoleManager), soul level (IcHeroZhuHunUi), ranks and rank skill level (CRoleDefine).</summary>
		const int MAX_SKILL_LEVEL = 80, MAX_STAR = 4, MAX_FAVOR_LEVEL = 75, MAX_ZHUHUN = 150, MAX_RANK = 10, MAX_RANK_SKILL_LEVEL = 40, RANK_SKILLS = 4;

		/// <summary>What the role table gives a hero type besides Tables.RoleType: its debris item, and the debris to recruit it, then for stars 0 to 3.</summary>
		sealed class HeroType
		{
			public int DebrisItem;
			public int[] Debris = new int[MAX_STAR + 1];
		}

		/// <summary>A skill of skill.csv: its top level and, per level from 1, the level (or rank) needed, the gold coefficient, the exploit cost.</summary>
		sealed class Skill
		{
			public int MaxLevel;
			public int[] Need, Gold, Exploit;
		}

		/// <summary>
		/// A row of qualitylvl.csv (Need the hero level, Gold, Items the materials, Skill the skill it opens) or
		/// zhuhun_up.csv (Other the map stars, Gold): what a step costs.
		/// </summary>
		sealed class Step
		{
			public int Need, Gold, Other, Skill;
			public List<(int Id, int Count)> Items = new List<(int, int)>();
		}

		World m_world;
		readonly Dictionary<int, HeroType> m_types = new Dictionary<int, HeroType>();
		readonly Dictionary<int, Skill> m_skills = new Dictionary<int, Skill>();
		/// <summary>item.csv: vnum0 (the favour an item gives) by item id.</summary>
		readonly Dictionary<int, int> m_itemValue = new Dictionary<int, int>();
		/// <summary>Quality level to its advance row; soul level to its cost.</summary>
		readonly Dictionary<int, Step> m_quality = new Dictionary<int, Step>(), m_zhuhun = new Dictionary<int, Step>();
		/// <summary>starattr.csv: star to the skill it opens (0 none).</summary>
		readonly Dictionary<int, int> m_starSkill = new Dictionary<int, int>();
		/// <summary>favorexp.csv: favour level to the experience that fills it.</summary>
		readonly Dictionary<int, int> m_favorExp = new Dictionary<int, int>();
		/// <summary>junxian.csv by rank from 1: the reputation it needs and the skill it opens (0 none).</summary>
		readonly List<(int Reputation, int Skill)> m_ranks = new List<(int, int)>();
		/// <summary>Data id to the time (seconds since 1970) the role's next skill point comes back; 0 while its points are full.</summary>
		readonly Dictionary<int, int> m_nextPoint = new Dictionary<int, int>();
		/// <summary>Data ids whose next skill point is awaited by a later action.</summary>
		readonly HashSet<int> m_pointTimers = new HashSet<int>();
		/// <summary>What a new role starts with besides the login's: debris (item id, count), save attributes (index, value).</summary>
		readonly List<(int Key, int Value)> m_newDebris = Pairs("GAME_SERVER_NEW_ROLE_DEBRIS"), m_newSave = Pairs("GAME_SERVER_NEW_ROLE_SAVE");

		public void Register(Router router, World world)
		{
			m_world = world;
			foreach (string[] row in world.Tables.Rows("role"))
			{
				int[] n = Ints(row, 0, 13);
				var type = new HeroType { DebrisItem = n[7] };
				Array.Copy(n, 8, type.Debris, 0, MAX_STAR + 1);
				m_types[n[0]] = type;
			}
			foreach (string[] row in world.Tables.Rows("skill"))
			{
				// id, icon, max level, role attribute 1, role attribute 2, count of (index, value) pairs, the pairs, then 5 columns a level.
				int max = Int(row[2]), pairs = Int(row[5]), at = 6 + 2 * pairs;
				var skill = new Skill { MaxLevel = max, Need = new int[max], Gold = new int[max], Exploit = new int[max] };
				for (int level = 0; level < max; ++level, at += 5)
				{
					skill.Need[level] = Int(row[at]);
					skill.Gold[level] = Int(row[at + 1]);
					skill.Exploit[level] = Int(row[at + 2]);
				}
				m_skills[Int(row[0])] = skill;
			}
			foreach (string[] row in world.Tables.Rows("item"))
				m_itemValue[Int(row[0])] = Int(row[7]);
			foreach (string[] row in world.Tables.Rows("qualitylvl"))
			{
				int[] n = Ints(row, 0, row.Length);
				m_quality[n[0]] = WithItems(new Step { Need = n[1], Gold = n[2], Skill = n[7] }, n, 3);
			}
			foreach (string[] row in world.Tables.Rows("starattr"))
				m_starSkill[Int(row[0])] = Int(row[2]);
			foreach (string[] row in world.Tables.Rows("zhuhun_up"))
				m_zhuhun[Int(row[0])] = new Step { Other = Int(row[1]), Gold = Int(row[2]) };
			foreach (string[] row in world.Tables.Rows("favorexp"))
				m_favorExp[Int(row[0])] = Int(row[1]);
			foreach (string[] row in world.Tables.Rows("junxian"))
				m_ranks.Add((Int(row[1]), Int(row[2])));

			router.On(CMD_SERVANT, SERVANT_ADD, OnRecruit);
			router.On(CMD_SERVANT, SERVANT_SKILL, OnSkill);
			router.On(CMD_SERVANT, SERVANT_JINJIE, OnAdvance);
			router.On(CMD_SERVANT, SERVANT_ADD_STAR, OnStar);
			router.On(CMD_HERO_STAR, ZHUHUN, OnZhuHun);
			router.On(CMD_LOGIC_UI, FAVOR, OnFavor);
			router.On(CMD_COMPOSE, RANK_SKILL, OnRankSkill);
			router.On(CMD_PET, PET_ZHEN_SET, OnZhenSet);
			router.On(CMD_PET, PET_ZHEN_REMOVE, OnZhenRemove);
			router.On(CMD_PET, PET_HELP_SET, OnHelpSet);
			router.On(CMD_PET, PET_HELP_REMOVE, OnHelpRemove);
			world.MapLoaded += OnMapLoaded;
			world.RoleCreated += OnRoleCreated;
		}

		/// <summary>The "key:value,key:value" pairs of an environment variable (none when it is not set).</summary>
		static List<(int, int)> Pairs(string variable)
		{
			var pairs = new List<(int, int)>();
			foreach (string pair in (Environment.GetEnvironmentVariable(variable) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] n = pair.Split(':');
				if (n.Length == 2 && int.TryParse(n[0], out int key) && int.TryParse(n[1], out int value)) pairs.Add((key, value));
			}
			return pairs;
		}

		/// <summary>A new role's start in this area: its type's skills at level 1, as a hero's; the debris and save attributes given.</summary>
		void OnRoleCreated(Role role)
		{
			RoleType type = m_world.Tables.FindRole(role.TypeId);
			if (type != null) foreach (int skill in type.Skills) role.Skills[skill] = 1;
			foreach ((int itemId, int count) in m_newDebris)
				if (m_world.Tables.FindItem(itemId) != null) role.Debris[itemId] = (role.Debris.TryGetValue(itemId, out int had) ? had : 0) + count;
			foreach ((int index, int value) in m_newSave)
				if (index >= 0 && index < role.SaveAttrs.Length) role.SaveAttrs[index] = value;
			role.JunXian = RankByReputation(role.SaveAttrs[SAVE_REPUTATION]);
		}

		static int Int(string cell)
		{
			return int.Parse(cell.Trim(), CultureInfo.InvariantCulture);
		}

		static int[] Ints(string[] row, int from, int count)
		{
			return row.Skip(from).Take(count).Select(Int).ToArray();
		}

		/// <summary>The step with the row's (item id, count) pairs from column from on (id or count 0: none).</summary>
		static Step WithItems(Step step, int[] n, int from)
		{
			for (int i = from; i + 1 < n.Length; i += 2)
				if (n[i] > 0 && n[i + 1] > 0) step.Items.Add((n[i], n[i + 1]));
			return step;
		}

		#region Sending

		static void Send(Role role, PacketWriter packet)
		{
			role.MapLink?.Send(packet);
		}

		/// <summary>Sets a save attribute and tells the client (r2c_even 88).</summary>
		static void SetSave(Role role, int index, int value)
		{
			role.SaveAttrs[index] = value;
			Send(role, new PacketWriter(R2C_EVEN).Byte(EVEN_SAVE_ATTR).Byte(index).Int(value));
		}

		/// <summary>Sets a hero's attribute and tells the client (r2c_update_attr 43).</summary>
		static void SetAttr(Role role, Hero hero, int attr, int value)
		{
			hero.Attrs[attr] = value;
			Send(role, new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_HERO).Int(hero.DataId).Byte(attr).Int(value));
		}

		/// <summary>Sets the role's debris count of an item and tells the client (r2c_add_item of the debris store: short item id, int count).</summary>
		static void SetDebris(Role role, int itemId, int count)
		{
			if (count > 0) role.Debris[itemId] = count;
			else role.Debris.Remove(itemId);
			Send(role, new PacketWriter(R2C_ADD_ITEM).Byte(CONTAINER_DEBRIS).Short(itemId).Int(count));
		}

		/// <summary>The role's hero with this data id; for the role's own data id the role itself, as a hero that shares its attributes and skills.</summary>
		static Hero FindHero(Role role, int dataId)
		{
			if (dataId == role.DataId) return new Hero { DataId = role.DataId, TypeId = role.TypeId, Attrs = role.Attrs, Skills = role.Skills };
			return role.Heroes.FirstOrDefault(h => h.DataId == dataId);
		}

		static int Attr(Hero hero, int attr)
		{
			return hero.Attrs.TryGetValue(attr, out int value) ? value : 0;
		}

		/// <summary>The hero's quality level: its own once it advanced, its type's before.</summary>
		int Quality(Hero hero)
		{
			if (hero.Attrs.TryGetValue(ATTR_QUALITY, out int quality)) return quality;
			RoleType type = m_world.Tables.FindRole(hero.TypeId);
			return type != null ? type.Quality : 0;
		}

		/// <summary>Whether the item is kept in the debris store rather than the bag.</summary>
		bool IsDebris(int itemId)
		{
			ItemType type = m_world.Tables.FindItem(itemId);
			return type != null && (type.Type == TYPE_ITEM_DEBRIS || type.Type == TYPE_HERO_DEBRIS);
		}

		/// <summary>How many of the item the role has: in the debris store for debris, in the bag otherwise.</summary>
		int Have(Role role, int itemId)
		{
			if (IsDebris(itemId)) return role.Debris.TryGetValue(itemId, out int count) ? count : 0;
			return role.Bag.Where(i => i.ItemId == itemId).Sum(i => i.Count);
		}

		/// <summary>Takes count of the item (Have must be enough) and tells the client: a debris count, or each stack's new count or its removal.</summary>
		void Take(Role role, int itemId, int count)
		{
			if (IsDebris(itemId))
			{
				SetDebris(role, itemId, Have(role, itemId) - count);
				return;
			}
			foreach (Item item in role.Bag.Where(i => i.ItemId == itemId).ToList())
			{
				if (count == 0) break;
				int take = Math.Min(count, item.Count);
				item.Count -= take;
				count -= take;
				if (item.Count > 0)
				{
					Send(role, new PacketWriter(R2C_UPDATE_ITEM).Byte(CONTAINER_BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
				}
				else
				{
					role.Bag.Remove(item);
					Send(role, new PacketWriter(R2C_REMOVE_ITEM).Byte(CONTAINER_BAG).Int(item.ObjectId));
				}
			}
		}

		/// <summary>
		/// Gives the hero the skill a star or an advance opens at level 1 and tells the client as a skill level's answer
		/// (r2c_pet_command 31); the skill, or 0 when the table opens none or the hero has it.
		/// </summary>
		int OpenSkill(Role role, Hero hero, int skill)
		{
			if (skill == 0 || hero.Skills.ContainsKey(skill) || !m_skills.ContainsKey(skill)) return 0;
			hero.Skills[skill] = 1;
			Send(role, new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_SKILL).Byte(MSG_OK).Int(hero.DataId).Short(skill).Byte(1));
			return skill;
		}

		/// <summary>The hero as the role's data carries it (Enter.WriteRole): int data id, short type id, sbyte formation place, sbyte help place, attributes, skills, worn items.</summary>
		static PacketWriter WriteHero(PacketWriter p, Hero hero)
		{
			p.Int(hero.DataId).Short(hero.TypeId).Byte(hero.Zhen).Byte(hero.Help);
			p.Byte(hero.Attrs.Count);
			foreach (var attr in hero.Attrs) p.Byte(attr.Key).Int(attr.Value);
			p.Byte(hero.Skills.Count);
			foreach (var skill in hero.Skills) p.Short(skill.Key).Byte(skill.Value);
			p.Byte(hero.Worn.Count);
			foreach (Item item in hero.Worn)
			{
				p.Int(item.ObjectId);
				item.Write(p);
			}
			return p;
		}

		#endregion

		#region Skill points and rank over time

		/// <summary>
		/// Brings the role's skill points up to date and tells the client them and the next point's count-down; and
		/// its rank, which the client takes with the role's data at the next login (r2c_even 85 names a fight role by
		/// the data id CRoleManager keeps it under, which the player in the city is not).
		/// </summary>
		void OnMapLoaded(Link link, Role role, int mapId)
		{
			UpdatePoints(role, true);
			int rank = RankByReputation(role.SaveAttrs[SAVE_REPUTATION]);
			if (rank != role.JunXian)
			{
				role.JunXian = rank;
				m_world.Log("role {0} '{1}' holds rank {2} ({3} reputation)", role.DataId, role.Name, rank, role.SaveAttrs[SAVE_REPUTATION]);
			}
		}

		/// <summary>The highest rank whose reputation the role has (rank 1 needs none).</summary>
		public int RankByReputation(int reputation)
		{
			int rank = 1;
			for (int i = 0; i < m_ranks.Count && i < MAX_RANK; ++i)
				if (reputation >= m_ranks[i].Reputation) rank = i + 1;
			return rank;
		}

		/// <summary>
		/// Gives back the points whose time has come (the clock runs from the role's creation until its points are
		/// full) and, when any came back or always, tells the client the points and the seconds to the next one;
		/// while points are missing and the role is on a map, waits for the next one.
		/// </summary>
		void UpdatePoints(Role role, bool tell)
		{
			int now = World.Now;
			int points = role.SaveAttrs[SAVE_SKILL_POINTS];
			if (!m_nextPoint.TryGetValue(role.DataId, out int next)) next = points >= MAX_SKILL_POINTS ? 0 : role.CreateTime + SKILL_POINT_SECONDS;
			int before = points;
			while (next != 0 && points < MAX_SKILL_POINTS && next <= now)
			{
				points++;
				next += SKILL_POINT_SECONDS;
			}
			if (points >= MAX_SKILL_POINTS) next = 0;
			m_nextPoint[role.DataId] = next;
			if (points != before || tell)
			{
				SetSave(role, SAVE_SKILL_POINTS, points);
				Send(role, new PacketWriter(R2C_EVEN).Byte(EVEN_DOWN_TIME).Byte(TIME_SKILL).Int(next == 0 ? 0 : next - now));
			}
			if (next != 0 && role.MapLink != null && m_pointTimers.Add(role.DataId))
			{
				m_world.Later(next - now, () =>
				{
					m_pointTimers.Remove(role.DataId);
					if (role.MapLink != null) UpdatePoints(role, false);
				});
			}
		}

		/// <summary>Spends skill points: a full role's clock starts now.</summary>
		void SpendPoints(Role role, int points)
		{
			UpdatePoints(role, false);
			if (m_nextPoint[role.DataId] == 0) m_nextPoint[role.DataId] = World.Now + SKILL_POINT_SECONDS;
			role.SaveAttrs[SAVE_SKILL_POINTS] -= points;
			UpdatePoints(role, true);
		}

		#endregion

		#region The line-up (1013)

		/// <summary>
		/// Puts a hero in a formation place (int hero data id, sbyte place 0 to 2): a hero of the role that is not
		/// helping; it leaves the place it stood in, and the hero who stood in the new place leaves it. Answer
		/// r2c_pet_command 34: int hero data id, sbyte place. An unknown hero or place gets no answer.
		/// </summary>
		void OnZhenSet(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			int place = request.ReadSByte();
			Role role = link.Role;
			Hero hero = role?.Heroes.FirstOrDefault(h => h.DataId == dataId);
			bool done = hero != null && hero.Help < 0 && place >= 0 && place < ZHEN_COUNT;
			if (done)
			{
				foreach (Hero other in role.Heroes.Where(h => h.Zhen == place)) other.Zhen = -1;
				hero.Zhen = place;
				link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(PET_ZHEN_SET).Int(dataId).Byte(place));
			}
			m_world.Log("role {0} puts hero {1} in formation place {2}: {3}", role?.DataId, dataId, place, done ? "done" : "refused");
		}

		/// <summary>
		/// Takes the hero out of a formation place (sbyte place): a place with a hero, not the first (the role's own
		/// fighter's). Answer r2c_pet_command 38: sbyte EToClientMsg, then on OK sbyte place.
		/// </summary>
		void OnZhenRemove(Link link, PacketReader request)
		{
			int place = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = place > 0 ? role.Heroes.FirstOrDefault(h => h.Zhen == place) : null;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(PET_ZHEN_REMOVE).Byte(hero != null ? MSG_OK : MSG_FAIL);
			if (hero != null)
			{
				hero.Zhen = -1;
				answer.Byte(place);
			}
			link.Send(answer);
			m_world.Log("role {0} takes formation place {1}: result {2}", role.DataId, place, hero != null ? MSG_OK : MSG_FAIL);
		}

		/// <summary>
		/// Puts a hero in a help place (int hero data id, sbyte place 0 to 2) that the role's level has opened: a hero
		/// of the role that is not in the formation; it leaves the help place it had, and the place's helper leaves.
		/// Answer r2c_pet_command 6: int hero data id, sbyte place. A refused request gets no answer.
		/// </summary>
		void OnHelpSet(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			int place = request.ReadSByte();
			Role role = link.Role;
			Hero hero = role?.Heroes.FirstOrDefault(h => h.DataId == dataId);
			bool done = hero != null && hero.Zhen < 0 && place >= 0 && place < HELP_OPEN_LEVEL.Length && role.Level >= HELP_OPEN_LEVEL[place];
			if (done)
			{
				foreach (Hero other in role.Heroes.Where(h => h.Help == place)) other.Help = -1;
				hero.Help = place;
				link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(PET_HELP_SET).Int(dataId).Byte(place));
			}
			m_world.Log("role {0} puts hero {1} in help place {2}: {3}", role?.DataId, dataId, place, done ? "done" : "refused");
		}

		/// <summary>Empties a help place (sbyte place). Answer r2c_pet_command 7: sbyte place; none when the place was empty.</summary>
		void OnHelpRemove(Link link, PacketReader request)
		{
			int place = request.ReadSByte();
			Role role = link.Role;
			Hero hero = role?.Heroes.FirstOrDefault(h => h.Help == place && place >= 0);
			if (hero != null)
			{
				hero.Help = -1;
				link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(PET_HELP_REMOVE).Byte(place));
			}
			m_world.Log("role {0} empties help place {1}: {2}", role?.DataId, place, hero != null ? "done" : "refused");
		}

		#endregion

		#region Hero commands (1007)

		/// <summary>
		/// Recruits a hero of a role type (short type id): a type the role table lets a player recruit and the role
		/// does not have, for the debris its type needs to be recruited (none when the type has no debris item).
		/// The new hero has its type's level and hp, star 0 and its type's skills at level 1, in no formation place.
		/// Answer r2c_pet_command 33: sbyte EToClientMsg, then on OK the hero as the role's data carries it.
		/// </summary>
		void OnRecruit(Link link, PacketReader request)
		{
			int typeId = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			RoleType type = m_world.Tables.FindRole(typeId);
			m_types.TryGetValue(typeId, out HeroType hero);
			sbyte result = MSG_OK;
			if (type == null || hero == null || !type.Recruitable || role.Heroes.Any(h => h.TypeId == typeId)) result = MSG_FAIL;
			else if (hero.DebrisItem != 0 && Have(role, hero.DebrisItem) < hero.Debris[0]) result = MSG_ERR_ITEM;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_ADD).Byte(result);
			if (result == MSG_OK)
			{
				if (hero.DebrisItem != 0 && hero.Debris[0] > 0) Take(role, hero.DebrisItem, hero.Debris[0]);
				var recruit = new Hero { DataId = m_world.NewDataId(), TypeId = typeId };
				recruit.Attrs[ATTR_LEVEL] = type.Level;
				recruit.Attrs[ATTR_MAX_HP] = type.MaxHp;
				recruit.Attrs[ATTR_HP] = type.MaxHp;
				recruit.Attrs[ATTR_STAR] = 0;
				foreach (int skill in type.Skills) recruit.Skills[skill] = 1;
				role.Heroes.Add(recruit);
				WriteHero(answer, recruit);
			}
			link.Send(answer);
			m_world.Log("role {0} recruits hero type {1}: result {2}", role.DataId, typeId, result);
		}

		/// <summary>
		/// Raises a hero's (or the role's own) skill a level (int hero data id, short skill id), as IcHeroSkillUi
		/// counts it: a skill of the hero, below level 80 and its table's top level, its next level at most the hero's
		/// level, for 1 + level / 10 skill points and level x (level + 1) x the skill's gold coefficient (level 1's
		/// column) gold. Answer r2c_pet_command 31: sbyte EToClientMsg, then on OK int hero data id, short skill id,
		/// sbyte new level.
		/// </summary>
		void OnSkill(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			int skillId = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = FindHero(role, dataId);
			m_skills.TryGetValue(skillId, out Skill skill);
			UpdatePoints(role, false);
			int level = hero != null && hero.Skills.TryGetValue(skillId, out int l) ? l : 0;
			int points = 1 + level / 10;
			int gold = skill != null ? level * (level + 1) * skill.Gold[0] : 0;
			sbyte result = MSG_OK;
			if (hero == null || skill == null || !hero.Skills.ContainsKey(skillId)) result = MSG_ERR_NO_SKILL;
			else if (level >= MAX_SKILL_LEVEL || level >= skill.MaxLevel) result = MSG_ERR_MAX_LVL;
			else if (level + 1 > Attr(hero, ATTR_LEVEL)) result = MSG_FAIL;
			else if (role.SaveAttrs[SAVE_SKILL_POINTS] < points) result = MSG_ERR_SKILL_POINT;
			else if (role.SaveAttrs[SAVE_GOLD] < gold) result = MSG_ERR_GOLD;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_SKILL).Byte(result);
			if (result == MSG_OK)
			{
				SetSave(role, SAVE_GOLD, role.SaveAttrs[SAVE_GOLD] - gold);
				SpendPoints(role, points);
				hero.Skills[skillId] = level + 1;
				answer.Int(dataId).Short(skillId).Byte(level + 1);
			}
			link.Send(answer);
			m_world.Log("role {0} hero {1} skill {2} to level {3}: result {4}", role.DataId, dataId, skillId, level + 1, result);
		}

		/// <summary>
		/// Advances a hero a quality level (int hero data id), by the quality table's row of its quality: the hero's
		/// level, gold and up to two materials (debris from the debris store, other items from the bag). Answer
		/// r2c_pet_command EPC_CHALLENGE_RESULT 5: sbyte EToClientMsg, then on OK int hero data id, short the skill the
		/// advance opened (the row's last column; none: 0).
		/// </summary>
		void OnAdvance(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == dataId);
			int quality = hero != null ? Quality(hero) : 0;
			m_quality.TryGetValue(quality, out Step step);
			sbyte result = MSG_OK;
			if (hero == null) result = MSG_FAIL;
			else if (step == null) result = MSG_ERR_MAX_LVL;
			else if (Attr(hero, ATTR_LEVEL) < step.Need) result = MSG_FAIL;
			else if (role.SaveAttrs[SAVE_GOLD] < step.Gold) result = MSG_ERR_GOLD;
			else if (step.Items.Any(m => Have(role, m.Id) < m.Count)) result = MSG_ERR_ITEM;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_JINJIE).Byte(result);
			if (result == MSG_OK)
			{
				SetSave(role, SAVE_GOLD, role.SaveAttrs[SAVE_GOLD] - step.Gold);
				foreach ((int id, int count) in step.Items) Take(role, id, count);
				SetAttr(role, hero, ATTR_QUALITY, quality + 1);
				answer.Int(dataId).Short(OpenSkill(role, hero, step.Skill));
			}
			link.Send(answer);
			m_world.Log("role {0} hero {1} advances from quality {2}: result {3}", role.DataId, dataId, quality, result);
		}

		/// <summary>
		/// Raises a hero's star (int hero data id) with the debris of its type: the role table's count for its star
		/// (0 to 3; star 4 is the top). Answer r2c_pet_command EPC_ADDSTAR 4: sbyte EToClientMsg, then on OK int hero
		/// data id, sbyte new star, short the skill the star opened (starattr.csv; none: 0).
		/// </summary>
		void OnStar(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == dataId);
			HeroType type = hero != null && m_types.TryGetValue(hero.TypeId, out HeroType t) ? t : null;
			int star = hero != null ? Attr(hero, ATTR_STAR) : 0;
			int need = type != null && star < MAX_STAR ? type.Debris[star + 1] : 0;
			sbyte result = MSG_OK;
			if (hero == null || type == null) result = MSG_FAIL;
			else if (star >= MAX_STAR) result = MSG_ERR_FULL_STAR;
			else if (type.DebrisItem == 0 || need <= 0) result = MSG_FAIL;
			else if (Have(role, type.DebrisItem) < need) result = MSG_ERR_ITEM;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(SERVANT_ADD_STAR).Byte(result);
			if (result == MSG_OK)
			{
				hero.Attrs[ATTR_STAR] = star + 1;
				answer.Int(dataId).Byte(star + 1).Short(OpenSkill(role, hero, m_starSkill.TryGetValue(star + 1, out int skill) ? skill : 0));
			}
			link.Send(answer);
			// The debris count after the answer: the attribute window counts it against the new star's need.
			if (result == MSG_OK) Take(role, type.DebrisItem, need);
			m_world.Log("role {0} hero {1} star {2} to {3}: result {4}", role.DataId, dataId, star, star + 1, result);
		}

		#endregion

		/// <summary>
		/// Raises a hero's (or the role's own) soul (zhuhun) level (1010 code 1, int hero data id) for the map stars
		/// and gold zhuhun_up.csv gives the next level, up to the hero's level and level 150. The new level comes as
		/// the hero's attribute 46, then r2c_new_2_even EV_ZHUHUN 1: sbyte EToClientMsg, int hero data id.
		/// </summary>
		void OnZhuHun(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = FindHero(role, dataId);
			int level = hero != null ? Attr(hero, ATTR_ZHUHUN) : 0;
			m_zhuhun.TryGetValue(level + 1, out Step step);
			sbyte result = MSG_OK;
			if (hero == null) result = MSG_FAIL;
			else if (step == null || level + 1 > MAX_ZHUHUN || level >= Attr(hero, ATTR_LEVEL)) result = MSG_ERR_MAX_LVL;
			else if (role.SaveAttrs[SAVE_MAP_STARS] < step.Other) result = MSG_ERR_MAP_STAR;
			else if (role.SaveAttrs[SAVE_GOLD] < step.Gold) result = MSG_ERR_GOLD;
			if (result == MSG_OK)
			{
				SetSave(role, SAVE_MAP_STARS, role.SaveAttrs[SAVE_MAP_STARS] - step.Other);
				SetSave(role, SAVE_GOLD, role.SaveAttrs[SAVE_GOLD] - step.Gold);
				SetAttr(role, hero, ATTR_ZHUHUN, level + 1);
			}
			link.Send(new PacketWriter(R2C_NEW_2_EVEN).Byte(EV_ZHUHUN).Byte(result).Int(dataId));
			m_world.Log("role {0} hero {1} soul level {2} to {3}: result {4}", role.DataId, dataId, level, level + 1, result);
		}

		/// <summary>
		/// Gives a hero (or the role itself) one favour item (977 code 95, int hero data id, int item object id): its
		/// favour (the item's vnum0) goes into the hero's favour experience, which fills favour levels by
		/// favorexp.csv, up to the hero's level and level 75. The item's stack loses one, the hero's favour level and
		/// experience come as its attributes 44 and 45, then r2c_new_2_even 95: sbyte EToClientMsg, then on OK int
		/// the favour given.
		/// </summary>
		void OnFavor(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			int objectId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = FindHero(role, dataId);
			Item item = role.Bag.FirstOrDefault(i => i.ObjectId == objectId);
			ItemType type = item != null ? m_world.Tables.FindItem(item.ItemId) : null;
			int level = hero != null ? Attr(hero, ATTR_FAVOR_LEVEL) : 0;
			sbyte result = MSG_OK;
			if (hero == null) result = MSG_FAIL;
			else if (type == null || type.Type != TYPE_FAVOR) result = MSG_ERR_ITEM;
			else if (level >= MAX_FAVOR_LEVEL || level >= Attr(hero, ATTR_LEVEL)) result = MSG_ERR_MAX_LVL;
			var answer = new PacketWriter(R2C_NEW_2_EVEN).Byte(FAVOR).Byte(result);
			if (result == MSG_OK)
			{
				int favour = m_itemValue.TryGetValue(item.ItemId, out int v) ? v : 0;
				int exp = Attr(hero, ATTR_FAVOR_EXP) + favour;
				while (level < MAX_FAVOR_LEVEL && level < Attr(hero, ATTR_LEVEL) && m_favorExp.TryGetValue(level, out int fill) && fill > 0 && exp >= fill)
				{
					exp -= fill;
					level++;
				}
				item.Count--;
				if (item.Count > 0) link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(CONTAINER_BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
				else
				{
					role.Bag.Remove(item);
					link.Send(new PacketWriter(R2C_REMOVE_ITEM).Byte(CONTAINER_BAG).Int(item.ObjectId));
				}
				SetAttr(role, hero, ATTR_FAVOR_EXP, exp);
				SetAttr(role, hero, ATTR_FAVOR_LEVEL, level);
				answer.Int(favour);
			}
			link.Send(answer);
			m_world.Log("role {0} hero {1} favour item {2}: result {3}, favour level {4}", role.DataId, dataId, objectId, result, level);
		}

		/// <summary>
		/// Raises a rank skill a level (1011 code 1, sbyte slot 0 to 3), as IcJunXianPanel counts it: the slot's
		/// skill must be open (the skills the ranks up to the role's open, in rank order), below level 40 and its
		/// table's top; the rank needed is level 1's rank plus (level + 1) / 4 (at most 10), the exploit level 1's
		/// exploit x (95 + 5 x level) / 100 and the gold level 1's gold coefficient x level. The level is save
		/// attribute 30 + slot. Answer r2c_dungeon eUpdateJunXianSkill 11: sbyte EToClientMsg, sbyte slot.
		/// </summary>
		void OnRankSkill(Link link, PacketReader request)
		{
			int slot = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			List<int> open = m_ranks.Take(Math.Min(role.JunXian, MAX_RANK)).Where(r => r.Skill != 0).Select(r => r.Skill).ToList();
			Skill skill = slot >= 0 && slot < RANK_SKILLS && slot < open.Count && m_skills.TryGetValue(open[slot], out Skill s) ? s : null;
			int level = skill != null ? role.SaveAttrs[SAVE_RANK_SKILL + slot] : 0;
			sbyte result = MSG_OK;
			if (skill == null) result = MSG_FAIL;
			else if (level >= MAX_RANK_SKILL_LEVEL || level >= skill.MaxLevel) result = MSG_ERR_MAX_LVL;
			else if (role.JunXian < Math.Min(MAX_RANK, skill.Need[0] + (level + 1) / 4)) result = MSG_ERR_RANK;
			else if (role.SaveAttrs[SAVE_EXPLOIT] < skill.Exploit[0] * (95 + 5 * level) / 100) result = MSG_ERR_EXPLOIT;
			else if (role.SaveAttrs[SAVE_GOLD] < skill.Gold[0] * level) result = MSG_ERR_GOLD;
			if (result == MSG_OK)
			{
				SetSave(role, SAVE_EXPLOIT, role.SaveAttrs[SAVE_EXPLOIT] - skill.Exploit[0] * (95 + 5 * level) / 100);
				SetSave(role, SAVE_GOLD, role.SaveAttrs[SAVE_GOLD] - skill.Gold[0] * level);
				SetSave(role, SAVE_RANK_SKILL + slot, level + 1);
			}
			link.Send(new PacketWriter(R2C_DUNGEON).Byte(DUNGEON_RANK_SKILL).Byte(result).Byte(slot));
			m_world.Log("role {0} rank skill {1} to level {2}: result {3}", role.DataId, slot, level + 1, result);
		}
	}
}
