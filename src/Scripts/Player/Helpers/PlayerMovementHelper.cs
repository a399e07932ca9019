/*
 * Builds the tile-by-tile move data for a dice throw, and the position data for a single path
 * tile, from the board model. The throw overload sums the dice and lays out the path through the
 * step-count overload. It then fills each step's earned resources from the throw's pass-by bonuses
 * and, on the final step only, the landed-tile bonus. Each step's tile, building, mingle tile
 * type, cop flag and world position come from GenerateStepData.
 */
using BoardKings.Board;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Path;

namespace BoardKings.Player.Helpers
{
	public static class PlayerMovementHelper
	{
		public static PlayerPositionData GeneratePlayerPositionData(IBoardModel boardModel, byte pathTileIndex)
		{
			var playerPosition = new PlayerPositionData();
			playerPosition.PathTileIndex = pathTileIndex;
			
			var pathTileData = boardModel.GetPathTile( pathTileIndex );
			playerPosition.FacingDirection = boardModel.GetPathTile( pathTileIndex ).FacingDirection;
			playerPosition.WorldPosition = pathTileData.GridCell.WorldPosition;
			
			return playerPosition;
		}

		public static PlayerMoveData GeneratePlayerMoveData(IBoardModel boardModel, byte startingTile, ThrowResultsData throwResults)
		{
			byte totalSteps = 0;
			
			foreach (var dieResult in throwResults.DiceResults)
			{
				totalSteps += dieResult;
			}
			
			var playerMoveData = GeneratePlayerMoveData( boardModel, startingTile, totalSteps );
			
			for (var stepIndex = 0; stepIndex < playerMoveData.Steps.Count; stepIndex++)
			{
				var tileStepData = playerMoveData.Steps[ stepIndex ];
				
				tileStepData.ResourceEarned = GetResourcesGained( throwResults, stepIndex, stepIndex == playerMoveData.Steps.Count - 1 );
			}
			
			return playerMoveData;
		}

		private static BKResource GetResourcesGained(ThrowResultsData throwResults, int stepIndex, bool isLastStep)
		{
			BKResource stepBonus = BKResource.Zero;
			
			if(throwResults.PassbyBonuses != null)
			{
				// PassbyBonuses is indexed by step, so when present it needs one entry for every
				// step.
				var passbyResourcesGain = throwResults.PassbyBonuses[ stepIndex ];
				
				foreach (var bkResource in passbyResourcesGain)
				{
					stepBonus += bkResource;
				}
			}
			
			if(isLastStep)
			{
				stepBonus += throwResults.LandedTileBonus;
			}
			
			return stepBonus;
		}

		public static PlayerMoveData GeneratePlayerMoveData( IBoardModel boardModel, byte startingTile, byte totalSteps )
		{
			var playerMoveData = new PlayerMoveData();

			// Step 1 is the first tile after the start, so the starting tile itself is never a
			// step. Zero steps leaves an empty list with FinalFacingDirection at its default.
			for( byte i = 1; i <= totalSteps; i++ )
			{
				// Indices wrap around the path: starting on tile 18 of 20, three steps visit 19, 0
				// and 1.
				byte pathTileIndex = (byte)((i + startingTile) % boardModel.PathTileCount);
				bool isLastStep = i == totalSteps;

				var stepData = GenerateStepData( boardModel, pathTileIndex, isLastStep );

				if( isLastStep )
				{
					playerMoveData.FinalFacingDirection = boardModel.GetPathTile( pathTileIndex ).FacingDirection;
				}

				playerMoveData.Steps.Add( stepData );
			}

			return playerMoveData;
		}

		public static PlayerStepMoveData GenerateStepData( IBoardModel boardModel, byte pathTileIndex, bool last )
		{
			var stepData = new PlayerStepMoveData 
			{
				PathTileIndex = pathTileIndex,
				IsLastStep = last,
			};

			var pathTileData = boardModel.GetPathTile( pathTileIndex );
			var buildingTileData = boardModel.GetAttachedBuilding( pathTileIndex );
			var buildingModel = buildingTileData.BuildingData;

			var buildingType = buildingModel.Type;

			// Null when the board has no mingle tile distribution.
			stepData.MingleTileType = boardModel.CurrenMingleTileTypeDistribution?[pathTileIndex].Type;
			stepData.BuildingType = buildingType;
			stepData.WorldPosition = pathTileData.GridCell.WorldPosition;
			stepData.HasCop = pathTileData.PathTile.HasCop;

			return stepData;
		}
	}
}
