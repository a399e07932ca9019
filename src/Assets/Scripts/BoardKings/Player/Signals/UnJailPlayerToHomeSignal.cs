/*
 * Carries board data and a list of building upgrade data to its listeners.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class UnJailPlayerToHomeSignal : Signal<BoardData, List<BuildingUpgradeData>>
	{
	}
}
