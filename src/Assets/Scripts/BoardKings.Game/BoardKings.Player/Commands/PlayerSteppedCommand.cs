/*
 * Applies one step of a shown move. It credits the step's resources using the move token and moves
 * the player's board index to the step's tile. When on the own board during an analytics session,
 * it records piggy bank and town hall earnings. Each of these counts as a pass, or as a land with
 * its own event when the step is the last one.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Cards.Context;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Player.Commands
{
	public class PlayerSteppedCommand : Command
	{
		public PlayerSteppedCommand()
		{
		}

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public CardContext CardContext { get; private set; }


		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

		[Inject]
		public PlayerStepMoveData ParamPlayerStepMoveData { get; private set; }


		public override void Execute()
		{
			// Resources and position are updated before the analytics check, so they apply on
			// every board and outside a session too.
			PlayerModel.ModifyResources(ParamPlayerStepMoveData.ResourceEarned, ParamPlayerStepMoveData.MoveToken);
			PlayerModel.CurrentOnBoardIndex = ParamPlayerStepMoveData.PathTileIndex;

			// Analytics are kept only for steps on the player's own board while a session is
			// active.
			if (!BoardModel.IsOwnBoard || !BKAnalyticsManager.IsInSession)
			{
				return;
			}

			switch (ParamPlayerStepMoveData.BuildingType)
			{
				case BuildingType.PiggyBank:
					HandlePiggyBankStepping();
					break;
				case BuildingType.TownHall:
					HandleTownHallStepping();
					break;
			}
		}

		private void HandleTownHallStepping()
		{
			int gemsEarned = ParamPlayerStepMoveData.ResourceEarned.PremiumCurrency;

			// The last step counts as landing and sends an event with the card trigger. Any
			// earlier step only adds to the pass total.
			if (ParamPlayerStepMoveData.IsLastStep)
			{
				BKAnalyticsManager.SessionStatistics.IncrementTotalGemsEarnedTownHallLand(gemsEarned);
				
				BKAnalyticsEventTownHallLand analyticsEvent = new BKAnalyticsEventTownHallLand(
					gemsEarned: gemsEarned,
					triggeredBy: CardContext.GetAnalyticsTriggeredBy());
				BKAnalyticsManager.SendSessionEvent(analyticsEvent);
			}
			else
			{
				BKAnalyticsManager.SessionStatistics.IncrementTotalGemsEarnedTownHallPass(gemsEarned);
			}
		}

		private void HandlePiggyBankStepping()
		{
			// Piggy bank earnings are the step's keys cast to int, and are recorded under the coin
			// statistics.
			int coinsEarned = (int)ParamPlayerStepMoveData.ResourceEarned.Keys;

			if (ParamPlayerStepMoveData.IsLastStep)
			{
				BKAnalyticsManager.SessionStatistics.IncrementTotalCoinsEarnedPiggyBankLand(coinsEarned);

				BKAnalyticsEventPiggyBankLand analyticsEvent = new BKAnalyticsEventPiggyBankLand(
					coinsEarned: coinsEarned,
					triggeredBy: CardContext.GetAnalyticsTriggeredBy());
				BKAnalyticsManager.SendSessionEvent(analyticsEvent);
			}
			else
			{
				BKAnalyticsManager.SessionStatistics.IncrementTotalCoinsEarnedPiggyBankPass(coinsEarned);
			}
		}
	}
}
