using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shop, charge, VIP and lottery screens through the client's own code and the stand-in server:
	// the VIP shop and its gold market, the black market, charge, first charge, the VIP window and packs, gold
	// bought with diamonds, and the draws with the hero-soul exchange.
	public class ShopTests : WayInTest
	{
		const string ANCHOR = "UIRoot/Camera/anchor_center/";
		const string EUROPE = ANCHOR + "shopEurope/shopEurope(Clone)/";
		const string SHOP = ANCHOR + "shoppanel/shoppanel(Clone)/";
		const string MARKET = ANCHOR + "heishipanel/heishipanel(Clone)/";
		const string FIRST = ANCHOR + "libaoshouchong/libaoshouchong(Clone)/";
		const string POINTGOLD = ANCHOR + "pointgold/pointgold(Clone)/";
		const string LOTTERY = ANCHOR + "lotterypanel/lotterypanel(Clone)/";
		const string OPACTIVITY = ANCHOR + "opActivity/opActivity(Clone)/";
		const string PACKS = OPACTIVITY + "panels/vip/items/";
		const string INFO = "UIRoot/equipiteminfo(Clone)/";
		const string MESSAGE_BOX_OK = ANCHOR + "messageBox/messageRoot/button";
		const string NAME = "Shopper";
		const int HERO_SOUL = 20100, HERO_SHARD = 4002;

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		// Paths as the host writes them: the second and later rows of one template are "row(Clone)#n".
		static T Find<T>(string path) where T : Component
		{
			GameObject go = Commands.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		static string Label(string path)
		{
			UILabel label = Find<UILabel>(path);
			return label == null ? null : label.text;
		}

		GameServer.Role Role()
		{
			return Server.World.FindRoleByName(NAME);
		}

		/// <summary>Into the city at level 15 (the shop opens at 14), the new role first given what set gives it.</summary>
		void Enter(Action<GameServer.Role> set = null)
		{
			Server.World.NewRoleLevel = 15;
			if (set != null) Server.World.RoleCreated += role => { if (role.Name == NAME) set(role); };
			OpenLogin();
			EnterCity(NAME);
		}

		/// <summary>Clicks and waits past the client's click throttle (CGameWorld.CanClick, half a second).</summary>
		static void Tap(string path)
		{
			Assert.StartsWith("clicked", Commands.Click(path));
			Frames(6);
		}

		static void OpenShop()
		{
			Tap(CITY + "menu/shop");
			Assert.True(Until(() => GameObject.Find(EUROPE + "main/shop") != null));
			Tap(EUROPE + "main/shop");
			Assert.True(Until(() => GameObject.Find(SHOP + "vip/tabs/page1") != null));
		}

		static int BagCount(int itemId)
		{
			return CGameWorld.MainRole().GetBackPack().Count(itemId);
		}

		static int ServerCount(GameServer.Role role, int itemId)
		{
			return role.Bag.Where(i => i.ItemId == itemId).Sum(i => i.Count);
		}

		[Fact]
		public void ShopPagesSellForDiamondsAndTheGoldMarketTurnsDiamondsIntoGold()
		{
			Enter();
			OpenShop();
			GameServer.Role role = Role();

			// Page 1: the stamina potion, 30 diamonds; two of them through the buy box.
			Tap(SHOP + "vip/tabs/page1");
			Assert.Equal("Stamina Potion", Text(SHOP + "vip/contents/items/shopitem(Clone)/shop/name"));
			Tap(SHOP + "vip/contents/items/shopitem(Clone)/buy");
			Tap(SHOP + "buy/addOne");
			Assert.Equal("x60", Text(SHOP + "buy/price"));
			Tap(SHOP + "buy/ok");
			Assert.True(Until(() => BagCount(1003) == 2 && Text(SHOP + "money/gem") == "40"));
			Assert.Equal(40, role.VipMoney);
			Assert.Equal(2, ServerCount(role, 1003));

			// Page 0, the gold market: 10000 gold for 20 diamonds, after the confirmation.
			Tap(SHOP + "vip/tabs/page0");
			Tap(SHOP + "vip/contents/gold/shopitem(Clone)/buy");
			Tap(MESSAGE_BOX_OK);
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(0) == 11000 && CGameWorld.MainRole().GetVipMoney() == 20));
			Assert.Equal(11000, role.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			Assert.True(Message(Language.Get("TextBuySucess")));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ShopRefusesShortDiamondsAVipLevelTooLowAndBuysPastTheDaysLimit()
		{
			Enter(role => role.VipMoney = 1000);
			OpenShop();
			GameServer.Role role = Role();

			// 34 potions cost 1020 of 1000: the client refuses them itself and sends nothing.
			Tap(SHOP + "vip/tabs/page1");
			Tap(SHOP + "vip/contents/items/shopitem(Clone)/buy");
			for (int i = 0; i < 3; ++i) Tap(SHOP + "buy/addTen");
			Tap(SHOP + "buy/addOne");
			Tap(SHOP + "buy/addOne");
			Tap(SHOP + "buy/addOne");
			Assert.Equal("34", Text(SHOP + "buy/num"));
			Tap(SHOP + "buy/ok");
			Assert.True(Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem)));
			Frames(10);
			Assert.Equal(1000, role.VipMoney);
			Tap(SHOP + "buy/cancel");

			// Page 2's badge needs VIP 2: its buy button is off; asked anyway, the server refuses and takes nothing.
			Tap(SHOP + "vip/tabs/page2");
			Assert.False(Find<UIButton>(SHOP + "vip/contents/items/shopitem(Clone)/buy").isEnabled);
			Assert.True(CGameWorld.GetItemManager().GetVipShopItem(9).SendBuyVipShopItem(1));
			Assert.True(Until(() => Message(Language.Get("TextBuyFail"))));
			Assert.Equal(1000, role.VipMoney);
			Assert.Equal(0, ServerCount(role, 2006));

			// Page 4's weapon shards: 3 a day at VIP 0, then the button goes off and the server refuses a fourth.
			Tap(SHOP + "vip/tabs/page4");
			string shards = SHOP + "vip/contents/items/shopitem(Clone)#2/";
			for (int i = 0; i < 3; ++i)
			{
				Tap(shards + "buy");
				Tap(SHOP + "buy/ok");
				int bought = i + 1;
				Assert.True(Until(() => CGameWorld.GetDebrisManage().GetDebrisCount(4001) == 5 * bought));
			}
			Assert.True(Until(() => Label(shards + "limit/text") == string.Format(Language.Get("FormatDaySurplus"), 0)));
			Assert.True(Until(() => !Find<UIButton>(shards + "buy").isEnabled));
			Assert.True(CGameWorld.GetItemManager().GetVipShopItem(12).SendBuyVipShopItem(1));
			Assert.True(Until(() => Message(Language.Get("TextBuyFail"))));
			Assert.Equal(15, role.Debris[4001]);
			Assert.Equal(1000 - 3 * 40, role.VipMoney);
		}

		[Fact]
		public void BlackMarketListsTheServersGoodsWithTheRefreshCountdownAndSellsOne()
		{
			Enter(role => role.SaveAttrs[GameServer.Role.SAVE_GOLD] = 100000);
			Tap(CITY + "menu/others/blackMarket");
			Assert.True(Until(() => !string.IsNullOrEmpty(Text(MARKET + "goods/goods5"))));
			GameServer.Role role = Role();

			var goods = CGameWorld.GetYZShopDataManage().GetAllYuanZhengList();
			Assert.Equal(6, goods.Count);
			for (int i = 0; i < goods.Count; ++i)
				Assert.Equal(string.Format("{0} x{1}  {2}  0/{3}", CGameWorld.GetItemManager().Search(goods[i].m_iItemId).Name, goods[i].m_iItemNum, goods[i].m_iPrice, goods[i].m_iBuyNum),
					Text(MARKET + "goods/goods" + i));
			// Shop 0 refreshes every two hours on the clock.
			int left = 7200 - (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 7200);
			TimeSpan shown = TimeSpan.Parse(Text(MARKET + "refresh/time"));
			Assert.InRange(shown.TotalSeconds, left - 3, left);

			Tap(MARKET + "goods/goods2");
			Tap(INFO + "normal/heishi/buy");
			Assert.True(Until(() => goods[2].m_iMyNum == 1));
			Assert.EndsWith("  1/" + goods[2].m_iBuyNum, Text(MARKET + "goods/goods2"));
			Assert.Equal(100000 - goods[2].m_iPrice, role.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(0) == 100000 - goods[2].m_iPrice));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ChargeListsThePackagesAndAPurchaseTheStoreNeverPaysAddsNoDiamonds()
		{
			Enter();
			var log = new StringWriter();
			Server.Output = log;
			Tap(CITY + "money/addGem");
			Assert.True(Until(() => GameObject.Find(EUROPE + "chargepanel/items") != null));
			string[] names = CGameWorld.GetItemManager().m_pVipChargeDict.Values.Where(c => c.m_iType == 1 || c.m_iType == 5 || c.m_iType == 9).Select(c => c.m_strPName).ToArray();
			Assert.Equal(names, GameObject.Find(EUROPE + "chargepanel/items").GetComponentsInChildren<IcChongZhiItem>().Select(c => c.transform.Find("name").GetComponent<UILabel>().text));
			Assert.Equal("100", Text(EUROPE + "chargepanel/gem"));

			// The store is asked (a wait while it answers); the billing stand-in never answers, the wait runs out.
			Tap(EUROPE + "chargepanel/items/chongzhiitem(Clone)/buy");
			Assert.True(CGameWorld.GetApp().IsWaitUIOpen());
			Frames(160);
			Assert.False(CGameWorld.GetApp().IsWaitUIOpen());

			// A store report played by the test: the server checks it and finds it unpaid.
			new GameObject("SDKCallback").AddComponent<SDKCallback>().SendMessage("PayCallBack", "{\"pdata\":\"order-1\",\"sign\":\"sig\",\"platform\":\"android\",\"payindex\":\"1\"}");
			Assert.True(Until(() => log.ToString().Contains("purchase check of 'order-1'")));
			Frames(4);
			Assert.False(AndroidSDKHandle.RemoveFirstOrder());
			Assert.Equal(100, Role().VipMoney);
			Assert.Equal(100, CGameWorld.MainRole().GetVipMoney());
		}

		[Fact]
		public void FirstChargeShowsItsRewardsAndOpensTheHeroTheyGive()
		{
			Enter();
			Tap(CITY + "menu/others/monthCard");
			Assert.True(Until(() => GameObject.Find(FIRST + "items") != null));
			IcSlot[] slots = GameObject.Find(FIRST + "items").GetComponentsInChildren<IcSlot>();
			Assert.Equal(CGameWorld.GetItemManager().GetChargeItems().Select(Math.Abs), slots.Select(s => (int)((CIsItem)s.ServedObj).m_iItemID));

			Tap(FIRST + "viewHero");
			Assert.True(Until(() => Shown("attributepanel")));
			Assert.False(Shown("libaoshouchong"));
			// The hero is the one the hero shard (4002) makes.
			Assert.Equal(CGameWorld.GetItemManager().Search(HERO_SHARD).m_iVNum0, CGameWorld.GetUIDataManager().SelectCreature.GetTypeId());
		}

		[Fact]
		public void VipWindowShowsTheProgressAndEachLevelsRightsPageByPage()
		{
			Enter(role => role.VipLevel = 1);
			OpenShop();
			// VIP 1, nothing topped up: the way to VIP 2's top-up.
			Assert.Equal("0/" + CGameWorld.GetItemManager().GetVipPower(2).m_iMoney, Text(SHOP + "vipInfo/progress/text"));

			Tap(SHOP + "vipInfo/rights");
			string vip = SHOP + "detail/vipconfig(Clone)/";
			Assert.Equal("VIP1", Text(vip + "top"));
			Assert.Equal("VIP 1\n1.\tBuy stamina 4 times a day\n2.\tSweep dungeons", Text(vip + "content"));
			Tap(vip + "left");
			Assert.Equal("VIP0", Text(vip + "top"));
			Assert.Null(GameObject.Find(vip + "left"));
			Tap(vip + "right");
			Tap(vip + "right");
			Assert.Equal("VIP2", Text(vip + "top"));
			Assert.StartsWith("VIP 2\n1.\tBuy stamina 6 times a day", Text(vip + "content"));
			Assert.Equal("VIP3", Text(vip + "right/text"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void VipPackIsBoughtOnceAtItsLevelAndRefusedAboveTheLevelOrPastTheDiamonds()
		{
			Enter(role => { role.VipLevel = 2; role.VipMoney = 120; });
			Tap(CITY + "menu/others/activity");
			Assert.True(Until(() => GameObject.Find(OPACTIVITY + "buttons/vip") != null));
			Tap(OPACTIVITY + "buttons/vip");
			Assert.True(Until(() => Commands.Find(PACKS + "viplibaoitem(Clone)#3") != null));
			GameServer.Role role = Role();

			// The VIP 1 pack, 50 diamonds: 10000 gold and 5 healing potions.
			Tap(PACKS + "viplibaoitem(Clone)/buy");
			Tap(MESSAGE_BOX_OK);
			Assert.True(Until(() => CGameWorld.MainRole().IsVipAward(1) && CGameWorld.MainRole().GetVipMoney() == 70));
			Assert.Equal(1000 + 10000, role.SaveAttrs[GameServer.Role.SAVE_GOLD]);
			Assert.Equal(5 + 5, ServerCount(role, 1001));
			Assert.True(Until(() => BagCount(1001) == 10));
			Assert.True(Until(() => !Find<UIButton>(PACKS + "viplibaoitem(Clone)/buy").isEnabled));

			// VIP 3's pack is above the role's level; VIP 2's costs 100 of the 70 left.
			Tap(PACKS + "viplibaoitem(Clone)#3/buy");
			Assert.True(Message(Language.Get("EToClientMsg_16")));
			Tap(PACKS + "viplibaoitem(Clone)#2/buy");
			Assert.True(Message(Language.Get("NoEnoughVipMoney")));
			Frames(10);
			Assert.Equal(70, role.VipMoney);
			Assert.Equal(1 << 1, role.SaveAttrs[7]);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void GoldBuyingCostsMoreEachTimeAndIsRefusedWhenDiamondsAreShort()
		{
			Enter(role => role.VipMoney = 30);
			Tap(CITY + "money/addGold");
			Assert.True(Until(() => Text(POINTGOLD + "cost") != null));
			GameServer.Role role = Role();
			string cost = Language.Get("TextConsume") + " ";

			int gold = role.SaveAttrs[GameServer.Role.SAVE_GOLD];
			for (int buy = 0; buy < 3; ++buy)
			{
				Assert.Equal(cost + 10 * (buy + 1), Text(POINTGOLD + "cost"));
				string circle = Enumerable.Range(0, 5).Select(i => POINTGOLD + "circles/circle" + i + "/hot").First(p => GameObject.Find(p) != null);
				Tap(circle);
				if (buy == 2)
					break;
				int bought = buy + 1;
				Assert.True(Until(() => CGameWorld.MainRole().GetUseNumByDay(EUseNumType.BuyGold) == bought));
				// Level 15: 11500 gold, or twice that on a crit.
				int got = role.SaveAttrs[GameServer.Role.SAVE_GOLD] - gold;
				Assert.Contains(got, new[] { 11500, 23000 });
				gold += got;
				Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(0) == gold));
				// The answer's effect shows new circles 1.5 s after it.
				Assert.True(Until(() => Text(POINTGOLD + "cost") == cost + 10 * (bought + 1)));
				Frames(16);
			}
			// 10 + 20 spent: the third, 30 diamonds, is refused by the client and offers the charge shop.
			Assert.Equal(0, role.VipMoney);
			Assert.NotNull(GameObject.Find(MESSAGE_BOX_OK));
			Frames(10);
			Assert.Equal(2, role.Values[(10, 0)]);
			Assert.Equal(gold, role.SaveAttrs[GameServer.Role.SAVE_GOLD]);
		}

		[Fact]
		public void FreeDrawStartsItsCountdownThenADrawCostsItsPrice()
		{
			Enter();
			Tap(CITY + "menu/summon");
			Assert.True(Until(() => GameObject.Find(LOTTERY + "item/one") != null));
			GameServer.Role role = Role();
			Assert.True(Find<UILabel>(LOTTERY + "item/free").enabled);

			// The free item draw costs nothing (its award may be gold), shows its award, and the next is 10 minutes away.
			Tap(LOTTERY + "item/one");
			Assert.True(Until(() => GameObject.Find(LOTTERY + "result/items/slot(Clone)") != null));
			Assert.Contains(role.SaveAttrs[GameServer.Role.SAVE_GOLD], new[] { 1000, 6000 });
			Assert.False(Find<UILabel>(LOTTERY + "item/free").enabled);
			Assert.InRange(CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Item), 598, 601);
			Frames(12);
			string shown = Text(LOTTERY + "item/notFree/time");
			Assert.Contains(Enumerable.Range(590, 11), t => shown == string.Format(Language.Get("FormatAfterFree"), IcColorDB.GetColorFormatStr(IcColorDB.orange, CUtil.GetFromTimeNum(t))));

			// The next single draw costs 10000 gold, which a new role lacks: refused before anything is sent.
			int gold = role.SaveAttrs[GameServer.Role.SAVE_GOLD];
			Tap(LOTTERY + "result/close");
			Tap(LOTTERY + "item/one");
			Assert.True(Message(string.Format(Language.Get("FormatNoEnough"), Language.Get("Gold"))));

			// The free hero draw, then ten for 1588 diamonds, which the role lacks (ten-draws wait for the new-player
			// guide's end: skipped here with its skip button, which then hides).
			Tap(ANCHOR + "newguide(Clone)/skip");
			Assert.Null(GameObject.Find(ANCHOR + "newguide(Clone)/skip"));
			Tap(LOTTERY + "tabs/jiang");
			Tap(LOTTERY + "jiang/one");
			Assert.True(Until(() => CGameWorld.MainRole().GetPlayerDownTime(EPlayerTime.EPlayerTime_Rand_Jiang) > 0));
			Tap(LOTTERY + "jiang/ten");
			Tap(MESSAGE_BOX_OK);
			Assert.True(Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gem)));
			Frames(10);
			Assert.Equal(100, role.VipMoney);
			Assert.Equal(gold, role.SaveAttrs[GameServer.Role.SAVE_GOLD]);
		}

		[Fact]
		public void SoulExchangeTurnsHeroSoulsIntoShardsAndCountsTheDaysExchanges()
		{
			Enter(role => role.AddItem(Server.World, HERO_SOUL, 30));
			Tap(CITY + "menu/summon");
			Assert.True(Until(() => GameObject.Find(LOTTERY + "tabs/jiang") != null));
			Tap(LOTTERY + "tabs/jiang");
			Assert.Equal("30", Text(LOTTERY + "jiang/souls"));
			Tap(LOTTERY + "jiang/exchange");
			Assert.Equal(string.Format(Language.Get("FormatDuiHuanDay"), 5), Text(LOTTERY + "duihuan/day"));
			GameServer.Role role = Role();

			// Two shards of the role's hero for 6 souls, after the confirmation.
			Tap(LOTTERY + "duihuan/exchange");
			Tap(LOTTERY + "duihuan/buy/addOne");
			Tap(LOTTERY + "duihuan/buy/ok");
			Tap(MESSAGE_BOX_OK);
			Assert.True(Until(() => Text(LOTTERY + "duihuan/souls") == "24"));
			Assert.Equal(2, role.Debris[HERO_SHARD]);
			Assert.Equal(24, ServerCount(role, HERO_SOUL));
			Assert.Equal(string.Format(Language.Get("FormatDuiHuanDay"), 4), Text(LOTTERY + "duihuan/day"));
			Assert.Equal(2, CGameWorld.GetDebrisManage().GetDebrisCount(HERO_SHARD));

			// The day's exchanges used up: refused by the client.
			role.Values[(9, 0)] = 0;
			role.MapLink.Send(new GameServer.PacketWriter(2009).Byte(86).Byte(9).Byte(0).Int(0));
			Assert.True(Until(() => CGameWorld.MainRole().GetDoEven(9, 0) == 0));
			Tap(LOTTERY + "duihuan/buy/ok");
			Assert.True(Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_DayNoNum)));
			Assert.Equal(24, ServerCount(role, HERO_SOUL));
			Assert.Empty(FrameLoop.Exceptions);
		}
	}
}
