using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Items and equipment, played through the screens' own buttons against the stand-in server: the
	// equipment window and the item information it opens, the forge (enhance, polish, ming ke, advance, its list of
	// pieces), breaking heroes down, suits; then the NGUI inventory scripts on the inventory stand-in.
	public class ItemTests : WayInTest
	{
		const string EQUIP = "UIRoot/Camera/anchor_center/equippanel/equippanel(Clone)/";
		const string FORGE = "UIRoot/Camera/anchor_center/makenewpanel/makenewpanel(Clone)/";
		const string ZHEN = "UIRoot/Camera/anchor_center/zhenpanel/zhenpanel(Clone)/";
		const string INFO = EQUIP + "equipiteminfo(Clone)/";
		const string PLUNDER = "UIRoot/Camera/anchor_center/activitypanel/activitypanel(Clone)/content/activity_tiaozhan(Clone)/";
		const string MESSAGE_OK = "UIRoot/Camera/anchor_center/messageBox/messageRoot/button";
		const int START_GOLD = 1000;

		GameServer.Role ServerRole { get { return Server.World.FindRoleByName("Brave01"); } }
		GameServer.Item ServerWorn(int itemId) { return ServerRole.Heroes[0].Worn.FirstOrDefault(i => i.ItemId == itemId); }

		static IcRole Hero { get { return CGameWorld.MainRole().GetZhenServant(0); } }
		static int Gold { get { return CGameWorld.MainRole().GetSaveAttr(0); } }
		static CIsItem Item(int itemId) { return CGameWorld.GetItemManager().Search(itemId); }
		static int InBag(int itemId) { return CGameWorld.MainRole().GetBackPack().Count(itemId); }

		static CIsObject Worn(int itemId)
		{
			return Hero.GetEquipBox().m_PetItem.FirstOrDefault(o => o != null && o.QueryItem().m_iItemID == itemId);
		}

		/// <summary>A new role of this level with this much more gold and these items, in the city.</summary>
		void EnterAt(int level, int gold, params (int, int)[] items)
		{
			Server.World.NewRoleLevel = level;
			Server.World.NewRoleGold = gold;
			Server.World.NewRoleItems.AddRange(items);
			OpenLogin();
			EnterCity("Brave01");
		}

		/// <summary>A touch as a player makes it: a second after the last (the screens ignore quicker ones).</summary>
		static void Tap(string path)
		{
			Frames(11);
			Assert.StartsWith("clicked", Commands.Click(path));
			Frames(1);
		}

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		/// <summary>The equipment window's entry of the bag item with this id on the page shown, or null.</summary>
		static string BagRow(int itemId)
		{
			GameObject grid = GameObject.Find(EQUIP + "bag/grid");
			foreach (IcEquipItem entry in grid.GetComponentsInChildren<IcEquipItem>())
			{
				if (entry.GetCurrectObj().QueryItem().m_iItemID == itemId)
				{
					return "bag/grid/" + entry.name;
				}
			}
			return null;
		}

		/// <summary>Opens the equipment window and puts the bag pieces on the hero with their entries' buttons.</summary>
		static void Wear(params int[] itemIds)
		{
			Tap(CITY + "menu/bag");
			Assert.True(Until(() => GameObject.Find(EQUIP + "bag/grid") != null));
			foreach (int itemId in itemIds)
			{
				Assert.True(Until(() => BagRow(itemId) != null));
				Tap(EQUIP + BagRow(itemId) + "/operate");
				Assert.True(Until(() => Worn(itemId) != null));
			}
		}

		/// <summary>From the equipment window to the forge through the city menu.</summary>
		static void OpenForge()
		{
			Tap(EQUIP + "close");
			Tap(CITY + "menu/strengthen");
			Assert.True(Until(() => GameObject.Find(FORGE + "strength/all") != null));
		}

		[Fact]
		public void EquipmentWindowPutsOnTakesOffSellsAndUsesThroughItsSlotsAndTheItemInformation()
		{
			EnterAt(5, 0, (1003, 2), (1005, 1));
			Tap(CITY + "menu/bag");
			Assert.True(Until(() => GameObject.Find(EQUIP + "bag/grid/item00") != null));
			Assert.Equal(Hero.GetName(), Text(EQUIP + "role/name"));

			// A bag entry's slot opens the piece's information, which offers to put it on.
			Tap(EQUIP + BagRow(2001) + "/slot/slot(Clone)");
			Assert.Equal(Item(2001).QualityName, Text(INFO + "normal/info/name"));
			Assert.Equal(Language.Get("Hero_Equip"), Text(INFO + "normal/buttons/equip/label"));
			Tap(INFO + "normal/buttons/equip");
			Assert.True(Until(() => Worn(2001) != null));
			Assert.NotNull(ServerWorn(2001));
			Assert.Null(BagRow(2001));

			// The worn piece's slot offers to take it off; it goes back to the bag.
			Tap(EQUIP + "equip/weapon/slot(Clone)");
			Assert.Equal(Language.Get("Hero_Get"), Text(INFO + "normal/buttons/equip/label"));
			Tap(INFO + "normal/buttons/equip");
			Assert.True(Until(() => Worn(2001) == null && BagRow(2001) != null));
			Assert.Null(ServerWorn(2001));

			// Selling a green piece pays 70 percent of its sell price.
			int price = Item(2002).m_iSellPrice * 70 / 100;
			Tap(EQUIP + BagRow(2002) + "/slot/slot(Clone)");
			Tap(INFO + "normal/buttons/sell");
			Assert.True(Until(() => Gold == START_GOLD + price && BagRow(2002) == null));
			Assert.Equal((START_GOLD + price).ToString(), Text(EQUIP + "money"));
			Assert.Equal(START_GOLD + price, ServerRole.SaveAttrs[0]);

			// Using a stamina potion from the other items gives its number of stamina.
			Tap(EQUIP + "bag/propTab");
			int stamina = CGameWorld.MainRole().GetSaveAttr(1);
			Tap(EQUIP + BagRow(1003) + "/operate");
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(1) == stamina + Item(1003).m_iVNum0));
			Assert.True(Until(() => InBag(1003) == 1));

			// An experience scroll opens the hero list; the hero picked gets its number of experience.
			Tap(EQUIP + BagRow(1005) + "/operate");
			string line = EQUIP + "specialitemuse(Clone)/heroes/specialitemusehero(Clone)";
			Assert.Equal(string.Format("Lv5  0/{0}", CGameWorld.GetRoleManager().GetLevelExe(5)), Text(line));
			Tap(line);
			int exp = Item(1005).m_iVNum0;
			Assert.True(Until(() => Text(line) == string.Format("Lv5  {0}/{1}", exp, CGameWorld.GetRoleManager().GetLevelExe(5))));
			Assert.Equal(exp, Hero.GetAttr(CRoleDefine.ATTR_EXP));
			Assert.Equal(0, InBag(1005));
			// That was the last scroll: the list refuses another and asks nothing.
			Tap(line);
			Assert.True(Until(() => Message(string.Format(Language.Get("FormatNoEnough"), Item(1005).Name))));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void DebrisEnoughMakeTheirItemAndTooFewOfferPlunderInstead()
		{
			EnterAt(20, 0, (4001, 12));
			CIsItem debris = Item(4001);
			int made = InBag(debris.m_iVNum0);
			Tap(CITY + "menu/activities");
			Assert.True(Until(() => GameObject.Find("UIRoot/Camera/anchor_center/activitypanel/activitypanel(Clone)/panels/supply/tiaozhan") != null));
			Tap("UIRoot/Camera/anchor_center/activitypanel/activitypanel(Clone)/panels/supply/tiaozhan");
			Assert.True(Until(() => GameObject.Find(PLUNDER + "debris/slot(Clone)") != null));
			Tap(PLUNDER + "debris/slot(Clone)");
			Assert.Equal(Language.Get("Hero_Compound"), Text("UIRoot/equipiteminfo(Clone)/normal/hecheng/label"));
			Tap("UIRoot/equipiteminfo(Clone)/normal/hecheng");
			// The answer draws the screen's count anew, after the debris' count and the item have come.
			int left = 12 - debris.m_iVNum1;
			Assert.True(Until(() => Text(PLUNDER + "debris/slot(Clone)/root/num") == left + "/" + debris.m_iVNum1));
			Assert.Equal(left, CGameWorld.GetDebrisManage().GetDebrisCount(4001));
			Assert.Equal(made + 1, InBag(debris.m_iVNum0));
			Assert.Equal(left, ServerRole.Debris[4001]);

			// Too few left: the popup asks for players to plunder instead.
			Tap(PLUNDER + "debris/slot(Clone)");
			Assert.Equal(Language.Get("TextDuoBaoQiangDuo"), Text("UIRoot/equipiteminfo(Clone)/normal/hecheng/label"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void EnhanceAllBuysTheLevelsTheGoldAllowsAtTheTableCostThenRefusesForGold()
		{
			EnterAt(5, 0, (1002, 20));
			Wear(2001);
			OpenForge();
			CIsObject sword = Worn(2001);
			Assert.Equal(sword.QualityName, Text(FORGE + "strength/name"));
			int material = 0, count = 0;
			int gold = CGameWorld.GetItemManager().GetStrengthNeed(sword, ref material, ref count, 4);
			Assert.True(gold <= START_GOLD && CGameWorld.GetItemManager().GetStrengthNeed(sword, ref material, ref count, 5) > START_GOLD);
			CGameWorld.GetItemManager().GetStrengthNeed(sword, ref material, ref count, 4);

			Tap(FORGE + "strength/all");
			Assert.True(Until(() => sword.QueryData().GetAttr(1) == 4));
			Assert.Equal(START_GOLD - gold, Gold);
			Assert.Equal(START_GOLD - gold, ServerRole.SaveAttrs[0]);
			Assert.Equal(20 - count, InBag(material));
			Assert.Equal(Item(2001).m_iAttrNum1 + sword.QueryData().GetAttr(4) * 4 / 100, sword.QueryData().GetAttr(2));
			Assert.Equal(ServerWorn(2001).Attack, sword.QueryData().GetAttr(2));
			Assert.Equal("4/5", Text(FORGE + "strength/level"));

			// The fifth level costs more than is left: the screen refuses, nothing is asked.
			Tap(FORGE + "strength/all");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold))));
			Assert.Equal(4, ServerWorn(2001).Level);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void EnhanceStopsAtTheRoleLevelAndWhenTheMaterialRunsShortAndOpensTheEndAttributesOfItsLevel()
		{
			EnterAt(5, 100000, (1002, 7));
			Wear(2001, 2002);
			OpenForge();
			CIsObject sword = Worn(2001);

			// One piece, after the confirmation: up to the role's level (5), the cost of levels 1 to 5.
			int material = 0, count = 0;
			int gold = CGameWorld.GetItemManager().GetStrengthNeed(sword, ref material, ref count, 5);
			int before = Gold;
			Tap(FORGE + "strength/one");
			Tap(MESSAGE_OK);
			Assert.True(Until(() => sword.QueryData().GetAttr(1) == 5));
			Assert.Equal(before - gold, Gold);
			Assert.Equal(7 - count, InBag(material));
			// The rows of enhanceother that open by +5 are the piece's end attributes now.
			int opened = CGameWorld.GetItemManager().GetEnhanceOther(2001).Count(a => a.m_iOpenLvl <= 5);
			Assert.True(Until(() => sword.QueryData().m_iCountEndAttr == opened));
			Assert.Equal(opened, ServerWorn(2001).EndAttrs.Count);

			// At the role's level the next press (no level to buy, confirmed all the same) is refused.
			Tap(FORGE + "strength/one");
			Tap(MESSAGE_OK);
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_MaxLvl))));

			// The armour gets the levels the two stones left buy, then the material is short.
			Tap(FORGE + "slots/slot(Clone)#2");
			CIsObject armour = Worn(2002);
			Assert.True(Until(() => Text(FORGE + "strength/name") == armour.QualityName));
			Tap(FORGE + "strength/all");
			Assert.True(Until(() => armour.QueryData().GetAttr(1) == 2));
			Assert.Equal(0, InBag(material));
			Tap(FORGE + "strength/all");
			Assert.True(Until(() => Message(string.Format(Language.Get("FormatMaterialNotEnough"), Item(material).QualityName))));
			Assert.Equal(2, ServerWorn(2002).Level);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void PolishAddsAGainForEachFullBarOfTheMaterialsAndKeepsTheRest()
		{
			EnterAt(5, 0, (1002, 5), (20016, 2));
			Wear(2001);
			OpenForge();
			CIsObject sword = Worn(2001);
			// An end attribute opens at +1.
			Tap(FORGE + "strength/allOne");
			Assert.True(Until(() => sword.QueryData().m_iCountEndAttr == 1));

			Tap(FORGE + "tabs/xilian");
			Assert.True(Until(() => GameObject.Find(FORGE + "xilian/selectAll") != null));
			// "Select all" takes one of each material below purple: a polishing stone and the green armour.
			List<CIsObject> materials = CGameWorld.MainRole().GetBackPack().GetItemByTypes(CItemDefine.PolishedType)
				.Where(o => o.QueryItem().m_eQLvl < EIsQuality.EIS_Purple).ToList();
			int exp = materials.Sum(o => o.GetPolishedExp());
			int bar = sword.GetMaxPolishedExp();
			CIsAttrData attr = sword.QueryData().m_endAttr[0];
			int value = attr.m_iValid;
			int gain = Math.Max(1, (attr.m_pAttr.m_iAttrNum.Max - attr.m_pAttr.m_iAttrNum.Min) / 5);
			Tap(FORGE + "xilian/selectAll");
			Assert.Equal(string.Format("{0}/{1}", exp, bar), Text(FORGE + "xilian/exp"));
			Tap(FORGE + "xilian/polish");

			Assert.True(Until(() => sword.QueryData().m_endAttr[0].m_iValid == value + gain * (exp / bar)));
			Assert.Equal(exp % bar, sword.QueryData().GetAttr(EAttribute.Exp));
			Assert.Equal(exp % bar, ServerWorn(2001).PolishExp);
			Assert.Equal(value + gain * (exp / bar), ServerWorn(2001).EndAttrs[0].Value);
			Assert.Equal(1, InBag(20016));
			Assert.Equal(0, InBag(2002));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void MingKeAddsToTheCountAndTheAttackAndIsRefusedForGoldAndWhenFull()
		{
			EnterAt(5, 200000, (20019, 10));
			Wear(2001);
			OpenForge();
			CIsObject sword = Worn(2001);
			Tap(FORGE + "tabs/mingke");
			Assert.True(Until(() => GameObject.Find(FORGE + "mingke/once") != null));
			int attack = sword.QueryData().GetAttr(2);
			int gold = Gold;
			// The gold of one time, as the panel shows it ("31,908/...").
			int once = int.Parse(Text(FORGE + "mingke/gold").Split('/')[0].Replace(",", ""));

			// Ten times cost ten times the gold of one: more than the role has.
			Tap(FORGE + "mingke/ten");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_Gold))));
			Assert.Equal(0, ServerWorn(2001).MingKe);

			for (int i = 1; i <= Item(2001).m_iMingKeMax; ++i)
			{
				Tap(FORGE + "mingke/once");
				int n = i;
				Assert.True(Until(() => sword.QueryData().m_iMingKeNum == n));
			}
			int times = Item(2001).m_iMingKeMax;
			Assert.Equal(attack + times, sword.QueryData().GetAttr(2));
			Assert.Equal(10 - times * sword.GetMingKeNeedNum(), InBag(20019));
			Assert.Equal(gold - times * once, Gold);
			Assert.Equal(Gold, ServerRole.SaveAttrs[0]);
			Tap(FORGE + "mingke/once");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullMingKe))));
			Assert.Equal(times, ServerWorn(2001).MingKe);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AdvanceTurnsTheBoundWeaponIntoItsNextItemForItsMaterial()
		{
			EnterAt(34, 0, (2008, 1), (1002, 10));
			Wear(2008);
			OpenForge();
			Tap(FORGE + "tabs/advance");
			stItemAdvance step = CGameWorld.GetItemManager().FindItemAdvance(2008);
			CIsItem next = Item(step.m_iNextItemId);
			Assert.True(Until(() => Text(FORGE + "advance/nameAfter") == next.Name));
			Assert.Equal(string.Format("{0}/{1}", InBag(step.m_iNeedItemId), step.m_iNeedItemNum), Text(FORGE + "advance/doing/materialNum"));
			string predicted = Text(FORGE + "advance/doing/value0");

			Tap(FORGE + "advance/go");
			Assert.True(Until(() => Worn(next.m_iItemID) != null));
			Assert.Equal(predicted, Worn(next.m_iItemID).QueryData().GetAttr(2).ToString());
			Assert.Equal(next.m_iItemID, ServerRole.Heroes[0].Worn[0].ItemId);
			Assert.Equal(10 - step.m_iNeedItemNum, InBag(step.m_iNeedItemId));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void BreakingHeroesDownGivesTheAwardsOfTheirStarsAndTheyLeave()
		{
			Server.World.NewRoleHeroes.Add((2002, 0));
			Server.World.NewRoleHeroes.Add((2003, 3));
			EnterAt(5, 0);
			// As the hero window opens it for a hero above two stars (IcHeroInfoUi).
			IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie;
			Assert.True(Until(() => GameObject.Find(ZHEN + "fenjie/heroes/hero1") != null));
			// The free heroes only: the hero of the formation is not offered.
			Assert.Null(GameObject.Find(ZHEN + "fenjie/heroes/hero2"));

			stDecomposeInfo a = CGameWorld.GetRoleManager().GetRoleDecompose(0), b = CGameWorld.GetRoleManager().GetRoleDecompose(3);
			Tap(ZHEN + "fenjie/heroes/hero0");
			Tap(ZHEN + "fenjie/heroes/hero1");
			Assert.Equal((a.m_iMoney + b.m_iMoney).ToString(), Text(ZHEN + "fenjie/selected/moneys/slot(Clone)/root/num"));
			Tap(ZHEN + "fenjie/sure");
			// A hero of four stars asks first.
			Tap(ZHEN + "fenjie/operatetip(Clone)/ok");

			Assert.True(Until(() => CGameWorld.MainRole().GetServantCount() == 1));
			Assert.True(Until(() => Gold == START_GOLD + a.m_iMoney + b.m_iMoney));
			Assert.Equal(a.m_iFengMoShi + b.m_iFengMoShi, CGameWorld.MainRole().GetSaveAttr(20));
			int shard = a.m_iItemId[0];
			Assert.True(Until(() => CGameWorld.GetDebrisManage().GetDebrisCount(shard) == a.m_iItemNum[0] + b.m_iItemNum[0]));
			Assert.Single(ServerRole.Heroes);
			// The answer draws the list again: no free hero is left.
			Assert.True(Until(() => GameObject.Find(ZHEN + "fenjie/heroes/hero0") == null));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ForgeListEntryChoosesThePieceTheForgeWorksOn()
		{
			EnterAt(5, 0);
			Wear(2001, 2002);
			OpenForge();
			Assert.Equal(Worn(2001).QualityName, Text(FORGE + "strength/name"));
			Assert.Contains(Item(2002).Name, Text(FORGE + "pieces/grid/part1/name"));
			Tap(FORGE + "pieces/grid/part1");
			Assert.Equal(Worn(2002).QualityName, Text(FORGE + "strength/name"));
			Assert.Equal(CGameWorld.GetUIDataManager().SelectItem, Worn(2002));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void SuitPiecesWornLightTheBonusLinesOfTheirCount()
		{
			EnterAt(15, 0, (3001, 1), (3002, 1));
			Wear(3001);
			stTaoZhuang suit = Item(3001).m_pTaoZhuang;
			int bonusAttr = suit.m_pInfo[0].m_iIndex;
			int before = Hero.GetAttr(bonusAttr);
			Tap(EQUIP + BagRow(3002) + "/operate");
			Assert.True(Until(() => Worn(3002) != null));
			Assert.Equal(2, Hero.GetEquipBox().UpTaoZhuang(suit));
			// The second piece adds its own values and the bonus line for two pieces.
			CIsItem armour = Item(3002);
			int own = (armour.m_iRoleAttr1 == bonusAttr ? Worn(3002).QueryData().GetAttr(2) : 0) + (armour.m_iRoleAttr2 == bonusAttr ? Worn(3002).QueryData().GetAttr(3) : 0);
			Assert.Equal(before + own + suit.m_pInfo[0].m_iValid, Hero.GetAttr(bonusAttr));

			Tap(EQUIP + "equip/weapon/slot(Clone)");
			Assert.Equal(suit.GetName(), Text(INFO + "taozhuang/name"));
			Assert.Equal(IcColorDB.green, GameObject.Find(INFO + "taozhuang/pro0").GetComponent<UILabel>().color);
			Assert.NotEqual(IcColorDB.green, GameObject.Find(INFO + "taozhuang/pro1").GetComponent<UILabel>().color);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void BlueEquipmentIsBrokenDownForItsQualityMaterialInsteadOfSold()
		{
			EnterAt(5, 0, (2003, 1));
			Tap(CITY + "menu/bag");
			Assert.True(Until(() => BagRow(2003) != null));
			Tap(EQUIP + BagRow(2003) + "/slot/slot(Clone)");
			Tap(INFO + "normal/buttons/sell");
			Assert.True(Until(() => BagRow(2003) == null));
			// Enhance row of quality blue: its material, the quality in count (the piece was never enhanced).
			Assert.True(Until(() => InBag(1002) > 0));
			Assert.Equal((int)EIsQuality.EIS_Blue, InBag(1002));
			Assert.Equal(START_GOLD, Gold);
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	// The NGUI inventory example's scripts on the inventory stand-in: equipping at start, a random item on click, the
	// slots showing and swapping their items, the attachment point taking the item's model.
	public class InventoryScriptTests : SceneTest
	{
		static InvDatabase Database()
		{
			InvDatabase db = new GameObject("database").AddComponent<InvDatabase>();
			GameObject sword = new GameObject("swordModel");
			sword.SetActive(false);
			db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, attachment = sword, minItemLevel = 3, maxItemLevel = 3 });
			db.items.Add(new InvBaseItem { id16 = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 2, maxItemLevel = 2 });
			return db;
		}

		[Fact]
		public void EquipItemsEquipsAtStartTheAttachmentPointTakesTheModelAndTheSlotsSwapTheirItems()
		{
			Database();
			GameObject player = new GameObject("player");
			InvAttachmentPoint hand = new GameObject("hand").AddComponent<InvAttachmentPoint>();
			hand.transform.parent = player.transform;
			hand.slot = InvBaseItem.Slot.Weapon;
			EquipItems equip = player.AddComponent<EquipItems>();
			equip.itemIDs = new[] { 1, 99 };
			Frames(1);

			InvEquipment equipment = player.GetComponent<InvEquipment>();
			InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon);
			Assert.Equal(1, sword.baseItemID);
			Assert.Equal(3, sword.itemLevel);
			Assert.Null(player.GetComponent<EquipItems>());
			Assert.Equal("swordModel(Clone)", hand.transform.GetChild(0).name);

			// The weapon slot shows the sword; a click takes it up, a click on a storage slot puts it down there.
			UIEquipmentSlot weaponSlot = new GameObject("weaponSlot").AddComponent<UIEquipmentSlot>();
			weaponSlot.equipment = equipment;
			weaponSlot.slot = InvBaseItem.Slot.Weapon;
			weaponSlot.label = weaponSlot.gameObject.AddComponent<UILabel>();
			UIItemStorage bag = new GameObject("bag").AddComponent<UIItemStorage>();
			UIStorageSlot bagSlot = new GameObject("bagSlot").AddComponent<UIStorageSlot>();
			bagSlot.storage = bag;
			bagSlot.slot = 2;
			Frames(1);
			Assert.Equal(sword.name, weaponSlot.label.text);
			weaponSlot.gameObject.SendMessage("OnClick");
			bagSlot.gameObject.SendMessage("OnClick");
			Assert.Null(equipment.GetItem(InvBaseItem.Slot.Weapon));
			Assert.Same(sword, bag.GetItem(2));
			// A slot past the storage's size keeps what it is given.
			bagSlot.slot = bag.maxItemCount;
			Assert.Null(bag.GetItem(bag.maxItemCount));
		}

		[Fact]
		public void EquipRandomItemEquipsAnItemOfTheFirstDatabaseOnClickAndNothingWithoutEquipment()
		{
			Database();
			GameObject button = new GameObject("random");
			EquipRandomItem random = button.AddComponent<EquipRandomItem>();
			button.SendMessage("OnClick");

			random.equipment = new GameObject("player").AddComponent<InvEquipment>();
			for (int i = 0; i < 20; ++i)
			{
				button.SendMessage("OnClick");
			}
			InvGameItem weapon = random.equipment.GetItem(InvBaseItem.Slot.Weapon);
			InvGameItem shield = random.equipment.GetItem(InvBaseItem.Slot.Shield);
			Assert.True(weapon != null || shield != null);
			foreach (InvGameItem item in new[] { weapon, shield }.Where(i => i != null))
			{
				Assert.Contains(item.baseItem, InvDatabase.list[0].items);
				Assert.InRange((int)item.quality, 0, (int)InvGameItem.Quality._LastDoNotUse - 1);
				Assert.Equal(item.baseItem.minItemLevel, item.itemLevel);
			}
		}
	}
}
