/*
 * Ordered steps of one move, created empty; FinalFacingDirection stays Up unless a final step sets
 * it.
 */
using System.Collections.Generic;
using BoardKings.Core;

namespace BoardKings.Player
{
	public class PlayerMoveData
	{
		public List<PlayerStepMoveData> Steps { get; private set; }
		public DirectionType FinalFacingDirection { get; set; }

		public PlayerMoveData()
		{
			Steps               = new List<PlayerStepMoveData>();
			FinalFacingDirection = DirectionType.Up;
		}
	}
}
