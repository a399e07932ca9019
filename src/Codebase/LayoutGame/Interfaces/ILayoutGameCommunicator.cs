/*
 * Asks for layout mini-game results through callbacks: hit-or-miss takes a float position, and
 * choose-one takes an optional index and an optional high flag.
 */
using MiniGames;
using System;

namespace BoardKings.LayoutGame
{
	public interface ILayoutGameCommunicator
	{
        void RequestHitOrMissOperationResult(float hitPosition, Action<ServerResponseLayoutGameOperation> result);
        void RequestChooseOneOperationResult(int? selectionIndex, bool? isHigh, Action<ServerResponseLayoutGameOperation> result);
	}
}
