// Stand-in game server, activities area: the activity panel's free stamina, the online gifts, the level gifts, the
// daily login awards, the seven-day sign-in and its chests, the seven-day, daily and running consume awards, the daily
// top-up awards, the daily activity (huoyue) boxes and the operating activities the login answer lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServer
{
	/// <summary>
	/// What the server keeps of a role for the activity screens, besides the role's values and save attributes (the
	/// client's player variables, daily counts and award bits): the online gift being waited for and since when, the
	/// daily activity deeds, points and boxes of the day, the seven-day chests taken. Reachable from tests through Of.
	/// </summary>
	public sealed class RoleActivity
	{
		static readonly ConditionalWeakTable<Role, RoleActivity> s_states = new ConditionalWeakTable<Role, RoleActivity>();

		/// <summary>The online gift waited for (its row in onlinegift.csv) and the server second its wait began (0 not yet).</summary>
		public int OnlineIndex, OnlineFrom;
		/// <summary>The server day (Activity.Day) of the deeds, points and boxes below; they start again on a new day.</summary>
		public int HuoYueDay = -1, HuoYuePoints, HuoYueBoxes;
		/// <summary>Daily activity deeds done today, by deed type (huoyue.csv).</summary>
		public SortedDictionary<int, int> Deeds = new SortedDictionary<int, int>();
		/// <summary>The server day of the role's last login (-1 before the first).</summary>
		public int LoginDay = -1;
		/// <summary>The seven-day sign-in chests taken, bit i for chest i.</summary>
		public int ChestsTaken;
		/// <summary>The hero activity of today: tasks done by task type (herohuoyue.csv), and the tasks whose award is taken.</summary>
		public SortedDictionary<int, int> HeroTasks = new SortedDictionary<int, int>();
		public SortedSet<int> HeroTasksTaken = new SortedSet<int>();
		/// <summary>The promotion: the role whose invitation code bound this one (0 none), the A awards taken (by id) and the B awards taken (bit per index).</summary>
		public int BoundTo;
		public SortedSet<int> PromotionATaken = new SortedSet<int>();
		public int PromotionBTaken;

		public static RoleActivity Of(Role role)
		{
			return s_states.GetValue(role, r => new RoleActivity());
		}
	}

	/// <summary>
	/// The map link's answers of the activity screens, as CNetReceiver and the screens read them. Requests: 1030 the
	/// event command with code 72 free stamina (CRoleManager.SendGetFreeTiLi: sbyte slot), -61 the online gift
	/// (IcOnlineGiftItem, CAwardList), 9 a hero encounter (int hero), 14 a daily consume award (sbyte tier), 15 a
	/// growth plan step (sbyte step), 16 a seven-day consume award (byte tier), 17 a daily top-up award (sbyte days);
	/// 1006 code 90 a collection exchange (int index); 1009 the gift command with code 53 a level gift (short row),
	/// 57 a daily login award (sbyte day from 1), 59 a seven-day sign-in (sbyte day from 0), 60 a sign-in chest
	/// (sbyte chest); 1109 code 6 a daily activity box (sbyte box), 10 the hero activity's summon, 11 a hero task's
	/// award (sbyte task); the login link's 1102 with code 17 the players to plunder, 18 a plunder, 19 a promotion
	/// code, 20 and 22 the promotion awards. A claim is checked against the role's state (its level, the time online,
	/// the days since it was made, the days logged in, the diamonds spent, the points of the day, the awards taken);
	/// the awards come from the tables the client shows (onlinegift, level_award, dayaward, qiriqiandao,
	/// consumeaward). Every change of money, bag, debris, value or save attribute is sent before the answer that
	/// makes the screen read it; a refusal the client does not foresee is a server message (ServerMsg_N).
	/// </summary>
	sealed class Activity : IArea
	{
		const short CMD_EVEN = 1030;
		const sbyte EVEN_FREE_TILI = 72, EVEN_ONLINE_GIFT = -61, EVEN_DAY_CONSUME = 14, EVEN_GROWTH_PLAN = 15, EVEN_7DAY_CONSUME = 16, EVEN_DAILY_CHARGE = 17;
		/// <summary>The hero encounter (int the hero's data id), answered under the same code; save attribute 12 counts the day's tries in its tens digit, 3 a day.</summary>
		const sbyte EVEN_QIYUAN = 9;
		const int SAVE_QIYUAN = 12, QIYUAN_TRIES = 3;
		/// <summary>The item command's collection exchange (int exchange index), answered by r2c_do_item under the same code (byte EToClientMsg, then on OK int the object id of the item given).</summary>
		const short CMD_ITEM = 1006;
		const sbyte ITEM_COLLECT_EXCHANGE = 90;
		const short R2C_DO_ITEM = 2053;
		const sbyte MSG_NO_ITEM = 34;
		const short CMD_LIBAO = 1009;
		const sbyte LIBAO_LEVEL_AWARD = 53, LIBAO_LOGIN_DAY = 57, LIBAO_QIRI_QIANDAO = 59, LIBAO_QIRI_CHEST = 60;
		/// <summary>The login link's event command: 17 the players to plunder for a lueduo row (int row id), 18 plunder one (int row id, int data id).</summary>
		const short CMD_LOGIN_EVEN = 1102;
		const sbyte EEV_PLUNDER_LIST = 17, EEV_PLUNDER_INFO = 18;
		/// <summary>The promotion on the same command: 19 bind to an inviter (string code), 20 take award B (short level), 22 take award A (short id).</summary>
		const sbyte EEV_EXCHANGE_MENU_A = 19, EEV_EXCHANGE_AWARD_B = 20, EEV_EXCHANGE_AWARD_A = 22;
		/// <summary>EExchangeResult: bound, a wrong code, already bound.</summary>
		const sbyte EXCHANGE_OK = 0, EXCHANGE_WRONG = 1, EXCHANGE_BOUND = 2;
		/// <summary>r2c_even codes that show a promotion award taken (sbyte 1, sbyte A id or B index).</summary>
		const sbyte EVEN_PROMOTION_A_TAKEN = -2, EVEN_PROMOTION_B_TAKEN = -24;
		const short L2C_EVEN = 2045;
		/// <summary>r2c_even Command.ERE_PLUNDER_AWARD: the end of a plunder fight.</summary>
		const sbyte EVEN_PLUNDER_AWARD = 7;
		/// <summary>Players offered to plunder (IcActivityLueDuoItem ranks them 0 to 2), and the gold a won plunder gives besides the debris.</summary>
		const int PLUNDER_PLAYERS = 3, PLUNDER_GOLD = 1000;
		const short CMD_HUOYUE = 1109;
		const sbyte HUOYUE_GET = 6, HERO_SUMMON = 10, HERO_TASK_AWARD = 11;

		const short R2C_UPDATE_TASK = 2007, R2C_EVEN = 2009, R2C_CHENGJIU = 2025, R2C_LIBAO = 2052;
		/// <summary>r2c_update_task ERTU_REFRESH_LINE_GIFT: int the second the wait began, sbyte the gift waited for.</summary>
		const sbyte TASK_REFRESH_LINE_GIFT = 5;
		/// <summary>r2c_even codes: Command.ERE_GET_ONLINE_AWARD (13) and the consume and top-up awards (14, 16, 17) answer under the request's code; 111 a message.</summary>
		const sbyte EVEN_ONLINE_AWARD = 13, EVEN_MESSAGE = 111;
		/// <summary>r2c_libao: Command_R2C_Libao.ReceLoginGiftCmd (login award, chest), ReceQianDaoCmd (sign-in).</summary>
		const sbyte LIBAO_LOGIN_GIFT = 3, LIBAO_QIAN_DAO = 4;
		/// <summary>r2c_chengjiu: 5 the daily activity of the role (IcHuoYueDataManage.ReadAllHuoYueInfo), 6 the boxes taken.</summary>
		const sbyte CHENGJIU_HUOYUE_ALL = 5, CHENGJIU_HUOYUE_BOXES = 6;
		const sbyte MESSAGE_QUEUE = 1;
		/// <summary>The claim answers of the event command: 1 given, 0 refused.</summary>
		const sbyte CLAIM_OK = 1, CLAIM_REFUSED = 0;

		/// <summary>EToClientMsg: 0 OK, 22 the bag is full, 31 already taken, 35 not yet (no days, no tries).</summary>
		const sbyte MSG_OK = 0, MSG_FULL_BAG = 22, MSG_TAKEN = 31, MSG_NOT_YET = 35, MSG_FAIL = 44;
		/// <summary>Server messages (language keys ServerMsg_N): 1401 not the hour of free stamina, 1402 already taken, 1403 not reached yet, 1404 the bag is full.</summary>
		const int SERVER_MSG_NOT_HOUR = 1401, SERVER_MSG_TAKEN = 1402, SERVER_MSG_NOT_REACHED = 1403, SERVER_MSG_FULL_BAG = 1404;

		/// <summary>Save attributes (eCreatureSaveAttribute): the state bits (ESaveAttrStateType), the level gifts taken (bit per row).</summary>
		const int SAVE_STATE = 6, SAVE_LEVEL_AWARD = 8;
		/// <summary>ESaveAttrStateType of the two free stamina slots: noon (12:00 to 14:00) and evening (18:00 to 20:00), as HHMM.</summary>
		static readonly (int State, int From, int To)[] TILI_SLOTS = { (0x1, 1200, 1400), (0x2, 1800, 2000) };
		const int TILI_FREE = 60;

		/// <summary>
		/// The player variables (value type 0, ePropertyString, EPlayerVar, ERoleTempVariable): diamonds spent today (0),
		/// daily consume tiers taken (1), daily top-up awards taken (2), days with a top-up (4), diamonds spent in the
		/// seven days (7) and their tiers taken (8), diamonds spent in the running event (9), days logged in (11),
		/// login awards taken (12, bit per day), seven-day days signed (13, bit per day).
		/// </summary>
		const int VAR = 0;
		const int VAR_TODAY_CONSUME = 0, VAR_DAY_CONSUME_GOT = 1, VAR_DAILY_CHARGE_GOT = 2, VAR_GROWTH_PLAN_GOT = 3, VAR_CHARGE_DAYS = 4;
		const int VAR_7DAY_CONSUME = 7, VAR_7DAY_CONSUME_GOT = 8, VAR_EVENT_CONSUME = 9, VAR_LOGIN_DAYS = 11, VAR_LOGIN_GOT = 12, VAR_QIRI = 13;
		/// <summary>
		/// The daily counts a new role starts with (value type, sub type, count), those the activity panel reads:
		/// (8,3) enchanting journeys, (8,4) and (8,5) the golden city and the magic house, (8,6) trial resets, (9,1)
		/// escorts, (9,8) treasure caves.
		/// </summary>
		static readonly (int Type, int Sub, int Count)[] DAILY_COUNTS = { (8, 3, 5), (8, 4, 3), (8, 5, 3), (8, 6, 3), (9, 1, 3), (9, 8, 3) };

		/// <summary>The seven-day activities run on the role's first QIRI_DAYS server days.</summary>
		const int QIRI_DAYS = 7;
		/// <summary>EOpActivityType the role takes part in from its first day: 1 the online gift (IcDynamicMenu shows its button to day 7).</summary>
		const int OP_ONLINE = 1;
		/// <summary>The operating-activity tabs this server runs (eOperatingActivity names; tab 6, the window's more events, has no name and goes by its number), and the activity screens it opens (EActivityUIType): 0 the challenge, 3 the seven-day activity, 4 the red envelopes (the city's button to their window).</summary>
		static readonly string[] TABS = { "HeroHuoYue", "FortuneWheel", "OnlineGift", "LevelLibao", "MeiriHuoyue", "ChengjiuLibao", "6", "VipLibao" };
		const int SCREEN_CHALLENGE = 0, SCREEN_QIRI = 3, SCREEN_RED_ENVELOPE = 4;

		/// <summary>Daily activity deeds the server counts (huoyue.csv types): 1 log in, 2 take an online gift, 3 take a daily reward (login award, sign-in), 4 take free stamina.</summary>
		const int DEED_LOGIN = 1, DEED_ONLINE_GIFT = 2, DEED_DAILY_REWARD = 3, DEED_FREE_TILI = 4;
		/// <summary>The hero activity's summon: its price in diamonds (IcOpActivityHeroHuoYue) and the featured hero's fragments it gives.</summary>
		const int HERO_SUMMON_PRICE = 500, HERO_SUMMON_DEBRIS = 10;
		/// <summary>Gold in daily activity box i (huoyue_award.csv names only the points a box needs).</summary>
		const int HUOYUE_BOX_GOLD = 5000;

		/// <summary>Consume award kinds of consumeaward.csv: daily spending, growth plan, seven-day spending, daily top-up.</summary>
		const int CONSUME_DAY = 0, CONSUME_GROWTH_PLAN = 1, CONSUME_7DAY = 2, CONSUME_DAILY_CHARGE = 3;

		/// <summary>A claimable row: what it needs (a level, seconds online, diamonds spent, days...) and its awards.</summary>
		sealed class Row
		{
			public int Need;
			public (int Award, int Count)[] Awards;
		}

		World m_world;
		readonly List<Row> m_onlineGifts = new List<Row>();
		readonly List<Row> m_levelAwards = new List<Row>();
		readonly List<Row> m_dayAwards = new List<Row>();
		readonly List<Row> m_qiriDays = new List<Row>();
		readonly List<Row> m_qiriChests = new List<Row>();
		readonly List<Row> m_dayConsume = new List<Row>();
		readonly List<Row> m_7dayConsume = new List<Row>();
		readonly List<Row> m_dailyCharge = new List<Row>();
		/// <summary>The growth plan's steps: the role level each needs, and the award it gives.</summary>
		readonly List<Row> m_growthPlan = new List<Row>();
		/// <summary>The collection exchanges (collexchange.csv): index -> the item given and the items taken.</summary>
		readonly SortedDictionary<int, (int Give, (int Item, int Count)[] Need)> m_exchanges = new SortedDictionary<int, (int, (int, int)[])>();
		/// <summary>Deed type -> (times a day, points) of huoyue.csv; the points each box needs, in box order.</summary>
		readonly SortedDictionary<int, (int Times, int Points)> m_deeds = new SortedDictionary<int, (int, int)>();
		readonly List<int> m_boxes = new List<int>();
		/// <summary>The promotion awards (promotion.csv): A for friends invited (need = friends), B for an invited role's level (need = level), in table order.</summary>
		readonly List<(int Need, int Item, int Count)> m_promotionA = new List<(int, int, int)>(), m_promotionB = new List<(int, int, int)>();
		/// <summary>The lueduo rows (lueduo.csv): row id -> (debris item, count a plunder takes).</summary>
		readonly SortedDictionary<int, (int Item, int Count)> m_lueDuo = new SortedDictionary<int, (int, int)>();
		/// <summary>The hero activity's tasks (herohuoyue.csv): task type -> (times needed, fragments given); its tasks count the deeds of the same number.</summary>
		readonly SortedDictionary<int, (int Times, int Debris)> m_heroTasks = new SortedDictionary<int, (int, int)>();
		/// <summary>The hero the hero activity features (the first recruitable hero with fragments in role.csv) and its fragment item; 0 for none.</summary>
		int m_heroType, m_heroDebris;

		public void Register(Router router, World world)
		{
			m_world = world;
			Tables tables = world.Tables;
			foreach (string[] row in tables.Rows("onlinegift"))
				m_onlineGifts.Add(new Row { Need = Int(row, 0), Awards = AwardsOf(row, 1, 3) });
			foreach (string[] row in tables.Rows("level_award"))
				m_levelAwards.Add(new Row { Need = Int(row, 1), Awards = AwardsOf(row, 2, 3) });
			foreach (string[] row in tables.Rows("dayaward"))
				m_dayAwards.Add(new Row { Need = Int(row, 0), Awards = AwardsOf(row, 1, 3) });
			foreach (string[] row in tables.Rows("qiriqiandao"))
			{
				var r = new Row { Need = Int(row, 1), Awards = AwardsOf(row, 3, Int(row, 2)) };
				if (Int(row, 0) == 0) m_qiriDays.Add(r);
				else m_qiriChests.Add(r);
			}
			foreach (string[] row in tables.Rows("consumeaward"))
			{
				var r = new Row { Need = Int(row, 1), Awards = AwardsOf(row, 2, 3) };
				switch (Int(row, 0))
				{
					case CONSUME_DAY: m_dayConsume.Add(r); break;
					case CONSUME_7DAY: m_7dayConsume.Add(r); break;
					case CONSUME_DAILY_CHARGE: m_dailyCharge.Add(r); break;
					case CONSUME_GROWTH_PLAN: m_growthPlan.Add(new Row { Need = Int(row, 2), Awards = new[] { (Int(row, 3), Int(row, 1)) } }); break;
				}
			}
			foreach (string[] row in tables.Rows("collexchange"))
				m_exchanges[Int(row, 0)] = (Int(row, 1), Enumerable.Range(0, 4).Select(i => (Int(row, 2 + 2 * i), Int(row, 3 + 2 * i))).Where(n => n.Item1 != 0).ToArray());
			foreach (string[] row in tables.Rows("huoyue"))
				m_deeds[Int(row, 0)] = (Int(row, 1), Int(row, 2));
			foreach (string[] row in tables.Rows("huoyue_award"))
				m_boxes.Add(Int(row, 1));
			foreach (string[] row in tables.Rows("promotion"))
				(Int(row, 0) == 0 ? m_promotionA : m_promotionB).Add((Int(row, 1), Int(row, 2), Int(row, 3)));
			foreach (string[] row in tables.Rows("lueduo"))
				m_lueDuo[Int(row, 0)] = (Int(row, 2), Int(row, 3));
			foreach (string[] row in tables.Rows("herohuoyue"))
				m_heroTasks[Int(row, 0)] = (Int(row, 1), Int(row, 2));
			string[] hero = tables.Rows("role").FirstOrDefault(r => Int(r, 3) != 0 && Int(r, 7) != 0);
			if (hero != null)
			{
				m_heroType = Int(hero, 0);
				m_heroDebris = Int(hero, 7);
			}

			world.OpActivityTabs.AddRange(TABS);
			world.ActivityScreens[SCREEN_CHALLENGE] = 1;
			world.ActivityScreens[SCREEN_QIRI] = 1;
			world.ActivityScreens[SCREEN_RED_ENVELOPE] = 1;
			world.RoleCreated += OnRoleCreated;
			world.DiamondsSpent += OnDiamondsSpent;
			world.MapLoaded += OnMapLoaded;

			router.On(CMD_EVEN, EVEN_FREE_TILI, OnFreeTiLi);
			router.On(CMD_EVEN, EVEN_ONLINE_GIFT, OnOnlineGift);
			router.On(CMD_EVEN, EVEN_DAY_CONSUME, (link, request) => OnConsumeAward(link, request.ReadSByte(), EVEN_DAY_CONSUME, m_dayConsume, VAR_TODAY_CONSUME, VAR_DAY_CONSUME_GOT));
			router.On(CMD_EVEN, EVEN_7DAY_CONSUME, (link, request) => OnConsumeAward(link, request.ReadByte(), EVEN_7DAY_CONSUME, m_7dayConsume, VAR_7DAY_CONSUME, VAR_7DAY_CONSUME_GOT));
			router.On(CMD_EVEN, EVEN_DAILY_CHARGE, OnDailyCharge);
			router.On(CMD_EVEN, EVEN_GROWTH_PLAN, OnGrowthPlan);
			router.On(CMD_EVEN, EVEN_QIYUAN, OnQiYuan);
			router.On(CMD_ITEM, ITEM_COLLECT_EXCHANGE, OnCollectExchange);
			router.On(CMD_LIBAO, LIBAO_LEVEL_AWARD, OnLevelAward);
			router.On(CMD_LIBAO, LIBAO_LOGIN_DAY, OnLoginDay);
			router.On(CMD_LIBAO, LIBAO_QIRI_QIANDAO, OnQiRiQianDao);
			router.On(CMD_LIBAO, LIBAO_QIRI_CHEST, OnQiRiChest);
			router.On(CMD_HUOYUE, HUOYUE_GET, OnHuoYueBox);
			router.On(CMD_LOGIN_EVEN, EEV_PLUNDER_LIST, OnPlunderList);
			router.On(CMD_LOGIN_EVEN, EEV_PLUNDER_INFO, OnPlunder);
			router.On(CMD_LOGIN_EVEN, EEV_EXCHANGE_MENU_A, OnBindInviter);
			router.On(CMD_LOGIN_EVEN, EEV_EXCHANGE_AWARD_A, OnPromotionA);
			router.On(CMD_LOGIN_EVEN, EEV_EXCHANGE_AWARD_B, OnPromotionB);
			router.On(CMD_HUOYUE, HERO_SUMMON, OnHeroSummon);
			router.On(CMD_HUOYUE, HERO_TASK_AWARD, OnHeroTaskAward);
		}

		/// <summary>A new role: its daily counts, the online gift activity, its first day logged in.</summary>
		void OnRoleCreated(Role role)
		{
			foreach ((int type, int sub, int count) in DAILY_COUNTS) role.Values.TryAdd((type, sub), count);
			role.OpActivities.Add((OP_ONLINE, 1));
			role.Values[(VAR, VAR_LOGIN_DAYS)] = 1;
		}

		/// <summary>
		/// A map loaded (the city after a login, or any later map): a new server day counts as a day logged in, the
		/// online gift's wait starts (if it has not) and is told, the login counts as the day's deed (once a day), and
		/// the day's activity (r2c_chengjiu 5 and 6) and the promotion's state (on the login link) are told.
		/// </summary>
		void OnMapLoaded(Link link, Role role, int mapId)
		{
			RoleActivity state = RoleActivity.Of(role);
			NewLoginDay(link, role, state);
			if (state.OnlineFrom == 0) state.OnlineFrom = World.Now;
			link.Send(new PacketWriter(R2C_UPDATE_TASK).Byte(TASK_REFRESH_LINE_GIFT).Int(state.OnlineFrom).Byte(state.OnlineIndex));
			Deed(role, DEED_LOGIN, false);
			SendHuoYue(link, role);
			if (role.Account != null && role.Account.LoginLink != null) SendPromotion(role.Account.LoginLink, role);
		}

		/// <summary>Diamonds spent count for the daily, seven-day and running consume awards (player variables 0, 7 and 9).</summary>
		void OnDiamondsSpent(Link link, Role role, int diamonds)
		{
			var changes = new Changes();
			SetVar(role, VAR_TODAY_CONSUME, Value(role, VAR, VAR_TODAY_CONSUME) + diamonds, changes);
			if (DaysSinceMade(role) < QIRI_DAYS) SetVar(role, VAR_7DAY_CONSUME, Value(role, VAR, VAR_7DAY_CONSUME) + diamonds, changes);
			SetVar(role, VAR_EVENT_CONSUME, Value(role, VAR, VAR_EVENT_CONSUME) + diamonds, changes);
			if (link != null) Awards.Send(link, role, changes);
		}

		/// <summary>
		/// A login on a server day after the last one counts one more day logged in (player variable 11), and today's
		/// spending and its tiers taken (0 and 1) start again.
		/// </summary>
		void NewLoginDay(Link link, Role role, RoleActivity state)
		{
			int today = Day(World.Now);
			if (state.LoginDay >= 0 && state.LoginDay != today)
			{
				var changes = new Changes();
				SetVar(role, VAR_LOGIN_DAYS, Value(role, VAR, VAR_LOGIN_DAYS) + 1, changes);
				SetVar(role, VAR_TODAY_CONSUME, 0, changes);
				SetVar(role, VAR_DAY_CONSUME_GOT, 0, changes);
				Awards.Send(link, role, changes);
			}
			state.LoginDay = today;
		}

		#region The activity panel: free stamina
		/// <summary>
		/// Free stamina of a slot inside its hours (server clock), once a day: TILI_FREE stamina and the slot's state
		/// bit, sent as save attributes; otherwise a server message.
		/// </summary>
		void OnFreeTiLi(Link link, PacketReader request)
		{
			int slot = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			if (slot < 0 || slot >= TILI_SLOTS.Length || !InHours(TILI_SLOTS[slot].From, TILI_SLOTS[slot].To))
			{
				Message(link, SERVER_MSG_NOT_HOUR);
				return;
			}
			if ((role.SaveAttrs[SAVE_STATE] & TILI_SLOTS[slot].State) != 0)
			{
				Message(link, SERVER_MSG_TAKEN);
				return;
			}
			var changes = new Changes();
			role.SaveAttrs[SAVE_STATE] |= TILI_SLOTS[slot].State;
			changes.SaveAttrs.Add(SAVE_STATE);
			Awards.Give(m_world, role, Awards.STAMINA, TILI_FREE, changes);
			Awards.Send(link, role, changes);
			Deed(role, DEED_FREE_TILI, true);
			m_world.Log("role {0} '{1}' takes free stamina of slot {2}", role.DataId, role.Name, slot);
		}
		#endregion

		#region Hero encounter
		/// <summary>
		/// A hero encounter with one of the role's heroes, while the day's tries (the tens digit of save attribute 12)
		/// are not used up: the try counted and sent, then r2c_even 9 (sbyte EToClientMsg, then on OK sbyte the
		/// encounter, the try's number from 1, sbyte the tries left); no tries left is 35, a hero not the role's 44.
		/// </summary>
		void OnQiYuan(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			int used = role.SaveAttrs[SAVE_QIYUAN] % 100 / 10;
			sbyte result = used >= QIYUAN_TRIES ? MSG_NOT_YET : role.Heroes.Any(h => h.DataId == dataId) ? MSG_OK : MSG_FAIL;
			if (result != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_QIYUAN).Byte(result));
				m_world.Log("role {0} '{1}': hero encounter refused ({2})", role.DataId, role.Name, result);
				return;
			}
			var changes = new Changes();
			role.SaveAttrs[SAVE_QIYUAN] += 10;
			changes.SaveAttrs.Add(SAVE_QIYUAN);
			Awards.Send(link, role, changes);
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_QIYUAN).Byte(MSG_OK).Byte(used + 1).Byte(QIYUAN_TRIES - used - 1));
			m_world.Log("role {0} '{1}': hero encounter {2} with hero {3}", role.DataId, role.Name, used + 1, dataId);
		}
		#endregion

		#region Online gifts
		/// <summary>
		/// The gift waited for, when its seconds have passed since the wait began and the bag holds its items: its
		/// awards, then r2c_even 13 (sbyte 1, int the new wait's start, sbyte the next gift); otherwise sbyte 0.
		/// </summary>
		void OnOnlineGift(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			RoleActivity state = RoleActivity.Of(role);
			Row gift = state.OnlineIndex < m_onlineGifts.Count ? m_onlineGifts[state.OnlineIndex] : null;
			int now = World.Now;
			if (gift == null || now - state.OnlineFrom < gift.Need || !Awards.HasRoom(m_world, role, gift.Awards))
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_ONLINE_AWARD).Byte(CLAIM_REFUSED));
				m_world.Log("role {0} '{1}': online gift {2} refused ({3} s of {4})", role.DataId, role.Name, state.OnlineIndex, now - state.OnlineFrom, gift != null ? gift.Need : 0);
				return;
			}
			var changes = new Changes();
			foreach ((int award, int count) in gift.Awards) Awards.Give(m_world, role, award, count, changes);
			Awards.Send(link, role, changes);
			state.OnlineIndex++;
			state.OnlineFrom = now;
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_ONLINE_AWARD).Byte(CLAIM_OK).Int(state.OnlineFrom).Byte(state.OnlineIndex));
			Deed(role, DEED_ONLINE_GIFT, true);
			m_world.Log("role {0} '{1}' takes online gift {2}", role.DataId, role.Name, state.OnlineIndex - 1);
		}
		#endregion

		#region Level gifts
		/// <summary>
		/// Level gift row (short): given once the role has the row's level, its bit set in save attribute 8, which the
		/// client reads as the answer; otherwise a server message.
		/// </summary>
		void OnLevelAward(Link link, PacketReader request)
		{
			int index = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			int refusal = index < 0 || index >= m_levelAwards.Count || role.Level < m_levelAwards[index].Need ? SERVER_MSG_NOT_REACHED
				: (role.SaveAttrs[SAVE_LEVEL_AWARD] & (1 << index)) != 0 ? SERVER_MSG_TAKEN
				: !Awards.HasRoom(m_world, role, m_levelAwards[index].Awards) ? SERVER_MSG_FULL_BAG : 0;
			if (refusal != 0)
			{
				Message(link, refusal);
				m_world.Log("role {0} '{1}': level gift {2} refused", role.DataId, role.Name, index);
				return;
			}
			var changes = new Changes();
			foreach ((int award, int count) in m_levelAwards[index].Awards) Awards.Give(m_world, role, award, count, changes);
			role.SaveAttrs[SAVE_LEVEL_AWARD] |= 1 << index;
			changes.SaveAttrs.Add(SAVE_LEVEL_AWARD);
			Awards.Send(link, role, changes);
			m_world.Log("role {0} '{1}' takes level gift {2} (level {3})", role.DataId, role.Name, index, m_levelAwards[index].Need);
		}
		#endregion

		#region Daily login awards and the seven-day sign-in
		/// <summary>
		/// Login award of day n (from 1; dayaward.csv row n): given when the role has logged in on n days and has not
		/// taken it; r2c_libao 3 (sbyte EToClientMsg, then on OK sbyte the day).
		/// </summary>
		void OnLoginDay(Link link, PacketReader request)
		{
			int day = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Row row = day >= 1 && day <= m_dayAwards.Count ? m_dayAwards[day - 1] : null;
			sbyte result = row == null || Value(role, VAR, VAR_LOGIN_DAYS) < day ? MSG_NOT_YET
				: (Value(role, VAR, VAR_LOGIN_GOT) & (1 << day)) != 0 ? MSG_TAKEN
				: !Awards.HasRoom(m_world, role, row.Awards) ? MSG_FULL_BAG : MSG_OK;
			LibaoClaim(link, role, LIBAO_LOGIN_GIFT, result, day, row, VAR_LOGIN_GOT, "login award");
		}

		/// <summary>
		/// Seven-day sign-in of day i (from 0, qiriqiandao.csv day i + 1): given when the role was made at least i server
		/// days ago and has not signed that day; r2c_libao 4 (sbyte EToClientMsg, then on OK sbyte the day).
		/// </summary>
		void OnQiRiQianDao(Link link, PacketReader request)
		{
			int day = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Row row = day >= 0 && day < m_qiriDays.Count ? m_qiriDays[day] : null;
			sbyte result = row == null || DaysSinceMade(role) < day ? MSG_NOT_YET
				: (Value(role, VAR, VAR_QIRI) & (1 << day)) != 0 ? MSG_TAKEN
				: !Awards.HasRoom(m_world, role, row.Awards) ? MSG_FULL_BAG : MSG_OK;
			LibaoClaim(link, role, LIBAO_QIAN_DAO, result, day, row, VAR_QIRI, "seven-day sign-in");
		}

		/// <summary>
		/// Sign-in chest i: given once the role has signed on as many days as the chest needs, once; r2c_libao 3 (sbyte
		/// EToClientMsg, then on OK sbyte the chest).
		/// </summary>
		void OnQiRiChest(Link link, PacketReader request)
		{
			int chest = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			RoleActivity state = RoleActivity.Of(role);
			Row row = chest >= 0 && chest < m_qiriChests.Count ? m_qiriChests[chest] : null;
			sbyte result = row == null || BitCount(Value(role, VAR, VAR_QIRI)) < row.Need ? MSG_NOT_YET
				: (state.ChestsTaken & (1 << chest)) != 0 ? MSG_TAKEN
				: !Awards.HasRoom(m_world, role, row.Awards) ? MSG_FULL_BAG : MSG_OK;
			if (result == MSG_OK) state.ChestsTaken |= 1 << chest;
			LibaoClaim(link, role, LIBAO_LOGIN_GIFT, result, chest, row, -1, "sign-in chest");
		}

		/// <summary>
		/// Answers a gift claim on r2c_libao: on OK the awards, the taken bit in player variable gotVar (none when -1) and
		/// a daily deed first, then code, sbyte result and sbyte index; a refusal is only code and result.
		/// </summary>
		void LibaoClaim(Link link, Role role, sbyte code, sbyte result, int index, Row row, int gotVar, string what)
		{
			if (result == MSG_OK)
			{
				var changes = new Changes();
				foreach ((int award, int count) in row.Awards) Awards.Give(m_world, role, award, count, changes);
				if (gotVar >= 0) SetVar(role, gotVar, Value(role, VAR, gotVar) | 1 << index, changes);
				Awards.Send(link, role, changes);
				Deed(role, DEED_DAILY_REWARD, true);
				link.Send(new PacketWriter(R2C_LIBAO).Byte(code).Byte(MSG_OK).Byte(index));
			}
			else
			{
				link.Send(new PacketWriter(R2C_LIBAO).Byte(code).Byte(result));
			}
			m_world.Log("role {0} '{1}': {2} {3} {4}", role.DataId, role.Name, what, index, result == MSG_OK ? "given" : "refused (" + result + ")");
		}
		#endregion

		#region Consume and top-up awards
		/// <summary>
		/// A consume award tier: given when the diamonds spent (player variable spentVar) reach the tier's need and its
		/// bit in gotVar is not set; r2c_even under the request's code (sbyte 1, sbyte tier), or sbyte 0.
		/// </summary>
		void OnConsumeAward(Link link, int tier, sbyte code, List<Row> rows, int spentVar, int gotVar)
		{
			Role role = link.Role;
			if (role == null) return;
			Row row = tier >= 0 && tier < rows.Count ? rows[tier] : null;
			bool ok = row != null && Value(role, VAR, spentVar) >= row.Need && (Value(role, VAR, gotVar) & (1 << tier)) == 0 && Awards.HasRoom(m_world, role, row.Awards);
			EvenClaim(link, role, code, ok, tier, row, gotVar, "consume award (" + code + ")");
		}

		/// <summary>
		/// The daily top-up award of a row (its need, from 0): given when the role has topped up on more days than that
		/// (IcDailyChargeAwardItem: the first row needs one day) and has not taken it; r2c_even 17 (sbyte 1, sbyte days), or sbyte 0.
		/// </summary>
		void OnDailyCharge(Link link, PacketReader request)
		{
			int days = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Row row = m_dailyCharge.FirstOrDefault(r => r.Need == days);
			bool ok = row != null && days >= 0 && days < 31 && Value(role, VAR, VAR_CHARGE_DAYS) > days && (Value(role, VAR, VAR_DAILY_CHARGE_GOT) & (1 << days)) == 0 && Awards.HasRoom(m_world, role, row.Awards);
			EvenClaim(link, role, EVEN_DAILY_CHARGE, ok, days, row, VAR_DAILY_CHARGE_GOT, "daily top-up award");
		}

		/// <summary>
		/// A growth plan step (sbyte): given once the role has the step's level, once; r2c_even 15 (sbyte 1, sbyte
		/// step), or sbyte 0.
		/// </summary>
		void OnGrowthPlan(Link link, PacketReader request)
		{
			int step = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Row row = step >= 0 && step < m_growthPlan.Count ? m_growthPlan[step] : null;
			bool ok = row != null && role.Level >= row.Need && (Value(role, VAR, VAR_GROWTH_PLAN_GOT) & (1 << step)) == 0;
			EvenClaim(link, role, EVEN_GROWTH_PLAN, ok, step, row, VAR_GROWTH_PLAN_GOT, "growth plan step");
		}

		/// <summary>
		/// A collection exchange (int index): the items it needs are taken from the bag and its item given; r2c_do_item
		/// 90 (byte EToClientMsg, then on OK int the object id of the item given). Without the items: 34.
		/// </summary>
		void OnCollectExchange(Link link, PacketReader request)
		{
			int index = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			bool ok = m_exchanges.TryGetValue(index, out var exchange)
				&& exchange.Need.All(n => role.Bag.Where(i => i.ItemId == n.Item).Sum(i => i.Count) >= n.Count)
				&& Awards.HasRoom(m_world, role, new[] { (-exchange.Give, 1) });
			if (!ok)
			{
				link.Send(new PacketWriter(R2C_DO_ITEM).Byte(ITEM_COLLECT_EXCHANGE).Byte(MSG_NO_ITEM));
				m_world.Log("role {0} '{1}': exchange {2} refused", role.DataId, role.Name, index);
				return;
			}
			foreach ((int item, int count) in exchange.Need) TakeItem(role, item, count);
			var changes = new Changes { Bag = true };
			Awards.Give(m_world, role, -exchange.Give, 1, changes);
			Awards.Send(link, role, changes);
			Item given = role.Bag.LastOrDefault(i => i.ItemId == exchange.Give);
			link.Send(new PacketWriter(R2C_DO_ITEM).Byte(ITEM_COLLECT_EXCHANGE).Byte(MSG_OK).Int(given != null ? given.ObjectId : 0));
			m_world.Log("role {0} '{1}' exchanges {2} for item {3}", role.DataId, role.Name, index, exchange.Give);
		}

		/// <summary>Takes count of a stackable item from the bag, emptying stacks from the last.</summary>
		static void TakeItem(Role role, int itemId, int count)
		{
			for (int i = role.Bag.Count - 1; i >= 0 && count > 0; --i)
			{
				Item item = role.Bag[i];
				if (item.ItemId != itemId) continue;
				int take = Math.Min(count, item.Count);
				item.Count -= take;
				count -= take;
				if (item.Count == 0) role.Bag.RemoveAt(i);
			}
		}

		void EvenClaim(Link link, Role role, sbyte code, bool ok, int index, Row row, int gotVar, string what)
		{
			if (ok)
			{
				var changes = new Changes();
				foreach ((int award, int count) in row.Awards) Awards.Give(m_world, role, award, count, changes);
				SetVar(role, gotVar, Value(role, VAR, gotVar) | 1 << index, changes);
				Awards.Send(link, role, changes);
				link.Send(new PacketWriter(R2C_EVEN).Byte(code).Byte(CLAIM_OK).Byte(index));
			}
			else
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(code).Byte(CLAIM_REFUSED));
			}
			m_world.Log("role {0} '{1}': {2} {3} {4}", role.DataId, role.Name, what, index, ok ? "given" : "refused");
		}
		#endregion

		#region Plunder (lueduo)
		/// <summary>The role an account plays, for the requests of the login link.</summary>
		Role RoleOf(Link link)
		{
			return link.Account != null ? m_world.FindRole(link.Account.ChosenRoleId) : link.Role;
		}

		/// <summary>
		/// The players to plunder for a lueduo row: the PLUNDER_PLAYERS stand-in players nearest the role in fighting power;
		/// l2c_even 17 (sbyte EToClientMsg, then on OK sbyte count, count x (int data id, string name, short level,
		/// int shown hero type)).
		/// </summary>
		void OnPlunderList(Link link, PacketReader request)
		{
			int lueDuo = request.ReadInt();
			Role role = RoleOf(link);
			if (role == null) return;
			if (!m_lueDuo.ContainsKey(lueDuo))
			{
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PLUNDER_LIST).Byte(MSG_NOT_YET));
				return;
			}
			int power = StandInPlayers.Power(m_world, role);
			List<Role> players = StandInPlayers.Get(m_world).OrderBy(p => Math.Abs(StandInPlayers.Power(m_world, p) - power)).Take(PLUNDER_PLAYERS).ToList();
			var answer = new PacketWriter(L2C_EVEN).Byte(EEV_PLUNDER_LIST).Byte(MSG_OK).Byte(players.Count);
			foreach (Role p in players) answer.Int(p.DataId).String(p.Name).Short(p.Level).Int(StandInPlayers.ShownType(p));
			link.Send(answer);
			m_world.Log("role {0} '{1}': {2} players to plunder for lueduo {3}", role.DataId, role.Name, players.Count, lueDuo);
		}

		/// <summary>
		/// Plunders a stand-in player for a lueduo row: l2c_even 18 (sbyte EToClientMsg, then on OK the player as the
		/// list has it), then on the map link the fight's end, decided by fighting power (the role wins with at least
		/// the player's): r2c_even 7 (sbyte 1 won / 0 lost, int the debris won or 0, then the award: sbyte count x
		/// (short item, short count), sbyte count x (sbyte EAwardType, int value)); a win gives the row's debris and
		/// PLUNDER_GOLD gold.
		/// </summary>
		void OnPlunder(Link link, PacketReader request)
		{
			int lueDuo = request.ReadInt();
			int dataId = request.ReadInt();
			Role role = RoleOf(link);
			if (role == null) return;
			Role player = StandInPlayers.Get(m_world).FirstOrDefault(p => p.DataId == dataId);
			if (player == null || !m_lueDuo.TryGetValue(lueDuo, out var row))
			{
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PLUNDER_INFO).Byte(MSG_NOT_YET));
				return;
			}
			link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_PLUNDER_INFO).Byte(MSG_OK).Int(player.DataId).String(player.Name).Short(player.Level).Int(StandInPlayers.ShownType(player)));
			bool won = StandInPlayers.Power(m_world, role) >= StandInPlayers.Power(m_world, player);
			var result = new PacketWriter(R2C_EVEN).Byte(EVEN_PLUNDER_AWARD).Byte(won ? 1 : 0).Int(won ? row.Item : 0);
			if (won)
			{
				var changes = new Changes();
				Awards.Give(m_world, role, -row.Item, row.Count, changes);
				Awards.Give(m_world, role, Awards.MONEY, PLUNDER_GOLD, changes);
				if (role.MapLink != null) Awards.Send(role.MapLink, role, changes);
				result.Byte(1).Short(row.Item).Short(row.Count).Byte(1).Byte(Awards.MONEY).Int(PLUNDER_GOLD);
			}
			else
			{
				result.Byte(0).Byte(0);
			}
			if (role.MapLink != null) role.MapLink.Send(result);
			m_world.Log("role {0} '{1}' plunders '{2}' for lueduo {3}: {4}", role.DataId, role.Name, player.Name, lueDuo, won ? "won" : "lost");
		}
		#endregion

		#region Promotion
		/// <summary>
		/// Binds the role to the inviter whose code it types: a role's code is its data id. l2c_even 19 (sbyte
		/// EExchangeResult): 0 bound, 1 no other role has that code, 2 the role is bound already.
		/// </summary>
		void OnBindInviter(Link link, PacketReader request)
		{
			string code = request.ReadString();
			Role role = RoleOf(link);
			if (role == null) return;
			RoleActivity state = RoleActivity.Of(role);
			Role inviter = int.TryParse(code.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int id) ? m_world.FindRole(id) : null;
			sbyte result = state.BoundTo != 0 ? EXCHANGE_BOUND : inviter == null || inviter == role ? EXCHANGE_WRONG : EXCHANGE_OK;
			if (result == EXCHANGE_OK) state.BoundTo = inviter.DataId;
			link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_EXCHANGE_MENU_A).Byte(result));
			if (result == EXCHANGE_OK) SendPromotion(link, role);
			m_world.Log("role {0} '{1}' binds to code '{2}': {3}", role.DataId, role.Name, code, result);
		}

		/// <summary>
		/// Award A (short id): given once as many roles are bound to this one as it needs; then the state (l2c_even
		/// 20) and, on the map link, r2c_even -2 (sbyte 1, sbyte id). A refusal is l2c_even 22 (sbyte 1).
		/// </summary>
		void OnPromotionA(Link link, PacketReader request)
		{
			int id = request.ReadShort();
			Role role = RoleOf(link);
			if (role == null) return;
			RoleActivity state = RoleActivity.Of(role);
			bool ok = id >= 0 && id < m_promotionA.Count && Invited(role) >= m_promotionA[id].Need && !state.PromotionATaken.Contains(id)
				&& Awards.HasRoom(m_world, role, new[] { (-m_promotionA[id].Item, m_promotionA[id].Count) });
			if (!ok)
			{
				link.Send(new PacketWriter(L2C_EVEN).Byte(EEV_EXCHANGE_AWARD_A).Byte(1));
				return;
			}
			state.PromotionATaken.Add(id);
			PromotionGiven(link, role, m_promotionA[id], EVEN_PROMOTION_A_TAKEN, id);
		}

		/// <summary>
		/// Award B (short the role level it needs): given once to a bound role of that level; then the state (l2c_even
		/// 20) and, on the map link, r2c_even -24 (sbyte 1, sbyte index). A refusal is the state alone.
		/// </summary>
		void OnPromotionB(Link link, PacketReader request)
		{
			int level = request.ReadShort();
			Role role = RoleOf(link);
			if (role == null) return;
			RoleActivity state = RoleActivity.Of(role);
			int index = m_promotionB.FindIndex(b => b.Need == level);
			bool ok = index >= 0 && state.BoundTo != 0 && role.Level >= level && (state.PromotionBTaken & (1 << index)) == 0
				&& Awards.HasRoom(m_world, role, new[] { (-m_promotionB[index].Item, m_promotionB[index].Count) });
			if (!ok)
			{
				SendPromotion(link, role);
				return;
			}
			state.PromotionBTaken |= 1 << index;
			PromotionGiven(link, role, m_promotionB[index], EVEN_PROMOTION_B_TAKEN, index);
		}

		void PromotionGiven(Link link, Role role, (int Need, int Item, int Count) award, sbyte code, int index)
		{
			var changes = new Changes();
			Awards.Give(m_world, role, -award.Item, award.Count, changes);
			if (role.MapLink != null) Awards.Send(role.MapLink, role, changes);
			SendPromotion(link, role);
			if (role.MapLink != null) role.MapLink.Send(new PacketWriter(R2C_EVEN).Byte(code).Byte(1).Byte(index));
			m_world.Log("role {0} '{1}' takes promotion award {2} {3}", role.DataId, role.Name, code == EVEN_PROMOTION_A_TAKEN ? "A" : "B", index);
		}

		/// <summary>Roles bound to this one by its code.</summary>
		int Invited(Role role)
		{
			return m_world.Roles.Count(r => RoleActivity.Of(r).BoundTo == role.DataId);
		}

		/// <summary>
		/// The promotion state on the login link: l2c_even 20 (sbyte count x (short A id, sbyte reached, sbyte taken),
		/// int the B awards taken).
		/// </summary>
		void SendPromotion(Link link, Role role)
		{
			RoleActivity state = RoleActivity.Of(role);
			int invited = Invited(role);
			var p = new PacketWriter(L2C_EVEN).Byte(EEV_EXCHANGE_AWARD_B).Byte(m_promotionA.Count);
			for (int i = 0; i < m_promotionA.Count; ++i)
				p.Short(i).Byte(invited >= m_promotionA[i].Need ? 1 : 0).Byte(state.PromotionATaken.Contains(i) ? 1 : 0);
			link.Send(p.Int(state.PromotionBTaken));
		}
		#endregion

		#region Daily activity (huoyue)
		/// <summary>
		/// A deed done: counted up to the times a day it needs (and for the hero activity's task of the same number);
		/// the points come when it reaches them. With tell the client hears the day's activity again.
		/// </summary>
		void Deed(Role role, int type, bool tell)
		{
			RoleActivity state = HuoYueOf(role);
			if (m_heroTasks.TryGetValue(type, out var task) && (state.HeroTasks.TryGetValue(type, out int times) ? times : 0) < task.Times)
				state.HeroTasks[type] = (state.HeroTasks.TryGetValue(type, out times) ? times : 0) + 1;
			if (!m_deeds.TryGetValue(type, out var deed))
			{
				if (tell && role.MapLink != null) SendHuoYue(role.MapLink, role);
				return;
			}
			int done = state.Deeds.TryGetValue(type, out int d) ? d : 0;
			if (done < deed.Times)
			{
				state.Deeds[type] = ++done;
				if (done == deed.Times) state.HuoYuePoints += deed.Points;
			}
			if (tell && role.MapLink != null) SendHuoYue(role.MapLink, role);
		}

		/// <summary>
		/// The hero activity's summon: HERO_SUMMON_PRICE diamonds for HERO_SUMMON_DEBRIS of the featured hero's fragments
		/// (spending counts for the consume awards); the day's activity answers (r2c_chengjiu 5), or a server message.
		/// </summary>
		void OnHeroSummon(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			if (m_heroDebris == 0 || role.VipMoney < HERO_SUMMON_PRICE)
			{
				Message(link, SERVER_MSG_NOT_REACHED);
				SendHuoYue(link, role);
				return;
			}
			var changes = new Changes();
			role.VipMoney -= HERO_SUMMON_PRICE;
			changes.VipMoney = true;
			Awards.Give(m_world, role, -m_heroDebris, HERO_SUMMON_DEBRIS, changes);
			Awards.Send(link, role, changes);
			m_world.SpentDiamonds(role, HERO_SUMMON_PRICE);
			SendHuoYue(link, role);
			m_world.Log("role {0} '{1}' summons for hero {2}", role.DataId, role.Name, m_heroType);
		}

		/// <summary>
		/// A hero activity task's award (sbyte task type): the task's fragments of the featured hero once it is done as
		/// often as it needs, once a day; the day's activity answers (r2c_chengjiu 5), or a server message.
		/// </summary>
		void OnHeroTaskAward(Link link, PacketReader request)
		{
			int type = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			RoleActivity state = HuoYueOf(role);
			bool ok = m_heroDebris != 0 && m_heroTasks.TryGetValue(type, out var task) && state.HeroTasks.TryGetValue(type, out int times) && times >= task.Times && !state.HeroTasksTaken.Contains(type);
			if (ok)
			{
				var changes = new Changes();
				Awards.Give(m_world, role, -m_heroDebris, m_heroTasks[type].Debris, changes);
				state.HeroTasksTaken.Add(type);
				Awards.Send(link, role, changes);
			}
			else
			{
				Message(link, state.HeroTasksTaken.Contains(type) ? SERVER_MSG_TAKEN : SERVER_MSG_NOT_REACHED);
			}
			SendHuoYue(link, role);
			m_world.Log("role {0} '{1}': hero activity task {2} {3}", role.DataId, role.Name, type, ok ? "given" : "refused");
		}

		/// <summary>
		/// Daily activity box i (sbyte): given when the day's points reach what the box needs and it is not taken:
		/// HUOYUE_BOX_GOLD times (i + 1) gold; r2c_chengjiu 6 (int the boxes taken) answers either way.
		/// </summary>
		void OnHuoYueBox(Link link, PacketReader request)
		{
			int box = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			RoleActivity state = HuoYueOf(role);
			bool ok = box >= 0 && box < m_boxes.Count && state.HuoYuePoints >= m_boxes[box] && (state.HuoYueBoxes & (1 << box)) == 0;
			if (ok)
			{
				var changes = new Changes();
				Awards.Give(m_world, role, Awards.MONEY, HUOYUE_BOX_GOLD * (box + 1), changes);
				state.HuoYueBoxes |= 1 << box;
				Awards.Send(link, role, changes);
			}
			else
			{
				Message(link, box >= 0 && box < 31 && (state.HuoYueBoxes & (1 << box)) != 0 ? SERVER_MSG_TAKEN : SERVER_MSG_NOT_REACHED);
			}
			link.Send(new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_HUOYUE_BOXES).Int(state.HuoYueBoxes));
			m_world.Log("role {0} '{1}': activity box {2} {3} ({4} points)", role.DataId, role.Name, box, ok ? "given" : "refused", state.HuoYuePoints);
		}

		/// <summary>The role's activity of today, started again on a new server day.</summary>
		static RoleActivity HuoYueOf(Role role)
		{
			RoleActivity state = RoleActivity.Of(role);
			int today = Day(World.Now);
			if (state.HuoYueDay != today)
			{
				state.HuoYueDay = today;
				state.HuoYuePoints = 0;
				state.HuoYueBoxes = 0;
				state.Deeds.Clear();
				state.HeroTasks.Clear();
				state.HeroTasksTaken.Clear();
			}
			return state;
		}

		/// <summary>
		/// r2c_chengjiu 5 (int points, sbyte count x (sbyte deed, sbyte times), int featured hero type, sbyte count x
		/// (sbyte task type, short times, sbyte award taken 0/1)) and 6 (int the boxes taken).
		/// </summary>
		void SendHuoYue(Link link, Role role)
		{
			RoleActivity state = HuoYueOf(role);
			var p = new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_HUOYUE_ALL).Int(state.HuoYuePoints).Byte(state.Deeds.Count);
			foreach (var deed in state.Deeds) p.Byte(deed.Key).Byte(deed.Value);
			p.Int(m_heroType).Byte(state.HeroTasks.Count);
			foreach (var task in state.HeroTasks) p.Byte(task.Key).Short(task.Value).Byte(state.HeroTasksTaken.Contains(task.Key) ? 1 : 0);
			link.Send(p);
			link.Send(new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_HUOYUE_BOXES).Int(state.HuoYueBoxes));
		}
		#endregion

		#region Clock, awards and what is sent
		/// <summary>The server's clock as the client reads it: seconds since 1970 plus one hour (CGameWorld.GetServerTime).</summary>
		static DateTime Clock(int seconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(seconds + 3600L).UtcDateTime;
		}

		/// <summary>The server day of a second (days since 1970 on the server's clock).</summary>
		public static int Day(int seconds)
		{
			return (int)(Clock(seconds).Date - new DateTime(1970, 1, 1)).TotalDays;
		}

		/// <summary>Server days since the role was made: 0 on its first day.</summary>
		static int DaysSinceMade(Role role)
		{
			return Day(World.Now) - Day(role.CreateTime);
		}

		/// <summary>Whether the server's clock is between two times of day (HHMM, both included), as IcActivityPanelManager.IsInLimitTime.</summary>
		static bool InHours(int from, int to)
		{
			DateTime now = Clock(World.Now);
			int hhmm = now.Hour * 100 + now.Minute;
			return hhmm >= from && hhmm <= to;
		}

		static int BitCount(int bits)
		{
			int n = 0;
			for (; bits != 0; bits &= bits - 1) ++n;
			return n;
		}

		/// <summary>count awards of type and count from column first on; type 0 is none.</summary>
		static (int Award, int Count)[] AwardsOf(string[] row, int first, int count)
		{
			var awards = new List<(int, int)>();
			for (int i = 0; i < count; ++i)
			{
				int award = Int(row, first + 2 * i);
				if (award != 0) awards.Add((award, Int(row, first + 2 * i + 1)));
			}
			return awards.ToArray();
		}

		static int Value(Role role, int type, int sub)
		{
			return role.Values.TryGetValue((type, sub), out int value) ? value : 0;
		}

		static void SetVar(Role role, int index, int value, Changes changes)
		{
			role.Values[(VAR, index)] = value;
			changes.Values.Add((VAR, index));
		}

		/// <summary>A server message of the language sheet (ServerMsg_N) in the message queue (r2c_even 111: string "$|N", sbyte 1).</summary>
		static void Message(Link link, int id)
		{
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_MESSAGE).String("$|" + id.ToString(CultureInfo.InvariantCulture)).Byte(MESSAGE_QUEUE));
		}

		static int Int(string[] row, int column)
		{
			return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
