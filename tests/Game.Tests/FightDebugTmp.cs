using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class FightDebugTmp : WayInTest
	{
		readonly ITestOutputHelper o;
		public FightDebugTmp(ITestOutputHelper o) { this.o = o; }
		const string MAP = "UIRoot/Camera/anchor_center/worldmapui/worldmapui(Clone)/";
		const string FIGHT = "UIRoot/Camera/anchor_center/fightUI/fightUI(Clone)/";
		[Fact]
		public void Debug()
		{
			OpenLogin();
			EnterCity("Brave01");
			Commands.Click(CITY + "adventure");
			Until(() => GameObject.Find(MAP + "lands/land1") != null);
			Frames(2);
			Commands.Click(MAP + "lands/land1"); Frames(2);
			Commands.Click(MAP + "land/levels/level0"); Frames(2);
			Commands.Click(MAP + "mapInfo/enter");
			Until(() => GameObject.Find(FIGHT + "heroes/hero0") != null);
			Frames(5);
			var ui = IcCommonUIManager.Instance.FightUIMessageManage;
			o.WriteLine("cur " + (ui.CurrentRole == null ? "null" : ui.CurrentRole.GetTypeId() + " sk " + ui.CurrentRole.GetActiveSkill(0) + " " + (ui.CurrentRole.FindSkill(101) != null)));
			for (int i = 0; i < 3; i++) { var g = GameObject.Find(FIGHT + "skills/skill" + i); o.WriteLine("skill" + i + " " + (g == null ? "hidden" : g.transform.Find("icon").GetComponent<UISprite>().spriteName + " lock " + g.transform.Find("lock").gameObject.activeSelf)); }
			foreach (var e in FrameLoop.Exceptions) o.WriteLine(e.ToString());
		}
	}
}
