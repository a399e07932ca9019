/*
 * Turns tournament action data attached to server responses into trial score updates and
 * analytics. RegisterHandler subscribes to the mediator's ResponseReceived event once and
 * unsubscribes when the context is destroyed, and each response's actions are processed in order.
 * For each action the data score is set at once, and the visible score is set either at once or
 * when the matching board event fires through the event service. Analytics for each action are
 * sent at once. Scores go to the active tournament campaign, else the active challenge, and are
 * dropped when neither is active.
 */
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Challenge;
using BoardKings.Game.Communication;
using BoardKings.Services;
using BoardKings.Trial.Data;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Types;
using MideRel.Extensions;
using UnityEngine;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;

namespace BoardKings.RemoteEventService
{
	using System.Collections.Generic;

	public class TournamentResponseHandler : ITournamentResponseHandler
	{
		public TournamentResponseHandler ()
		{
		}

		#region Filds and Properties

		[Inject] public IBKEventService BKEventService { get; private set; }
		[Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
		[Inject] public IChallengeService ChallengeService { get; private set; }
		[Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		[Inject] public IBKLocatorService BKLocatorService { get; private set; }
		[Inject] public IBoardModel BoardModel { get; private set; }
		[Inject] public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

		private bool _isHandlerRegistered;

		/// <summary>
		/// Evaluated at every use, so a deferred action scores against whichever trial is active
		/// when its event fires. The tournament campaign wins when both trials are active.
		/// </summary>
		private ITrialScoreSetter CurrentTrial
		{
			get
			{
				if (TournamentCampaignService.TrialState == BoardKings.PlayerTrial.Data.TrialStateType.Active)
				{
					return TournamentCampaignService;
				}
				if (ChallengeService.TrialState == BoardKings.PlayerTrial.Data.TrialStateType.Active)
				{
					return ChallengeService;
				}
				return null;
			}
		}

		#endregion

		#region Handling actions

		public void RegisterHandler(IGameServerMediatorService gameServerMediatorService)
		{
			// The flag is never cleared, so after the teardown unsubscribes, later calls on this
			// instance do not subscribe again.
			if (_isHandlerRegistered)
			{
				return;
			}

			gameServerMediatorService.ResponseReceived += HandleTournamentResponse;
			ContextBeingDestroyedSignal.AddOnce((() => RemoveTournamentHandling(gameServerMediatorService)));
			_isHandlerRegistered = true;
		}

		private void RemoveTournamentHandling(IGameServerMediatorService gameServerMediatorService)
		{
			gameServerMediatorService.ResponseReceived -= HandleTournamentResponse;
		}

		public void HandleTournamentResponse(BaseServerResponse baseResponse)
		{
			if (baseResponse == null)
			{
				return;
			}
			HandleTournamentActionChanges(baseResponse.TournamentActionData);
		}

		private void HandleTournamentActionChanges(List<TournamentActionData> actionData)
		{
			if (actionData.IsNullOrEmpty())
			{
				return;
			}

			foreach (var data in actionData)
			{
			    // Unknown trigger codes map to Immediate, so such actions score right away.
			    BKEventType eventType = TournamentEventGroup.GetEventType(data.TournamentAction.EventTrigger);
				// The data score is set before the visible score, including for actions whose
				// visible score waits for an event.
				UpdateScoreDataForTournamentAction(data);
			    DecideActionHandlingStrategy(data, eventType);
				SendAnalytics(data.TournamentAction);
			}
		}

		private void DecideActionHandlingStrategy(TournamentActionData tournamentAction, BKEventType trigger)
		{
		    if (trigger == BKEventType.Immediate)
		    {
		        ActivateTournamentAction(tournamentAction, trigger);
		    }
		    else
		    {
		        HandleTournamentActionAtTrigger(tournamentAction, trigger);
		    }
		}

        private void HandleTournamentActionAtTrigger(TournamentActionData tournamentAction, BKEventType trigger)
        {
            // The lambda keeps the action and trigger until the event service calls it. The trial
            // and the location are looked up only at that point.
            BKEventService.SubscribeHandler(trigger, () => ActivateTournamentAction(tournamentAction, trigger), true);
        }

        private void UpdateScoreDataForTournamentAction(TournamentActionData tournamentAction)
        {
			var currentTrial = CurrentTrial;

			if (currentTrial == null)
			{
				return;
			}

			currentTrial.SetDataScore(tournamentAction);
		}

		private void ActivateTournamentAction(TournamentActionData tournamentAction, BKEventType trigger)
		{
			var currentTrial = CurrentTrial;

			if (currentTrial == null)
			{
				return;
			}

			var eventLocation = GetEventLocation(trigger);
			currentTrial.SetScore(tournamentAction, eventLocation);
		}

		/// <summary>
		/// Picks where the score effect appears: building events use the current building, Landed
		/// the current tile, TrainArrived the train, and all other triggers, Immediate included,
		/// the avatar. For example, trigger code 8 maps to PiggyBroken and so to the current
		/// building.
		/// </summary>
		private Vector3 GetEventLocation(BKEventType trigger)
		{
			switch (trigger)
			{
				case BKEventType.BuildingDamaged:
				case BKEventType.BuildingOccupied:
				case BKEventType.BuildingDestroyed:
				case BKEventType.BuildingLiberated:
				case BKEventType.PiggyBroken:
				  return BKLocatorService.GetLocation(BKLocationType.CurrentBuilding);
                case BKEventType.Landed:
					return BKLocatorService.GetLocation(BKLocationType.CurrentTile);
                case BKEventType.TrainArrived:
					return BKLocatorService.GetLocation(BKLocationType.Train);
				default:
					return BKLocatorService.GetLocation(BKLocationType.Avatar);
			}
		}

        private void SendAnalytics(TournamentAction tournamentAction)
        {
            var e = new BKAnalyticsEventTournamentPointsCollect(tournamentAction.ActionName, tournamentAction.Points, GetCurrentTrialType());

			BKAnalyticsManager.SendSessionEvent(e, false);

            // Points earned on another player's board are also added to travel statistics; session
            // statistics get every action.
            if (!BoardModel.IsOwnBoard)
            {
                BKAnalyticsManager.TravelStatistics.AddTournamentPoints(tournamentAction.ActionName, tournamentAction.Points);
            }

			BKAnalyticsManager.SessionStatistics.AddTournamentPoints(tournamentAction.ActionName, tournamentAction.Points);
        }

		private TrialTypes GetCurrentTrialType()
		{
			// The trial type comes from the challenge service alone: any running challenge type,
			// otherwise Tournament.
			if (ChallengeService.RunningChallengeType.HasValue)
			{
				return ChallengeService.RunningChallengeType.Value;
			}

			return TrialTypes.Tournament;
		}

		#endregion
	}
}
