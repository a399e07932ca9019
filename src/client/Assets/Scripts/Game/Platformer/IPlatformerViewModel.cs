/*
 * Platformer view model. Tile count, current tile and boss current HP are settable, while boss max
 * HP, total path tiles and the milestone section list are read-only.
 */
using System.Collections.Generic;
using BoardKings.MissonQuest;

namespace BoardKings.Platformer
{
    public interface IPlatformerViewModel
    {
        int AmountOfTiles { get; set; }
        List<MilestoneData> MilestoneSections { get; }
        int CurrentTilePosition { get; set; }
        int BossMaxHP { get; }
        int BossCurrentHP { get; set; }
        
        int TotalPathTiles { get; }
    }
}
