/*
 * Player state bits, each a distinct power of two, that combine with bitwise OR.
 */
using System;

namespace BoardKings.Player
{
	/// <summary>
	/// For example, CanTravelToOtherBoard | JustLandedOnVendingMachine is 0x6; IsUnoccupied shares
	/// None's 0x1.
	/// </summary>
	[Flags]
	public enum PlayerStateFlags
	{
		None = 0x1,
		CanTravelToOtherBoard = 0x2,
		JustLandedOnVendingMachine = 0x4,
		InProgressOfPiggyBankMiniGame = 0x8,
		DoNotUseShortRemoteTilesRegenerationInterval = 0x10,
		InProgressOfCarrotKingMiniGame = 0x20,
		IsUnoccupied = None,
		IsCarrotChasing = InProgressOfCarrotKingMiniGame,
	}
}
