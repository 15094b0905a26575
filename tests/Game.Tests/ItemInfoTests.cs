using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The item-information job: an item in a slot, a click, what the information window shows and where
	// its sources lead; then the slot's award kinds and an owned item read from the server's data.
	public class ItemInfoTests : SceneTest
	{
		static IcSlot SlotWith(IcSlotObject served)
		{
			GameObject go = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, Resources.Load("prefab/slot"));
			IcSlot slot = go.GetComponent<IcSlot>();
			slot.ServedObj = served;
			return slot;
		}

		static IcEquipItemInfoUi OpenInfo(CIsItem item)
		{
			SlotWith(item).gameObject.SendMessage("OnClick");
			Frames(2);
			return IcCommonUIManager.Instance.GetComponentInChildren<IcEquipItemInfoUi>();
		}

		static string Label(Component root, string path)
		{
			return root.transform.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void ClickOnASuitPieceShowsItsNameAttributesSuitAndSourcesAndASourceLeadsToItsWindow()
		{
			StartGame();
			CIsItem blade = CGameWorld.GetItemManager().Search(3001);
			IcEquipItemInfoUi info = OpenInfo(blade);

			Assert.Equal(blade.QualityName, Label(info, "normal/info/name"));
			Assert.Equal(CRoleDefine.GetRoleAttrString(blade.m_iRoleAttr1), Label(info, "normal/info/attrName0"));
			Assert.Equal("+" + blade.m_iAttrNum1, Label(info, "normal/info/attr0"));

			// The suit: its name, a slot for each of its four positions and the bonus for two pieces.
			Transform suit = info.transform.Find("taozhuang");
			Assert.True(suit.gameObject.activeSelf);
			Assert.Equal(blade.m_pTaoZhuang.GetName(), Label(info, "taozhuang/name"));
			Assert.Equal(4, suit.Find("items").childCount);
			CIsAttrData bonus = blade.m_pTaoZhuang.m_pInfo[0];
			Assert.Equal(string.Format("{0} + {1}", CRoleDefine.GetRoleAttrString(bonus.m_iIndex), bonus.m_iValid), Label(info, "taozhuang/pro0"));

			// Sources "2001;0;6": a map (normal difficulty, not open while it has no star), the black market, the mall.
			info.transform.Find("normal/buttons/chuchu").gameObject.SendMessage("OnClick");
			Assert.Equal("2001;0;6", blade.ChuChuDescribe);
			Assert.EndsWith(Language.Get("TextNormal") + " " + Language.Get("TextNoOpen"), Label(info, "chuchu/row0/label"));
			Assert.Equal(Language.Get("TextHeishiDuihuan"), Label(info, "chuchu/row1/label"));
			Assert.Equal(Language.Get("Hero_Mall"), Label(info, "chuchu/row2/label"));

			// "Go" on the mall closes the information and opens the shop.
			info.transform.Find("chuchu/row2").gameObject.SendMessage("OnClick");
			Frames(2);
			Assert.True(CGameWorld.GetUIManager().IsHasWindow("shoppanel"));
			Assert.Null(IcCommonUIManager.Instance.GetComponentInChildren<IcEquipItemInfoUi>());
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AnItemWithNoSuitAndNoSourcesShowsNeither()
		{
			StartGame();
			CIsItem armor = CGameWorld.GetItemManager().Search(2002);
			Assert.Null(armor.m_pTaoZhuang);
			IcEquipItemInfoUi info = OpenInfo(armor);
			Assert.False(info.transform.Find("taozhuang").gameObject.activeSelf);
			info.transform.Find("normal/buttons/chuchu").gameObject.SendMessage("OnClick");
			for (int i = 0; i < 3; i++)
				Assert.False(info.transform.Find("chuchu/row" + i).gameObject.activeSelf);
		}

		[Fact]
		public void SlotShowsEachAwardKindAndRefusesWhatItCannotShow()
		{
			StartGame();
			IcSlot slot = SlotWith(null);
			UISprite icon = slot.transform.Find("root/icon").GetComponent<UISprite>();
			GameObject empty = slot.transform.Find("root/empty").gameObject;

			// A fixed award: its own icon, the count and its name.
			Assert.True(slot.SetAwardSlot(EAwardType.eAward_Money, 500, true));
			Assert.Equal("item_038", icon.spriteName);
			Assert.Equal("500", Label(slot, "root/num"));
			Assert.Equal(Language.Get("Gold"), slot.Name);
			Assert.True(slot.SetAwardSlot(EAwardType.eAward_TiLi, 5));
			Assert.Equal("item_032", icon.spriteName);

			// Minus an item id: that item, named in its quality's colour.
			Assert.True(slot.SetAwardSlot((EAwardType)(-2001), 2, true));
			Assert.Same(CGameWorld.GetItemManager().Search(2001), slot.ServedObj);
			Assert.Equal(CGameWorld.GetItemManager().Search(2001).QualityName, slot.Name);

			// A hero: the count is its role type.
			Assert.True(slot.SetAwardSlot(EAwardType.eAward_Hero, 2001));
			Assert.Same(CGameWorld.GetRoleManager().FindCreatureTP(2001), slot.ServedObj);

			// No type, a type past the last, a negative count, an unknown item or hero: refused, the slot empty.
			Assert.False(slot.SetAwardSlot((EAwardType)0, 1));
			Assert.False(slot.SetAwardSlot((EAwardType)17, 1));
			Assert.False(slot.SetAwardSlot(EAwardType.eAward_Money, -1));
			Assert.False(slot.SetAwardSlot((EAwardType)(-9999), 1));
			Assert.False(slot.SetAwardSlot(EAwardType.eAward_Hero, 9999));
			Assert.True(empty.activeSelf);
			Assert.False(icon.enabled);
		}

		[Fact]
		public void OwnedEquipmentReadFromTheServerShowsItsLevelAndRolledAttribute()
		{
			StartGame();
			// Item 2001 as the server sends it: level 3, attack 46, defence 0, growths 200 and 0, polishing 0,
			// ming ke 1, one end attribute (object attribute 1, value 12).
			CG_CmdPacket packet = new CG_CmdPacket();
			packet.WriteShort(2001);
			packet.WriteByte(3);
			packet.WriteInt(46);
			packet.WriteInt(0);
			packet.WriteShort(200);
			packet.WriteShort(0);
			packet.WriteInt(0);
			packet.WriteShort(1);
			packet.WriteByte(1);
			packet.WriteShort(1);
			packet.WriteInt(12);
			CIsObject obj = new CIsObject();
			Assert.True(obj.ReadDataInfo(packet));

			CIsItem item = obj.QueryItem();
			Assert.Equal(2001, item.m_iItemID);
			Assert.Equal(3, obj.QueryData().GetAttr(1));
			Assert.Equal(1, obj.QueryData().m_iCountEndAttr);
			int weight = CRoleManager.g_oZhanLiFen[item.m_iRoleAttr1];
			int endWeight = CRoleManager.g_oZhanLiFen[CGameWorld.GetItemManager().FindObjectAttr(1).m_iIndex];
			Assert.Equal(46 * weight / 10 + 12 * endWeight / 10, obj.GetZhanLi());

			IcSlot slot = SlotWith(obj);
			Assert.Equal("+3", Label(slot, "root/item/strengthBg/level"));

			// An unknown item id reads nothing more and fails.
			CG_CmdPacket unknown = new CG_CmdPacket();
			unknown.WriteShort(9999);
			Assert.False(new CIsObject().ReadDataInfo(unknown));
		}
	}
}
