/*
 * Declares two StrangeIoC signals: one carries a layout configuration and the other carries a
 * board position.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Board.Signals
{
	public class ApplyingNewBoardSignal : Signal<SO_LayoutConnections> { }

	public class TransitionBoardHasMovedSignal : Signal<Vector3> { }
}
