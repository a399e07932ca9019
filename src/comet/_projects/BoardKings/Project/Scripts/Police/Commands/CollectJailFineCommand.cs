/*
 * Asks the server to collect accumulated jail fines and applies the reply. Retain keeps the
 * command alive across the asynchronous request, and Finally releases it once the promise settles.
 * On success the player's resources are overwritten from the server, pending fines are zeroed, a
 * gain indicator is shown at the police building, then analytics and JailFineCollectedSignal fire.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Communication;
using BoardKings.Police.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Police.Commands
{
	public class CollectJailFineCommand : Command
	{
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }


		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBkResourceChangeIndicatorSignal{ get; private set; }

		[Inject]
		public JailFineCollectedSignal JailFineCollectedSignal { get; private set; }
		public override void Execute()
		{
			// Without Retain the command would be released when Execute returns, before the
			// promise settles.
			Retain();
			var collectJailFineRequestPromise = GameServerMediatorService.RequestCollectJailFine();
			collectJailFineRequestPromise.Then(OnJailFineCollected)
                                         .Finally(Release);
		}

		private void OnJailFineCollected( ServerResponseCollectJailFine serverResponseCollectJailFine)
		{
			// Server totals replace local values; the gained amount is used only for the indicator
			// and analytics.
			PlayerModel.SetPlayerResources(serverResponseCollectJailFine.CurrentResources);
			PlayerModel.JailFinesReceived = Economy.BKResource.Zero;
			PlayerDataChangedSignal.Dispatch();
            // Needs a police building on the board, since its marker position is read without a
            // null check.
            BuildingTileData policeTileData = BoardModel.GetFirstBuilding(BuildingType.Police);
            var resourceIndicatorContext = new BKResourceChangeIndicatorSignalContext
			{
                Resource = serverResponseCollectJailFine.GainedJailFineResources,
                WorldPosition = policeTileData.MarkerPosition
			};

			ShowBkResourceChangeIndicatorSignal.Dispatch(resourceIndicatorContext);
			ReportToAnalytics(serverResponseCollectJailFine);
			JailFineCollectedSignal.Dispatch();
		}

        private void ReportToAnalytics(ServerResponseCollectJailFine serverResponseCollectJailFine)
        {
            // Only the resource kinds gained, the dictionary keys, are reported, not the amounts.
            var stealEvent = new BKAnalyticsEventCollectFine(serverResponseCollectJailFine.GainedJailFineResources.Keys);
            BKAnalyticsManager.SendSessionEvent(stealEvent);
        }
	}
}
