// Stand-in game server: an item a role owns.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// One owned item (a bag cell or a worn piece), as the client's CIsObject/CIsData keep it: a stack of a
	/// stackable item, or one piece of equipment with its enhancement level, attack, defence, growths
	/// (hundredths per level), polishing experience, ming ke count and end attributes (objectattr id, value).
	/// </summary>
	public sealed class Item
	{
		public int ObjectId, ItemId, Count = 1, Level, Attack, Defence, AttackGrowth, DefenceGrowth, PolishExp, MingKe;
		public bool Stackable;
		public List<(short Attr, int Value)> EndAttrs = new List<(short, int)>();

		/// <summary>A new item of this type with a new object id: a stack of count, or a piece at its table values.</summary>
		public static Item Create(World world, ItemType type, int count)
		{
			var item = new Item { ObjectId = world.NewObjectId(), ItemId = type.Id, Stackable = type.Stackable };
			if (type.Stackable)
			{
				item.Count = count;
			}
			else
			{
				item.Attack = type.Attack;
				item.Defence = type.Defence;
				item.AttackGrowth = type.AttackGrowth;
				item.DefenceGrowth = type.DefenceGrowth;
			}
			return item;
		}

		/// <summary>
		/// The item as CIsObject.ReadDataInfo reads it: short item id, then for a stackable type short count;
		/// for equipment sbyte enhancement level, int attack, int defence, short attack growth, short defence
		/// growth, int polishing experience, short ming ke count, sbyte end attribute count, count x (short
		/// objectattr id, int value). The object id in front is the caller's.
		/// </summary>
		public void Write(PacketWriter packet)
		{
			packet.Short(ItemId);
			if (Stackable)
			{
				packet.Short(Count);
				return;
			}
			packet.Byte(Level).Int(Attack).Int(Defence).Short(AttackGrowth).Short(DefenceGrowth).Int(PolishExp).Short(MingKe);
			packet.Byte(EndAttrs.Count);
			foreach ((short attr, int value) in EndAttrs) packet.Short(attr).Int(value);
		}
	}
}
