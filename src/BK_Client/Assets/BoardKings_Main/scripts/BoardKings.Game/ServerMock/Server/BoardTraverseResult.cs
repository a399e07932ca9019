using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Economy;

namespace BoardKings.Game.ServerMock
{
    /// <summary>
    /// What a mock dice throw met on its way: the gain of every step, the gain of the landing tile, their total, and where it ended.
    /// </summary>
    public class BoardTraverseResult
    {
        public List<List<BKResource>> StepsGain = new List<List<BKResource>>();

        public BKResource LandGain;

        public BKResource TraverseResources;

        public byte CurrentOnBoardIndex;

        public BuildingType LandedOnBuilding;

        public static BoardTraverseResult operator +(BoardTraverseResult first, BoardTraverseResult second)
        {
            var sum = new BoardTraverseResult
            {
                LandGain = first.LandGain + second.LandGain,
                TraverseResources = first.TraverseResources + second.TraverseResources,
                CurrentOnBoardIndex = second.CurrentOnBoardIndex,
                LandedOnBuilding = second.LandedOnBuilding
            };
            sum.StepsGain.AddRange(first.StepsGain);
            sum.StepsGain.AddRange(second.StepsGain);
            return sum;
        }
    }
}
