/*
 * Holds the current king and the rolls left to unlock, each with an update method and a matching
 * signal.
 */
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Steal
{
	public interface IKingStealModel
	{
		MinglePlayer CurrentKing { get; }

		int RollsToUnlock { get; }

		Signal KingUpdated { get; }

		Signal RollsToUnlockUpdated { get; }

		void UpdateKing(MinglePlayer currentKing);

		void UpdateRollsToUnlock(int rollsRemaining);
	}
}
