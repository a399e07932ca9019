/*
 * Server dice response used during a transition, giving dice results, the resulting move and an
 * optional double bonus factor.
 */
using BoardKings.Dice.Communication;
using BoardKings.Player;
using System.Collections.Generic;

namespace BoardKings.LayoutTransition.Data
{
	public class TransitionThrowDiceResponse : IDiceResultsServerResponse
	{
		public List<byte> DiceResults { get; set; }

		public PlayerWorldPositionMoveData MoveData { get; set; }

		public int? DoubleBonusFactor { get; set; }
	}
}
