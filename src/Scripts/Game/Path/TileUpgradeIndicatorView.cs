/*
 * Describes how a tile's upgrade indicator looks: its type, highlight, fill and visibility. Its
 * static helpers derive these values from building and board state, and PathTileView applies the
 * result.
 */
using System;
using BoardKings.Building;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Path
{
    public struct TileUpgradeIndicatorState
    {
        public enum IndicatorType
        {
            Standard,
            Cornered,
            Dotted,
        }

        public IndicatorType Type;

        public bool IsHighlighted;

        public Color HighlightColor;

        public float Fill;

        public bool Hidden;

        /// <summary>
        /// Fill is buildingLevel / (boardLevel - 1), forced to 1 for special buildings or one level
        /// below the board level. For example, with board level 5, level 2 gives 0.5, level 4 gives
        /// 1, and level 5 gives 1.25, which ApplyIndicatorFill later clamps. Level 0 gives 0 unless
        /// the board level is 1, where the second rule forces 1.
        /// </summary>
        public static float CalculateFill(int buildingLevel, int boardLevel, bool isSpecial)
        {
            float calculatedFill;
            if (buildingLevel == 0)
            {
                calculatedFill = 0f;
            }
            else
            {
                calculatedFill = buildingLevel/(boardLevel - 1f);
            }

            if (isSpecial || buildingLevel == boardLevel - 1)
            {
                calculatedFill = 1f;
            }

            return calculatedFill;
        }

        /// <summary>
        /// Cornered takes priority, then dotted for occupied or damaged-but-not-destroyed
        /// buildings; a destroyed, unoccupied building gets standard.
        /// </summary>
        public static IndicatorType GetIndicatorType(bool isCornered, bool isDamaged, bool isOccupied, bool isDestroyed)
        {
            if (isCornered)
            {
                return IndicatorType.Cornered;
            }
            if (isOccupied || (isDamaged && !isDestroyed))
            {
                return IndicatorType.Dotted;
            }

            return IndicatorType.Standard;
        }

        /// <summary>
        /// A regular building is highlighted when it is at the board level and undamaged. Special
        /// and dependency buildings ignore level and damage and are highlighted whenever they are
        /// not the active dependency.
        /// </summary>
        public static bool CalculateHighlightedState(BuildingType buildingType, BuildingType activeDependency, bool buildingIsDamaged, int buildingLevel, int boardLevel)
        {
            var calculatedHighlight = buildingLevel == boardLevel
                                      && !buildingIsDamaged;

            if (BuildingUtils.IsSpecial(buildingType)
                || BuildingUtils.IsDependency(buildingType))
            {
                calculatedHighlight = buildingType != activeDependency;
            }

            return calculatedHighlight;
        }
    }
}
