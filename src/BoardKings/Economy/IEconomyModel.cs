/*
 * Adds setup and derived calculations to the economy values, with a land cash bonus for each
 * building and a score for each building level.
 */
using BoardKings.Board.Services;
using BoardKings.Board.Data;
using BoardKings.Building;

namespace BoardKings.Economy
{
    public interface IEconomyModel : IEconomyData
    {
        /// <summary>
        /// The model is itself an IEconomyData and is initialised from another IEconomyData.
        /// </summary>
        void Initialize(IEconomyData economyData);
        BKResource GetLandCashBonus(BuildingData buildingData);
        int GetScoreGainedBySingleBuilding(int buildingLevel);
    }
}
