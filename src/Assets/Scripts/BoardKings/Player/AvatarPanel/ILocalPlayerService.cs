/*
 * Signals for moving the local player: jumps between world positions or to a byte path tile index,
 * some with an Action argument, plus signals for movement start and completion.
 */
using System;
using DataObjects.Player;
using strange.extensions.signal.impl;

namespace BoardKings.Player
{
	public interface ILocalPlayerService
	{
		Signal<PlayerJumpFromPositionToPositionData, Action> JumpFromToWorldPositionSignal { get; }

		Signal<PlayerJumpToPositionData> JumpToWorldPositionSignal { get; }

		Signal<byte, Action> JumpToPathTile { get; }

		Signal PlayerMovementCompleteSignal { get; }

		Signal PlayerMovementStartSignal { get; }
	}
}
