/*
 * Per-step move data filled by PlayerMovementHelper: tile index, world position, building,
 * optional mingle tile type, cop flag, last-step flag and earned resources.
 */
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using BoardKings.Path;
using UnityEngine;

namespace BoardKings.Player
{
	public class PlayerStepMoveData : ITileStepData
	{
		public byte PathTileIndex { get; set; }

		public Vector3 WorldPosition { get; set; }

		public BuildingType BuildingType { get; set; }

		public MingleTileType? MingleTileType { get; set; }

		public bool HasCop { get; set; }

		public bool IsLastStep { get; set; }

		public BKResource ResourceEarned { get; set; }
		public string MoveToken { get; set; }
	}
}
