/*
 * Command that borrows the popup manager displayer and waits for its popup queue to empty before
 * showing the challenge result. For a raffle challenge with end popup data, it shows that
 * promotion and collects the prize once the promotion is ready, turning failures into an error
 * popup. Other challenge types open the win/lose panel. Deconstruction removes the queue handler
 * if it has not fired.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.Promotion;
using BoardKings.Trial.Communication;
using BoardKings.Trial.Data;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.Challenge.Commands
{
	public class ShowChallengePrizeCollectPopupCommand : Command, IDisplayBorrower
	{
		[Inject] public IDisplayManager DisplayManager { get; private set; }
		[Inject] public IChallengeService ChallengeService { get; private set; }
		[Inject] public IPromotionManager PromotionManager { get; private set; }
		[Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
		[Inject] public ShowPopupSignal ShowPopupSignal { get; private set; }
		[Inject] public IServerServicesStateModel ServerServicesStateModel { get; private set; }

		IPopupManagerDisplayer _displayer;

		public override void Execute()
		{
			// The command passes itself as the borrower and hands over PopupManagerDisplayer,
			// which receives the displayer.
			DisplayManager.UseDisplayer<IPopupManagerDisplayer>(this, PopupManagerDisplayer);
		}

		[Deconstruct]
		public void Deconstructor()
		{
			// Unsubscribes so a released command no longer reacts when the queue empties; does
			// nothing if no displayer was received.
			if(_displayer == null)
			return;

			_displayer.PopupQueueEmptiedAction -= HandlePrizePopupDispatch;
			_displayer = null;
		}

		private void PopupManagerDisplayer(IPopupManagerDisplayer displayer)
		{
			_displayer = displayer;
			_displayer.PopupQueueEmptiedAction += HandlePrizePopupDispatch;
		}

		private void HandlePrizePopupDispatch()
		{
			if(_displayer != null)
			{
				// The handler removes itself, so the result is shown once per command however
				// often the queue empties.
				_displayer.PopupQueueEmptiedAction -= HandlePrizePopupDispatch;
			}

			HandlePrizePopup();
		}

		private void HandlePrizePopup()
		{
			// Without a running challenge type nothing is shown.
			if (!ChallengeService.RunningChallengeType.HasValue)
			{
				return;
			}

			PromotionPopupData endPopupData = ChallengeService.EndPopupData;
			// A raffle with no end popup data matches neither branch and shows nothing; the second
			// branch catches every non-raffle type.
			if (ChallengeService.RunningChallengeType == TrialTypes.Raffle && ChallengeService.RunningChallengeType.HasValue && endPopupData != null)
			{
				PromotionWrapper promo = PromotionManager.InitializeStandalonePopup(endPopupData, true);
				PromotionManager.ShowPromotion(endPopupData.PromoPopupID, PromotionTriggerByType.ChallengeCounter, false);
				promo.PromotionReadyPromise.Then(
					() =>
					{
						// Collection waits until the promotion is ready, and its errors go to
						// HandlePrizeCollectActionException.
						ChallengeService.CollectTrialPrize().Catch(HandlePrizeCollectActionException).Finally(null);
					});
			}
			else if (ChallengeService.RunningChallengeType != TrialTypes.Raffle || !ChallengeService.RunningChallengeType.HasValue)
			{
				OpenUIPanelSignal.Dispatch(UIPanelType.ChallengeWinLosePopup, null);
			}
		}

		private void HandlePrizeCollectActionException(Exception ex)
		{
			// Same error mapping that ChallengeService uses after a failed fetch: out of service
			// records a tournament service status and shows the glitch message, and anything else
			// shows the reconnecting message.
			int errorCode = ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.CompletedTournamentForPrizeCollectFetchFailed);

			TrialResponseException trialException = ex as TrialResponseException;

			if (trialException != null && trialException.ResponseStatusType == ServerResponseStatusType.OutOfService)
			{
				ServerServicesStateModel.UpdateServiceStatus(
					ServiceType.TournamentService,
					(ServerResponseStatusType)600);
				ShowPopupSignal.Dispatch(new ShowPopupData(
					                         PopupType.SomethingWrong,
					                         new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it.",
					                                                   false,
					                                                   errorCode),
					                         PopupPriorityType.Critical));
			}
			else
			{
				ShowPopupSignal.Dispatch(new ShowPopupData(
					                         PopupType.SomethingWrong,
					                         new SomethingWrongContext("Something went wrong,\nreconnecting...",
					                                                   true,
					                                                   errorCode),
					                         PopupPriorityType.Critical));
			}
		}
	}
}
