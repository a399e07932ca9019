/*
 * Quest data from landing on a building: its price and the type of building landed on.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.QuestMenuPanel;

namespace BoardKings.Quests
{
    public class LandingQuest
    {
		public BKResource Price { get; set; }
		
		public BuildingType LandedBuildingType { get; set; }
    }
}
