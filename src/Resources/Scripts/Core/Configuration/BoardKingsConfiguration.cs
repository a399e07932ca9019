/*
 * Game-wide configuration: grid data, weighted building tables keyed by int, layer values, avatar
 * scales, theme names and slot counts. Static helpers convert between building types and ids.
 * Dependency buildings get fixed ids 1 to 4, which GetDependencyType maps back; three special
 * building types get their own fixed ids; every other type takes its id from its skin variation.
 * The lookup methods log an error and return a fallback instead of throwing when a key is missing.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Grid;
using BoardKings.Game.Layers;
using BoardKings.Gatcha;
using BoardKings.Player;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using strange.extensions.context.api;
using UnityEngine;

namespace BoardKings.Game.Configuration
{
    public class BoardKingsConfiguration : IConfigurable
    {
        private const string THEME_NOT_EXIST_ERROR_MSG_FORMAT = "Theme does not exist, given theme index {0}";

        public GridData GridData { get; set; }

        /// <summary>
        /// Weighted buildings for the initial load of the boards in login.
        /// </summary>
        public Dictionary<int, List<BuildingConfigurationData>> BuildingConfiguration { get; set; }

        /// <summary>
        /// Weighted buildings for quests that successfully completed in local boards. (Buildings that is turned into turrets)
        /// </summary>
        public Dictionary<int, List<BuildingConfigurationData>> DependencyConfiguration { get; set; }

        public Dictionary<int, List<BuildingConfigurationData>> SpecialConfiguration { get; set; }

        public Dictionary<GameLayerType, float> WorldLayers { get; set; }

        public Dictionary<AvatarSizeType, Vector3> AvatarScales { get; set; }

        public List<string> ThemeNames { get; set; }

        public int AvatarsPerThemeCount { get; set; }

        public int DicePerThemeCount { get; set; }

        public int MaxBoardSkinSlotsCount { get; set; }

        public int MaxPlayerSkinSlotsCount { get; set; }

        /// <summary>
        /// Returns the one-based id. Airport, TownHall, Police and PiggyBank are 1 to 4, the
        /// inverse of GetDependencyType. Gatcha, CarrotKing and Card reuse 1 to 3, so an id alone
        /// does not tell them apart from dependency buildings. Any other type with skinVariation 2
        /// returns 3.
        /// </summary>
        public static byte GetOneBasedBuildingId( BuildingType buildingType, byte skinVariation )
        {
            switch( buildingType )
            {
                case BuildingType.Airport:
                    return 1;
                case BuildingType.TownHall:
                    return 2;
                case BuildingType.Police:
                    return 3;
                case BuildingType.PiggyBank:
                    return 4;

                case BuildingType.Gatcha:
                    return 1;

                case BuildingType.CarrotKing:
                    return 2;

                case BuildingType.Card:
                    return 3;

                default:
                    // Skin variation is zero-based.
                    return ( byte )( skinVariation + 1 );
            }
        }

        // returns the skin variation as zero based index
        public static byte GetZeroBasedBuildingId( BuildingType buildingType, byte skinVariation )
        {
            // Police gives 3 - 1 = 2. A default type with skinVariation 4 gives 5 - 1 = 4, so the
            // variation comes back unchanged.
            return ( byte ) ( GetOneBasedBuildingId( buildingType, skinVariation ) - 1 );
        }

        /// <summary>
        /// Convert id to type for dependency building.
        /// </summary>
        public static BuildingType GetDependencyType( int buildingId )
        {
            // Any id outside 1 to 4, including 0, maps to BuildingType.Empty.
            switch( buildingId )
            {
                case 1:
                    return BuildingType.Airport;
                case 2:
                    return BuildingType.TownHall;
                case 3:
                    return BuildingType.Police;
                case 4:
                    return BuildingType.PiggyBank;
                default:
                    return BuildingType.Empty;
            }
        }

        public string GetThemeName( int index )
        {
            // Only the upper bound is checked. An index past the end logs and returns an empty
            // string, while a negative index reaches the list indexer and throws
            // ArgumentOutOfRangeException.
            if( index >= ThemeNames.Count )
            {
                JellyLogger.Log( string.Format( THEME_NOT_EXIST_ERROR_MSG_FORMAT, index ), LogLevelType.Error );
                return string.Empty;
            }

            return ThemeNames[index];
        }

        public Vector3 GetAvatarSize( AvatarSizeType avatarSize )
        {
            Vector3 outVector;
            bool isSucceeded = AvatarScales.TryGetValue( avatarSize, out outVector );
            if( isSucceeded )
            {
                return outVector;
            }

            JellyLogger.Log( "Avatar size " + avatarSize + " could not be found in the scales dictionary !", LogLevelType.Error );
            // An unknown size falls back to unit scale after the error is logged.
            return Vector3.one;
        }
    }
}
