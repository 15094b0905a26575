// Stand-in game server, shop area: the VIP shop, gold bought with diamonds, the item and hero draws, the hero-soul
// exchange, the VIP packs, the black market with the fortune wheel, and the billing check (always unpaid).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The map link's answers of the shop screens, as CNetReceiver and the screens read them. Requests: 1016 op 9
	/// VIP shop buy (stVipShopData.SendBuyVipShopItem: int 0, sbyte 9, short offer index, short count); 1030 the
	/// event command with code 71 buy gold (IcPlayer.SendBuyGold: int buys today), 113 item draw and 97 hero draw
	/// (IcLotteryUI: sbyte 1 or 10), 10 black-market goods (short shop id), -30 black-market buy (short shop id,
	/// byte goods index), -11 purchase check (AndroidSDKHandle: string id, string content, string platform), -10
	/// the client's "paid" notice; 1009 code 56 VIP pack (IcVipLibaoItem: sbyte VIP level); 1008 code 8 hero-soul
	/// exchange (IcLotteryDuiHuanUI: short hero type id, short souls); 1020 code 1 fortune-wheel spin
	/// (IcOpActivityManager). Prices and awards come from the tables the client reads too (vipshop, viplvlpkg,
	/// vippower, heishi, role, item) and from the server's own (lottery, heishi_N).
	/// Every change of money, bag, debris or count is sent before the answer that makes the screen read it.
	/// </summary>
	sealed class Shop : IArea
	{
		const short CMD_ITEM_OPERATION = 1016;
		const int ITEM_OPERATION_SKIP = 4;
		const sbyte OP_VIP_SHOP_BUY = 9;
		const short CMD_EVEN = 1030;
		const sbyte EVEN_BLACKMARKET_INFO = 10, EVEN_BLACKMARKET_BUY = -30, EVEN_BUY_GOLD = 71, EVEN_RAND_JIANG = 97, EVEN_RAND_ITEM = 113;
		const sbyte EVEN_PAID = -10, EVEN_CHECK_PURCHASE = -11;
		const short CMD_LIBAO = 1009;
		const sbyte LIBAO_VIP_PACK = 56;
		const short CMD_SYNC = 1008;
		const sbyte SYNC_SOUL_EXCHANGE = 8;
		/// <summary>eCGCmd_Client, C2SCommand.SUB_C_ROULETTTE: a fortune-wheel spin (nothing more).</summary>
		const short CMD_CLIENT = 1020;
		const sbyte CLIENT_WHEEL_SPIN = 1;

		const short R2C_CITY_EVEN = 2008, R2C_EVEN = 2009, R2C_LIFESKILL = 2014, R2C_SHOP_ITEM = 2024;
		/// <summary>r2c_even codes: the answers above, Command.ERE_BLACKMARKET_BUY (12), ERE_JIFENSHOP_EXCHANGE_UPDATE (8), and 86 one value, 87 a count-down, 111 a message.</summary>
		const sbyte EVEN_BLACKMARKET_BOUGHT = 12, EVEN_EXCHANGED = 8, EVEN_WHEEL = 18, EVEN_VALUE = 86, EVEN_DOWN_TIME = 87, EVEN_MESSAGE = 111;
		/// <summary>r2c_lifeskill ELS_GernalVIPGift.</summary>
		const sbyte LIFESKILL_VIP_GIFT = 1;
		/// <summary>r2c_even 111 style 1: the message queue.</summary>
		const sbyte MESSAGE_QUEUE = 1;

		/// <summary>EToClientMsg: 0 OK, 22 the bag is full, 23 not enough diamonds, 24 not enough gold.</summary>
		const sbyte MSG_OK = 0, MSG_FULL_BAG = 22, MSG_NO_GEM = 23, MSG_NO_GOLD = 24;
		/// <summary>The server messages (language keys ServerMsg_N) of refusals the client does not foresee.</summary>
		const int SERVER_MSG_REFUSED = 1301, SERVER_MSG_VIP_LEVEL = 1302, SERVER_MSG_TAKEN = 1303, SERVER_MSG_NO_MORE = 1304;

		/// <summary>Save attribute indexes (eCreatureSaveAttribute): the state bits (ESaveAttrStateType), the VIP packs taken (bit per level), and courage (the other currencies' indexes are in Awards).</summary>
		const int SAVE_STATE = 6, SAVE_VIP_AWARD = 7;
		const int SAVE_COURAGE = 37;
		/// <summary>ESaveAttrStateType: a diamond hero draw made, a ten-item draw made.</summary>
		const int STATE_GEM_JIANG = 0x4, STATE_RAND_TEN_ITEM = 0x8;

		/// <summary>The value types (IcPlayer.GetDoEven): 0 the player variables, 9 the hero-soul exchanges left today (sub 0), 10 the day's uses (sub 0: gold bought).</summary>
		const int VALUE_PLAYER_VAR = 0, VALUE_EXCHANGES = 9, VALUE_USES = 10;
		/// <summary>EActivityUIType.EOpenChongZhi: the charge screens are open (World.ActivityScreens).</summary>
		const int SCREEN_CHARGE = 2;
		/// <summary>
		/// The fortune wheel (IcOpActivityManager): black market 4 (EHS_HeiShi_ZhuanPan) holds its places; a day's free
		/// spins are vippower's for the VIP level (player variable 5 counts those used), a spin past them costs
		/// WHEEL_PRICE diamonds.
		/// </summary>
		const int WHEEL_MARKET = 4, WHEEL_PRICE = 20, VAR_WHEEL_USED = 5;
		/// <summary>Hero-soul exchanges a day; souls a fragment.</summary>
		const int DAILY_EXCHANGES = 5, SOULS_A_FRAGMENT = 3;
		const int HERO_SOUL = 20100;

		/// <summary>Gold bought with diamonds: the price is GOLD_PRICE times (buys today + 1) (IcPlayer.GetNeedGoldByBuyGold); the gold GOLD_BASE plus GOLD_A_LEVEL a role level, doubled on a crit (one in GOLD_CRIT_CHANCE).</summary>
		const int GOLD_PRICE = 10, GOLD_BASE = 10000, GOLD_A_LEVEL = 100, GOLD_CRIT_CHANCE = 5;

		/// <summary>EPlayerTime of the free draws, and the draws' prices (IcLotteryUI): gold for items, diamonds for heroes; a single draw is free once its count-down is over, which then starts again.</summary>
		const sbyte TIME_RAND_ITEM = 2, TIME_RAND_JIANG = 3;
		const int ITEM_ONE_GOLD = 10000, ITEM_TEN_GOLD = 90000, JIANG_ONE_GEM = 188, JIANG_TEN_GEM = 1588;
		const int ITEM_FREE_SECONDS = 600, JIANG_FREE_SECONDS = 86400;
		const int DRAW_ITEMS = 0, DRAW_HEROES = 1;


		/// <summary>A row of vipshop.csv.</summary>
		sealed class Offer
		{
			public int Index, Award, Count, NeedVip, Currency, Price, VarIndex, Digit;
			public int[] Limits;
		}

		/// <summary>A row of viplvlpkg.csv: the pack of a VIP level.</summary>
		sealed class Pack
		{
			public int Level, Price;
			public (int Award, int Count)[] Awards;
		}

		/// <summary>One of a black-market shop's goods on offer, and how many the role bought since the last refresh.</summary>
		sealed class Goods
		{
			public int ItemId, Count, Price, Limit, Weight, Bought;
		}

		/// <summary>A black-market shop of heishi.csv with its goods table.</summary>
		sealed class Market
		{
			public int Id, RefreshSeconds, Offered;
			public List<Goods> Table = new List<Goods>();
		}

		/// <summary>What the server keeps of a role for these screens: when its free draws come, its black-market goods and their refresh.</summary>
		sealed class State
		{
			public int FreeItemDraw, FreeJiangDraw;
			public Dictionary<int, (int Refresh, List<Goods> Goods)> Markets = new Dictionary<int, (int, List<Goods>)>();
		}

		World m_world;
		readonly Dictionary<int, Offer> m_offers = new Dictionary<int, Offer>();
		readonly Dictionary<int, Pack> m_packs = new Dictionary<int, Pack>();
		readonly Dictionary<int, Market> m_markets = new Dictionary<int, Market>();
		readonly List<(int Draw, int Award, int Count, int Weight)> m_lottery = new List<(int, int, int, int)>();
		/// <summary>Recruitable hero type id -> its fragment item (role.csv).</summary>
		readonly Dictionary<int, int> m_heroDebris = new Dictionary<int, int>();
		readonly Dictionary<int, State> m_states = new Dictionary<int, State>();
		/// <summary>Free fortune-wheel spins a day by VIP level (vippower.csv).</summary>
		readonly List<int> m_wheelSpins = new List<int>();

		public void Register(Router router, World world)
		{
			m_world = world;
			Tables tables = world.Tables;
			foreach (string[] row in tables.Rows("vipshop"))
			{
				var offer = new Offer
				{
					Index = Int(row, 0), Award = Int(row, 1), Count = Int(row, 2), NeedVip = Int(row, 3), Currency = Int(row, 4), Price = Int(row, 5),
					VarIndex = Int(row, 10), Digit = Int(row, 11), Limits = Enumerable.Range(13, 16).Select(i => Int(row, i)).ToArray(),
				};
				m_offers.Add(offer.Index, offer);
			}
			foreach (string[] row in tables.Rows("viplvlpkg"))
			{
				var pack = new Pack { Level = Int(row, 0), Price = Int(row, 2), Awards = Enumerable.Range(0, 4).Select(i => (Int(row, 3 + 2 * i), Int(row, 4 + 2 * i))).Where(a => a.Item1 != 0).ToArray() };
				m_packs.Add(pack.Level, pack);
			}
			foreach (string[] row in tables.Rows("heishi"))
			{
				var market = new Market { Id = Int(row, 0), RefreshSeconds = Int(row, 1), Offered = Int(row, 4) };
				string goods = row[7].Trim();
				if (!System.IO.File.Exists(System.IO.Path.Combine(tables.Root, "otherdata", "attrres", goods + ".csv"))) continue;
				foreach (string[] g in tables.Rows(goods))
					market.Table.Add(new Goods { ItemId = Int(g, 0), Count = Int(g, 1), Price = Int(g, 2), Limit = Int(g, 3), Weight = Int(g, 4) });
				m_markets.Add(market.Id, market);
			}
			foreach (string[] row in tables.Rows("lottery"))
				m_lottery.Add((Int(row, 0), Int(row, 1), Int(row, 2), Int(row, 3)));
			foreach (string[] row in tables.Rows("vippower"))
				m_wheelSpins.Add(Int(row, 3));
			foreach (string[] row in tables.Rows("role"))
				if (Int(row, 3) != 0 && Int(row, 7) != 0) m_heroDebris[Int(row, 0)] = Int(row, 7);

			world.RoleCreated += role => role.Values[(VALUE_EXCHANGES, 0)] = DAILY_EXCHANGES;
			world.ActivityScreens[SCREEN_CHARGE] = 1;
			router.On(CMD_ITEM_OPERATION, ITEM_OPERATION_SKIP, OP_VIP_SHOP_BUY, OnVipShopBuy);
			router.On(CMD_EVEN, EVEN_BUY_GOLD, OnBuyGold);
			router.On(CMD_EVEN, EVEN_RAND_ITEM, OnDrawItems);
			router.On(CMD_EVEN, EVEN_RAND_JIANG, OnDrawHeroes);
			router.On(CMD_EVEN, EVEN_BLACKMARKET_INFO, OnMarketInfo);
			router.On(CMD_EVEN, EVEN_BLACKMARKET_BUY, OnMarketBuy);
			router.On(CMD_EVEN, EVEN_CHECK_PURCHASE, OnCheckPurchase);
			router.On(CMD_EVEN, EVEN_PAID, OnPaidNotice);
			router.On(CMD_LIBAO, LIBAO_VIP_PACK, OnVipPack);
			router.On(CMD_SYNC, SYNC_SOUL_EXCHANGE, OnSoulExchange);
			router.On(CMD_CLIENT, CLIENT_WHEEL_SPIN, OnWheelSpin);
		}

		#region VIP shop
		/// <summary>
		/// Buys count of a VIP shop offer: the role's VIP level must reach the offer's, a limited offer (a count
		/// variable) must have buys left at that VIP level (the variable's digit counts them), the currency must
		/// cover price times count and the bag must take it. Answer r2c_shop_item 9: short offer index, sbyte 1
		/// bought or 0 refused.
		/// </summary>
		void OnVipShopBuy(Link link, PacketReader request)
		{
			int index = request.ReadShort();
			int count = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			bool ok = m_offers.TryGetValue(index, out Offer offer) && count >= 1 && role.VipLevel >= offer.NeedVip;
			int bought = 0;
			if (ok && offer.VarIndex >= 0)
			{
				bought = Digit(Value(role, VALUE_PLAYER_VAR, offer.VarIndex), offer.Digit);
				ok = bought + count <= Limit(offer, role.VipLevel);
			}
			int cost = ok ? offer.Price * count : 0;
			ok = ok && Money(role, offer.Currency) >= cost && Awards.HasRoom(m_world, role, new[] { (offer.Award, offer.Count * count) });
			if (!ok)
			{
				link.Send(new PacketWriter(R2C_SHOP_ITEM).Byte(OP_VIP_SHOP_BUY).Short(index).Byte(0));
				m_world.Log("role {0} may not buy {1} of offer {2}", role.DataId, count, index);
				return;
			}
			var changes = new Changes();
			Pay(role, offer.Currency, cost, changes);
			Awards.Give(m_world, role, offer.Award, offer.Count * count, changes);
			Awards.Send(link, role, changes);
			if (offer.VarIndex >= 0)
			{
				role.Values[(VALUE_PLAYER_VAR, offer.VarIndex)] = Value(role, VALUE_PLAYER_VAR, offer.VarIndex) + count * Pow10(offer.Digit);
				SendValue(link, role, VALUE_PLAYER_VAR, offer.VarIndex);
			}
			link.Send(new PacketWriter(R2C_SHOP_ITEM).Byte(OP_VIP_SHOP_BUY).Short(index).Byte(1));
			m_world.Log("role {0} bought {1} of offer {2} for {3} (currency {4})", role.DataId, count, index, cost, offer.Currency);
		}

		/// <summary>The offer's limit at a VIP level (0 outside 0 to 15).</summary>
		static int Limit(Offer offer, int vip)
		{
			return vip >= 0 && vip < offer.Limits.Length ? offer.Limits[vip] : 0;
		}
		#endregion

		#region Gold
		/// <summary>
		/// Gold for diamonds: the price grows with the buys made today (GOLD_PRICE times buys + 1). Answer r2c_even
		/// 71: sbyte EToClientMsg (23 when the diamonds are short), then on OK int the gold got; before it the
		/// diamonds, the gold and the day's count (value 10/0).
		/// </summary>
		void OnBuyGold(Link link, PacketReader request)
		{
			int seen = request.ReadInt();
			Role role = link.Role;
			if (role == null) return;
			int buys = Value(role, VALUE_USES, 0);
			int price = GOLD_PRICE * (buys + 1);
			if (role.VipMoney < price)
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_BUY_GOLD).Byte(MSG_NO_GEM));
				m_world.Log("role {0} cannot pay {1} diamonds for gold", role.DataId, price);
				return;
			}
			int gold = (GOLD_BASE + GOLD_A_LEVEL * role.Level) * (m_world.Random.Next(GOLD_CRIT_CHANCE) == 0 ? 2 : 1);
			var changes = new Changes();
			Pay(role, 0, price, changes);
			Awards.Give(m_world, role, Awards.MONEY, gold, changes);
			Awards.Send(link, role, changes);
			role.Values[(VALUE_USES, 0)] = buys + 1;
			SendValue(link, role, VALUE_USES, 0);
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_BUY_GOLD).Byte(MSG_OK).Int(gold));
			m_world.Log("role {0} bought {1} gold for {2} diamonds (buy {3} today; the client saw {4})", role.DataId, gold, price, buys + 1, seen);
		}
		#endregion

		#region Draws
		/// <summary>
		/// Draws one or ten items: one is free when its count-down is over (which starts it again), else
		/// ITEM_ONE_GOLD gold; ten cost ITEM_TEN_GOLD and mark the first ten-draw. The bag needs a cell a draw.
		/// Answer r2c_even 113: sbyte EToClientMsg, then on OK sbyte count, count x (int award, int number);
		/// before it the gold, the bag and the count-down (r2c_even 87).
		/// </summary>
		void OnDrawItems(Link link, PacketReader request)
		{
			int draws = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			if (draws != 1 && draws != 10) return;
			State state = StateOf(role);
			bool free = draws == 1 && World.Now >= state.FreeItemDraw;
			int cost = free ? 0 : draws == 1 ? ITEM_ONE_GOLD : ITEM_TEN_GOLD;
			sbyte refused = role.SaveAttrs[Role.SAVE_GOLD] < cost ? MSG_NO_GOLD : role.BagCapacity - role.Bag.Count < draws ? MSG_FULL_BAG : MSG_OK;
			if (refused != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_RAND_ITEM).Byte(refused));
				m_world.Log("role {0}: item draw of {1} refused ({2})", role.DataId, draws, refused);
				return;
			}
			var changes = new Changes();
			Pay(role, -1, cost, changes);
			if (free) state.FreeItemDraw = World.Now + ITEM_FREE_SECONDS;
			if (draws == 10 && (role.SaveAttrs[SAVE_STATE] & STATE_RAND_TEN_ITEM) == 0)
			{
				role.SaveAttrs[SAVE_STATE] |= STATE_RAND_TEN_ITEM;
				changes.SaveAttrs.Add(SAVE_STATE);
			}
			SendDraws(link, role, EVEN_RAND_ITEM, DRAW_ITEMS, draws, changes, TIME_RAND_ITEM, state.FreeItemDraw);
			m_world.Log("role {0} drew {1} items for {2} gold{3}", role.DataId, draws, cost, free ? " (free)" : "");
		}

		/// <summary>
		/// Draws one or ten from the hero pool (hero fragments and hero souls): one is free when its count-down is
		/// over, else JIANG_ONE_GEM diamonds; ten cost JIANG_TEN_GEM. The first draw paid in diamonds is marked.
		/// Answer r2c_even 97 as the item draw's (23 when the diamonds are short).
		/// </summary>
		void OnDrawHeroes(Link link, PacketReader request)
		{
			int draws = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			if (draws != 1 && draws != 10) return;
			State state = StateOf(role);
			bool free = draws == 1 && World.Now >= state.FreeJiangDraw;
			int cost = free ? 0 : draws == 1 ? JIANG_ONE_GEM : JIANG_TEN_GEM;
			sbyte refused = role.VipMoney < cost ? MSG_NO_GEM : role.BagCapacity - role.Bag.Count < 1 ? MSG_FULL_BAG : MSG_OK;
			if (refused != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_RAND_JIANG).Byte(refused));
				m_world.Log("role {0}: hero draw of {1} refused ({2})", role.DataId, draws, refused);
				return;
			}
			var changes = new Changes();
			Pay(role, 0, cost, changes);
			if (free) state.FreeJiangDraw = World.Now + JIANG_FREE_SECONDS;
			if (cost > 0 && (role.SaveAttrs[SAVE_STATE] & STATE_GEM_JIANG) == 0)
			{
				role.SaveAttrs[SAVE_STATE] |= STATE_GEM_JIANG;
				changes.SaveAttrs.Add(SAVE_STATE);
			}
			SendDraws(link, role, EVEN_RAND_JIANG, DRAW_HEROES, draws, changes, TIME_RAND_JIANG, state.FreeJiangDraw);
			m_world.Log("role {0} drew {1} heroes for {2} diamonds{3}", role.DataId, draws, cost, free ? " (free)" : "");
		}

		/// <summary>Draws from the pool by weight, gives the awards, sends the changes, the count-down and the answer.</summary>
		void SendDraws(Link link, Role role, sbyte code, int pool, int draws, Changes changes, sbyte time, int freeAt)
		{
			var rows = m_lottery.Where(r => r.Draw == pool).ToList();
			var drawn = new List<(int Award, int Count)>();
			for (int i = 0; i < draws; ++i)
			{
				var row = Pick(rows, r => r.Weight);
				drawn.Add((row.Award, row.Count));
				Awards.Give(m_world, role, row.Award, row.Count, changes);
			}
			Awards.Send(link, role, changes);
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_DOWN_TIME).Byte(time).Int(Math.Max(0, freeAt - World.Now)));
			var answer = new PacketWriter(R2C_EVEN).Byte(code).Byte(MSG_OK).Byte(drawn.Count);
			foreach ((int award, int count) in drawn) answer.Int(award).Int(count);
			link.Send(answer);
		}

		/// <summary>
		/// Hero souls for fragments of a recruitable hero the role has: SOULS_A_FRAGMENT souls a fragment, one of
		/// the day's exchanges (value 9/0). Answer r2c_even 8 (ERE_JIFENSHOP_EXCHANGE_UPDATE, nothing more) after
		/// the bag, the fragments and the count; a refusal is a message (r2c_even 111) before it.
		/// </summary>
		void OnSoulExchange(Link link, PacketReader request)
		{
			int heroType = request.ReadShort();
			int souls = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			int left = Value(role, VALUE_EXCHANGES, 0);
			bool ok = m_heroDebris.TryGetValue(heroType, out int debris) && role.Heroes.Any(h => h.TypeId == heroType)
				&& souls > 0 && souls % SOULS_A_FRAGMENT == 0 && ItemCount(role, HERO_SOUL) >= souls && left >= 1;
			if (!ok)
			{
				Message(link, left < 1 ? SERVER_MSG_NO_MORE : SERVER_MSG_REFUSED);
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_EXCHANGED));
				m_world.Log("role {0}: exchange of {1} souls for hero {2} refused", role.DataId, souls, heroType);
				return;
			}
			var changes = new Changes();
			TakeItem(role, HERO_SOUL, souls);
			changes.Bag = true;
			Awards.Give(m_world, role, -debris, souls / SOULS_A_FRAGMENT, changes);
			Awards.Send(link, role, changes);
			role.Values[(VALUE_EXCHANGES, 0)] = left - 1;
			SendValue(link, role, VALUE_EXCHANGES, 0);
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_EXCHANGED));
			m_world.Log("role {0} exchanged {1} souls for {2} fragments {3} ({4} exchanges left today)", role.DataId, souls, souls / SOULS_A_FRAGMENT, debris, left - 1);
		}
		#endregion

		#region VIP packs
		/// <summary>
		/// Buys the pack of a VIP level: the role's VIP level must reach it, it is bought once, its price is paid
		/// in diamonds and the bag must take its items. Answer r2c_lifeskill ELS_GernalVIPGift: sbyte the level,
		/// after the money, the items and the packs taken (save attribute 7, bit per level); a refusal is a
		/// message (r2c_even 111).
		/// </summary>
		void OnVipPack(Link link, PacketReader request)
		{
			int level = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			int refused = !m_packs.TryGetValue(level, out Pack pack) || level < 0 || level > 30 ? SERVER_MSG_REFUSED
				: role.VipLevel < pack.Level ? SERVER_MSG_VIP_LEVEL
				: (role.SaveAttrs[SAVE_VIP_AWARD] & (1 << level)) != 0 ? SERVER_MSG_TAKEN
				: role.VipMoney < pack.Price || !Awards.HasRoom(m_world, role, pack.Awards) ? SERVER_MSG_REFUSED : 0;
			if (refused != 0)
			{
				Message(link, refused);
				m_world.Log("role {0}: VIP pack {1} refused ({2})", role.DataId, level, refused);
				return;
			}
			var changes = new Changes();
			Pay(role, 0, pack.Price, changes);
			foreach ((int award, int count) in pack.Awards) Awards.Give(m_world, role, award, count, changes);
			role.SaveAttrs[SAVE_VIP_AWARD] |= 1 << level;
			changes.SaveAttrs.Add(SAVE_VIP_AWARD);
			Awards.Send(link, role, changes);
			link.Send(new PacketWriter(R2C_LIFESKILL).Byte(LIFESKILL_VIP_GIFT).Byte(level));
			m_world.Log("role {0} bought the VIP {1} pack for {2} diamonds", role.DataId, level, pack.Price);
		}
		#endregion

		#region Black market
		/// <summary>
		/// The goods of a black-market shop: heishi.csv's refreshnumpergroup rows of its goods table drawn by weight,
		/// drawn anew (and the buys forgotten) when its refresh time comes. Answer r2c_even 10: short shop id,
		/// int seconds to the next refresh (at most the period less one: the client takes the full period as 0),
		/// sbyte count, count x (short item id, short count, int price, sbyte buy limit, sbyte bought). A shop
		/// without goods is answered with none.
		/// </summary>
		void OnMarketInfo(Link link, PacketReader request)
		{
			int shopId = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			if (!m_markets.TryGetValue(shopId, out Market market))
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_BLACKMARKET_INFO).Short(shopId).Int(0).Byte(0));
				m_world.Log("role {0} asked black market {1}, which has no goods", role.DataId, shopId);
				return;
			}
			(int refresh, List<Goods> goods) = Offered(role, market);
			var answer = new PacketWriter(R2C_EVEN).Byte(EVEN_BLACKMARKET_INFO).Short(shopId).Int(Math.Min(refresh - World.Now, market.RefreshSeconds - 1)).Byte(goods.Count);
			foreach (Goods g in goods) answer.Short(g.ItemId).Short(g.Count).Int(g.Price).Byte(g.Limit).Byte(g.Bought);
			link.Send(answer);
			m_world.Log("role {0}: black market {1}, {2} goods, refresh in {3} s", role.DataId, shopId, goods.Count, refresh - World.Now);
		}

		/// <summary>
		/// Buys one lot of the index-th goods: not past its buy limit, paid in the shop's currency (0 gold, 1 feng
		/// mo stones, 2 courage, the others guild contribution, as the client pays them), the bag taking it. Answer
		/// r2c_even 12: sbyte shop id, sbyte index, sbyte bought; a refusal is a message (r2c_even 111).
		/// </summary>
		void OnMarketBuy(Link link, PacketReader request)
		{
			int shopId = request.ReadShort();
			int index = request.ReadByte();
			Role role = link.Role;
			if (role == null) return;
			List<Goods> goods = m_markets.TryGetValue(shopId, out Market market) ? Offered(role, market).Goods : new List<Goods>();
			Goods lot = index < goods.Count ? goods[index] : null;
			int currency = MarketCurrency(shopId);
			if (lot == null || lot.Bought >= lot.Limit || Money(role, currency) < lot.Price || !Awards.HasRoom(m_world, role, new[] { (-lot.ItemId, lot.Count) }))
			{
				Message(link, lot != null && lot.Bought >= lot.Limit ? SERVER_MSG_NO_MORE : SERVER_MSG_REFUSED);
				m_world.Log("role {0}: black market {1} buy of goods {2} refused", role.DataId, shopId, index);
				return;
			}
			var changes = new Changes();
			Pay(role, currency, lot.Price, changes);
			Awards.Give(m_world, role, -lot.ItemId, lot.Count, changes);
			++lot.Bought;
			Awards.Send(link, role, changes);
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_BLACKMARKET_BOUGHT).Byte(shopId).Byte(index).Byte(lot.Bought));
			m_world.Log("role {0} bought goods {1} of black market {2} ({3} x{4}) for {5}", role.DataId, index, shopId, lot.ItemId, lot.Count, lot.Price);
		}

		/// <summary>
		/// The role's goods of the shop and their refresh time, drawn anew when it has passed. The shops refresh on
		/// the clock, at each whole multiple of their refresh time since 1970 (every two hours for shop 0).
		/// </summary>
		(int Refresh, List<Goods> Goods) Offered(Role role, Market market)
		{
			State state = StateOf(role);
			if (state.Markets.TryGetValue(market.Id, out var kept) && World.Now < kept.Refresh) return kept;
			var pool = market.Table.ToList();
			var goods = new List<Goods>();
			while (goods.Count < market.Offered && pool.Count > 0)
			{
				Goods row = Pick(pool, g => g.Weight);
				pool.Remove(row);
				goods.Add(new Goods { ItemId = row.ItemId, Count = row.Count, Price = row.Price, Limit = row.Limit, Weight = row.Weight });
			}
			kept = ((World.Now / market.RefreshSeconds + 1) * market.RefreshSeconds, goods);
			state.Markets[market.Id] = kept;
			return kept;
		}

		/// <summary>The currency a black-market shop is paid in, as IcPropItemUI pays (EHeiShiType): 0 gold, 1 feng mo stones, 2 courage, else guild contribution; as save attribute indexes, gold as -1.</summary>
		static int MarketCurrency(int shopId)
		{
			return shopId == 0 ? -1 : shopId == 1 ? -2 : shopId == 2 ? -3 : -4;
		}

		/// <summary>
		/// A fortune-wheel spin: free while the day's free spins of the role's VIP level are not used up (player
		/// variable 5 counts them), else WHEEL_PRICE diamonds; the bag must have a cell. One of the wheel's places
		/// (the goods of black market 4) is drawn by weight and given. Answer r2c_even 18 (ERE_TURNTABLE_SIGN): byte
		/// EToClientMsg (23 diamonds short, 22 bag full), then on OK short the place's index.
		/// </summary>
		void OnWheelSpin(Link link, PacketReader request)
		{
			Role role = link.Role;
			if (role == null) return;
			List<Goods> places = m_markets.TryGetValue(WHEEL_MARKET, out Market market) ? Offered(role, market).Goods : new List<Goods>();
			int used = Value(role, VALUE_PLAYER_VAR, VAR_WHEEL_USED);
			bool free = used < (role.VipLevel >= 0 && role.VipLevel < m_wheelSpins.Count ? m_wheelSpins[role.VipLevel] : 0);
			sbyte refused = !free && role.VipMoney < WHEEL_PRICE ? MSG_NO_GEM : places.Count == 0 || role.BagCapacity - role.Bag.Count < 1 ? MSG_FULL_BAG : MSG_OK;
			if (refused != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_WHEEL).Byte(refused));
				m_world.Log("role {0}: wheel spin refused ({1})", role.DataId, refused);
				return;
			}
			Goods place = Pick(places, p => p.Weight);
			var changes = new Changes();
			if (!free) Pay(role, 0, WHEEL_PRICE, changes);
			Awards.Give(m_world, role, -place.ItemId, place.Count, changes);
			Awards.Send(link, role, changes);
			if (free)
			{
				role.Values[(VALUE_PLAYER_VAR, VAR_WHEEL_USED)] = used + 1;
				SendValue(link, role, VALUE_PLAYER_VAR, VAR_WHEEL_USED);
			}
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_WHEEL).Byte(MSG_OK).Short(places.IndexOf(place)));
			m_world.Log("role {0} spun the wheel{1}: place {2} ({3} x{4})", role.DataId, free ? " (free)" : "", places.IndexOf(place), place.ItemId, place.Count);
		}
		#endregion

		#region Billing
		/// <summary>
		/// A purchase the billing SDK reported, to be checked. No store can be asked from here, so no purchase is
		/// ever found paid: answer r2c_city_even -11: sbyte 0 (not paid), string the id asked; nothing is credited.
		/// </summary>
		void OnCheckPurchase(Link link, PacketReader request)
		{
			string id = request.ReadString();
			string content = request.ReadString();
			string platform = request.ReadString();
			link.Send(new PacketWriter(R2C_CITY_EVEN).Byte(EVEN_CHECK_PURCHASE).Byte(0).String(id));
			m_world.Log("purchase check of '{0}' ({1}, {2} bytes of receipt): not paid", id, platform, content.Length);
		}

		/// <summary>The client's own "paid" notice (SDKCallback.PaySuccess) carries no receipt: it credits nothing and is not answered.</summary>
		void OnPaidNotice(Link link, PacketReader request)
		{
			m_world.Log("a paid notice without a receipt: nothing credited");
		}
		#endregion

		#region Money, awards and what is sent
		State StateOf(Role role)
		{
			if (!m_states.TryGetValue(role.DataId, out State state)) m_states[role.DataId] = state = new State();
			return state;
		}

		/// <summary>
		/// The role's amount of a currency: 0 diamonds, 1 honour, 2 feng mo stones, 3 guild contribution (EShopMoneyType),
		/// and -1 gold, -2 feng mo stones, -3 courage, -4 guild contribution.
		/// </summary>
		static int Money(Role role, int currency)
		{
			int save = SaveOfCurrency(currency);
			return save < 0 ? role.VipMoney : role.SaveAttrs[save];
		}

		/// <summary>The save attribute of a currency (as Money numbers it); -1 for diamonds.</summary>
		static int SaveOfCurrency(int currency)
		{
			switch (currency)
			{
				case 0: return -1;
				case 1: return Awards.SAVE_HONOUR;
				case 2: case -2: return Awards.SAVE_FENG_MO;
				case 3: case -4: return Awards.SAVE_CONTRIBUTION;
				case -3: return SAVE_COURAGE;
				default: return Role.SAVE_GOLD;
			}
		}

		/// <summary>Takes the amount of a currency (as Money numbers it); diamonds taken are told to the world (World.SpentDiamonds).</summary>
		void Pay(Role role, int currency, int amount, Changes changes)
		{
			if (amount <= 0) return;
			int save = SaveOfCurrency(currency);
			if (save < 0)
			{
				role.VipMoney -= amount;
				changes.VipMoney = true;
				m_world.SpentDiamonds(role, amount);
			}
			else
			{
				role.SaveAttrs[save] -= amount;
				changes.SaveAttrs.Add(save);
			}
		}

		static int ItemCount(Role role, int itemId)
		{
			return role.Bag.Where(i => i.ItemId == itemId).Sum(i => i.Count);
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

		/// <summary>One value (r2c_even 86: sbyte type, sbyte sub type, int value).</summary>
		static void SendValue(Link link, Role role, int type, int sub)
		{
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_VALUE).Byte(type).Byte(sub).Int(Value(role, type, sub)));
		}

		/// <summary>A server message of the language sheet (ServerMsg_N) in the message queue (r2c_even 111: string "$|N", sbyte 1).</summary>
		static void Message(Link link, int id)
		{
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_MESSAGE).String("$|" + id.ToString(CultureInfo.InvariantCulture)).Byte(MESSAGE_QUEUE));
		}

		static int Value(Role role, int type, int sub)
		{
			return role.Values.TryGetValue((type, sub), out int value) ? value : 0;
		}

		static int Pow10(int digit)
		{
			int p = 1;
			for (int i = 0; i < digit; ++i) p *= 10;
			return p;
		}

		static int Digit(int value, int digit)
		{
			return value / Pow10(digit) % 10;
		}

		T Pick<T>(List<T> rows, Func<T, int> weight)
		{
			int total = rows.Sum(weight);
			int roll = m_world.Random.Next(Math.Max(1, total));
			foreach (T row in rows)
			{
				roll -= weight(row);
				if (roll < 0) return row;
			}
			return rows[rows.Count - 1];
		}

		static int Int(string[] row, int column)
		{
			return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
