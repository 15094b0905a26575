// Stand-in game server: a role (the player's character), its heroes and its tasks.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// A role and everything the map server keeps of it, in the client's numbers: role attributes by
	/// CRoleDefine id, save attributes by eCreatureSaveAttribute index (0 gold, 1 stamina, 17 endurance...),
	/// diamonds as the VIP currency, the values of IcPlayer.ReadValue by (type, sub type), the bag, the debris
	/// store (item id, count), its own skills (id, level) as a hero's, the heroes and the tasks.
	/// </summary>
	public sealed class Role
	{
		public const int ATTR_MAX_HP = 1, ATTR_HP = 14, ATTR_LEVEL = 22, ATTR_EXP = 23, ATTR_STAR = 43;
		/// <summary>eCreatureSaveAttribute.eCSA_Number.</summary>
		public const int SAVE_ATTR_COUNT = 38;
		public const int SAVE_GOLD = 0, SAVE_STAMINA = 1, SAVE_ENDURANCE = 17;

		public Account Account;
		public int DataId, TypeId, MapId;
		public string Name;
		/// <summary>Seconds since 1970.</summary>
		public int CreateTime;
		public int VipLevel, VipMoney;
		public int GuildId, GuildPost, GuildFlag;
		/// <summary>The military rank (junxian), from 1: rank 1 needs no reputation (junxian.csv), the client's ranks start there.</summary>
		public int JunXian = 1;
		public string GuildName = "";
		public SortedDictionary<int, int> Attrs = new SortedDictionary<int, int>();
		public int[] SaveAttrs = new int[SAVE_ATTR_COUNT];
		public SortedDictionary<(int Type, int Sub), int> Values = new SortedDictionary<(int, int), int>();
		public int BagCapacity;
		public List<Item> Bag = new List<Item>();
		public SortedDictionary<int, int> Debris = new SortedDictionary<int, int>();
		public SortedDictionary<int, int> Skills = new SortedDictionary<int, int>();
		public List<Hero> Heroes = new List<Hero>();
		public int BornHeroDataId;
		public RoleTasks Tasks = new RoleTasks();
		/// <summary>The operating activities the role takes part in (EOpActivityType, the day of it the role is on next).</summary>
		public List<(int Type, int NextDay)> OpActivities = new List<(int, int)>();

		/// <summary>The map link the role is on; null when it is not on a map.</summary>
		public Link MapLink;

		public int Level { get { return Attrs.TryGetValue(ATTR_LEVEL, out int level) ? level : 0; } }

		/// <summary>
		/// Puts count of the item in the bag: a stackable item fills its stacks up to the table's stack size, then
		/// new stacks; other items take a cell each. False, and nothing added, when the item is unknown or the
		/// cells do not suffice.
		/// </summary>
		public bool AddItem(World world, int itemId, int count)
		{
			ItemType type = world.Tables.FindItem(itemId);
			if (type == null || count <= 0) return false;
			int stack = type.Stackable ? System.Math.Max(1, type.StackMax) : 1;
			int room = 0;
			if (type.Stackable)
				foreach (Item item in Bag)
					if (item.ItemId == itemId) room += System.Math.Max(0, stack - item.Count);
			int cells = (System.Math.Max(0, count - room) + stack - 1) / stack;
			if (Bag.Count + cells > BagCapacity) return false;
			if (type.Stackable)
			{
				foreach (Item item in Bag)
				{
					if (item.ItemId != itemId || item.Count >= stack || count == 0) continue;
					int add = System.Math.Min(count, stack - item.Count);
					item.Count += add;
					count -= add;
				}
			}
			while (count > 0)
			{
				int add = System.Math.Min(count, stack);
				Bag.Add(Item.Create(world, type, add));
				count -= add;
			}
			return true;
		}
	}

	/// <summary>
	/// A hero of a role: its formation place (0 to 2, -1 none) and help place (-1 none), attributes by
	/// CRoleDefine id, skills (id, level) and worn items.
	/// </summary>
	public sealed class Hero
	{
		public int DataId, TypeId, Zhen = -1, Help = -1;
		public SortedDictionary<int, int> Attrs = new SortedDictionary<int, int>();
		public SortedDictionary<int, int> Skills = new SortedDictionary<int, int>();
		public List<Item> Worn = new List<Item>();
	}

	/// <summary>
	/// A role's tasks as IcTaskManager keeps them: those handed in (ids 1 to 1024), those under way with their
	/// progress, and the three daily tasks offered today (task id, star 1 to 3; the one taken negated, 0 an
	/// empty place).
	/// </summary>
	public sealed class RoleTasks
	{
		public const int MAX_TASK_ID = 1024;
		public const int DAILY_COUNT = 3;

		public SortedSet<int> Done = new SortedSet<int>();
		public List<(int Id, int Progress)> Doing = new List<(int, int)>();
		public int[] DailyIds = new int[DAILY_COUNT];
		public int[] DailyStars = new int[DAILY_COUNT];
	}
}
