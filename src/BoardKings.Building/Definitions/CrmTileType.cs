/*
 * Kinds of special path tile; IPathTile.SetupTile assumes None when a caller omits the argument.
 */
using BoardKings.Analytics.Events;
using BoardKings.Economy;

namespace BoardKings.Building
{
	public enum CrmTileType
	{
		None,
		Card,
		TrainStation,
		Steal
	}
}
