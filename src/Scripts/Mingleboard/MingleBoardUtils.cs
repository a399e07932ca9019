/*
 * Gives every board tile a mingle tile type and returns one RemotePathTileData per tile, in tile
 * order, with its LinkedBuildingIndex copied. Tiles whose building is a piggy bank or an airport
 * get a fixed type. The other tiles are split into building-action tiles and cash/key tiles.
 * Building-action tiles are drawn at random into Destroy, Damage and Occupy, and any left over
 * join the cash/key pool. That pool is then split into Cash, with the rest becoming Key. One
 * Random built from the caller's seed makes every draw, so the order of the draws is part of the
 * result.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using MideRel.Extensions;

namespace BoardKings.Mingleboard
{
	public static class MingleBoardUtils
	{
		/// <summary>
		/// Every tile's LinkedBuildingIndex must be a valid index into boardData.Buildings. The
		/// returned list is filled before any typing and gets its types through the same tile
		/// objects held in the two working lists.
		/// </summary>
		public static List<RemotePathTileData> DistributeMingleTiles(BoardData boardData, int distributionRandomSeed, ILoginSettingsData loginSettings)
		{
			List<PathTileData> currentPathBoardTiles = boardData.Tiles;
			List<RemotePathTileData> mingleRemoteTiles = new List<RemotePathTileData>(currentPathBoardTiles.Count);
			
			List<RemotePathTileData> buildingActionTiles = new List<RemotePathTileData>();
			List<RemotePathTileData> cashKeyTiles = new List<RemotePathTileData>();
			for (byte i = 0; i < currentPathBoardTiles.Count; i++)
			{
				PathTileData tile = currentPathBoardTiles[i];
				RemotePathTileData mingleDistributedTile = new RemotePathTileData() { LinkedBuildingIndex = tile.LinkedBuildingIndex };
				mingleRemoteTiles.Add(mingleDistributedTile);

				BuildingData building = GetTileBuildingData(boardData, i);
				// Piggy bank and airport tiles keep their fixed type and join neither random pool.
				if (TryApplyBuildingSpecificType(mingleDistributedTile, building))
				{
					continue;
				}

				if (IsBuildingActionValid(building))
				{
					buildingActionTiles.Add(mingleDistributedTile);
				}
				else
				{
					cashKeyTiles.Add(mingleDistributedTile);
				}
			}

			// Destroy, Damage, Occupy, Cash and Key are drawn from this one generator in that
			// order. Reordering the calls changes which tiles get which type for a given seed.
			Random randomizer = new Random(distributionRandomSeed);
			// The returned list holds only the building tiles the three draws left untyped,
			// because each draw removes its picks. It is null when there were no building tiles.
			List<RemotePathTileData> remainingTiles = ApplyBuildingTileDistribution(buildingActionTiles, loginSettings, randomizer);
			if (!remainingTiles.IsNullOrEmpty())
			{
				cashKeyTiles.AddRange(remainingTiles);
			}

			ApplyCashKeysDistribution(cashKeyTiles, loginSettings, randomizer);

			return mingleRemoteTiles;
		}

		private static List<RemotePathTileData> ApplyBuildingTileDistribution(List<RemotePathTileData> buildingActionTiles, ILoginSettingsData loginSettings, Random randomizer)
		{
			if (buildingActionTiles.IsNullOrEmpty())
			{
				return null;
			}

			// Destroy takes a fixed count from settings, while damage and occupy are percentages
			// of what remains after it. Both are computed before damage is drawn. Example: 10
			// tiles, 1 destroy, 0.2 damage and 0.3 occupy give ceil(9*0.2)=2 damage and
			// ceil(9*0.3)=3 occupy, which leaves 4 tiles for cash/key.
			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Destroy, loginSettings.RemoteTilesDistribution.DestroyTileAmount, randomizer);
			int damageAmount = (int)Math.Ceiling(buildingActionTiles.Count * loginSettings.RemoteTilesDistribution.DamagePercent);
			int occupyAmount = (int)Math.Ceiling(buildingActionTiles.Count * loginSettings.RemoteTilesDistribution.OccupyPercent);
			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Damage, damageAmount, randomizer);
			ApplyRandomRemoteTilesType(buildingActionTiles, MingleTileType.Occupy, occupyAmount, randomizer);

			return buildingActionTiles;
		}

		private static void ApplyCashKeysDistribution(List<RemotePathTileData> cashKeyTiles, ILoginSettingsData loginSettings, Random randomizer)
		{
			if (cashKeyTiles.IsNullOrEmpty())
			{
				return;
			}

			// Cash is rounded up and key takes the remainder, so together they type every tile in
			// the pool. With 5 tiles and 0.5, cash gets 3 and key gets 2.
			int cashAmount = (int)Math.Ceiling(cashKeyTiles.Count * loginSettings.RemoteTilesDistribution.CashPercent);
			int keyAmount = cashKeyTiles.Count - cashAmount;
			ApplyRandomRemoteTilesType(cashKeyTiles, MingleTileType.Cash, cashAmount, randomizer);
			ApplyRandomRemoteTilesType(cashKeyTiles, MingleTileType.Key, keyAmount, randomizer);
		}

		private static bool TryApplyBuildingSpecificType(RemotePathTileData targetTile, BuildingData building)
		{
			// Airport buildings map to the TrainStation tile type. Any other building type falls
			// through and returns false.
			switch (building.Type)
			{
				case BuildingType.PiggyBank:
					targetTile.Type = MingleTileType.PiggyBank;
					return true;
				case BuildingType.Airport:
					targetTile.Type = MingleTileType.TrainStation;
					return true;
			}

			return false;
		}

		private static bool IsBuildingActionValid(BuildingData building)
		{
			// Unbuilt (level 0), dependency and special buildings cannot be targeted, so their
			// tiles become cash/key tiles.
			if (building.Level == 0 || BuildingUtils.IsDependency(building.Type) || BuildingUtils.IsSpecial(building.Type))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Picks count distinct tiles at random and removes each one from target, so target shrinks
		/// and afterwards holds only untyped tiles. A count above the list size is clamped, and
		/// zero or a negative count does nothing.
		/// </summary>
		private static void ApplyRandomRemoteTilesType(List<RemotePathTileData> target, MingleTileType remoteType, int count, Random randomizer)
		{
			if (count <= 0)
			{
				return;
			}

			if (count > target.Count)
			{
				count = target.Count;
			}

			for (int i = 0; i < count; i++)
			{
				int index = randomizer.Next(0, target.Count);
				target[index].Type = remoteType;
				target.RemoveAt(index);
			}
		}

		private static BuildingData GetTileBuildingData(BoardData boardData, int tileIndex)
		{
			// A tile maps to its building through the tile's LinkedBuildingIndex, not through its
			// position.
			return boardData.Buildings[boardData.Tiles[tileIndex].LinkedBuildingIndex];
		}
	}
}
