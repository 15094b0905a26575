// Stand-in game server: the awards the areas give (money, diamonds, the save-attribute kinds, items and fragments)
// and the news of what they changed.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>What an operation changed of a role, sent to the client in one go (Awards.Send).</summary>
	public sealed class Changes
	{
		public bool Bag, VipMoney;
		/// <summary>Save attributes (eCreatureSaveAttribute index), fragments (item id) and values (type, sub type) that changed.</summary>
		public SortedSet<int> SaveAttrs = new SortedSet<int>();
		public SortedSet<int> Debris = new SortedSet<int>();
		public SortedSet<(int, int)> Values = new SortedSet<(int, int)>();
	}

	/// <summary>
	/// An award as the tables and the client's award lists give it: an EAwardType number (1 money, 2 diamonds, 4
	/// stamina, 5 feng mo stones, 6 reputation, 8 honour, 9 merit, 10 endurance, 11 skill points, 13 guild
	/// contribution) with a count, or minus an item id with a count (fragments go to the debris store, other items to
	/// the bag).
	/// </summary>
	public static class Awards
	{
		/// <summary>The EAwardType numbers given: money, diamonds, stamina, feng mo stones, reputation, honour, merit, endurance, skill points, guild contribution.</summary>
		public const int MONEY = 1, DIAMONDS = 2, STAMINA = 4, FENG_MO = 5, REPUTATION = 6, HONOUR = 8, MERIT = 9, ENDURANCE = 10, SKILL_POINTS = 11, CONTRIBUTION = 13;
		/// <summary>The save attributes (eCreatureSaveAttribute) the award kinds add to, besides Role's gold, stamina and endurance.</summary>
		public const int SAVE_SKILL_POINTS = 2, SAVE_REPUTATION = 3, SAVE_EXPLOIT = 4, SAVE_HONOUR = 15, SAVE_FENG_MO = 20, SAVE_CONTRIBUTION = 26;
		/// <summary>Item types kept in the debris store, not the bag: EIS_ITEM_DEBRIS, EIS_SEVANT_DEBRIS.</summary>
		const int TYPE_ITEM_DEBRIS = 15, TYPE_SERVANT_DEBRIS = 16;

		const short R2C_UPDATE_ATTR = 2005, R2C_EVEN = 2009, R2C_VIP = 2010, R2C_ADD_ITEM = 2012;
		/// <summary>r2c_update_attr 43 one attribute of a hero, 35 a hero's experience.</summary>
		const sbyte ATTR_HERO = 43, ATTR_HERO_EXP = 35;
		/// <summary>r2c_even 86 one value, 88 one save attribute; r2c_vip ARV_UPDATE; r2c_add_item of the debris store.</summary>
		const sbyte EVEN_VALUE = 86, EVEN_SAVE_ATTR = 88, VIP_UPDATE = 1, CONTAINER_DEBRIS = 1;

		/// <summary>The save attribute an award kind adds to; -1 for none.</summary>
		static int SaveOfAward(int award)
		{
			switch (award)
			{
				case MONEY: return Role.SAVE_GOLD;
				case STAMINA: return Role.SAVE_STAMINA;
				case FENG_MO: return SAVE_FENG_MO;
				case REPUTATION: return SAVE_REPUTATION;
				case HONOUR: return SAVE_HONOUR;
				case MERIT: return SAVE_EXPLOIT;
				case ENDURANCE: return Role.SAVE_ENDURANCE;
				case SKILL_POINTS: return SAVE_SKILL_POINTS;
				case CONTRIBUTION: return SAVE_CONTRIBUTION;
				default: return -1;
			}
		}

		static bool IsDebris(World world, int itemId)
		{
			ItemType type = world.Tables.FindItem(itemId);
			return type != null && (type.Type == TYPE_ITEM_DEBRIS || type.Type == TYPE_SERVANT_DEBRIS);
		}

		/// <summary>Whether the bag has a free cell for each item award that goes into it (a stack may need fewer).</summary>
		public static bool HasRoom(World world, Role role, IEnumerable<(int Award, int Count)> awards)
		{
			int cells = awards.Count(a => a.Award < 0 && !IsDebris(world, -a.Award));
			return role.BagCapacity - role.Bag.Count >= cells;
		}

		/// <summary>Gives an award: an EAwardType (money, diamonds and the save-attribute kinds) or minus an item id (the debris store for fragments, else the bag).</summary>
		public static void Give(World world, Role role, int award, int count, Changes changes)
		{
			if (award < 0)
			{
				int itemId = -award;
				if (IsDebris(world, itemId))
				{
					role.Debris[itemId] = (role.Debris.TryGetValue(itemId, out int had) ? had : 0) + count;
					changes.Debris.Add(itemId);
				}
				else if (role.AddItem(world, itemId, count))
				{
					changes.Bag = true;
				}
				else
				{
					world.Log("role {0}: item {1} x{2} not given", role.DataId, itemId, count);
				}
				return;
			}
			if (award == DIAMONDS)
			{
				role.VipMoney += count;
				changes.VipMoney = true;
				return;
			}
			int save = SaveOfAward(award);
			if (save < 0)
			{
				world.Log("role {0}: award {1} x{2} is not given by this server", role.DataId, award, count);
				return;
			}
			role.SaveAttrs[save] += count;
			changes.SaveAttrs.Add(save);
		}

		/// <summary>
		/// Sends what changed: the diamonds (r2c_vip ARV_UPDATE: int diamonds, int 0 never topped up), each save
		/// attribute (r2c_even 88: sbyte index, int value), each value (r2c_even 86: sbyte type, sbyte sub type, int
		/// value), each fragment count (r2c_add_item of the debris store: short item id, int count) and the whole bag
		/// (r2c_update_item EIU_SendClear).
		/// </summary>
		public static void Send(Link link, Role role, Changes changes)
		{
			if (changes.VipMoney) link.Send(new PacketWriter(R2C_VIP).Byte(VIP_UPDATE).Int(role.VipMoney).Int(0));
			foreach (int save in changes.SaveAttrs) link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_SAVE_ATTR).Byte(save).Int(role.SaveAttrs[save]));
			foreach ((int type, int sub) in changes.Values) link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(type).Byte(sub).Int(role.Values.TryGetValue((type, sub), out int value) ? value : 0));
			foreach (int debris in changes.Debris) link.Send(new PacketWriter(R2C_ADD_ITEM).Byte(CONTAINER_DEBRIS).Short(debris).Int(role.Debris[debris]));
			if (changes.Bag) link.Send(Enter.WriteBag(role));
		}

		/// <summary>
		/// The hero gains the experience, rising a level each time its level's experience is filled (levelexp.csv):
		/// r2c_update_attr 43 (int data id, sbyte 22, int level) when it rose, then 35 (int data id, int
		/// experience, int gained).
		/// </summary>
		public static void HeroExp(World world, Link link, Hero hero, int exp)
		{
			if (hero == null || exp <= 0) return;
			var levelExp = world.Tables.Rows("levelexp").ToDictionary(row => int.Parse(row[0].Trim()), row => int.Parse(row[1].Trim()));
			hero.Attrs.TryGetValue(Role.ATTR_LEVEL, out int level);
			hero.Attrs.TryGetValue(Role.ATTR_EXP, out int have);
			int before = level;
			have += exp;
			while (levelExp.TryGetValue(level, out int need) && have >= need && levelExp.ContainsKey(level + 1))
			{
				have -= need;
				level++;
			}
			hero.Attrs[Role.ATTR_LEVEL] = level;
			hero.Attrs[Role.ATTR_EXP] = have;
			if (level != before) link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_HERO).Int(hero.DataId).Byte(Role.ATTR_LEVEL).Int(level));
			link.Send(new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_HERO_EXP).Int(hero.DataId).Int(have).Int(exp));
		}
	}
}
