/*
 * Jump targets: position, scale and an optional forward direction, plus a start position for
 * from-to jumps.
 */
using UnityEngine;

namespace BoardKings.Player
{
	public class PlayerJumpFromPositionToPositionData : PlayerJumpToPositionData
	{
		public Vector3 FromPosition;
	}

	public class PlayerJumpToPositionData
	{
		public Vector3 ToPosition;
		public Vector3 TargetScale;
		public Vector3? Forward;
	}
}
