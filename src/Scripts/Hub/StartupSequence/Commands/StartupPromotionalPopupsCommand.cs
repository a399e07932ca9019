/*
 * Unless the player is in the tutorial, requests the promotional popup setup from the server and
 * keeps the command retained until the promise settles. On an OK response it stores the popups and
 * shows either a Twitter share popup or the first promotional popup. It then queues a friendship
 * invitation popup when the login response names a requesting player, dispatches the success
 * signal and stores the navigation offer. A non-OK response only releases the command.
 */
using BoardKings.Analytics;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Communication;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Player;
using BoardKings.Promotion;
using BoardKings.Twitter;
using BoardKings.Twitter.Popup;
using MideRel.Extensions;
using strange.extensions.promise.api;
using BoardKings.Game.Signals;
using BoardKings.Game.Communication;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class StartupPromotionalPopupsCommand : BaseStartupCommand
	{
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public ResponsePromotionalPopupSuccessSignal ResponsePromotionalPopupSuccessSignal { get; private set; }
		
		[Inject]
		public PromotionContext PromotionContext { get; private set; }
		
		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }
		
		[Inject]
		public ITwitterShareFlowManager TwitterShareFlowManager { get; private set; }
		
		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IPromotionManager PromotionManager { get; set; }
		
		private PromotionPopupData[] PopupData;

		protected override void InternalExecute(bool forceFail)
		{
			if (PlayerModel.IsOnTutorial)
			{
				return;
			}
			
			// Retain keeps the command alive during the asynchronous request, and Finally releases
			// it whether the promise resolves or rejects.
			Retain();
			GameServerMediatorService.PromotionalPopupSetup().Then(response =>
			{
				if (response.Result == BoardKings.Game.Communication.ServerResponseStatusType.OK)
				{
					PopupData = response.PromotionalPopups;
					HandleStartupPopups();
					ResponsePromotionalPopupSuccessSignal.Dispatch(response);
					PromotionContext.NavigationOffer = response.NavigationButtonOffer;
				}
			}).Finally(Release);
		}
		
		private void HandleStartupPopups()
		{
			var twitterConfig = ConfigurationManager.GetConfiguration<TwitterConfiguration>();

			// The backend tweet text and URL replace the configured values only once, guarded by
			// MarkAsOverwritten, and only when at least one of them is non-empty.
			bool useBackendTweetData = !twitterConfig.WasOverwritten() &&
			                           !(string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostUrl) &&
			                             string.IsNullOrEmpty(LoginContext.LoginResponse.TwitterPostText));

			if (useBackendTweetData)
			{
				twitterConfig.MarkAsOverwritten();
				
				twitterConfig.TweetText = LoginContext.LoginResponse.TwitterPostText;
				twitterConfig.TweetURL = LoginContext.LoginResponse.TwitterPostUrl;
			}

			// A missing popup mode in the metadata becomes None.
			TwitterPopupModeType tweetMode = LoginContext.LoginResponse.MetaData.TwitterPopupMode ??
			                                 TwitterPopupModeType.None;

			TwitterShareFlowManager.Initialize(LoginContext.LoginResponse.TwitterPopupGemsReward, tweetMode);

			bool showTwitterPopup = TwitterShareFlowManager.ShouldShowPopupOnEvent(TwitterPopupModeType.OnLogin);

			// The Twitter popup takes precedence: when it is due, the promotion is skipped for
			// this login and an analytics event records the reason.
			if (showTwitterPopup)
			{
				ShowTwitterSharePopup();
				SendPromotionFailEvent(PromotionFailReasonType.TwitterBlock, $"Skipping Promotion because of Twitter popup");
			}
			else
			{
				InitializeAndShowPromotionPopup();
			}

			ShowFriendshipInvitationPopup();
		}
		
		private void InitializeAndShowPromotionPopup()
		{
			var loginResponse = LoginContext.LoginResponse;
			
			if(PopupData.IsNullOrEmpty())
			{
				return;
			}
			
			if (PlayerModel.IsOnTutorial)
			{
				SendPromotionFailEvent(PromotionFailReasonType.TutorialBlock, $"Skipping Promotion because of tutorial");
				return;
			}

			// Example: with PopupData [A, B], both popups are registered as sequential popups and
			// A is shown with the Intro trigger. Before that, the challenge start popup, if any,
			// is marked reusable.
			PromotionManager.InitializeSequentialPopups(PopupData);
			
			if (loginResponse.ChallengeLoginData != null && loginResponse.ChallengeLoginData.StartPopup != null)
			{
				PromotionManager.SetIsReusable(loginResponse.ChallengeLoginData.StartPopup.PromoPopupID, true);
			}

			PromotionManager.ShowPromotion(PopupData[0].PromoPopupID, PromotionTriggerByType.Intro, true);
		}

		/// <summary>
		/// Skips the analytics event when there is no popup to attribute it to.
		/// </summary>
		private void SendPromotionFailEvent(PromotionFailReasonType failReason, string reasonDescription)
		{
			if (!PopupData.IsNullOrEmpty())
			{
				BKAnalyticsManager.SendPromotionFailEvent(PopupData[0].PromoPopupID, failReason, reasonDescription);
			}
		}
		
		private void ShowTwitterSharePopup()
		{
			if (PlayerModel.IsOnTutorial)
			{
				return;
			}
			
			TwitterShareFlowManager.DisplayPopup();
		}
		
		private void ShowFriendshipInvitationPopup()
		{
			var loginResponse = LoginContext.LoginResponse;

			if (loginResponse.FriendRequestPlayer != null)
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(
					PopupType.FriendshipInvitation, loginResponse.FriendRequestPlayer, PopupPriorityType.Regular));
			}
		}
	}
}
