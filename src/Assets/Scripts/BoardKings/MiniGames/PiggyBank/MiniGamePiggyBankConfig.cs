/*
 * Piggy bank mini-game config that holds a position, a forward direction and an interactive flag.
 * As a struct it is copied on assignment, and it fits as IMiniGame's type argument.
 */
using BoardKings.MiniGames.BaseMiniGame;
using UnityEngine;

namespace BoardKings.MiniGames.PiggyBank
{
	public struct MiniGamePiggyBankConfig : IMiniGameConfig
	{
		public Vector3 PiggyBankPosition;

		public Vector3 PiggyBankForward;

		public bool IsInteractive;
	}
}
