using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Promotion.Triggers;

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
