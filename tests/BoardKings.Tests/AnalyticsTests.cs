using System;
using System.Linq;
using System.Text;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Serializer;
using MideRel.Analytics;
using MideRel.Configuration.Interfaces;
using Xunit;

namespace BoardKings.Tests
{
	// Analytics (group G8) in the running program, bound as notes/bindings-g8.txt gives them to BKGameContext.
	public class AnalyticsTests
	{
		private const string Sent = "MixPanel Event Sent ";

		// The pipe BKAnalyticsManager sets up for in-session events with the program's configuration (Mock: the log sender):
		// events are batched by five, serialized as Mixpanel track events and handed to the sender, which only logs them.
		[Fact]
		public void AnalyticsEventsAreBatchedSerializedAndHandedToTheLogSender()
		{
			var run = GameRun.Start(1);
			var configuration = run.Get<IConfigurationManager>().GetConfiguration<BKAnalyticsConfiguration>();
			Assert.True(configuration.IsEnabled && configuration.Mock);

			var serializer = new BKMixPanelAnalyticsSerializer();
			serializer.SetSettings("player-key", configuration.MixPanelAppToken);
			var batcher = new AnalyticsEventBatcher();
			batcher.SetupBatcher(new BatcherConfig { MaxBatchSize = 5, MaxBatchTimeout = 10f });
			var manager = new AnalyticsManager();
			manager.AddAnalyticsPipe(batcher, serializer, new LogAnalyticsSender(AnalyticType.MixPanel.ToString()));

			for (int i = 0; i < 4; i++) manager.LogEvent(new BKAnalyticsEventPiggyBankLand(coinsEarned: 100 + i, triggeredBy: "Dice"));
			Assert.DoesNotContain(run.Log, line => line.Contains(Sent));

			manager.LogEvent(new BKAnalyticsEventPiggyBankLand(coinsEarned: 104, triggeredBy: "Dice"));
			var sent = run.Log.Where(line => line.Contains(Sent)).ToList();
			Assert.Equal(5, sent.Count);
			string json = Encoding.UTF8.GetString(Convert.FromBase64String(sent[4].Substring(sent[4].IndexOf(Sent) + Sent.Length)));
			Assert.Contains("\"PiggyBank_Land\"", json);
			Assert.Contains("104", json);
			Assert.Contains("player-key", json);
		}
	}
}
