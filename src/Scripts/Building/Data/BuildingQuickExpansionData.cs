/*
 * Plain holder that pairs a building index and a crane level with a callback.
 */
using System;

namespace BoardKings.Building
{
	public class BuildingQuickExpansionData
	{
		public int BuildingIndex { get; set; }
		public int CraneLevel { get; set; }
		public Action Callback { get; set; }
	}
}
