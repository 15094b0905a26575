// Stand-in game server, items area: wearing and taking off equipment, using, selling and breaking down items,
// enhancing, polishing, ming ke, advancing, and breaking heroes down.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The map link's item answers, as CNetReceiver reads them, with the costs and results of the game's own tables
	/// (item, enhance, enhanceother, objectattr, itemadvance, roledecompose) and the numbers the client's screens use
	/// (polishing and ming ke gold). Requests: 1013 (the hero command) code 1 wear, 92 take off, 39 break heroes down;
	/// 1006 (the item command) code 4 enhance, 23 use, 26 polish, 32 ming ke, 68 advance; 1016 (the item operation,
	/// int 0 before its code) 2 sell, 3 break down; 1015 (the mall command) code 1 make an item from its debris. A
	/// change of the bag goes out as it happens: a stack's new count (r2c_update_item 22), an item gone
	/// (r2c_remove_item), an item come (r2c_add_item); gold and the other save attributes as the whole set
	/// (r2c_update_attr 2). A refusal is the client's message number (EToClientMsg).
	/// </summary>
	sealed class Items : IArea
	{
		const short CMD_ITEM = 1006, CMD_PET = 1013, CMD_ITEM_OPERATION = 1016;
		const sbyte ITEM_ENHANCE = 4, ITEM_USE = 23, ITEM_POLISH = 26, ITEM_MINGKE = 32, ITEM_ADVANCE = 68;
		const sbyte PET_GIVE = 1, PET_FIRE = 2, PET_DECOMPOSE = 39, PET_TAKE_OFF = 92;
		const sbyte OPERATION_SELL = 2, OPERATION_DECOMPOSE = 3;
		/// <summary>Net_Mall EMA_COMPOSE_CURRENCY_DEBRIS, answered by r2c_use_item 14.</summary>
		const short CMD_MALL = 1015, R2C_USE_ITEM = 2016;
		const sbyte MALL_COMPOSE = 1, USE_COMPOSE = 14;
		/// <summary>The item operation's code stands after its int 0.</summary>
		const int OPERATION_CODE_AT = 4;

		const short R2C_UPDATE_ATTR = 2005, R2C_UPDATE_ITEM = 2006, R2C_ADD_ITEM = 2012, R2C_REMOVE_ITEM = 2013;
		const short R2C_PET_COMMAND = 2020, R2C_SHOP_ITEM = 2024, R2C_VIP = 2010;
		/// <summary>r2c_vip ARV_UPDATE: int diamonds, int first-charge state.</summary>
		const sbyte VIP_UPDATE = 1;
		/// <summary>r2c_update_attr eSA_SET_SAVEATTR; r2c_update_item 22 (a stack's count) and 18 (one worn item anew).</summary>
		const sbyte ATTR_SAVE_ALL = 2, ITEM_COUNT = 22, ITEM_DATA = 18;
		/// <summary>EItemContainer: the bag and the debris store.</summary>
		const sbyte BAG = 0, DEBRIS = 1;

		/// <summary>EToClientMsg.</summary>
		const sbyte OK = 0, ERR_FULL_BAG = 22, ERR_GOLD = 24, ERR_MAX_LVL = 26, ERR_ITEM = 34, ERR_FULL_MINGKE = 36, ERR_NO_END_ATTR = 38, FAIL = 44;
		/// <summary>An enhancement refused (ECrackResultReturn: below 0).</summary>
		const sbyte ENHANCE_REFUSED = -1;
		/// <summary>Save attributes: gold, stamina, skill points, reputation, honour, endurance, feng mo stones, guild contribution.</summary>
		const int SAVE_GOLD = 0, SAVE_STAMINA = 1, SAVE_SKILL_POINTS = 2, SAVE_SHENGWANG = 3, SAVE_RONGYU = 15, SAVE_NAILI = 17, SAVE_FENGMOSHI = 20, SAVE_GONGXIAN = 26;
		/// <summary>The role attributes of a hero's level and star (CRoleDefine).</summary>
		const int ATTR_LEVEL = 22, ATTR_STAR = 43;
		/// <summary>The highest enhancement level, whatever the hero's level (CGameWorld.GetStrengthMaxlvl).</summary>
		const int MAX_ENHANCE_LEVEL = 100;
		/// <summary>How many heroes one break-down takes (IcFenJieUI).</summary>
		const int MAX_DECOMPOSE_HEROES = 6;
		/// <summary>The highest advance tier that still advances (IcAdvanceItem: above 5 the top).</summary>
		const int MAX_ADVANCE_TIER = 5;

		/// <summary>Item types (EIsType) by what they do.</summary>
		const int TYPE_USE_EXP = 2, TYPE_USE_TILI = 3, TYPE_USE_VIP_MONEY = 4, TYPE_USE_SKILL_POINT = 5, TYPE_USE_GONGXIAN = 6,
			TYPE_USE_SHENGWANG = 7, TYPE_USE_NAILI = 8, TYPE_USE_RONGYU = 9, TYPE_USE_FENGMOSHI = 10, TYPE_POLISHED = 12, TYPE_ITEM_DEBRIS = 15, TYPE_HERO_DEBRIS = 16,
			TYPE_WEAPON = 22, TYPE_ARMOR = 23, TYPE_NECKLACE = 24, TYPE_AMULETS = 25, TYPE_RING = 26, TYPE_HUIJI = 27,
			TYPE_SZ_ARMOR = 28, TYPE_RIDE = 29, TYPE_WING = 30, TYPE_ZS_WEAPON = 31, TYPE_ZS_NECKLACE = 32, TYPE_PET_EGG = 33;
		/// <summary>Qualities (EIsQuality): purple, and the first that is neither sold nor broken down.</summary>
		const int QUALITY_GREEN = 1, QUALITY_BLUE = 2, QUALITY_PURPLE = 3, QUALITY_ORANGE = 4, QUALITY_TOP = 5;

		/// <summary>
		/// Polishing gold by quality - 1 for each full bar of polishing experience (IcNewPolishedUI.POLISHED_NEED_MONEY),
		/// and ming ke gold by quality - 1 for each time (IcNewTransferUI.CONST_MINGKE_NEED_MONEY).
		/// </summary>
		static readonly int[] POLISH_GOLD = { 0, 5000, 10000, 20000, 40000 };
		static readonly int[] MINGKE_GOLD = { 31908, 95724, 159540, 319080, 398850 };
		/// <summary>The material ming ke takes (IcNewTransferUI).</summary>
		const int MINGKE_MATERIAL = 20019;

		World m_world;
		readonly Dictionary<int, ItemRow> m_items = new Dictionary<int, ItemRow>();
		readonly Dictionary<int, EnhanceRow> m_enhance = new Dictionary<int, EnhanceRow>();
		readonly Dictionary<int, List<(int OpenLevel, int Attr, int Value)>> m_enhanceOther = new Dictionary<int, List<(int, int, int)>>();
		readonly Dictionary<int, (int Min, int Max)> m_objectAttrs = new Dictionary<int, (int, int)>();
		readonly Dictionary<int, (int NextItem, int Material, int Count, int Tier)> m_advance = new Dictionary<int, (int, int, int, int)>();
		readonly Dictionary<int, DecomposeRow> m_decompose = new Dictionary<int, DecomposeRow>();

		public void Register(Router router, World world)
		{
			m_world = world;
			ReadTables(world.Tables);
			world.RoleCreated += OnRoleCreated;
			router.On(CMD_PET, PET_GIVE, OnWear);
			router.On(CMD_PET, PET_TAKE_OFF, OnTakeOff);
			router.On(CMD_PET, PET_DECOMPOSE, OnDecomposeHeroes);
			router.On(CMD_ITEM, ITEM_ENHANCE, OnEnhance);
			router.On(CMD_ITEM, ITEM_USE, OnUse);
			router.On(CMD_ITEM, ITEM_POLISH, OnPolish);
			router.On(CMD_ITEM, ITEM_MINGKE, OnMingKe);
			router.On(CMD_ITEM, ITEM_ADVANCE, OnAdvance);
			router.On(CMD_MALL, MALL_COMPOSE, OnCompose);
			router.On(CMD_ITEM_OPERATION, OPERATION_CODE_AT, OPERATION_SELL, (link, request) => OnPutOut(link, request, false));
			router.On(CMD_ITEM_OPERATION, OPERATION_CODE_AT, OPERATION_DECOMPOSE, (link, request) => OnPutOut(link, request, true));
		}

		#region Tables
		/// <summary>An item table row: the columns the rules read.</summary>
		sealed class ItemRow
		{
			public int Id, Type, Quality, UseLevel, Metier, Capacity, VNum0, VNum1, Attack, Defence, AttackGrowth, DefenceGrowth, MingKeMax, SellPrice;
			public bool Stackable { get { return Type <= ItemType.LAST_STACKABLE_TYPE; } }
		}

		/// <summary>An enhance row (by quality): material, its count a level (Value for a purple enhanceable piece), the gold coefficient.</summary>
		sealed class EnhanceRow
		{
			public int Material, Count, Value, Coef;
		}

		/// <summary>A hero break-down row (by star): gold, feng mo stones, up to three items.</summary>
		sealed class DecomposeRow
		{
			public int Gold, FengMoShi;
			public (int ItemId, int Count)[] Items;
		}

		void ReadTables(Tables tables)
		{
			foreach (string[] r in tables.Rows("item"))
				m_items[Int(r, 0)] = new ItemRow
				{
					Id = Int(r, 0), Type = Int(r, 1), Quality = Int(r, 2), UseLevel = Int(r, 3), Metier = Int(r, 4), Capacity = Int(r, 6),
					VNum0 = Int(r, 7), VNum1 = Int(r, 8), Attack = Int(r, 11), Defence = Int(r, 13), AttackGrowth = Int(r, 14), DefenceGrowth = Int(r, 16),
					MingKeMax = Int(r, 18), SellPrice = Int(r, 24),
				};
			foreach (string[] r in tables.Rows("enhance"))
				m_enhance[Int(r, 0)] = new EnhanceRow { Material = Int(r, 1), Count = Int(r, 2), Value = Int(r, 3), Coef = Int(r, 4) };
			foreach (string[] r in tables.Rows("enhanceother"))
			{
				if (!m_enhanceOther.TryGetValue(Int(r, 0), out var list)) m_enhanceOther[Int(r, 0)] = list = new List<(int, int, int)>();
				list.Add((Int(r, 1), Int(r, 2), Int(r, 3)));
			}
			foreach (string[] r in tables.Rows("objectattr"))
				m_objectAttrs[Int(r, 0)] = (Int(r, 5), Int(r, 6));
			foreach (string[] r in tables.Rows("itemadvance"))
				m_advance[Int(r, 0)] = (Int(r, 2), Int(r, 3), Int(r, 4), Int(r, 5));
			foreach (string[] r in tables.Rows("roledecompose"))
				m_decompose[Int(r, 0)] = new DecomposeRow
				{
					Gold = Int(r, 1), FengMoShi = Int(r, 2),
					Items = new[] { (Int(r, 3), Int(r, 4)), (Int(r, 5), Int(r, 6)), (Int(r, 7), Int(r, 8)) },
				};
		}

		static int Int(string[] row, int column)
		{
			return int.Parse(row[column].Trim(), System.Globalization.CultureInfo.InvariantCulture);
		}

		ItemRow Row(Item item)
		{
			return item != null && m_items.TryGetValue(item.ItemId, out ItemRow row) ? row : null;
		}

		/// <summary>The equip part a type is worn at (CIsItem.CountPart), -1 for a type that is not worn.</summary>
		static int PartOf(int type)
		{
			switch (type)
			{
				case TYPE_WEAPON: case TYPE_ZS_WEAPON: return 0;
				case TYPE_ARMOR: return 1;
				case TYPE_NECKLACE: case TYPE_ZS_NECKLACE: return 2;
				case TYPE_AMULETS: return 3;
				case TYPE_RING: return 4;
				case TYPE_HUIJI: return 5;
				case TYPE_SZ_ARMOR: return 6;
				case TYPE_RIDE: case TYPE_PET_EGG: return 7;
				case TYPE_WING: return 8;
				default: return -1;
			}
		}

		/// <summary>Types whose metier column is a role type id rather than a metier (CItemDefine.IsMetierType).</summary>
		static bool IsMetierType(int type)
		{
			return type == TYPE_ZS_WEAPON || type == TYPE_ZS_NECKLACE || type == TYPE_RIDE || type == TYPE_PET_EGG;
		}

		/// <summary>Item debris and hero debris (EIS_ITEM_DEBRIS, EIS_SEVANT_DEBRIS), kept in the debris store.</summary>
		static bool IsDebris(int type)
		{
			return type == TYPE_ITEM_DEBRIS || type == TYPE_HERO_DEBRIS;
		}

		/// <summary>Equipment that enhancement refines (CItemDefine.IsStrengthType).</summary>
		static bool IsStrengthType(int type)
		{
			return type == TYPE_WEAPON || type == TYPE_ARMOR || type == TYPE_NECKLACE || type == TYPE_RING || type == TYPE_ZS_WEAPON || type == TYPE_ZS_NECKLACE;
		}

		/// <summary>What polishing takes (CItemDefine.PolishedType): polishing stones and a hero's own equipment.</summary>
		static bool IsPolishMaterial(int type)
		{
			return type == TYPE_POLISHED || (type >= TYPE_WEAPON && type <= TYPE_HUIJI) || type == TYPE_ZS_WEAPON || type == TYPE_ZS_NECKLACE;
		}
		#endregion

		#region Rules
		/// <summary>
		/// The gold of enhancing a piece of level l by n levels: level l to l + 1 costs (l + 1) times the coefficient of
		/// its quality's row (CItemManager.GetStrengthNeed); the material is the row's, its count a level times n.
		/// </summary>
		internal static int EnhanceGold(int coef, int level, int n)
		{
			return coef * n * (2 * level + n + 1) / 2;
		}

		/// <summary>
		/// The polishing experience a material gives (CIsObject.GetPolishedExp): a polishing stone its first number; a
		/// piece of equipment 6 + 2 x quality, from purple on 5 x quality - 5.
		/// </summary>
		static int PolishExpOf(ItemRow row)
		{
			if (row.Type == TYPE_POLISHED) return row.VNum0;
			return row.Quality >= QUALITY_PURPLE ? -5 + row.Quality * 5 : 6 + row.Quality * 2;
		}

		/// <summary>One bar of polishing experience by quality (CIsObject.GetMaxPolishedExp).</summary>
		static int PolishBar(int quality)
		{
			switch (quality)
			{
				case QUALITY_GREEN: return 50;
				case QUALITY_BLUE: return 100;
				case QUALITY_PURPLE: return 200;
				case QUALITY_ORANGE: return 300;
				default: return 1000;
			}
		}

		/// <summary>Ming ke material a time by quality (CIsObject.GetMingKeNeedNum): white and green 1, blue 3, better 5.</summary>
		static int MingKeMaterial(int quality)
		{
			return quality <= QUALITY_GREEN ? 1 : quality == QUALITY_BLUE ? 3 : 5;
		}

		/// <summary>
		/// Gold an item sells for (CIsObject.GetPrice): a stack its sell price by the share of a full stack (a piece: by
		/// its count), plus the gold its enhancement took; 70 percent of that.
		/// </summary>
		int SellGold(Item item, ItemRow row)
		{
			int value = row.Stackable && row.Capacity > 0 ? row.SellPrice * Math.Min(100, item.Count * 100 / row.Capacity) / 100 : row.SellPrice * item.Count;
			if (item.Level > 0 && m_enhance.TryGetValue(row.Quality, out EnhanceRow enhance))
				value += enhance.Coef * item.Level * (item.Level + 1) / 2;
			return value * 70 / 100;
		}

		/// <summary>
		/// The end attributes of a piece at its enhancement level: each enhanceother row of the item that opens at that
		/// level or below and that the piece does not have yet is added with its table value (a row above the level is
		/// what the client shows as not open yet, CItemManager.GetNotOpenOtherAttr). True when one was added.
		/// </summary>
		bool OpenEndAttrs(Item item)
		{
			if (!m_enhanceOther.TryGetValue(item.ItemId, out var rows)) return false;
			bool opened = false;
			foreach ((int openLevel, int attr, int value) in rows)
			{
				if (openLevel > item.Level || item.EndAttrs.Count >= 4 || item.EndAttrs.Any(e => e.Attr == attr)) continue;
				item.EndAttrs.Add(((short)attr, value));
				opened = true;
			}
			return opened;
		}

		/// <summary>
		/// What one full bar of polishing experience adds: a fifth of the attribute's range (at least 1), to the first
		/// end attribute below its maximum, then the next one for the next bar, never past the maximum. The end
		/// attribute places that gained, with the gain, in order; empty when all are at their maximum.
		/// </summary>
		List<(int Slot, int Gain)> PolishGains(Item item, int bars)
		{
			var gains = new List<(int, int)>();
			int slot = 0;
			for (int bar = 0; bar < bars; ++bar)
			{
				int tried = 0;
				while (tried < item.EndAttrs.Count && AttrRoom(item, slot) <= 0)
				{
					slot = (slot + 1) % item.EndAttrs.Count;
					++tried;
				}
				if (tried >= item.EndAttrs.Count) break;
				(int min, int max) = m_objectAttrs[item.EndAttrs[slot].Attr];
				int gain = Math.Min(Math.Max(1, (max - min) / 5), AttrRoom(item, slot));
				item.EndAttrs[slot] = (item.EndAttrs[slot].Attr, item.EndAttrs[slot].Value + gain);
				gains.Add((slot, gain));
				slot = (slot + 1) % item.EndAttrs.Count;
			}
			return gains;
		}

		int AttrRoom(Item item, int slot)
		{
			return m_objectAttrs.TryGetValue(item.EndAttrs[slot].Attr, out var range) ? range.Max - item.EndAttrs[slot].Value : 0;
		}
		#endregion

		#region A new role
		/// <summary>
		/// A new role's start in this area: its heroes at the role's level when the world starts new roles above their
		/// table level (World.NewRoleLevel), so that they can wear the equipment of that level; the world's extra gold
		/// and items (World.NewRoleGold, NewRoleItems; debris to the debris store); and the world's extra heroes (World.NewRoleHeroes), each of its
		/// role type's table level (or the new role's), hp, skills at level 1 and the star given, in no formation or
		/// help place.
		/// </summary>
		void OnRoleCreated(Role role)
		{
			foreach ((int typeId, int star) in m_world.NewRoleHeroes)
			{
				RoleType type = m_world.Tables.FindRole(typeId);
				if (type == null)
				{
					m_world.Log("new role: hero type {0} not given", typeId);
					continue;
				}
				var hero = new Hero { DataId = m_world.NewDataId(), TypeId = type.TypeId };
				hero.Attrs[ATTR_LEVEL] = type.Level;
				hero.Attrs[Role.ATTR_MAX_HP] = type.MaxHp;
				hero.Attrs[Role.ATTR_HP] = type.MaxHp;
				hero.Attrs[ATTR_STAR] = star;
				foreach (int skill in type.Skills) hero.Skills[skill] = 1;
				role.Heroes.Add(hero);
			}
			if (m_world.NewRoleLevel > 0)
				foreach (Hero hero in role.Heroes)
					hero.Attrs[ATTR_LEVEL] = Math.Max(hero.Attrs.TryGetValue(ATTR_LEVEL, out int level) ? level : 0, m_world.NewRoleLevel);
			role.SaveAttrs[SAVE_GOLD] += m_world.NewRoleGold;
			foreach ((int itemId, int count) in m_world.NewRoleItems)
			{
				if (m_items.TryGetValue(itemId, out ItemRow row) && IsDebris(row.Type))
					role.Debris[itemId] = (role.Debris.TryGetValue(itemId, out int had) ? had : 0) + count;
				else if (!role.AddItem(m_world, itemId, count))
					m_world.Log("new role: item {0} not given", itemId);
			}
		}
		#endregion

		#region Sending
		static void SendSaveAttrs(Link link, Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_ATTR).Byte(ATTR_SAVE_ALL);
			foreach (int value in role.SaveAttrs) p.Int(value);
			link.Send(p);
		}

		/// <summary>Takes count of item itemId out of the bag's stacks, first stack first; each stack's new count or its removal goes out.</summary>
		static void TakeItems(Link link, Role role, int itemId, int count)
		{
			foreach (Item item in role.Bag.Where(i => i.ItemId == itemId).ToList())
			{
				if (count <= 0) break;
				int take = Math.Min(count, item.Count);
				TakeFrom(link, role, item, take);
				count -= take;
			}
		}

		/// <summary>Takes count out of one bag item: its new count goes out, or its removal when none is left.</summary>
		static void TakeFrom(Link link, Role role, Item item, int count)
		{
			item.Count -= count;
			if (item.Count > 0 && item.Stackable)
			{
				link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
				return;
			}
			role.Bag.Remove(item);
			link.Send(new PacketWriter(R2C_REMOVE_ITEM).Byte(BAG).Int(item.ObjectId));
		}

		/// <summary>
		/// Puts count of item itemId in the bag (Role.AddItem): the stacks that grew go out with their new count, the
		/// new items whole. False, and nothing given, when the bag has no room. Debris (item and hero debris) goes to
		/// the debris store instead, its new count out (r2c_add_item of the debris store: short item id, int count).
		/// </summary>
		bool GiveItems(Link link, Role role, int itemId, int count)
		{
			if (m_items.TryGetValue(itemId, out ItemRow debris) && IsDebris(debris.Type))
			{
				role.Debris[itemId] = (role.Debris.TryGetValue(itemId, out int had) ? had : 0) + count;
				link.Send(new PacketWriter(R2C_ADD_ITEM).Byte(DEBRIS).Short(itemId).Int(role.Debris[itemId]));
				return true;
			}
			var before = role.Bag.ToDictionary(i => i.ObjectId, i => i.Count);
			if (!role.AddItem(m_world, itemId, count)) return false;
			foreach (Item item in role.Bag)
			{
				if (before.TryGetValue(item.ObjectId, out int old))
				{
					if (old != item.Count) link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
					continue;
				}
				var p = new PacketWriter(R2C_ADD_ITEM).Byte(BAG).Int(item.ObjectId);
				item.Write(p);
				link.Send(p);
			}
			return true;
		}

		static int Count(Role role, int itemId)
		{
			return role.Bag.Where(i => i.ItemId == itemId).Sum(i => i.Count);
		}

		/// <summary>The hero that wears the item with this object id, or null.</summary>
		static Hero Wearer(Role role, int objectId)
		{
			return role.Heroes.FirstOrDefault(h => h.Worn.Any(i => i.ObjectId == objectId));
		}

		/// <summary>The item a request names: worn by the hero it names, or (hero data id 0) in the bag.</summary>
		static Item FindItem(Role role, int objectId, int heroDataId, out Hero hero)
		{
			hero = heroDataId == 0 ? null : role.Heroes.FirstOrDefault(h => h.DataId == heroDataId);
			if (heroDataId == 0) return role.Bag.FirstOrDefault(i => i.ObjectId == objectId);
			return hero == null ? null : hero.Worn.FirstOrDefault(i => i.ObjectId == objectId);
		}

		static int LevelOf(Hero hero)
		{
			return hero.Attrs.TryGetValue(ATTR_LEVEL, out int level) ? level : 0;
		}
		#endregion

		#region Wear, take off
		/// <summary>
		/// 1013 code 1, wear: int object id, int hero data id. The bag piece goes on the hero at its part, and what the
		/// hero wore there goes back to the bag. Refused: no such piece or hero, not a piece to wear, a metier or role
		/// type it is not for, a use level above the hero's. Answer r2c_pet_command 1: sbyte EToClientMsg, then on OK
		/// int object id, int hero data id (the client moves the pieces itself).
		/// </summary>
		void OnWear(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int heroId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Item item = role.Bag.FirstOrDefault(i => i.ObjectId == objectId);
			Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == heroId);
			ItemRow row = Row(item);
			sbyte result = OK;
			if (item == null || hero == null || row == null || PartOf(row.Type) < 0)
				result = FAIL;
			else if (row.Metier > 0 && (IsMetierType(row.Type) ? row.Metier != hero.TypeId : row.Metier != MetierOf(hero)))
				result = FAIL;
			else if (LevelOf(hero) < row.UseLevel)
				result = FAIL;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(PET_GIVE).Byte(result);
			if (result == OK)
			{
				int part = PartOf(row.Type);
				Item old = hero.Worn.FirstOrDefault(i => PartOf(Row(i).Type) == part);
				role.Bag.Remove(item);
				if (old != null)
				{
					hero.Worn.Remove(old);
					role.Bag.Add(old);
				}
				hero.Worn.Add(item);
				answer.Int(objectId).Int(heroId);
			}
			link.Send(answer);
			m_world.Log("role {0} puts item {1} ({2}) on hero {3}: result {4}", role.DataId, objectId, item != null ? item.ItemId : 0, heroId, result);
		}

		int MetierOf(Hero hero)
		{
			RoleType type = m_world.Tables.FindRole(hero.TypeId);
			return type != null ? type.Metier : 0;
		}

		/// <summary>
		/// 1013 code 92, take off: int hero data id, sbyte part. The piece goes back to the bag; refused (the bag full,
		/// nothing worn there). Answer r2c_pet_command 92: sbyte EToClientMsg, then on OK int hero data id, sbyte part.
		/// </summary>
		void OnTakeOff(Link link, PacketReader request)
		{
			int heroId = request.ReadInt();
			int part = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == heroId);
			Item item = hero == null ? null : hero.Worn.FirstOrDefault(i => PartOf(Row(i).Type) == part);
			sbyte result = item == null ? FAIL : role.Bag.Count >= role.BagCapacity ? ERR_FULL_BAG : OK;
			var answer = new PacketWriter(R2C_PET_COMMAND).Byte(PET_TAKE_OFF).Byte(result);
			if (result == OK)
			{
				hero.Worn.Remove(item);
				role.Bag.Add(item);
				answer.Int(heroId).Byte(part);
			}
			link.Send(answer);
			m_world.Log("role {0} takes part {1} off hero {2}: result {3}", role.DataId, part, heroId, result);
		}
		#endregion

		#region Use, sell, break down
		/// <summary>
		/// 1006 code 23, use: int object id, short count, int hero data id (0 the role). A bag item that gives stamina,
		/// endurance, diamonds, skill points, guild contribution, reputation, honour or feng mo stones gives its first
		/// number times the count; experience goes to the hero named (or the role's first). Answer r2c_update_item 23:
		/// short item id, short count used (0: nothing used, an item that is not used this way or too few of it),
		/// after the bag's change and the new values.
		/// </summary>
		void OnUse(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int count = request.ReadShort();
			int heroId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Item item = role.Bag.FirstOrDefault(i => i.ObjectId == objectId);
			ItemRow row = Row(item);
			int used = 0;
			if (row != null && count > 0 && item.Count >= count)
			{
				int gain = row.VNum0 * count;
				used = count;
				switch (row.Type)
				{
					case TYPE_USE_TILI: role.SaveAttrs[SAVE_STAMINA] += gain; break;
					case TYPE_USE_NAILI: role.SaveAttrs[SAVE_NAILI] += gain; break;
					case TYPE_USE_SKILL_POINT: role.SaveAttrs[SAVE_SKILL_POINTS] += gain; break;
					case TYPE_USE_GONGXIAN: role.SaveAttrs[SAVE_GONGXIAN] += gain; break;
					case TYPE_USE_SHENGWANG: role.SaveAttrs[SAVE_SHENGWANG] += gain; break;
					case TYPE_USE_RONGYU: role.SaveAttrs[SAVE_RONGYU] += gain; break;
					case TYPE_USE_FENGMOSHI: role.SaveAttrs[SAVE_FENGMOSHI] += gain; break;
					case TYPE_USE_VIP_MONEY: role.VipMoney += gain; break;
					case TYPE_USE_EXP:
						Hero hero = role.Heroes.FirstOrDefault(h => h.DataId == heroId) ?? role.Heroes.FirstOrDefault();
						if (hero == null) used = 0;
						else Awards.HeroExp(m_world, link, hero, gain);
						break;
					default: used = 0; break;
				}
			}
			if (used > 0)
			{
				if (row.Type == TYPE_USE_VIP_MONEY) link.Send(new PacketWriter(R2C_VIP).Byte(VIP_UPDATE).Int(role.VipMoney).Int(0));
				else SendSaveAttrs(link, role);
				TakeFrom(link, role, item, used);
			}
			link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_USE).Short(row != null ? row.Id : 0).Short(used));
			m_world.Log("role {0} uses {1} of item {2}: {3} used", role.DataId, count, objectId, used);
		}

		/// <summary>
		/// 1016, the item operation: int 0, sbyte 2 sell or 3 break down, sbyte count, count x int object id. Each bag
		/// item named leaves the bag: sold, for its sell gold (a piece of equipment below blue, or what is not
		/// equipment); broken down (a piece of blue up to orange), for the material of its quality's enhance row, its
		/// quality in count plus what its enhancement took. Worn, unknown or the wrong kind of item: the whole request
		/// is refused. Answer r2c_shop_item 2 or 3: sbyte 1 done, 0 refused, after the bag's changes and the gold.
		/// </summary>
		void OnPutOut(Link link, PacketReader request, bool decompose)
		{
			Role role = link.Role;
			if (role == null) return;
			int count = request.ReadSByte();
			var items = new List<Item>();
			for (int i = 0; i < count; ++i)
			{
				int objectId = request.ReadInt();
				items.Add(role.Bag.FirstOrDefault(it => it.ObjectId == objectId));
			}
			bool done = items.Count > 0 && items.All(i => i != null && (decompose ? IsDecomposable(Row(i)) : IsSellable(Row(i))));
			var materials = new List<(int ItemId, int Count)>();
			int gold = 0;
			if (done && decompose)
			{
				foreach (Item item in items)
				{
					ItemRow row = Row(item);
					if (m_enhance.TryGetValue(row.Quality, out EnhanceRow enhance) && enhance.Material > 0)
						materials.Add((enhance.Material, row.Quality + item.Level * enhance.Count));
				}
			}
			else if (done)
				gold = items.Sum(i => SellGold(i, Row(i)));
			if (done && materials.Count > 0 && role.Bag.Count - items.Count + materials.Count > role.BagCapacity) done = false;
			if (done)
			{
				role.SaveAttrs[SAVE_GOLD] += gold;
				SendSaveAttrs(link, role);
				foreach (Item item in items) TakeFrom(link, role, item, item.Count);
				foreach ((int itemId, int n) in materials) GiveItems(link, role, itemId, n);
			}
			link.Send(new PacketWriter(R2C_SHOP_ITEM).Byte(decompose ? OPERATION_DECOMPOSE : OPERATION_SELL).Byte(done ? 1 : 0));
			m_world.Log("role {0} {1} {2} items: {3}, gold {4}", role.DataId, decompose ? "breaks down" : "sells", items.Count, done ? "done" : "refused", gold);
		}

		/// <summary>
		/// 1015 code 1, make an item from its debris: int the item debris' id. The item table names what it makes (vnum0)
		/// and the debris it takes (vnum1), out of the debris store. Refused: not an item debris, too few of it, the bag
		/// full. The item comes (r2c_add_item) and the debris' new count (r2c_add_item of the debris store), then
		/// r2c_use_item 14: short the item made, 0 when refused (the client shows no award and draws its windows anew).
		/// </summary>
		void OnCompose(Link link, PacketReader request)
		{
			int debrisId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			m_items.TryGetValue(debrisId, out ItemRow debris);
			int had = role.Debris.TryGetValue(debrisId, out int n) ? n : 0;
			bool done = debris != null && debris.Type == TYPE_ITEM_DEBRIS && debris.VNum1 > 0 && had >= debris.VNum1 && GiveItems(link, role, debris.VNum0, 1);
			if (done)
			{
				if (had > debris.VNum1) role.Debris[debrisId] = had - debris.VNum1;
				else role.Debris.Remove(debrisId);
				link.Send(new PacketWriter(R2C_ADD_ITEM).Byte(DEBRIS).Short(debrisId).Int(had - debris.VNum1));
			}
			link.Send(new PacketWriter(R2C_USE_ITEM).Byte(USE_COMPOSE).Short(done ? debris.VNum0 : 0));
			m_world.Log("role {0} makes an item of debris {1} ({2} held): {3}", role.DataId, debrisId, had, done ? "item " + debris.VNum0 : "refused");
		}

		/// <summary>Sold (IcEquipItemInfoUi.JudgeIsEquip): what is not equipment, and equipment below blue.</summary>
		static bool IsSellable(ItemRow row)
		{
			return row != null && row.Quality < QUALITY_TOP && (PartOf(row.Type) < 0 || row.Quality < QUALITY_BLUE);
		}

		/// <summary>Broken down: equipment from blue up to orange.</summary>
		static bool IsDecomposable(ItemRow row)
		{
			return row != null && PartOf(row.Type) >= 0 && row.Quality >= QUALITY_BLUE && row.Quality < QUALITY_TOP;
		}

		/// <summary>
		/// 1013 code 39, break heroes down: sbyte count, count x int hero data id. At most six heroes, none in the
		/// formation or helping; each gives the gold, feng mo stones and items of its star's roledecompose row, and its
		/// worn pieces go back to the bag. Each hero leaves with r2c_pet_command 2 (EPC_FIRE: sbyte 0, int data id), then
		/// the items and the gold come, then r2c_pet_command 39: sbyte EToClientMsg (full bag: the items do not fit).
		/// </summary>
		void OnDecomposeHeroes(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			int count = request.ReadSByte();
			var heroes = new List<Hero>();
			for (int i = 0; i < count; ++i)
			{
				int dataId = request.ReadInt();
				heroes.Add(role.Heroes.FirstOrDefault(h => h.DataId == dataId));
			}
			sbyte result = OK;
			var items = new Dictionary<int, int>();
			int gold = 0, fengMoShi = 0, worn = 0;
			if (heroes.Count < 1 || heroes.Count > MAX_DECOMPOSE_HEROES || heroes.Distinct().Count() != heroes.Count
				|| heroes.Any(h => h == null || h.Zhen >= 0 || h.Help >= 0 || h.DataId == role.BornHeroDataId))
				result = FAIL;
			else
			{
				foreach (Hero hero in heroes)
				{
					if (!m_decompose.TryGetValue(hero.Attrs.TryGetValue(ATTR_STAR, out int star) ? star : 0, out DecomposeRow row)) continue;
					gold += row.Gold;
					fengMoShi += row.FengMoShi;
					foreach ((int itemId, int n) in row.Items)
						if (itemId > 0 && n > 0 && m_items.ContainsKey(itemId)) items[itemId] = (items.TryGetValue(itemId, out int had) ? had : 0) + n;
					worn += hero.Worn.Count;
				}
				if (role.Bag.Count + worn + items.Count > role.BagCapacity) result = ERR_FULL_BAG;
			}
			if (result == OK)
			{
				foreach (Hero hero in heroes)
				{
					role.Heroes.Remove(hero);
					role.Bag.AddRange(hero.Worn);
					link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(PET_FIRE).Byte(OK).Int(hero.DataId));
				}
				role.SaveAttrs[SAVE_GOLD] += gold;
				role.SaveAttrs[SAVE_FENGMOSHI] += fengMoShi;
				SendSaveAttrs(link, role);
				foreach (var item in items) GiveItems(link, role, item.Key, item.Value);
			}
			link.Send(new PacketWriter(R2C_PET_COMMAND).Byte(PET_DECOMPOSE).Byte(result));
			m_world.Log("role {0} breaks down {1} heroes: result {2}, gold {3}, feng mo {4}, {5} kinds of item", role.DataId, heroes.Count, result, gold, fengMoShi, items.Count);
		}
		#endregion

		#region The forge
		/// <summary>
		/// 1006 code 4, enhance: int object id, int hero data id (0 a bag piece), short levels. The levels are cut to
		/// the role's level (the client's cap: its fighting role's level in the city), at most 100; each costs its gold and material (EnhanceGold and
		/// the quality's row). The piece gains the levels and its growths (hundredths a level) in attack and defence,
		/// and the end attributes that open at the new level. Answer r2c_update_item 4: int object id, int hero data
		/// id, sbyte levels gained (-1 refused: no such piece, at the top level, gold or material short), then on a
		/// gain sbyte 0 (no achievement); after it, when an end attribute opened, r2c_update_item 18 with the piece anew.
		/// </summary>
		void OnEnhance(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int heroId = request.ReadInt();
			int levels = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			Item item = FindItem(role, objectId, heroId, out Hero hero);
			ItemRow row = Row(item);
			EnhanceRow enhance = null;
			int top = Math.Min(MAX_ENHANCE_LEVEL, role.Level);
			int n = item == null ? 0 : Math.Min(levels, top - item.Level);
			int gold = 0, material = 0;
			bool ok = row != null && !row.Stackable && n > 0 && m_enhance.TryGetValue(row.Quality, out enhance);
			if (ok)
			{
				gold = EnhanceGold(enhance.Coef, item.Level, n);
				if (enhance.Material > 0) material = (IsStrengthType(row.Type) && row.Quality == QUALITY_PURPLE ? enhance.Value : enhance.Count) * n;
				ok = role.SaveAttrs[SAVE_GOLD] >= gold && (material == 0 || Count(role, enhance.Material) >= material);
			}
			bool opened = false;
			if (ok)
			{
				role.SaveAttrs[SAVE_GOLD] -= gold;
				SendSaveAttrs(link, role);
				if (material > 0) TakeItems(link, role, enhance.Material, material);
				item.Level += n;
				item.Attack += item.AttackGrowth * n / 100;
				item.Defence += item.DefenceGrowth * n / 100;
				opened = OpenEndAttrs(item);
			}
			link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_ENHANCE).Int(objectId).Int(heroId).Byte(ok ? n : ENHANCE_REFUSED).Byte(0));
			if (opened && hero != null) link.Send(WriteWorn(hero, item));
			m_world.Log("role {0} enhances item {1} by {2}: {3}, gold {4}, material {5}", role.DataId, objectId, levels, ok ? "level " + item.Level : "refused", gold, material);
		}

		/// <summary>r2c_update_item 18: int hero data id, int object id, the piece's data (short item id first).</summary>
		static PacketWriter WriteWorn(Hero hero, Item item)
		{
			var p = new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_DATA).Int(hero.DataId).Int(item.ObjectId);
			item.Write(p);
			return p;
		}

		/// <summary>
		/// 1006 code 26, polish: int object id, int hero data id, int gold (the client's reckoning; the server reckons
		/// its own), sbyte n, n x (int object id, short count) of bag materials. The materials' polishing experience
		/// (PolishExpOf) joins the piece's; each full bar (PolishBar) costs its gold (POLISH_GOLD by quality) and gives
		/// one gain (PolishGains); the rest stays as the piece's experience. Refused: no such piece, no end attribute
		/// below its maximum (38), no material or not one polishing takes or the piece itself or more than the bag
		/// holds (34), gold short (24). Answer r2c_update_item 26: sbyte EToClientMsg, then on OK int hero data id,
		/// int object id, sbyte gains; when above 0, per gain (sbyte 0, sbyte end attribute place, short gain) and a
		/// closing sbyte 1; then int the piece's polishing experience.
		/// </summary>
		void OnPolish(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int heroId = request.ReadInt();
			request.ReadInt();
			int n = request.ReadSByte();
			var materials = new List<(Item Item, int Count)>();
			Role role = link.Role;
			if (role == null) return;
			for (int i = 0; i < n; ++i)
			{
				int materialId = request.ReadInt();
				int count = request.ReadShort();
				materials.Add((role.Bag.FirstOrDefault(it => it.ObjectId == materialId), count));
			}
			Item item = FindItem(role, objectId, heroId, out Hero hero);
			ItemRow row = Row(item);
			sbyte result = OK;
			int exp = 0, bars = 0, gold = 0;
			if (row == null || row.Stackable)
				result = FAIL;
			else if (!Enumerable.Range(0, item.EndAttrs.Count).Any(s => AttrRoom(item, s) > 0))
				result = ERR_NO_END_ATTR;
			else if (materials.Count < 1 || materials.Any(m => m.Item == null || m.Item == item || m.Count < 1 || m.Count > m.Item.Count || !IsPolishMaterial(Row(m.Item).Type)))
				result = ERR_ITEM;
			else
			{
				exp = item.PolishExp + materials.Sum(m => PolishExpOf(Row(m.Item)) * m.Count);
				bars = exp / PolishBar(row.Quality);
				gold = row.Quality >= 1 && row.Quality <= POLISH_GOLD.Length ? POLISH_GOLD[row.Quality - 1] * bars : 0;
				if (role.SaveAttrs[SAVE_GOLD] < gold) result = ERR_GOLD;
			}
			var answer = new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_POLISH).Byte(result);
			if (result == OK)
			{
				role.SaveAttrs[SAVE_GOLD] -= gold;
				SendSaveAttrs(link, role);
				foreach ((Item material, int count) in materials) TakeFrom(link, role, material, count);
				List<(int Slot, int Gain)> gains = PolishGains(item, bars);
				item.PolishExp = exp % PolishBar(row.Quality);
				answer.Int(heroId).Int(objectId).Byte(gains.Count);
				if (gains.Count > 0)
				{
					foreach ((int slot, int gain) in gains) answer.Byte(OK).Byte(slot).Short(gain);
					answer.Byte(1);
				}
				answer.Int(item.PolishExp);
			}
			link.Send(answer);
			m_world.Log("role {0} polishes item {1} with {2} materials: result {3}, {4} bars, gold {5}", role.DataId, objectId, materials.Count, result, bars, gold);
		}

		/// <summary>
		/// 1006 code 32, ming ke: int object id, int hero data id, sbyte times (1 to 10). The times are cut to what the
		/// piece has left (its table's ming ke maximum); each takes the ming ke gold of its quality (MINGKE_GOLD) and
		/// MingKeMaterial of item 20019, and adds 1 to the piece's ming ke count, attack and defence. Refused: no such
		/// piece, full (36), gold (24) or material (34) short. Answer r2c_update_item 32: sbyte EToClientMsg, then on
		/// OK sbyte 0 (done), short the piece's ming ke count.
		/// </summary>
		void OnMingKe(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int heroId = request.ReadInt();
			int times = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			Item item = FindItem(role, objectId, heroId, out Hero hero);
			ItemRow row = Row(item);
			sbyte result = OK;
			int n = 0, gold = 0, material = 0;
			if (row == null || row.Stackable || times < 1 || times > 10 || row.Quality < 0 || row.Quality >= MINGKE_GOLD.Length)
				result = FAIL;
			else if ((n = Math.Min(times, row.MingKeMax - item.MingKe)) < 1)
				result = ERR_FULL_MINGKE;
			else
			{
				gold = MINGKE_GOLD[Math.Max(0, row.Quality - 1)] * n;
				material = MingKeMaterial(row.Quality) * n;
				if (role.SaveAttrs[SAVE_GOLD] < gold) result = ERR_GOLD;
				else if (Count(role, MINGKE_MATERIAL) < material) result = ERR_ITEM;
			}
			var answer = new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_MINGKE).Byte(result);
			if (result == OK)
			{
				role.SaveAttrs[SAVE_GOLD] -= gold;
				SendSaveAttrs(link, role);
				TakeItems(link, role, MINGKE_MATERIAL, material);
				item.MingKe += n;
				item.Attack += n;
				item.Defence += n;
				answer.Byte(0).Short(item.MingKe);
			}
			link.Send(answer);
			m_world.Log("role {0} ming ke item {1} x{2}: result {3}, count {4}", role.DataId, objectId, times, result, item != null ? item.MingKe : 0);
		}

		/// <summary>
		/// 1006 code 68, advance: int object id, int hero data id. A piece with an itemadvance row of tier 5 or below
		/// becomes the row's next item, keeping its enhancement level and ming ke: the next item's attack and defence
		/// plus its growths for each level (hundredths) plus the ming ke count, and the next item's growths; it takes
		/// the row's material. Refused: no such piece, no row or past the top tier (26), material short (34). Answer
		/// r2c_update_attr 68: sbyte EToClientMsg, then on OK int hero data id, int object id, the piece's data.
		/// </summary>
		void OnAdvance(Link link, PacketReader request)
		{
			int objectId = request.ReadInt();
			int heroId = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			Item item = FindItem(role, objectId, heroId, out Hero hero);
			sbyte result = OK;
			(int next, int material, int count, int tier) step = default;
			ItemRow next = null;
			if (Row(item) == null)
				result = FAIL;
			else if (!m_advance.TryGetValue(item.ItemId, out step) || step.tier > MAX_ADVANCE_TIER || !m_items.TryGetValue(step.next, out next))
				result = ERR_MAX_LVL;
			else if (Count(role, step.material) < step.count)
				result = ERR_ITEM;
			var answer = new PacketWriter(R2C_UPDATE_ATTR).Byte(ITEM_ADVANCE).Byte(result);
			if (result == OK)
			{
				TakeItems(link, role, step.material, step.count);
				item.ItemId = next.Id;
				item.AttackGrowth = next.AttackGrowth;
				item.DefenceGrowth = next.DefenceGrowth;
				item.Attack = next.Attack + next.AttackGrowth * item.Level / 100 + item.MingKe;
				item.Defence = next.Defence + next.DefenceGrowth * item.Level / 100 + item.MingKe;
				answer.Int(heroId).Int(objectId);
				item.Write(answer);
			}
			link.Send(answer);
			m_world.Log("role {0} advances item {1}: result {2}, now item {3}", role.DataId, objectId, result, item != null ? item.ItemId : 0);
		}
		#endregion
	}
}
