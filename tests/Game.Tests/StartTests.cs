/*
 * Checks the client's start through SceneTest's StartGame: a normal start that reaches the login
 * window, and how tables or config swapped in through UseResourcesWith make their loaders fail or
 * stop the start.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : SceneTest
	{
		[Fact]
		public void FreshStartRunsInitAndReachesTheLoginWindow()
		{
			CGameWorld world = StartGame();
			Assert.True(world.init);
			Assert.Same(world, CGameWorld.GetApp());
			Assert.NotNull(CGameWorld.MainRole());
			Assert.Equal("127.0.0.1", CGameWorld.IP);
			LorviVanManager ui = CGameWorld.GetUIManager();
			Assert.True(ui.IsWindowShow("loginAccountInput"));
			// The resource update window that ran the start is gone with the switch to the login set.
			Assert.False(ui.IsHasWindow("resourceUpdatePanel"));
			Assert.Contains("window loginAccountInput", Commands.Show());
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void MalformedTableFailsItsLoadAndStopsTheStartBeforeLogin()
		{
			// With this tips table, IcRuleConfig's load fails, as the next assert shows, and the
			// start stops there: init stays false and the resource update window stays up.
			UseResourcesWith("otherdata/attrres/loading_tips.csv", "tips\nyinku,2\n1,29,2,1\n");
			CGameWorld world = StartGame();
			Assert.False(new IcRuleConfig().Load());
			Assert.False(world.init);
			Assert.False(CGameWorld.GetUIManager().IsHasWindow("loginAccountInput"));
			Assert.True(CGameWorld.GetUIManager().IsWindowShow("resourceUpdatePanel"));
		}

		[Fact]
		public void AffectTablesNeedTheirFullRowCount()
		{
			StartGame();
			Assert.True(new IcAffectManger().Load());
			// The second line gives 150 but only one data row follows, so this load must fail.
			UseResourcesWith("otherdata/attrres/zhuhun_up.csv", "zhuhun up\nyinku,150\n0,1,1\n");
			Assert.False(new IcAffectManger().Load());
		}

		[Fact]
		public void GameConfigPointsTheReportAddressAtItsSettingOrNowhere()
		{
			StartGame();
			Assert.Equal("127.0.0.1", CGameWorld.IP);
			Assert.Equal("local", CGameWorld.GetGameConfig().GetCurConfig().m_strUrlArea);
			// After a reload of unparsable config, IP is left null and keeps no earlier value.
			UseResourcesWith("otherdata/config/gameconfig.json", "{ not json");
			new IcGameConfig().Load();
			Assert.Null(CGameWorld.IP);
		}
	}
}
