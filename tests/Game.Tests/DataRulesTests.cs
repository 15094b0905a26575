using Xunit;

namespace Game.Tests
{
	public class DataRulesTests
	{
		// Every award table counts slots the same way: a negative type matches all negative slots,
		// 0 is an empty slot and never counts, any other type matches exactly.
		[Fact]
		public void AwardCountersMatchNegativeAsGroupAndNeverCountEmptySlots()
		{
			var online = new stOnlineGift { iAwardId = new[] { -2, -5, 7 } };
			var day = new stDayAward { m_iAwardType = new[] { -2, -5, 7 } };
			var level = new stLevelAward { m_iAwardType = new[] { -2, -5, 7 } };
			var vip = new stVipLvlPkg { m_iItemType = new[] { -2, 0, -5, 7 } };
			var consume = new stConsumeAwardData { iAwardId = new[] { -2, -5, 7 } };
			var hot = new stHotSellingBonusData { iAwardId = new[] { -2, 0, -5, 7 } };
			System.Func<int, int>[] counters =
			{
				online.GetItemTypeCount, day.GetAwardTypeCount, level.GetAwardTypeCount,
				vip.GetItemTypeCount, consume.GetItemTypeCount, hot.GetItemTypeCount,
			};
			foreach (var count in counters)
			{
				Assert.Equal(2, count(-1));
				Assert.Equal(1, count(7));
				Assert.Equal(0, count(3));
				Assert.Equal(0, count(0));
			}
			Assert.Equal(0, new stDayAward().GetAwardTypeCount(0));
		}

		[Fact]
		public void UnescapeXmlRestoresAmpersandLast()
		{
			Assert.Equal("&lt;b&gt; \"x\" 'y' <z>", "&amp;lt;b&amp;gt; &quot;x&quot; &apos;y&apos; &lt;z&gt;".UnescapeXML());
			Assert.Null(((string)null).UnescapeXML());
			Assert.Equal("", "".UnescapeXML());
		}
	}
}
