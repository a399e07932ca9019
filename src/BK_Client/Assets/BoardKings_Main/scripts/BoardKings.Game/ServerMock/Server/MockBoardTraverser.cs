/*
 * Simulates a dice move on the mock server by walking the token forward tile by tile, pricing each
 * tile passed and the tile landed on, and summing the gains. TraverseBoard owns the loop and moves
 * config.CurrentOnBoardIndex before each step, so every bonus helper reads the tile just entered
 * through GetAttachedBuilding. WithProgression chooses between two pricing schemes: a lookup table
 * from MockLoginSettings keyed by level and position, or flat LoginSettings bonuses scaled by
 * building level. With DoGain false the token still moves but every step and landing gain is zero.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Path.Data;
using BoardKings.Player;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    public class MockBoardTraverser
    {
        /// <summary>
        /// Key into the progression pass-by table: the building level follows L and the one-based
        /// position follows P, so level 3 at position index 1 gives "L3P2".
        /// </summary>
        private const string PASSBY_KEY_FORMAT = "L{0}P{1}";

        /// <summary>
        /// Returns the per-step gains, the landing gain, their total, the final tile index and the
        /// landed building type. The config is changed in place, so the caller also sees the new
        /// index there.
        /// </summary>
        public static BoardTraverseResult TraverseBoard(MockBoardTraversalConfig config)
        {
            var boardTraverseResult = new BoardTraverseResult();
            var boardTileCount = config.BoardData.Tiles.Count;
            var totalResources = new BKResource();
            for (var i = 0; i < config.TraversedTiles; i++)
            {
                // The index advances before pricing, so each bonus belongs to the tile entered.
                // The modulo wraps the loop: on a 20-tile board, index 19 moves to 0.
                config.CurrentOnBoardIndex = (byte) ((config.CurrentOnBoardIndex + 1) % boardTileCount);
                var stepGain = BKResource.Zero;
                if (config.DoGain)
                {
                    // The final step is the landing tile, which the pass-by helpers treat
                    // differently.
                    var isLastStep = i == config.TraversedTiles - 1;
                    stepGain = GetPassByBonus(config, isLastStep);
                }

                totalResources += stepGain;
                // Each step gets its own one-element list, so StepsGain has exactly TraversedTiles
                // entries. Zero steps leaves it empty, and only the start tile is priced as the
                // landing.
                boardTraverseResult.StepsGain.Add(new List<BKResource> {stepGain});
            }

            boardTraverseResult.LandGain = BKResource.Zero;
            if (config.DoGain)
            {
                // The landing bonus is read after the loop, from the final tile, and is never
                // multiplied by the IsDouble factor.
                boardTraverseResult.LandGain = GetLandOnBonus(config);
            }

            totalResources += boardTraverseResult.LandGain;
            // This overwrites rather than adds: any energy gained from tiles is discarded, and the
            // total always reports one spent throw.
            totalResources.Energy = -1; //diceThrow
            boardTraverseResult.TraverseResources = totalResources;
            boardTraverseResult.CurrentOnBoardIndex = config.CurrentOnBoardIndex;
            var landedOnTile = config.BoardData.Tiles[config.CurrentOnBoardIndex];
            var buildingData = config.BoardData.Buildings[landedOnTile.LinkedBuildingIndex];

            // LandedOnBuilding keeps its default when the tile links to no building.
            if (buildingData != null)
            {
                boardTraverseResult.LandedOnBuilding = buildingData.Type;
            }
            return boardTraverseResult;
        }

        private static BKResource GetLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            return traversalConfig.WithProgression
                ? GetProgressionLandOnBonus(traversalConfig)
                : GetNoProgressionLandOnBonus(traversalConfig);
        }

        private static BKResource GetPassByBonus(MockBoardTraversalConfig traversalConfig, bool isLastStep)
        {
            return traversalConfig.WithProgression
                ? GetProgressionPassByBonus(traversalConfig, isLastStep)
                : GetNoProgressionPassByBonus(traversalConfig, isLastStep);
        }

        /// <summary>
        /// Pass-by pricing from the lookup table. A building yields resources only if it is not
        /// damaged (damage counts only above level 0), not occupied, and not a built town hall. The
        /// special-progression building is looked up with the board-wide progression level at slot
        /// SEPCIAL_BUILDING_INDEX, instead of its own level and house order.
        /// </summary>
        private static BKResource GetProgressionPassByBonus(MockBoardTraversalConfig traversalConfig,
            bool isLastStep)
        {
            var linkedBuilding = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
            var bonus = BKResource.Zero;

            var isDamaged = linkedBuilding.IsDamaged && linkedBuilding.Level > 0;
            var isTownHallBuilt = BuildingUtils.IsBuiltTownHall(linkedBuilding);
            var resourcizable = !isDamaged && linkedBuilding.OccupiedBy == null && !isTownHallBuilt;

            if (resourcizable)
            {
                var buildingIndex = GetBuildingIndex(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
                var orderPosition = BuildingUtils.GetHouseOrderPosition(traversalConfig.BoardData, buildingIndex);

                var hasSpecialProgression = BuildingUtils.IsSpecialProgressionBuilding(linkedBuilding);
                bonus = hasSpecialProgression
                    ? GetPassBy(BuildingUtils.GetProgressionLevel(traversalConfig.BoardData), SEPCIAL_BUILDING_INDEX)
                    : GetPassBy(linkedBuilding.Level, orderPosition);
            }

            // The town hall and piggy bank extras apply only while passing. On the landing step,
            // that tile is paid through its land bonus instead.
            if (!isLastStep)
            {
                if (isTownHallBuilt)
                {
                    bonus += traversalConfig.LoginSettings.PassBonuses.BaseGoTile;
                }
                else if (linkedBuilding.Type == BuildingType.PiggyBank && linkedBuilding.Level > 0)
                {
                    bonus += traversalConfig.LoginSettings.PassBonuses.PiggyBank;
                }
            }

            // IsDouble scales the whole pass bonus, including the extras.
            if (traversalConfig.IsDouble) bonus *= traversalConfig.LoginSettings.DoubleBonuses.RegularBuilding;

            return bonus;
        }

        /// <summary>
        /// A house pays RegularBuilding plus RegularBuilding × UpgradedBuildingFormula × Level. A
        /// level-0 house therefore pays only the base, and a damaged upgraded house pays nothing. A
        /// built town hall and an upgraded piggy bank add their per-level upgrade bonus to their
        /// base land bonus. Any other building pays the default value.
        /// </summary>
        private static BKResource GetProgressionLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            var linkedBuilding = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);

            if (BuildingUtils.IsHouse(linkedBuilding.Type))
            {
                if (linkedBuilding.IsDamaged && linkedBuilding.Level > 0) return default(BKResource);

                return traversalConfig.LoginSettings.LandBonuses.RegularBuilding
                       + traversalConfig.LoginSettings.LandBonuses.RegularBuilding * traversalConfig.LoginSettings
                           .LandBonuses.UpgradedBuildingFormula
                       * linkedBuilding.Level;
            }

            if (BuildingUtils.IsBuiltTownHall(linkedBuilding))
            {
                var townhallBonus = traversalConfig.LoginSettings.TownHallUpgradeBonus * linkedBuilding.Level;
                var totalBonus = traversalConfig.LoginSettings.LandBonuses.BaseGoTile + townhallBonus;
                return totalBonus;
            }

            if (linkedBuilding.Type == BuildingType.PiggyBank && linkedBuilding.Level > 0)
            {
                var piggyBankBonus = traversalConfig.LoginSettings.PiggyBankUpgradeBonus * linkedBuilding.Level;
                var totalBonus = traversalConfig.LoginSettings.LandBonuses.PiggyBank + piggyBankBonus;
                return totalBonus;
            }

            return default(BKResource);
        }

        /// <summary>
        /// Same as the progression landing bonus, except that the town hall and piggy bank pay
        /// their flat land bonus with no per-level increase.
        /// </summary>
        private static BKResource GetNoProgressionLandOnBonus(MockBoardTraversalConfig traversalConfig)
        {
            var linkedBuilding = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);

            if (BuildingUtils.IsHouse(linkedBuilding.Type))
            {
                if (linkedBuilding.IsDamaged && linkedBuilding.Level > 0) return default(BKResource);

                return traversalConfig.LoginSettings.LandBonuses.RegularBuilding
                       + traversalConfig.LoginSettings.LandBonuses.RegularBuilding * traversalConfig.LoginSettings
                           .LandBonuses.UpgradedBuildingFormula
                       * linkedBuilding.Level;
            }

            if (BuildingUtils.IsBuiltTownHall(linkedBuilding))
                return traversalConfig.LoginSettings.LandBonuses.BaseGoTile;

            if (linkedBuilding.Type == BuildingType.PiggyBank && linkedBuilding.Level > 0)
                return traversalConfig.LoginSettings.LandBonuses.PiggyBank;

            return default(BKResource);
        }

        /// <summary>
        /// Flat-rate pass bonus: every building that yields resources pays
        /// PassBonuses.RegularBuilding, and only houses add the per-level increase. Eligibility,
        /// extras and doubling follow the progression version.
        /// </summary>
        private static BKResource GetNoProgressionPassByBonus(MockBoardTraversalConfig traversalConfig,
            bool isLastStep)
        {
            var linkedBuilding = GetAttachedBuilding(traversalConfig.BoardData, traversalConfig.CurrentOnBoardIndex);
            var bonus = BKResource.Zero;

            var isDamaged = linkedBuilding.IsDamaged && linkedBuilding.Level > 0;
            var isTownHallBuilt = BuildingUtils.IsBuiltTownHall(linkedBuilding);
            var resourcizable = !isDamaged && linkedBuilding.OccupiedBy == null && !isTownHallBuilt;

            if (resourcizable)
            {
                bonus = traversalConfig.LoginSettings.PassBonuses.RegularBuilding;
                if (BuildingUtils.IsHouse(linkedBuilding.Type))
                    bonus += traversalConfig.LoginSettings.PassBonuses.RegularBuilding *
                             traversalConfig.LoginSettings.PassBonuses.UpgradedBuildingFormula * linkedBuilding.Level;
            }

            if (!isLastStep && isTownHallBuilt)
            {
                bonus += traversalConfig.LoginSettings.PassBonuses.BaseGoTile;
            }
            else if (!isLastStep && linkedBuilding.Type == BuildingType.PiggyBank && linkedBuilding.Level > 0)
            {
                bonus += traversalConfig.LoginSettings.PassBonuses.PiggyBank;
            }

            if (traversalConfig.IsDouble) bonus *= traversalConfig.LoginSettings.DoubleBonuses.RegularBuilding;

            return bonus;
        }

        private static BuildingData GetAttachedBuilding(BoardData boardData, byte currentBoardIndex)
        {
            return boardData.Buildings[boardData.Tiles[currentBoardIndex].LinkedBuildingIndex];
        }

        private static byte GetBuildingIndex(BoardData boardData, byte currentBoardIndex)
        {
            return boardData.Tiles[currentBoardIndex].LinkedBuildingIndex;
        }

        private const int SEPCIAL_BUILDING_INDEX = 8;

        /// <summary>
        /// Adds one to the zero-based position before building the key. A key missing from the
        /// table leaves resource at its default value. For example, the special building at
        /// progression level 2 looks up "L2P9".
        /// </summary>
        private static BKResource GetPassBy(int buildingLevel, int buildingIndex)
        {
            var passedLookupTable = MockLoginSettings.GetProgressionPassByBonuses();
            buildingIndex = buildingIndex + 1;
            var lookup = string.Format(PASSBY_KEY_FORMAT, buildingLevel, buildingIndex);
            passedLookupTable.TryGetValue(lookup, out var resource);
            return resource;
        }
    }
}
