using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Heroes: recruiting, the attribute window (info, breakdown, stars, advance), the hero window (skills,
	// soul, favour), the aides and the military rank, played through the screens' own buttons against the stand-in
	// server; then the rules they rest on (costs, refusals, top levels).
	public class HeroTests : WayInTest
	{
		const string ANCHOR = "UIRoot/Camera/anchor_center/";
		const string HEROES = ANCHOR + "zhaohuanpanel/zhaohuanpanel(Clone)/";
		const string ATTR = ANCHOR + "attributepanel/attributepanel(Clone)/";
		const string HERO = ANCHOR + "peiyangpanel/peiyangpanel(Clone)/";
		const string RANK = ANCHOR + "junxianPanel/junxianPanel(Clone)/";
		const string AIDE = ANCHOR + "aidepanel/aidepanel(Clone)/";
		const string NAME = "Brave01";
		const int SWORDSMAN = 2001, ARCHER = 2002, HERO_DEBRIS = 4002, ARCHER_DEBRIS = 4004, FAVOUR_ITEM = 1004;
		const int SAVE_GOLD = 0, SAVE_SKILL_POINTS = 2, SAVE_EXPLOIT = 4, SAVE_MAP_STARS = 5, SAVE_RANK_SKILL = 30;

		GameServer.Role ServerRole { get { return Server.World.FindRoleByName(NAME); } }

		GameServer.Hero ServerHero(int typeId)
		{
			return ServerRole.Heroes.FirstOrDefault(h => h.TypeId == typeId);
		}

		static IcRole Hero(int typeId)
		{
			return CGameWorld.MainRole().FindServantByTypeId(typeId);
		}

		void Enter(int level = 1)
		{
			Server.World.NewRoleLevel = level;
			OpenLogin();
			EnterCity(NAME);
		}

		/// <summary>A click as the player's, then more than the half second CGameWorld.CanClick wants between clicks.</summary>
		static void Click(string path)
		{
			Assert.Equal("clicked " + path, Commands.Click(path));
			Frames(6);
		}

		static bool Message(string text)
		{
			return Commands.Show().Split('\n').Any(line => line.Trim() == "message " + text);
		}

		static bool Active(string path)
		{
			return GameObject.Find(path) != null;
		}

		/// <summary>The server gives the role a save attribute (r2c_even 88), as another screen's answer would.</summary>
		void SetSave(int index, int value)
		{
			ServerRole.SaveAttrs[index] = value;
			ServerRole.MapLink.Send(new GameServer.PacketWriter(2009).Byte(88).Byte(index).Int(value));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(index) == value));
		}

		/// <summary>The server sets a hero's attribute (r2c_update_attr 43).</summary>
		void SetHeroAttr(int typeId, int attr, int value)
		{
			GameServer.Hero hero = ServerHero(typeId);
			hero.Attrs[attr] = value;
			ServerRole.MapLink.Send(new GameServer.PacketWriter(2005).Byte(43).Int(hero.DataId).Byte(attr).Int(value));
			Assert.True(Until(() => Hero(typeId).GetAttr(attr) == value));
		}

		/// <summary>The server gives debris (r2c_add_item of the debris store: short item id, int count).</summary>
		void SetDebris(int itemId, int count)
		{
			ServerRole.Debris[itemId] = count;
			ServerRole.MapLink.Send(new GameServer.PacketWriter(2012).Byte(1).Short(itemId).Int(count));
			Assert.True(Until(() => CGameWorld.GetDebrisManage().GetDebrisCount(itemId) == count));
		}

		/// <summary>The server puts items in the bag (r2c_add_item of the bag for each new stack).</summary>
		void GiveItems(int itemId, int count)
		{
			GameServer.Role role = ServerRole;
			int before = role.Bag.Count;
			Assert.True(role.AddItem(Server.World, itemId, count));
			foreach (GameServer.Item item in role.Bag.Skip(before))
			{
				var packet = new GameServer.PacketWriter(2012).Byte(0).Int(item.ObjectId);
				item.Write(packet);
				role.MapLink.Send(packet);
			}
			Assert.True(Until(() => CGameWorld.MainRole().GetBackPack().Count(itemId) == count));
		}

		void OpenHeroes()
		{
			Click(CITY + "menu/role");
			Assert.True(Until(() => Shown("zhaohuanpanel")));
		}

		/// <summary>The hero window as the bag's favour item opens it (IcEquipItem): the window, then the tab to show.</summary>
		static void OpenHeroWindow(EMaterialDefault tab = EMaterialDefault.EMD_None)
		{
			IcCommonUIManager.Instance.ShowWindow("peiyangpanel");
			IcCommonUIManager.Instance.gotoTarget = tab;
			Assert.True(Until(() => IcCommonUIManager.Instance.HeroUiManage != null));
			Frames(2);
		}

		/// <summary>Selects the hero with this type in the hero window's list (its slot's click).</summary>
		static void SelectInHeroWindow(int typeId)
		{
			for (int i = 0; i < 4; ++i)
			{
				GameObject slot = GameObject.Find(HERO + "heroes/h" + i + "/slot");
				if (slot != null && slot.GetComponent<IcSlot>().ServedObj == Hero(typeId))
				{
					Click(HERO + "heroes/h" + i + "/slot");
					return;
				}
			}
			Assert.Fail("hero " + typeId + " not in the list");
		}

		[Fact]
		public void RecruitListsTavernAndOwnedHeroesAndARecruitJoinsTheOwnedOnes()
		{
			Enter();
			OpenHeroes();
			Assert.Equal(Hero(SWORDSMAN).GetName(), Text(HEROES + "heroes/grid/hero_2001/name"));
			// Every type the role table lets a player recruit is in the tavern; the one owned has no recruit button.
			foreach (IcRoleInfo type in CGameWorld.GetRoleManager().GetAllZhaoMuJiang())
				Assert.Equal(type.GetName(), Text(HEROES + "tavern/grid/tavern_" + type.GetTypeId() + "/name"));
			Assert.False(Active(HEROES + "tavern/grid/tavern_2001/recruit"));

			// The recruit takes the debris the role table asks of its type.
			int need = CGameWorld.GetRoleManager().GetAllZhaoMuJiang().First(t => t.GetTypeId() == ARCHER).GetNeedDebrisNumByStar(-1);
			SetDebris(ARCHER_DEBRIS, need + 2);
			Click(HEROES + "tavern/grid/tavern_2002/recruit");
			Assert.True(Until(() => Active(HEROES + "heroes/grid/hero_2002")));
			Assert.Equal(ServerHero(ARCHER).DataId, Hero(ARCHER).m_iDataId);
			Assert.Equal(2, CGameWorld.GetDebrisManage().GetDebrisCount(ARCHER_DEBRIS));
			Assert.Equal(Hero(ARCHER).GetName(), Text(HEROES + "second/name"));
			Assert.False(Active(HEROES + "tavern/grid/tavern_2002/recruit"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AttributeWindowShowsTheHeroAndBreaksDownOnlyOneOutOfTheFormation()
		{
			Enter();
			OpenHeroes();
			SetDebris(ARCHER_DEBRIS, 30);
			Click(HEROES + "tavern/grid/tavern_2002/recruit");
			Assert.True(Until(() => Active(HEROES + "heroes/grid/hero_2002")));
			Click(HEROES + "heroes/grid/hero_2001");
			Assert.True(Until(() => Shown("attributepanel")));
			Assert.False(Shown("zhaohuanpanel"));

			IcRole swordsman = Hero(SWORDSMAN);
			Assert.Equal(swordsman.GetZhanLi().ToString(), Text(ATTR + "info/role/power"));
			Assert.Equal(string.Format("0/{0}", swordsman.GetNeedDebrisNumByStar(true)), Text(ATTR + "info/role/debris/count"));
			Click(ATTR + "buttons/attr");
			Assert.Equal(swordsman.GetValidAttr(CRoleDefine.ATTR_MAX_HP).ToString(), Text(ATTR + "panels/attr/attrs/a0"));

			// The formation hero is refused by the client; the recruit (next in the list) is broken down for its star's row.
			Click(ATTR + "panels/attr/decompose");
			Assert.True(Until(() => Message(Language.Get("TextFightHeroDis"))));
			Click(ATTR + "buttons/right");
			int gold = CGameWorld.MainRole().GetSaveAttr(SAVE_GOLD);
			stDecomposeInfo award = CGameWorld.GetRoleManager().GetRoleDecompose(0);
			Click(ATTR + "panels/attr/decompose");
			Assert.True(Until(() => Hero(ARCHER) == null));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_GOLD) == gold + award.m_iMoney));
			Assert.Null(ServerHero(ARCHER));

			Click(ATTR + "buttons/close");
			Assert.True(Until(() => Shown("zhaohuanpanel")));
			Assert.False(Active(HEROES + "heroes/grid/hero_2002"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AttributeWindowRaisesAStarWithDebrisAndAdvancesWithItsMaterials()
		{
			Enter();
			OpenHeroes();
			Click(HEROES + "heroes/grid/hero_2001");
			IcRole swordsman = Hero(SWORDSMAN);
			int need = swordsman.GetNeedDebrisNumByStar(true);

			// Too few debris: the debris sources open instead of a request.
			Click(ATTR + "buttons/shengxing");
			Assert.True(Active(ATTR + "suipian"));
			Assert.Equal(0, swordsman.GetAttr(CRoleDefine.ATTR_STAR));
			Click(ATTR + "suipian/close");

			SetDebris(HERO_DEBRIS, need + 3);
			Click(ATTR + "buttons/attr");
			int hp = swordsman.GetValidAttr(CRoleDefine.ATTR_MAX_HP);
			Click(ATTR + "buttons/shengxing");
			Assert.True(Until(() => swordsman.GetAttr(CRoleDefine.ATTR_STAR) == 1));
			Assert.True(Until(() => CGameWorld.GetDebrisManage().GetDebrisCount(HERO_DEBRIS) == 3));
			int gain = swordsman.GetValidAttr(CRoleDefine.ATTR_MAX_HP) - hp;
			Assert.Equal(hp * CGameWorld.GetRoleManager().GetStarAddPercent(1) / 100, gain);
			Assert.Contains(string.Format("+{0}", gain), Text(ATTR + "lvlTwo/shengXingPanel(Clone)/attrs"));
			// The window counts the debris left against the next star's need.
			Assert.True(Until(() => Text(ATTR + "info/role/debris/count") == string.Format("3/{0}", swordsman.GetNeedDebrisNumByStar(true))));

			// The advance: refused by the client while short, then done with the quality row's level, gold and materials.
			int quality = swordsman.GetAttr(CRoleDefine.ATTR_QUALITY);
			stQualityLvlInfo row = CGameWorld.GetRoleManager().GetQualityLvl(quality);
			Click(ATTR + "buttons/jinjie");
			Assert.Equal(string.Format("{0} -> {1}", quality, quality + 1), Text(ATTR + "lvlTwo/jinjiepanel(Clone)/quality"));
			Click(ATTR + "lvlTwo/jinjiepanel(Clone)/advance");
			Assert.True(Until(() => Message(Language.Get("TextCanNotJinJie"))));
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_LEVEL, row.m_iOpenLvl);
			SetSave(SAVE_GOLD, row.m_iNeedMoney + 5);
			SetDebris(row.m_iItemId[0], row.m_iItemNum[0]);
			SetDebris(row.m_iItemId[1], row.m_iItemNum[1] + 1);
			Click(ATTR + "lvlTwo/jinjiepanel(Clone)/advance");
			Assert.True(Until(() => swordsman.GetAttr(CRoleDefine.ATTR_QUALITY) == quality + 1));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_GOLD) == 5));
			Assert.Equal(0, CGameWorld.GetDebrisManage().GetDebrisCount(row.m_iItemId[0]));
			Assert.Equal(1, CGameWorld.GetDebrisManage().GetDebrisCount(row.m_iItemId[1]));
			Assert.True(Until(() => Text(ATTR + "lvlTwo/jinjiepanel(Clone)/quality") == string.Format("{0} -> {1}", quality + 1, quality + 2)));

			// The quality table's row opens a skill (112): the hero learns it and the skill popup shows it, which its close hides.
			CBaseSkill opened = CGameWorld.GetSkillManager().FindSkill(112);
			Assert.True(Until(() => Text(ATTR + "lvlTwo/jinjiepanel(Clone)/skill/name") == opened.GetName()));
			Assert.Equal(1, swordsman.FindSkill(112).m_iLevel);
			Assert.Equal(opened.GetCurInfo(), Text(ATTR + "lvlTwo/jinjiepanel(Clone)/skill/desc"));
			Frames(8);
			Click(ATTR + "lvlTwo/jinjiepanel(Clone)/skill/close");
			Assert.True(Until(() => !Active(ATTR + "lvlTwo/jinjiepanel(Clone)/skill")));

			// A material that is short (the soul stage's call): where to get it, here the mall only.
			stMaterialDefault source = CGameWorld.GetItemManager().GetMaterialDefault(1001);
			IcCommonUIManager.Instance.AttributePanelManage.SetDefaultTip(1001);
			Frames(2);
			Assert.Equal(source.GetTip(), Text(ATTR + "lvlTwo/materialdefault(Clone)/tip"));
			Assert.True(source.m_iActivityId < 0 && source.m_iMallId >= 0);
			Assert.False(Active(ATTR + "lvlTwo/materialdefault(Clone)/activity"));
			Assert.True(Active(ATTR + "lvlTwo/materialdefault(Clone)/mall"));
			Click(ATTR + "lvlTwo/materialdefault(Clone)/close");
			Assert.False(Active(ATTR + "lvlTwo/materialdefault(Clone)"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void HeroWindowLearnsASkillLevelForSkillPointsAndGold()
		{
			Enter();
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_LEVEL, 5);
			OpenHeroWindow();
			SelectInHeroWindow(SWORDSMAN);
			// The selected hero's worn items (none: each place shows its name).
			Assert.Equal(string.Format("Lv.{0} {1}", 5, Hero(SWORDSMAN).GetName()), Text(HERO + "items/name"));
			Assert.Equal(Language.Get("EquipPart_0"), Text(HERO + "items/slots/slot(Clone)/root/empty/text"));
			Transform worn = GameObject.Find(HERO + "items/slots").transform;
			Assert.Equal(9, worn.childCount);
			Assert.Equal(Language.Get("EquipPart_8"), worn.GetChild(8).Find("root/empty/text").GetComponent<UILabel>().text);
			CBaseSkill skill = Hero(SWORDSMAN).FindSkill(101);
			Assert.Equal(Text(HERO + "skills/list/s0/name"), skill.GetName());
			// No skill points yet: the learn button is off.
			Assert.False(GameObject.Find(HERO + "skills/learn").GetComponent<UIButton>().isEnabled);

			SetSave(SAVE_SKILL_POINTS, 3);
			Click(HERO + "skills/list/s0");
			int cost = 1 * 2 * skill.m_pAttrInfo.GetLevelInfo(1, (int)ESkillLevelInfo.eSkill_MoneyCoefficient);
			Assert.True(GameObject.Find(HERO + "skills/learn").GetComponent<UIButton>().isEnabled);
			Click(HERO + "skills/learn");
			Assert.True(Until(() => Hero(SWORDSMAN).FindSkill(101).m_iLevel == 2));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_GOLD) == 1000 - cost));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_SKILL_POINTS) == 2));
			Assert.Equal(2, ServerHero(SWORDSMAN).Skills[101]);
			Click(HERO + "skills/list/s0");
			Assert.Equal("Lv2", Text(HERO + "skills/list/s0/level"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void HeroWindowRaisesThePlayersOwnSkillAsAHeros()
		{
			Enter(20);
			// The window selects the player's own character first; its type's skill comes after the map's load.
			IcPlayer player = CGameWorld.MainRole();
			Assert.True(Until(() => player.FindSkill(101) != null));
			SetSave(SAVE_SKILL_POINTS, 5);
			OpenHeroWindow();
			Click(HERO + "skills/list/s0");
			Assert.Equal(string.Format(Language.Get("FormatNextLvl"), player.FindSkill(101).GetName(), 2), Text(HERO + "skills/next/level"));
			int cost = 1 * 2 * player.FindSkill(101).m_pAttrInfo.GetLevelInfo(1, (int)ESkillLevelInfo.eSkill_MoneyCoefficient);
			Click(HERO + "skills/learn");
			Assert.True(Until(() => player.FindSkill(101).m_iLevel == 2));
			Assert.True(Until(() => player.GetSaveAttr(SAVE_GOLD) == 1000 - cost && player.GetSaveAttr(SAVE_SKILL_POINTS) == 4));
			Assert.Equal(2, ServerRole.Skills[101]);
			// The answer draws the open window anew.
			Assert.Equal("Lv2", Text(HERO + "skills/list/s0/level"));
			Assert.Equal(string.Format("{0}：{1}/{2}", Language.Get("SkillPoint"), 4, 10), Text(HERO + "skills/points"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void HeroWindowSoulLevelRisesForMapStarsAndGoldAndAddsItsAttributes()
		{
			Enter(20);
			// The window selects the player's own character first: its soul rises as a hero's does.
			OpenHeroWindow();
			IcRole role = CGameWorld.MainRole();
			IcAffectManger affect = CGameWorld.GetAffectManger();
			string activate = HERO + "tabs/zhuhun/stages/zhuhundisplay(Clone)/next/activate";
			// No map stars: refused by the client.
			Click(activate);
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_MapStar))));

			SetSave(SAVE_MAP_STARS, (int)affect.GetZhuHunNeedCount(1) + 2);
			SetSave(SAVE_GOLD, (int)affect.GetZhuHunNeedMoney(1) + 7);
			int hp = role.GetValidAttr(CRoleDefine.ATTR_MAX_HP);
			Frames(6);
			Click(activate);
			Assert.True(Until(() => role.GetAttr(CRoleDefine.ATTR_ZHUHUN_LEVEL) == 1));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_GOLD) == 7));
			Assert.Equal(2, CGameWorld.MainRole().GetSaveAttr(SAVE_MAP_STARS));
			int metier = role.GetAttr(CRoleDefine.ATTR_METIER);
			// The answer, after the new level, draws the window again.
			Assert.True(Until(() => (Text(HERO + "tabs/zhuhun/adds/hp") ?? "").EndsWith("+" + affect.GetZhuHunAffect(metier, 1).iHpAugm)));
			Assert.Equal(hp + affect.GetZhuHunAffect(metier, 1).iHpAugm - affect.GetZhuHunAffect(metier, 0).iHpAugm, role.GetValidAttr(CRoleDefine.ATTR_MAX_HP));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void HeroWindowFavourItemsFillFavourLevelsUpToTheHeroLevel()
		{
			// The favour window opens at level 10; the hero stays at level 1, the favour level's cap.
			Enter(10);
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_LEVEL, 1);
			int fill = CGameWorld.GetRoleManager().GetFavorExe(0);
			int each = CGameWorld.GetItemManager().Search(FAVOUR_ITEM).m_iVNum0;
			int items = fill / each + 1;
			GiveItems(FAVOUR_ITEM, items);
			OpenHeroWindow(EMaterialDefault.EMD_RoleMeiLi);
			SelectInHeroWindow(SWORDSMAN);
			IcRole swordsman = Hero(SWORDSMAN);
			for (int i = 0; i < items - 1; ++i)
			{
				Click(HERO + "tabs/friendly/items/slot(Clone)");
				int left = items - 1 - i;
				Assert.True(Until(() => CGameWorld.MainRole().GetBackPack().Count(FAVOUR_ITEM) == left));
				Frames(2);
			}
			Assert.True(Until(() => swordsman.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL) == 1));
			Assert.Equal((items - 1) * each - fill, swordsman.GetAttr(CRoleDefine.ATTR_FAVOR_ACTIVE));
			Assert.True(Until(() => Text(HERO + "tabs/friendly/exp/value") == string.Format("{0}/{1}", (items - 1) * each - fill, CGameWorld.GetRoleManager().GetFavorExe(1))));
			// The favour level has reached the hero's level (1): the next item is refused by the client.
			Click(HERO + "tabs/friendly/items/slot(Clone)");
			Assert.True(Until(() => Message(Language.Get("Favor_Level_Limit"))));
			Assert.Equal(1, CGameWorld.MainRole().GetBackPack().Count(FAVOUR_ITEM));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AidesAreShownByCategory()
		{
			Enter();
			Click(CITY + "menu/others/helper");
			Assert.True(Until(() => Shown("aidepanel")));
			Assert.True(Active(AIDE + "vip"));
			Click(AIDE + "tabs/exp");
			List<stAideInfo> aides = CGameWorld.GetItemManager().GetCategoryAides((int)EAideType.EAT_ViaExp);
			Transform list = GameObject.Find(AIDE + "list").transform;
			Assert.Equal(aides.Count, list.childCount);
			Assert.Equal(aides.Select(a => a.GetName()), list.Cast<Transform>().Select(t => t.Find("name").GetComponent<UILabel>().text));
			Assert.False(Active(AIDE + "vip"));
			Click(AIDE + "close");
			Assert.True(Until(() => !Shown("aidepanel")));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void MilitaryRankListsTheRanksAndRaisesItsOpenSkillForExploitAndGold()
		{
			Enter();
			OpenHeroes();
			Click(HEROES + "rank");
			Assert.True(Until(() => Shown("junxianPanel")));
			CRoleManager roles = CGameWorld.GetRoleManager();
			Assert.Equal(roles.FindJunXian(1).GetName(), Text(RANK + "role/rank"));
			Assert.Equal(roles.FindJunXian(2).iNeedShengWang.ToString(), Text(RANK + "role/needReputation"));
			Click(RANK + "list");
			Assert.Equal(CRoleDefine.MAX_JUNXIAN_NUM, GameObject.Find(RANK + "ranks/grid").transform.childCount);
			Click(RANK + "ranks/close");

			CBaseSkill skill = CGameWorld.GetSkillManager().FindSkill(roles.m_pJunXianSkill[0]);
			int exploit = skill.GetSkillInfo().GetLevelInfo(1, (int)ESkillLevelInfo.ESLI_NowZhanXun) * 95 / 100;
			Assert.Equal(exploit.ToString(), Text(RANK + "details/open/exploit"));
			Click(RANK + "details/open/up");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_ZhanXun))));

			SetSave(SAVE_EXPLOIT, exploit + 4);
			Click(RANK + "details/open/up");
			Assert.True(Until(() => CGameWorld.MainRole().GetJunXianSkillLvl(0) == 1));
			Assert.True(Until(() => CGameWorld.MainRole().GetSaveAttr(SAVE_EXPLOIT) == 4));
			Assert.Equal(1, ServerRole.SaveAttrs[SAVE_RANK_SKILL]);
			Assert.True(Until(() => Text(RANK + "details/now/level") == string.Format(Language.Get("FormatJunXianSkill"), 1)));
			// Slot 1's skill opens at a higher rank: locked.
			Click(RANK + "skills/s1");
			Assert.True(Active(RANK + "details/locked"));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void SkillLevelUpNeedsTheHeroLevelPointsAndGoldAndStopsAtTheSkillsTopLevel()
		{
			Enter();
			OpenHeroWindow();
			SelectInHeroWindow(SWORDSMAN);
			UIButton learn = GameObject.Find(HERO + "skills/learn").GetComponent<UIButton>();
			CBaseSkill skill = Hero(SWORDSMAN).FindSkill(102);
			int coefficient = skill.m_pAttrInfo.GetLevelInfo(1, (int)ESkillLevelInfo.eSkill_MoneyCoefficient);
			SetSave(SAVE_SKILL_POINTS, 1);

			// Level 1 of the hero: the skill's next level (2) is above it.
			Click(HERO + "skills/list/s1");
			Assert.False(learn.isEnabled);
			Assert.Equal(string.Format(Language.Get("FormatNeedHeroLvl"), IcColorDB.GetColorFormatStr(IcColorDB.red, "2")), Text(HERO + "skills/next/need"));
			// The hero's level is enough, the gold is not: level x (level + 1) x coefficient.
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_LEVEL, 5);
			SetSave(SAVE_GOLD, 2 * coefficient - 1);
			Click(HERO + "skills/list/s1");
			Assert.False(learn.isEnabled);
			Assert.Equal(string.Format(CItemDefine.GetAwardTypeString(EAwardType.eAward_Money), IcColorDB.GetColorFormatStr(IcColorDB.red, (2 * coefficient).ToString())), Text(HERO + "skills/money"));
			SetSave(SAVE_GOLD, 2 * coefficient);
			Click(HERO + "skills/list/s1");
			Assert.True(learn.isEnabled);
			// No point left after one level: the next is refused though the gold suffices.
			Click(HERO + "skills/learn");
			Assert.True(Until(() => Hero(SWORDSMAN).FindSkill(102).m_iLevel == 2));
			SetSave(SAVE_GOLD, 100000);
			Click(HERO + "skills/list/s1");
			Assert.False(learn.isEnabled);
			Assert.Equal(string.Format(Language.Get("FormatNeedSkill"), IcColorDB.GetColorFormatStr(IcColorDB.red, "1")), Text(HERO + "skills/next/points"));

			// Skill 111 has one level: at its top there is no next level and nothing to learn.
			SetSave(SAVE_SKILL_POINTS, 5);
			Click(HERO + "skills/list/s2");
			Assert.Equal(1, Hero(SWORDSMAN).FindSkill(111).m_pAttrInfo.m_iMaxLevel);
			Assert.False(Active(HERO + "skills/next"));
			Assert.False(learn.isEnabled);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void RefusedRequestsShowTheirReasonAndChangeNothing()
		{
			Enter(20);
			// A type the role has is not recruited again (the server's answer; the tavern hides its button).
			Assert.True(CGameWorld.GetRoleManager().SendAddServant((short)SWORDSMAN));
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Fail))));
			Assert.Single(CGameWorld.MainRole().GetServantRoleList(false));

			// A star at the top is refused, whatever debris there are.
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_STAR, IcRoleInfo.MAX_STAR);
			SetDebris(HERO_DEBRIS, 500);
			OpenHeroes();
			Click(HEROES + "heroes/grid/hero_2001");
			Assert.Equal(Language.Get("TextFullStar"), Text(ATTR + "info/role/debris/count"));
			Click(ATTR + "buttons/shengxing");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullStar))));
			Assert.Equal(500, CGameWorld.GetDebrisManage().GetDebrisCount(HERO_DEBRIS));
			Assert.Equal(IcRoleInfo.MAX_STAR, ServerHero(SWORDSMAN).Attrs[CRoleDefine.ATTR_STAR]);
			Click(ATTR + "buttons/close");

			// The soul level stops at the hero's level, refused by the client before the server.
			SetSave(SAVE_MAP_STARS, 10);
			SetSave(SAVE_GOLD, 100000);
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_ZHUHUN_LEVEL, 1);
			SetHeroAttr(SWORDSMAN, CRoleDefine.ATTR_LEVEL, 1);
			OpenHeroWindow();
			SelectInHeroWindow(SWORDSMAN);
			Click(HERO + "tabs/zhuhun/stages/zhuhundisplay(Clone)#2/next/activate");
			Assert.True(Until(() => Message(Language.GetToClientMsg(EToClientMsg.Msg_Err_MaxLvl))));
			Assert.Equal(1, ServerHero(SWORDSMAN).Attrs[CRoleDefine.ATTR_ZHUHUN_LEVEL]);
			Assert.Equal(10, CGameWorld.MainRole().GetSaveAttr(SAVE_MAP_STARS));
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	// The skill rules the fights and skill lists rest on: CBaseMagic.UseSkillTaget (revive, damage, refusals) and
	// CompByCoolDown (longest cool-down first).
	public class SkillRuleHeroTests : SceneTest
	{
		static IcRole NewRole(int typeId, long id, int hp)
		{
			IcRole role = CGameWorld.GetRoleManager().CreateRole(typeId, id, false, true, true);
			role.SetAttr(CRoleDefine.ATTR_HP, hp);
			return role;
		}

		static CBaseMagic Magic(int skillId)
		{
			CBaseSkill type = CGameWorld.GetSkillManager().FindSkill(skillId);
			return new CBaseMagic { m_pAttrInfo = type.m_pAttrInfo, m_iTypeId = skillId, m_iLevel = 1 };
		}

		[Fact]
		public void UseSkillTagetRevivesOnlyTheDeadHitsTheLivingAndRefusesADeadCaster()
		{
			StartGame();
			IcRole caster = NewRole(2003, 90001, 300);
			IcRole target = NewRole(2001, 90002, 0);
			int maxHp = target.GetAttr(CRoleDefine.ATTR_MAX_HP);
			CBaseMagic revive = Magic(112);
			int rate = revive.GetValidAttr(9);

			// Revive: a dead target lives again with its share of max hp, even from a dead caster; a living one is refused.
			caster.SetAttr(CRoleDefine.ATTR_HP, 0);
			Assert.Equal(0, revive.UseSkillTaget(caster, target));
			Assert.Equal(maxHp * rate / 1000, target.GetAttr(CRoleDefine.ATTR_HP));
			Assert.Equal(-1, revive.UseSkillTaget(caster, target));
			Assert.Equal(-1, revive.UseSkillTaget(null, target));

			// A dead caster's plain skill does nothing.
			CBaseMagic arrows = Magic(103);
			int before = target.GetAttr(CRoleDefine.ATTR_HP);
			Assert.Equal(-1, arrows.UseSkillTaget(caster, target));
			Frames(2);
			Assert.Equal(before, target.GetAttr(CRoleDefine.ATTR_HP));

			// A living caster hits (at least 1 hp, the attacks being 0 here) and takes its hp back on use.
			caster.SetAttr(CRoleDefine.ATTR_HP, 100);
			Assert.Equal(0, arrows.UseSkillTaget(caster, target));
			Frames(2);
			Assert.Equal(before - 1, target.GetAttr(CRoleDefine.ATTR_HP));
			Assert.Equal(100 + arrows.GetValidAttr(CBaseSkill.ATTR_ADD_LIFE), caster.GetAttr(CRoleDefine.ATTR_HP));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void CompByCoolDownPutsTheLongestCoolDownFirstAndNullsLast()
		{
			StartGame();
			CSkillManager skills = CGameWorld.GetSkillManager();
			var list = new List<CBaseSkill> { skills.FindSkill(101), null, skills.FindSkill(112), skills.FindSkill(102), skills.FindSkill(103) };
			list.Sort(new CompByCoolDown());
			Assert.Equal(new[] { 112, 103, 102, 101 }, list.Take(4).Select(s => s.m_iTypeId));
			Assert.Null(list[4]);
			Assert.True(list.Take(4).Zip(list.Skip(1).Take(3), (a, b) => a.GetCoolDown() >= b.GetCoolDown()).All(x => x));
		}
	}
}
