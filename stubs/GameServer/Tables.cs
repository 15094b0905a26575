// Stand-in game server: the game's own tables, read from Resources/ as the client reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The rows of the game's tables that the answers need, read from Resources/otherdata/attrres/NAME.csv (a
	/// comment line, "yinku,COUNT", then COUNT rows), the same files the client loads: the server and the
	/// client share their data, as a game's server and client do. The columns are those the client's loaders
	/// read (IcRoleInfo.Load, CItemManager, IcTaskManager.Initialize, IcMapSetting).
	/// </summary>
	public sealed class Tables
	{
		/// <summary>Resources/ next to the program, where the build copies the game's tables.</summary>
		public static string DefaultRoot { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		readonly Dictionary<int, RoleType> m_roles = new Dictionary<int, RoleType>();
		readonly Dictionary<int, ItemType> m_items = new Dictionary<int, ItemType>();

		public Tables(string root)
		{
			Root = root;
			foreach (string[] row in Read("role"))
			{
				var type = new RoleType
				{
					TypeId = Int(row, 0), Metier = Int(row, 1), Quality = Int(row, 2), Recruitable = Int(row, 3) != 0,
					Level = Int(row, 4), MaxHp = Int(row, 5),
					// Three active skills (columns 13 to 15) and two passive ones (16, 17); 0 is none.
					Skills = Enumerable.Range(13, 5).Select(i => Int(row, i)).Where(id => id != 0).ToArray(),
				};
				m_roles.Add(type.TypeId, type);
				Roles.Add(type);
			}
			foreach (string[] row in Read("item"))
			{
				var item = new ItemType
				{
					Id = Int(row, 0), Type = Int(row, 1), StackMax = Int(row, 6),
					Attack = Int(row, 11), Defence = Int(row, 13), AttackGrowth = Int(row, 14), DefenceGrowth = Int(row, 16),
				};
				m_items.Add(item.Id, item);
			}
			foreach (string[] row in Read("task"))
				Tasks.Add(new TaskRow { Id = Int(row, 0), Category = Int(row, 1), RequiredTask = Int(row, 4), Level = Int(row, 7) });
			foreach (string[] row in Read("map"))
			{
				var map = new MapRow { Id = Int(row, 0), Type = Int(row, 1), SubType = Int(row, 2), Difficulty = Int(row, 4) };
				// A level of the world map goes on with its icon and numbers (IcSceneManager.LoadMapSettings).
				if (row.Length > 19)
				{
					map.Stamina = Int(row, 13);
					map.DailyLimit = Int(row, 15);
					map.Exp = Int(row, 16);
					map.Money = Int(row, 17);
					map.MonsterType = Int(row, 18);
					map.MonsterCount = Int(row, 19);
					// Then the level's four awards (item id, count): the settlement's cards and the sweep's items.
					for (int i = 20; i + 1 < row.Length; i += 2) map.Awards.Add((Int(row, i), Int(row, i + 1)));
				}
				Maps.Add(map);
			}
		}

		public string Root { get; }

		/// <summary>The role types in table order.</summary>
		public List<RoleType> Roles { get; } = new List<RoleType>();
		public List<TaskRow> Tasks { get; } = new List<TaskRow>();
		public List<MapRow> Maps { get; } = new List<MapRow>();

		public RoleType FindRole(int typeId) { return m_roles.TryGetValue(typeId, out RoleType type) ? type : null; }

		public ItemType FindItem(int itemId) { return m_items.TryGetValue(itemId, out ItemType item) ? item : null; }

		/// <summary>The text of a settings file, Resources/otherdata/config/NAME; null when there is none.</summary>
		public string ReadConfig(string name)
		{
			string path = Path.Combine(Root, "otherdata", "config", name);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		/// <summary>
		/// The rows of Resources/otherdata/attrres/NAME.csv, split at the commas, for the areas' own readers of a
		/// table; throws when the table is missing or shorter than its count.
		/// </summary>
		public IEnumerable<string[]> Rows(string table)
		{
			return Read(table);
		}

		IEnumerable<string[]> Read(string table)
		{
			string path = Path.Combine(Root, "otherdata", "attrres", table + ".csv");
			string[] lines = File.ReadAllLines(path);
			int start = Array.FindIndex(lines, l => l.StartsWith("yinku,", StringComparison.Ordinal));
			if (start < 0) throw new InvalidDataException(path + ": no yinku row");
			int count = int.Parse(lines[start].Split(',')[1].Trim(), CultureInfo.InvariantCulture);
			if (start + count >= lines.Length) throw new InvalidDataException(path + ": fewer rows than " + count);
			for (int i = 1; i <= count; ++i)
				yield return lines[start + i].TrimEnd('\r').Split(',');
		}

		static int Int(string[] row, int column)
		{
			return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A row of the role table: columns 0 to 5 and the skills.</summary>
	public sealed class RoleType
	{
		public int TypeId, Metier, Quality, Level, MaxHp;
		/// <summary>A hero the player can recruit (zhaomu).</summary>
		public bool Recruitable;
		/// <summary>The type's active and passive skill ids.</summary>
		public int[] Skills;
	}

	/// <summary>
	/// A row of the item table. Types 0 to 21 (up to EIS_EnchantStone) stack up to StackMax; the others are
	/// single pieces with an attack and a defence (attrnum1, attrnum2) and their growths (the lower bounds).
	/// </summary>
	public sealed class ItemType
	{
		public const int LAST_STACKABLE_TYPE = 21;
		public int Id, Type, StackMax, Attack, Defence, AttackGrowth, DefenceGrowth;
		public bool Stackable { get { return Type <= LAST_STACKABLE_TYPE; } }
	}

	/// <summary>A row of the task table: category 1 main line, 2 daily, 3 team; the task it needs handed in first; the role level it needs.</summary>
	public sealed class TaskRow
	{
		public int Id, Category, RequiredTask, Level;
	}

	/// <summary>
	/// A row of the map table: type 0 is a city, 1 a dungeon, 2 a team dungeon; difficulty 0 normal, 1 hard. A level
	/// of the world map also has its stamina cost, its daily limit (0 none), the experience and gold it gives, and the
	/// monsters the server's fight puts on it (role type, count).
	/// </summary>
	public sealed class MapRow
	{
		public const int TYPE_CITY = 0, TYPE_DUNGEON = 1, TYPE_TEAM_DUNGEON = 2;
		public int Id, Type, SubType, Difficulty, Stamina, DailyLimit, Exp, Money, MonsterType, MonsterCount;
		public List<(int Item, int Count)> Awards = new List<(int, int)>();
	}
}
