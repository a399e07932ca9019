using System;
using System.Linq;
using System.Text;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using Xunit;

namespace BoardKings.Tests
{
	// Analytics in the running program, as BKGameContext binds them.
	public class AnalyticsTests
	{
		private const string Sent = "MixPanel Event Sent ";

		// The game's analytics manager as BKGameContext binds it, with the program's configuration (Mock: the log sender):
		// events are batched by five, serialized as Mixpanel track events and handed to the sender, which only logs them.
		[Fact]
		public void AnalyticsEventsAreBatchedSerializedAndHandedToTheLogSender()
		{
			var run = GameRun.Start(1);
			var analytics = run.Get<IBKAnalyticsManager>();

			for (int i = 0; i < 4; i++) analytics.SendAnonymousEvent(new BKAnalyticsEventPiggyBankLand(coinsEarned: 100 + i, triggeredBy: "Dice"));
			Assert.DoesNotContain(run.Log, line => line.Contains(Sent));

			analytics.SendAnonymousEvent(new BKAnalyticsEventPiggyBankLand(coinsEarned: 104, triggeredBy: "Dice"));
			var sent = run.Log.Where(line => line.Contains(Sent)).ToList();
			Assert.Equal(5, sent.Count);
			string json = Encoding.UTF8.GetString(Convert.FromBase64String(sent[4].Substring(sent[4].IndexOf(Sent) + Sent.Length)));
			Assert.Contains("\"PiggyBank_Land\"", json);
			Assert.Contains("104", json);
		}
	}
}
