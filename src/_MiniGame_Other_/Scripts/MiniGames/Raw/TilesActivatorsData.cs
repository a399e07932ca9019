/*
 * Serializable description of which tiles activate a mini game: an activator type, a tile trigger
 * type, and a list of tile ids, each wrapped in a TileId object.
 */
using System;
using System.Collections.Generic;
using BoardKings.Layouts.Tool;

namespace MiniGames
{
    [Serializable]
    public class TilesActivatorsData
    {
        public TilesActivatorsType ActivatorType;

        public TileType TileTriggerType;
        
        public List<TileId> TileActivatorsIds = new List<TileId>();
        
    }

    [Serializable]
    public class TileId
    {
        public int Id;
    }
}
