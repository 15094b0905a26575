// Stand-in game server, tasks area: taking, finishing and handing in the main-line, daily and team tasks, the daily
// tasks offered and their refresh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The map link's task command 1004 (IcTaskManager): sbyte operation, short task id; 1 take a task, 2 hand it in,
	/// 3 a screen action met a task's goal, 4 new daily tasks (task id 0). The tasks are the role's (Role.Tasks) and
	/// the task table's (task.csv, as IcTaskManager.Initialize reads it). Answers: r2c_task (sbyte result, short task
	/// id): 1 taken, 2 handed in (then the award as stGetAward.ReadCmd reads it: sbyte count x (short item id, short
	/// count), sbyte count x (sbyte EAwardType, int value)), 4 goal met (sbyte the award waits for the hand-in, sbyte
	/// play the sound), 5 one more kill, 7 the bag is full; r2c_update_task 2 (short mask of the daily places done
	/// today) and 3 (sbyte EToClientMsg, then on OK 3 x (short task id, sbyte star)) for the daily tasks offered; the
	/// daily counts as the role's values (r2c_even 86): (8, 2) refreshes left today, (8, 3) daily tasks left today.
	/// A task's goal: 0 carry word (met at once), 1 a screen action (operation 3), 92 kill the monsters of its map
	/// (the levels won there count, World.LevelWon), 604 gather an item (counted in the bag and taken at the hand-in).
	/// </summary>
	sealed class Tasks : IArea
	{
		const short CMD_TASK = 1004;
		const sbyte TASK_ACCEPT = 1, TASK_AWARD = 2, TASK_UI_DONE = 3, TASK_REFRESH_DAILY = 4;

		const short R2C_UPDATE_ATTR = 2005, R2C_UPDATE_ITEM = 2006, R2C_UPDATE_TASK = 2007, R2C_EVEN = 2009, R2C_TASK = 2011,
			R2C_ADD_ITEM = 2012, R2C_REMOVE_ITEM = 2013, R2C_LEVEL_UP = 2037;
		/// <summary>r2c_task results (Command.ART_*).</summary>
		const sbyte TASK_NEW = 1, TASK_AWARDED = 2, TASK_FINISH = 4, TASK_REFRESH = 5, TASK_PACK_FULL = 7;
		/// <summary>r2c_update_task: the daily places done today (short mask), the daily tasks offered (Command.ERTU_ADD_DAILYTASK).</summary>
		const sbyte UPDATE_DAILY_DONE = 2, UPDATE_DAILY_OFFERS = 3;
		/// <summary>r2c_update_attr: the main role's hp, vigour, experience and blood (eSA_SET_CUR); all save attributes.</summary>
		const sbyte ATTR_SET_CUR = 1, ATTR_SAVE_ALL = 2;
		/// <summary>r2c_even 86: one of the role's values (sbyte type, sbyte sub type, int value); 111 a server message.</summary>
		const sbyte EVEN_VALUE = 86, EVEN_MESSAGE = 111, MESSAGE_QUEUE = 1;
		/// <summary>The bag; r2c_update_item code 22, one item's new count.</summary>
		const sbyte BAG = 0, ITEM_COUNT = 22;
		/// <summary>EToClientMsg: OK, no refresh left today, failed.</summary>
		const sbyte MSG_OK = 0, MSG_NO_NUM = 35, MSG_FAIL = 44;
		/// <summary>EAwardType of the award's values: gold and experience.</summary>
		const sbyte AWARD_MONEY = 1, AWARD_EXP = 3;
		/// <summary>Server messages (ServerMsg_N): 1610 the role's level is too low for the task ({0} the level).</summary>
		const int MSG_LEVEL = 1610;

		/// <summary>Task categories and goal types of the task table.</summary>
		const int CATEGORY_MAIN = 1, CATEGORY_DAILY = 2, CATEGORY_TEAM = 3;
		const int GOAL_WORD = 0, GOAL_UI = 1, GOAL_KILL = 92, GOAL_ITEM = 604;
		/// <summary>The role's values of the daily tasks (type 8): 2 refreshes left today, 3 daily tasks left today; what a new role has.</summary>
		const int DAILY_TYPE = 8, DAILY_REFRESHES = 2, DAILY_LEFT = 3;
		const int NEW_REFRESHES = 5, NEW_DAILY_LEFT = 3, MAX_STAR = 3;
		const int ATTR_VIGOUR = 15, ATTR_BLOOD = 16, ATTR_SEXY = 17;

		/// <summary>A row of the task table: the columns the answers need.</summary>
		sealed class TaskRow
		{
			public int Id, Category, RequiredTask, Exp, Need, Level, Goal, GoalItem, MapId, Money;
			public List<(int Item, int Count)> Items = new List<(int, int)>();
		}

		World m_world;
		readonly Dictionary<int, TaskRow> m_tasks = new Dictionary<int, TaskRow>();
		/// <summary>The experience that fills each role level (levelexp.csv).</summary>
		readonly Dictionary<int, int> m_levelExp = new Dictionary<int, int>();

		public void Register(Router router, World world)
		{
			m_world = world;
			foreach (string[] row in world.Tables.Rows("task"))
			{
				var task = new TaskRow
				{
					Id = Int(row, 0), Category = Int(row, 1), RequiredTask = Int(row, 4), Exp = Int(row, 5), Need = Int(row, 6), Level = Int(row, 7),
					Goal = Int(row, 8), GoalItem = Int(row, 9), MapId = Int(row, 10), Money = Int(row, 13),
				};
				for (int i = 0; i < 3; ++i)
					if (Int(row, 14 + i * 2) != 0 && Int(row, 15 + i * 2) > 0) task.Items.Add((Int(row, 14 + i * 2), Int(row, 15 + i * 2)));
				m_tasks[task.Id] = task;
			}
			foreach (string[] row in world.Tables.Rows("levelexp")) m_levelExp[Int(row, 0)] = Int(row, 1);

			router.On(CMD_TASK, TASK_ACCEPT, OnAccept);
			router.On(CMD_TASK, TASK_AWARD, OnAward);
			router.On(CMD_TASK, TASK_UI_DONE, OnUiDone);
			router.On(CMD_TASK, TASK_REFRESH_DAILY, OnRefreshDaily);
			world.RoleCreated += role =>
			{
				role.Values[(DAILY_TYPE, DAILY_REFRESHES)] = NEW_REFRESHES;
				role.Values[(DAILY_TYPE, DAILY_LEFT)] = NEW_DAILY_LEFT;
			};
			world.LevelWon += OnLevelWon;
		}

		static int Int(string[] row, int column) { return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture); }

		static int Value(Role role, int type, int sub) { return role.Values.TryGetValue((type, sub), out int value) ? value : 0; }

		static int Progress(Role role, int taskId)
		{
			foreach ((int id, int progress) in role.Tasks.Doing) if (id == taskId) return progress;
			return -1;
		}

		static void SetProgress(Role role, int taskId, int progress)
		{
			int i = role.Tasks.Doing.FindIndex(t => t.Id == taskId);
			if (i >= 0) role.Tasks.Doing[i] = (taskId, progress);
		}

		static int Count(Role role, int itemId) { return role.Bag.Where(i => i.ItemId == itemId).Sum(i => i.Count); }

		/// <summary>Whether the task's goal is met: an item goal counts the bag, the others their progress.</summary>
		static bool Met(Role role, TaskRow task)
		{
			if (task.Goal == GOAL_ITEM) return Count(role, task.GoalItem) >= task.Need;
			return Progress(role, task.Id) >= task.Need;
		}

		static PacketWriter TaskAnswer(sbyte result, int taskId) { return new PacketWriter(R2C_TASK).Byte(result).Short(taskId); }

		/// <summary>
		/// Takes a task. A main-line or team task is taken when it is not handed in or under way, its required task is
		/// handed in, the role has its level and no task of its category is under way; a daily task when it is offered
		/// today and no other daily task is under way (the daily task under way taken again is sent again, its progress
		/// kept, as r2c_task 5 for each step done). Answered by r2c_task 1; a daily task's place is marked taken (its id
		/// negated, r2c_update_task 3).
		/// </summary>
		void OnAccept(Link link, PacketReader request)
		{
			int taskId = request.ReadShort();
			Role role = link.Role;
			if (role == null || !m_tasks.TryGetValue(taskId, out TaskRow task)) return;
			RoleTasks tasks = role.Tasks;
			bool again = Progress(role, taskId) >= 0;
			if (task.Category == CATEGORY_DAILY)
			{
				int place = Array.IndexOf(tasks.DailyIds, again ? -taskId : taskId);
				if (place < 0 || (!again && tasks.Doing.Any(t => m_tasks.TryGetValue(t.Id, out TaskRow d) && d.Category == CATEGORY_DAILY)))
				{
					m_world.Log("role {0} may not take daily task {1}", role.DataId, taskId);
					return;
				}
				if (!again)
				{
					tasks.DailyIds[place] = -taskId;
					tasks.Doing.Add((taskId, 0));
				}
				link.Send(TaskAnswer(TASK_NEW, taskId));
				for (int i = Progress(role, taskId); i > 0; --i) link.Send(TaskAnswer(TASK_REFRESH, taskId));
				link.Send(DailyOffers(role));
				m_world.Log("role {0} takes daily task {1}{2}", role.DataId, taskId, again ? " again" : "");
				return;
			}
			if (again || tasks.Done.Contains(taskId) || (task.RequiredTask > 0 && !tasks.Done.Contains(task.RequiredTask))
				|| tasks.Doing.Any(t => m_tasks.TryGetValue(t.Id, out TaskRow d) && d.Category == task.Category))
			{
				m_world.Log("role {0} may not take task {1}", role.DataId, taskId);
				return;
			}
			if (role.Level < task.Level)
			{
				Message(link, MSG_LEVEL, task.Level.ToString(CultureInfo.InvariantCulture));
				return;
			}
			tasks.Doing.Add((taskId, task.Goal == GOAL_WORD ? task.Need : 0));
			link.Send(TaskAnswer(TASK_NEW, taskId));
			m_world.Log("role {0} takes task {1}", role.DataId, taskId);
		}

		/// <summary>
		/// Hands in a task under way whose goal is met: it leaves the tasks under way (a main-line or team task joins
		/// those handed in; a daily task's place is done today, r2c_update_task 2, and one daily task fewer is left,
		/// value (8, 3)); its item goal's items are taken; its gold, experience (a team task's times the role's level)
		/// and items are given, then r2c_task 2 with the award. A bag without room for the items: r2c_task 7.
		/// </summary>
		void OnAward(Link link, PacketReader request)
		{
			int taskId = request.ReadShort();
			Role role = link.Role;
			if (role == null || !m_tasks.TryGetValue(taskId, out TaskRow task) || Progress(role, taskId) < 0 || !Met(role, task))
			{
				m_world.Log("role {0} may not hand in task {1}", role?.DataId, taskId);
				return;
			}
			var bag = role.Bag.Select(i => (Item: i, i.Count)).ToList();
			if (task.Goal == GOAL_ITEM) Take(role, task.GoalItem, task.Need);
			foreach ((int item, int count) in task.Items.Where(a => a.Item > 0))
			{
				if (role.AddItem(m_world, item, count)) continue;
				role.Bag.Clear();
				foreach ((Item item0, int count0) in bag)
				{
					item0.Count = count0;
					role.Bag.Add(item0);
				}
				link.Send(TaskAnswer(TASK_PACK_FULL, taskId));
				return;
			}
			SendBagChanges(link, role, bag);

			RoleTasks tasks = role.Tasks;
			tasks.Doing.RemoveAll(t => t.Id == taskId);
			if (task.Category == CATEGORY_DAILY)
			{
				role.Values[(DAILY_TYPE, DAILY_LEFT)] = Math.Max(0, Value(role, DAILY_TYPE, DAILY_LEFT) - 1);
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(DAILY_TYPE).Byte(DAILY_LEFT).Int(Value(role, DAILY_TYPE, DAILY_LEFT)));
				int place = Array.IndexOf(tasks.DailyIds, -taskId);
				if (place >= 0)
				{
					tasks.DailyIds[place] = 0;
					tasks.DailyStars[place] = 0;
					link.Send(new PacketWriter(R2C_UPDATE_TASK).Byte(UPDATE_DAILY_DONE).Short(1 << place));
				}
			}
			else
			{
				tasks.Done.Add(taskId);
			}

			int scale = task.Category == CATEGORY_TEAM ? role.Level : 1;
			int money = task.Money * scale, exp = task.Exp * scale;
			if (money > 0)
			{
				role.SaveAttrs[Role.SAVE_GOLD] += money;
				var p = new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_SAVE_ALL);
				foreach (int value in role.SaveAttrs) p.Int(value);
				link.Send(p);
			}
			if (exp > 0) AddExp(link, role, exp);

			var award = new PacketWriter(R2C_TASK).Byte(TASK_AWARDED).Short(taskId);
			var items = task.Items.Where(a => a.Item > 0).ToList();
			award.Byte(items.Count);
			foreach ((int item, int count) in items) award.Short(item).Short(count);
			var values = new List<(sbyte, int)>();
			if (money > 0) values.Add((AWARD_MONEY, money));
			if (exp > 0) values.Add((AWARD_EXP, exp));
			award.Byte(values.Count);
			foreach ((sbyte type, int value) in values) award.Byte(type).Int(value);
			link.Send(award);
			m_world.Log("role {0} hands in task {1}: {2} gold, {3} experience, {4} items", role.DataId, taskId, money, exp, items.Count);
		}

		/// <summary>Takes count of the item out of the bag, from its first stacks.</summary>
		static void Take(Role role, int itemId, int count)
		{
			foreach (Item item in role.Bag.Where(i => i.ItemId == itemId).ToList())
			{
				int take = Math.Min(count, item.Count);
				item.Count -= take;
				count -= take;
				if (item.Count <= 0) role.Bag.Remove(item);
				if (count == 0) return;
			}
		}

		/// <summary>What changed in the bag since before (item, count): removals, new counts (r2c_update_item 22), new items (r2c_add_item).</summary>
		static void SendBagChanges(Link link, Role role, List<(Item Item, int Count)> before)
		{
			foreach ((Item item, int count) in before)
			{
				if (!role.Bag.Contains(item)) link.Send(new PacketWriter(R2C_REMOVE_ITEM).Byte(BAG).Int(item.ObjectId));
				else if (item.Count != count) link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
			}
			foreach (Item item in role.Bag.Where(i => !before.Any(b => b.Item == i)))
			{
				var p = new PacketWriter(R2C_ADD_ITEM).Byte(BAG).Int(item.ObjectId);
				item.Write(p);
				link.Send(p);
			}
		}

		/// <summary>
		/// The role gains experience, rising a level each time its level's experience is filled (levelexp.csv): r2c_level_up
		/// (int data id, short level, int experience) when it rose, else r2c_update_attr eSA_SET_CUR (int hp, short vigour,
		/// int experience, sbyte blood, short charm).
		/// </summary>
		void AddExp(Link link, Role role, int exp)
		{
			int level = role.Level, before = level;
			int have = (role.Attrs.TryGetValue(Role.ATTR_EXP, out int had) ? had : 0) + exp;
			while (m_levelExp.TryGetValue(level, out int need) && have >= need && m_levelExp.ContainsKey(level + 1))
			{
				have -= need;
				level++;
			}
			role.Attrs[Role.ATTR_LEVEL] = level;
			role.Attrs[Role.ATTR_EXP] = have;
			if (level != before)
			{
				link.Send(new PacketWriter(R2C_LEVEL_UP).Int(role.DataId).Short(level).Int(have));
				return;
			}
			role.Attrs.TryGetValue(Role.ATTR_HP, out int hp);
			role.Attrs.TryGetValue(ATTR_VIGOUR, out int vigour);
			role.Attrs.TryGetValue(ATTR_BLOOD, out int blood);
			role.Attrs.TryGetValue(ATTR_SEXY, out int sexy);
			link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_SET_CUR).Int(hp).Short(vigour).Int(have).Byte(blood).Short(sexy));
		}

		/// <summary>A screen action met the goal of a task under way whose goal is a screen action: r2c_task 4 (the award waits for the hand-in).</summary>
		void OnUiDone(Link link, PacketReader request)
		{
			int taskId = request.ReadShort();
			Role role = link.Role;
			if (role == null || !m_tasks.TryGetValue(taskId, out TaskRow task) || task.Goal != GOAL_UI || Progress(role, taskId) < 0 || Met(role, task)) return;
			SetProgress(role, taskId, task.Need);
			link.Send(TaskAnswer(TASK_FINISH, taskId).Byte(1).Byte(1));
			m_world.Log("role {0} meets the goal of task {1}", role.DataId, taskId);
		}

		/// <summary>
		/// New daily tasks: refused (r2c_update_task 3 with an EToClientMsg) with no refresh left today or a daily task
		/// under way; otherwise a refresh is spent (value (8, 2)) and up to three daily tasks of the role's level are
		/// offered with a star of 1 to 3 each.
		/// </summary>
		void OnRefreshDaily(Link link, PacketReader request)
		{
			request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			int left = Value(role, DAILY_TYPE, DAILY_REFRESHES);
			bool doing = role.Tasks.Doing.Any(t => m_tasks.TryGetValue(t.Id, out TaskRow d) && d.Category == CATEGORY_DAILY);
			if (left < 1 || doing)
			{
				link.Send(new PacketWriter(R2C_UPDATE_TASK).Byte(UPDATE_DAILY_OFFERS).Byte(left < 1 ? MSG_NO_NUM : MSG_FAIL));
				return;
			}
			role.Values[(DAILY_TYPE, DAILY_REFRESHES)] = left - 1;
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(DAILY_TYPE).Byte(DAILY_REFRESHES).Int(left - 1));
			List<TaskRow> open = m_tasks.Values.Where(t => t.Category == CATEGORY_DAILY && t.Level <= role.Level).OrderBy(t => m_world.Random.Next()).Take(RoleTasks.DAILY_COUNT).ToList();
			for (int i = 0; i < RoleTasks.DAILY_COUNT; ++i)
			{
				role.Tasks.DailyIds[i] = i < open.Count ? open[i].Id : 0;
				role.Tasks.DailyStars[i] = i < open.Count ? m_world.Random.Next(1, MAX_STAR + 1) : 0;
			}
			link.Send(DailyOffers(role));
			m_world.Log("role {0} refreshes its daily tasks: {1}", role.DataId, string.Join(" ", role.Tasks.DailyIds));
		}

		/// <summary>r2c_update_task 3, OK: the daily tasks offered (3 x (short task id, the taken one negated; sbyte star)).</summary>
		static PacketWriter DailyOffers(Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_TASK).Byte(UPDATE_DAILY_OFFERS).Byte(MSG_OK);
			for (int i = 0; i < RoleTasks.DAILY_COUNT; ++i) p.Short(role.Tasks.DailyIds[i]).Byte(role.Tasks.DailyStars[i]);
			return p;
		}

		/// <summary>
		/// A level won: each task under way that kills the monsters of that map counts the kills up to its need (r2c_task
		/// 5 for each), and one whose need is met says so (r2c_task 4: the award waits for the hand-in, with the sound).
		/// </summary>
		void OnLevelWon(Link link, Role role, int mapId, int kills)
		{
			foreach ((int id, int progress) in role.Tasks.Doing.ToList())
			{
				if (!m_tasks.TryGetValue(id, out TaskRow task) || task.Goal != GOAL_KILL || task.MapId != mapId || progress >= task.Need) continue;
				int now = Math.Min(task.Need, progress + kills);
				SetProgress(role, id, now);
				for (int i = progress; i < now; ++i) link.Send(TaskAnswer(TASK_REFRESH, id));
				if (now >= task.Need) link.Send(TaskAnswer(TASK_FINISH, id).Byte(1).Byte(1));
				m_world.Log("role {0}: task {1} counts {2} of {3} kills", role.DataId, id, now, task.Need);
			}
		}

		/// <summary>A server message (ServerMsg_N with its fields) in the message queue.</summary>
		static void Message(Link link, int id, params string[] fields)
		{
			string text = "$|" + id.ToString(CultureInfo.InvariantCulture) + string.Concat(fields.Select(f => "|" + f));
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_MESSAGE).String(text).Byte(MESSAGE_QUEUE));
		}
	}
}
