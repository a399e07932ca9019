using System;
using System.Linq;
using System.Text;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.VideoReward;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.VideoReward;
using strange.extensions.injector.api;
using Xunit;

namespace BoardKings.Tests
{
	// Analytics, Facebook and video rewards (group G8) in the running program, bound as notes/bindings-g8.txt gives them to BKGameContext.
	public class AnalyticsTests
	{
		private const string Sent = "MixPanel Event Sent ";

		private static void BindMissing<TKey, TValue>(IInjectionBinder binder) where TValue : TKey
		{
			if (binder.GetBinding<TKey>() == null) binder.Bind<TKey>().To<TValue>().ToSingleton();
		}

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

		// Job A7: signing in with Facebook answers through the SDK stand-in, which offers no sign-in: the login fails, the player stays a guest.
		[Fact]
		public void FacebookLoginFailsAndThePlayerStaysAGuest()
		{
			var run = GameRun.Start(1);
			var binder = run.Binder;
			BindMissing<ShowPopupSignal, ShowPopupSignal>(binder);
			BindMissing<ReconnectSignal, ReconnectSignal>(binder);
			BindMissing<IConnectivityService, ConnectivityService>(binder);
			BindMissing<IFacebookManager, JellyFacebookManager>(binder);
			BindMissing<IBKFacebookService, BKFacebookService>(binder);
			var facebook = run.Get<IBKFacebookService>();

			Exception failure = null;
			bool loggedIn = false;
			facebook.Login().Then(() => loggedIn = true).Fail(e => failure = e);
			run.Frames(5);

			Assert.False(loggedIn);
			Assert.NotNull(failure);
			Assert.False(facebook.IsLoggedIn);
			Assert.Null(facebook.UserData);
			Assert.Equal(BKSessionType.Device, run.Get<BKLoadingContext>().SessionType);
		}

		// Job B5: no ads here: the video reward adapter, set up from the program's configuration, has no video to play.
		[Fact]
		public void RewardVideoAdapterHasNoVideoToPlay()
		{
			var run = GameRun.Start(1);
			var adapter = new BKVideoRewardAdapter(run.Get<IConfigurationManager>().GetConfiguration<BKVideoRewardConfiguration>());
			adapter.InitializeAndEnable("player", 3, 5, new Timing.Timer.Timer(60f, null, true, 0f, false), 1);

			bool played = false;
			adapter.PlayVideo(result => played = true);

			Assert.False(adapter.IsVideoAvailable);
			Assert.Equal(0, adapter.AvailableVideoCount);
			Assert.False(played);
		}
	}
}
