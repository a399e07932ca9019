/*
 * A path tile index with its world position and facing, which defaults to Up.
 */
using BoardKings.Core;
using UnityEngine;

namespace BoardKings.Player
{
	public class PlayerPositionData
	{
		public byte PathTileIndex;
		public Vector3 WorldPosition;

		public DirectionType FacingDirection { get; set; }

		public PlayerPositionData()
		{
			FacingDirection = DirectionType.Up;
		}
	}
}
