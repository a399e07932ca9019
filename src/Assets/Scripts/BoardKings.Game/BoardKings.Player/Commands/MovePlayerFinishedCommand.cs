/*
 * Finishes a normal move on the player's own board. It clears the moving flag and the card-move
 * flag. It then starts the feature tied to the building type the server reports: the train to a
 * remote board, the vending machine, the steal flow, or the police landing. If the building on the
 * player's current tile is occupied, it takes that building back, shows a population indicator,
 * applies the owner score change and reports analytics. It loads any new quests silently and
 * always ends by announcing a building data change.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Cards.Context;
using BoardKings.Dice.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Path.Data;
using BoardKings.Player.Remote.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.TrainSystem.Signals;
using MideRel.Extensions;
using strange.extensions.command.impl;
using System;
using UnityEngine;
using BoardKings.Gatcha;
using BoardKings.Mingleboard.Data;
using BoardKings.Police.Signals;
using BoardKings.Economy;
using BoardKings.Gatcha.Signals;
using BoardKings.Steal.Signals;
using BoardKings.Grid;

namespace BoardKings.Player.Commands
{
	public class MovePlayerFinishedCommand : Command
	{
		/// <summary>
		/// Value sent as copsSummoned in the police analytics event when the server returned a new
		/// cop position; otherwise null is sent.
		/// </summary>
		private const string COPS_SUMMONED_TRUE = "1";


		public MovePlayerFinishedCommand()
		{
		}

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public ILeaderboardModel LeaderboardModel { get; private set; }

		[Inject]
		public CardContext CardContext { get; private set; }

		[Inject]
		public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set; }

		[Inject]
		public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

		[Inject]
		public ShowGatchaSignal ShowGatchaSignal { get; private set; }

		[Inject]
		public StartStealFlowSignal StartStealFlowSignal { get; private set; }

		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		[Inject]
		public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBkResourceChangeIndicatorSignal { get; private set; }

		[Inject]
		public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

		[Inject]
		public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; set; }

		[Inject]
		public QuestDataChangedSignal QuestDataChangedSignal { get; set; }

		[Inject]
		public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }

		[Inject]
		public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }


		public override void Execute()
		{
			this.PlayerModel.IsMoving = false;

			byte buildingIndex = this.GetBuildingIndex();
			// The building is looked up from the player's current tile, while the switch below
			// uses the server's LandedBuilding. The take-back check works on this local building.
			BuildingData landedBuildingData = this.BoardModel.BuildingTiles[(int)buildingIndex].BuildingData;

			if (CardContext.IsCurrentMoveFromCard)
			{
				CardContext.IsCurrentMoveFromCard = false;
			}

			switch (this.ParamServerResponseDiceThrow.LandedBuilding)
			{
				case BuildingType.Airport:
					TravelToRemoteBoardData trainSequenceData = new TravelToRemoteBoardData()
					{
						RandomTarget = ParamServerResponseDiceThrow.RandomDestination,
						RevengeList = ParamServerResponseDiceThrow.RevengeList,
					};
					this.StartTravelToRemoteBoardTrainSequenceSignal.Dispatch(trainSequenceData);
					break;
				case BuildingType.Gatcha:
					// The vending machine opens only when it has slots and, in StartGatcha, only
					// when its feature flag is on.
					if (!VendingMachineModel.MachineSlots.IsNullOrEmpty())
					{
						this.StartGatcha();
					}
					break;
				case BuildingType.CarrotKing:
					StartSteal();
					break;
				case BuildingType.Police:
					HandlePoliceLanding();
					break;
			}

			if (landedBuildingData.OccupiedBy != null)
			{
				// The occupier is kept before the field is cleared, so the signal and the
				// analytics can still name who held the building.
				BasePublicPlayer previousOccupier = landedBuildingData.OccupiedBy;
				landedBuildingData.OccupiedBy = null;
				this.BuildingTakenBackSignal.Dispatch(buildingIndex, previousOccupier);

				Vector3 tilePos = this.BoardModel.BuildingTiles[buildingIndex].GridCells.GetFirstOrDefault().WorldPosition;
				ResourceChangeIndicatorSignalContext signalContext = new ResourceChangeIndicatorSignalContext()
				{
					ResourceType = global::BoardKings.GUI.ResourceChangeIndicator.ResourceChangeType.Population,
					ResourceAmount = ParamServerResponseDiceThrow.BoardOwnerScoreDelta,
					WorldPosition = tilePos,
					Scale = 1.0f
				};

				ShowResourceChangeIndicatorSignal.Dispatch(signalContext);
				ModifyCurrentBoardOwnerScoreSignal.Dispatch(ParamServerResponseDiceThrow.BoardOwnerScoreDelta);

				ReportAnalyticsTakeBack(buildingIndex, landedBuildingData, previousOccupier);
			}

			if (!ParamServerResponseDiceThrow.NewQuests.IsNullOrEmpty())
			{
				// New quests are loaded silently and only when the server sent at least one.
				QuestModel.SetBuildingUpgradeData(this.ParamServerResponseDiceThrow.NewQuests, silent:true);
			}

			// Dispatched on every finished move, whether or not anything above changed.
			BuildingDataChangedSignal.Dispatch();
		}

		private byte GetBuildingIndex()
		{
			PathTileViewData playerCurrentTile = this.BoardModel.GetPathTile(this.PlayerModel.CurrentOnBoardIndex);
			return playerCurrentTile.PathTile.LinkedBuildingIndex;
		}

		private void HandlePoliceLanding()
		{
			// A cop is dispatched only when the server gave a new position; the nullable value is
			// then cast to a tile byte.
			if (ParamServerResponseDiceThrow.NewCopPosition != null)
			{
				this.DispatchPoliceToTileSignal.Dispatch((byte)ParamServerResponseDiceThrow.NewCopPosition);
			}

			BKResource jailFineResources = ParamServerResponseDiceThrow.GainedJailFineResources;
			// A zero fine skips the resource change, the fine event and the indicator. The police
			// landing event below is still sent.
			if (!jailFineResources.IsZero)
			{
				this.PlayerModel.ModifyResources(this.ParamServerResponseDiceThrow.GainedJailFineResources);
				ReportAnalyticsCollectFine();

				// The indicator appears at the marker of the first police building on the board.
				BuildingTileData policeBuildingTile = this.BoardModel.GetFirstBuilding(BuildingType.Police);
				BKResourceChangeIndicatorSignalContext signalContext = new BKResourceChangeIndicatorSignalContext()
				{
					Resource = this.ParamServerResponseDiceThrow.GainedJailFineResources,
					WorldPosition = policeBuildingTile.MarkerPosition,
				};
				ShowBkResourceChangeIndicatorSignal.Dispatch(signalContext);
			}

			ReportAnalyticsPoliceLand();
		}

		private void StartSteal()
		{
			// The steal flow starts only when no rolls remain before the king unlocks and the
			// server sent the king skins.
			if ((ParamServerResponseDiceThrow.RollsToUnlockKing > 0) || ParamServerResponseDiceThrow.CarrotKingSkins == null)
			{
				return;
			}
			StartStealFlowSignal.Dispatch(ParamServerResponseDiceThrow.CarrotKingSkins);
		}

		private void StartGatcha()
		{
			if (!this.FeatureFlagsModel.VendingMachine)
			{
				return;
			}

			this.ShowGatchaSignal.Dispatch(OpenVendingMachineSourceType.Land);
		}

		private void ReportAnalyticsTakeBack(byte buildingIndex, global::BoardKings.Building.BuildingData buildingData, BasePublicPlayer previousOccupier)
		{
			PathTileViewData linkedPathTileData = BoardModel.GetPathTileByBuildingId(buildingIndex);
			// The event is tagged Friend when the leaderboard counts the former occupier as a
			// friend, and Random otherwise.
			TravelType travelType = LeaderboardModel.IsFriend(previousOccupier) ? TravelType.Friend : TravelType.Random;
			BKAnalyticsEventTakeBack analyticsEvent = new BKAnalyticsEventTakeBack(
				buildingLevel: buildingData.Level,
				tileId: (byte)linkedPathTileData.PathTileIndex,
				buildingId: buildingIndex,
				buildingType: buildingData.Type,
				previousOccupierPlayerId: previousOccupier.PublicPlayerId,
				travelType: travelType);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void ReportAnalyticsCollectFine()
		{
			BKAnalyticsEventCollectFine analyticsEvent = new BKAnalyticsEventCollectFine(
				keysCollected: ParamServerResponseDiceThrow.GainedJailFineResources.Keys);
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}

		private void ReportAnalyticsPoliceLand()
		{
			BKAnalyticsEventPoliceLand analyticsEvent = new BKAnalyticsEventPoliceLand(
				copsSummoned: ParamServerResponseDiceThrow.NewCopPosition != null ? COPS_SUMMONED_TRUE : null,
				triggeredBy: CardContext.GetAnalyticsTriggeredBy());
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
