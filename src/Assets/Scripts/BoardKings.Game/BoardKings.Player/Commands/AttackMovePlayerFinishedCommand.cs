/*
 * Handles the end of a move on another player's board during an attack, acting on the server's
 * dice response. It always applies the board owner's score change and the player's resource gain
 * first. If the player is not in jail and a landed tile type came back, it then acts on that type:
 * it shows resource indicators, damages, destroys or occupies the attached building, hits the
 * piggy bank, or jails the player. Some indicators wait until the camera has finished resetting.
 * After that it reports the attack, and the travel statistics when a travel is active, using a
 * copy of the building taken before any change was made.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.Game.Session;
using BoardKings.GameCamera;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using MideRel.Extensions;
using strange.extensions.command.impl;
using System;
using UnityEngine;

namespace BoardKings.Player.Commands
{
	public class AttackMovePlayerFinishedCommand : Command
	{
		/// <summary>
		/// Particle rates for the landing burst, as particles per resource point. For example, 200
		/// cash × 0.2 gives 40 coin particles, and 100 keys × 0.05 gives 5 carrot particles.
		/// </summary>
		public const float TILE_COIN_PARTICLES_EMITTED_PER_CASH_POINT = 0.2f;
		public const float TILE_CARROT_PARTICLES_EMITTED_PER_CARROT_POINT = 0.05f;
		/// <summary>
		/// Scale applied to the resource indicator for Occupy, Damage and Destroy results, so these
		/// stand out from plain pickups.
		/// </summary>
		public const float ATTACK_INDICATOR_SCALE = 1.5f;

		public AttackMovePlayerFinishedCommand()
        {
		}

		[Inject]
        public IEffectManager EffectManager { get; set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

		[Inject]
		public BuildingDamagedSignal BuildingDamagedSignal { get; private set; }

		[Inject]
		public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

		[Inject]
		public JailPlayerSignal JailPlayerSignal { get; set; }

		[Inject]
		public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; set; }

		[Inject]
		public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; set; }


		/// <summary>
		/// Server result of the attack throw, injected as the command parameter. It holds the new
		/// position, the landed tile type, the building damage, the gained resources and the owner
		/// score delta.
		/// </summary>
		[Inject]
		public Dice.Communication.ServerResponseAttackThrowDice ParamServerResponseAttackThrowDice { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }


		public override void Execute()
		{
			// Score and resources are applied before the early return below, so they still count
			// when the player is jailed or no tile type came back.
			ModifyCurrentBoardOwnerScoreSignal.Dispatch(ParamServerResponseAttackThrowDice.BoardOwnerScoreDelta);
			PlayerModel.ModifyResources(this.ParamServerResponseAttackThrowDice.GainedResources);

			// In jail or with no landed tile type, nothing is shown and no analytics are sent.
			if (this.PlayerModel.IsInJail || ParamServerResponseAttackThrowDice.LandedTileType == null)
			{
                return;
			}

			byte buildingIndex = this.BoardModel.GetAttachedBuildingId(this.ParamServerResponseAttackThrowDice.NewPosition);
			BuildingData buildingData = this.BoardModel.GetBuildingById(buildingIndex);
			Vector3 landedTileWorldPosition = BoardModel.GetPathTile(this.ParamServerResponseAttackThrowDice.NewPosition).GridCell.WorldPosition;

			BKResourceChangeIndicatorSignalContext signalContext = new BKResourceChangeIndicatorSignalContext()
			{
				Resource = ParamServerResponseAttackThrowDice.GainedResources,
				WorldPosition = landedTileWorldPosition,
			};
			
			// The clone is taken before the switch changes buildingData (damage flag, level,
			// occupier), so both analytics calls below see the building as it was before the
			// attack.
			BuildingData oldBuildingData = buildingData.Clone();

			switch (this.ParamServerResponseAttackThrowDice.LandedTileType)
			{
				case MingleTileType.Premium:
					ShowBKResourceChangeIndicatorSignal.Dispatch(signalContext);
					break;

				case MingleTileType.Cash:
					ShowBKResourceChangeIndicatorSignal.Dispatch(signalContext);
					break;

				case MingleTileType.Key:
					this.ShowAttackMoveResultEffect();
					ShowBKResourceChangeIndicatorSignal.Dispatch(signalContext);
					break;

				case MingleTileType.Damage:
					// Damage and Destroy share one path; the server's BuildingDamage value, not
					// the tile type, decides what happens to the building.
					DamageDestroyBuilding(buildingIndex, buildingData, ParamServerResponseAttackThrowDice.BuildingDamage, signalContext);
					break;

				case MingleTileType.Destroy:
					DamageDestroyBuilding(buildingIndex, buildingData, ParamServerResponseAttackThrowDice.BuildingDamage, signalContext);
					break;

				case MingleTileType.Occupy:
					// The attacker becomes the building's occupier. The indicator is held back
					// until the camera reset finishes, and AddOnce detaches the handler after its
					// first call.
					buildingData.OccupiedBy = this.PlayerModel.GetMinglePlayerClone();
					this.BuildingTakenOverDuringAttackSignal.Dispatch(buildingIndex, true);

					signalContext.Scale = ATTACK_INDICATOR_SCALE;
					GameCameraService.ResetCameraToDefaultFinished.AddOnce(() =>
					{
						ShowChangeIndicator(signalContext);
                    });
                    break;

				case MingleTileType.PiggyBank:
					// Only the first piggy bank found is hit; if the board has none, this case
					// does nothing visible.
					BuildingTileData piggyBank = this.BoardModel.FindFirstBuildingByType(BuildingType.PiggyBank);
					if (piggyBank != null)
					{
						DamagePiggyBank(piggyBank.BuildingIndex, piggyBank.BuildingData);
					}
					break;

				case MingleTileType.Cop:
					// The jail flag set here is read later by ReportAnalyticsTravelStatistics as
					// EnteredJail. The cop is removed from the landed tile.
					PlayerModel.IsInJail = true;
					this.BoardModel.PathTiles[ParamServerResponseAttackThrowDice.NewPosition].PathTile.HasCop = false;
					JailPlayerSignal.Dispatch();
					break;
			}

			ReportAnalyticsAttack(oldBuildingData);
			ReportAnalyticsTravelStatistics(oldBuildingData);
		}

		private void ShowChangeIndicator(BKResourceChangeIndicatorSignalContext signalContext)
        {
			ShowBKResourceChangeIndicatorSignal.Dispatch(signalContext);
        }

		/// <summary>
		/// Marks the piggy bank damaged and tells listeners its index. PlayerKeysUpdatedCommand
		/// clears this flag on the own board when keys rise.
		/// </summary>
		private void DamagePiggyBank(byte buildingIndex, BuildingData buildingData)
		{
			buildingData.IsDamaged = true;
			this.PiggyBankAttackedSignal.Dispatch(buildingIndex, true);
		}

		/// <summary>
		/// A null or None damage type leaves the building untouched and shows no indicator. Damage
		/// shows the enlarged indicator at once. Destroy drops the level to 0 and waits for the
		/// camera reset before showing it. Both paths set the scale on the shared context object.
		/// </summary>
		private void DamageDestroyBuilding(byte buildingIndex, BuildingData buildingData, Mingleboard.Data.BuildingDamageType? damageType, BKResourceChangeIndicatorSignalContext signalContext)
		{
			if (damageType == null || damageType == Mingleboard.Data.BuildingDamageType.None)
			{
				return;
			}

			buildingData.IsDamaged = true;

			signalContext.Scale = ATTACK_INDICATOR_SCALE;

			if (damageType == Mingleboard.Data.BuildingDamageType.Damage)
			{
				BuildingDamagedSignal.Dispatch(buildingIndex);
				ShowChangeIndicator(signalContext);
			}
			else if (damageType == Mingleboard.Data.BuildingDamageType.Destroy)
			{
				buildingData.Level = 0;
				BuildingDestroyedSignal.Dispatch(buildingIndex, true);

				GameCameraService.ResetCameraToDefaultFinished.AddOnce(() =>
				{
					ShowChangeIndicator(signalContext);
				});
			}
		}

		/// <summary>
		/// Picks a pooled emitter by the tile type stored on the board and sizes the burst from the
		/// matching gained resource, truncated to an int. Any tile type other than Cash or Key
		/// throws.
		/// </summary>
		private void ShowAttackMoveResultEffect()
		{
			PathTileViewData attackedPathTileViewData = this.BoardModel.PathTiles[(int)this.ParamServerResponseAttackThrowDice.NewPosition];
			BasicEmitterEffect effect;
			int numberOfParticles;
			Vector3 effectPosition = attackedPathTileViewData.MarkerPosition;
			switch (attackedPathTileViewData.MingleTileType)
			{
				case MingleTileType.Cash:
					effect = this.EffectManager.BorrowEffect<BasicEmitterEffect>("CoinExplosion");
					numberOfParticles = (int)(this.ParamServerResponseAttackThrowDice.GainedResources.Cash * TILE_COIN_PARTICLES_EMITTED_PER_CASH_POINT);
					break;
				case MingleTileType.Key:
					effect = this.EffectManager.BorrowEffect<BasicEmitterEffect>("CarrotExplosion");
					numberOfParticles = (int)(ParamServerResponseAttackThrowDice.GainedResources.Keys * TILE_CARROT_PARTICLES_EMITTED_PER_CARROT_POINT);
					break;
				default:
					throw new InvalidOperationException(string.Concat("Don't know how to instantiate effect for path tile of type ", attackedPathTileViewData.MingleTileType));
			}
			effect.Emit(numberOfParticles, attackedPathTileViewData.MarkerPosition, Quaternion.identity);
			// The borrowed effect goes back to the pool only when its particles finish, so it is
			// not reused while it is still emitting.
			effect.OnParticlesFinish += delegate()
			{
				this.EffectManager.ReturnBorrowedEffect(effect);
			};
		}


		/// <summary>
		/// Runs only inside a travel. It updates the shared TravelStatistics object in place with
		/// the landed type, the earnings and the jail state after this attack.
		/// </summary>
		private void ReportAnalyticsTravelStatistics(BuildingData oldBuildingData)
		{
			if (!this.BKAnalyticsManager.IsInTravel)
			{
				return;
			}

			BKTravelStatistics stats = this.BKAnalyticsManager.TravelStatistics;

			Mingleboard.Data.MingleTileType? landedTileType = this.ParamServerResponseAttackThrowDice.LandedTileType;

			//Hack - Update the building id to match the speed, which is correctly being sent by the server.
			if (oldBuildingData.IsDamaged && landedTileType == (Mingleboard.Data.MingleTileType)Mingleboard.Data.BuildingDamageType.Damage && (byte)oldBuildingData.Type == (byte)BuildingType.Speed)
			{
				landedTileType = (Mingleboard.Data.MingleTileType)Mingleboard.Data.BuildingDamageType.Destroy;
			}

			stats.ApplyMingleTypeLand(landedTileType);
			stats.AddEarnings(ParamServerResponseAttackThrowDice.GainedResources);
			stats.EnteredJail = PlayerModel.IsInJail;
		}

		private void ReportAnalyticsAttack(BuildingData oldBuildingData)
		{
			// Tile types that map to AttackType.Null, such as a landing with no attack result,
			// send no attack event.
			AttackType attackType = AnalyticsUtils.GetAttackType(ParamServerResponseAttackThrowDice.LandedTileType);
			if (attackType == AttackType.Null)
			{
				return;
			}

			byte pathTileId = ParamServerResponseAttackThrowDice.NewPosition;
			BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(pathTileId);
			BKResource earnings = ParamServerResponseAttackThrowDice.GainedResources;

			// Inside a travel, the attack id is the travel's running attack count; outside a
			// travel it is 0.
			int attackId = BKAnalyticsManager.IsInTravel ? BKAnalyticsManager.TravelStatistics.TotalAttacks : 0;

			BKAnalyticsEventAttack analyticsEvent = new BKAnalyticsEventAttack()
			{
				Result = attackType.ToString(),
				AttackId = attackId,
				TravelId = SessionModel.TravelNumber,
				RemoteBuildingLevel = oldBuildingData.Level,
				RemoteBuildingTileId = pathTileId,
				RemoteBoardLevel = BoardModel.BoardData.Level,
				RemoteBuildingType = oldBuildingData.Type.ToString(),
				RemoteBuildingId = buildingTileData.BuildingIndex,
				TotalCoinsEarned = earnings.Keys,
				TotalCashEarned = earnings.Cash,
				TotalGemsEarned = earnings.PremiumCurrency,
				RemoteUserId = BoardModel.BoardOwner.PublicPlayerId,
			};
			BKAnalyticsManager.SendSessionEvent(analyticsEvent);
		}
	}
}
