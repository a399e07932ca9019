/*
 * Maps building types to the colour their progression dependency is drawn in. Color32 channel
 * values from 0 to 255 are converted to Color when stored.
 */
using BoardKings.Building;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Quests
{
    public static class ProgressionDependencyColorConsts
    {
        /// <summary>
        /// The indexer throws KeyNotFoundException for any type missing from this map.
        /// </summary>
        public static readonly Dictionary<BuildingType, Color> Map = new Dictionary<BuildingType, Color>
        {
            {BuildingType.Mansion      , new Color32(219, 109, 230, 255)},
            {BuildingType.PowerPlant   , new Color32(243, 207  , 26, 255)},
            {BuildingType.LuxuryHotel  , new Color32( 86, 175, 227, 255)},
            {BuildingType.Hotel        , new Color32( 72, 205  , 81, 255)},
            // this build's dependencies (BuildingUtils.IsDependency), whose quests the mock server gives
            {BuildingType.TownHall     , Color.white},
            {BuildingType.Airport      , Color.white},
            {BuildingType.Police       , Color.white},
            {BuildingType.PiggyBank    , Color.white}
        };

    }
}
