/*
 * Serializable kinds of news event, with None at 0, so an unset field reads as None.
 */
using System;

namespace BoardKings.GUI.AdminPanel
{
	[Serializable]
	public enum NewsType
	{
		None,
		BuildingOccupied,
		BuildingDamaged,
		BuildingDestroyed,
		SomeoneVisited,
		PiggyBroke,
		RemotePlayerJailed,
		CoinsStolen
	}
}
