namespace BoardKings.Layouts.Tool
{
    // What starts a layout mini game: landing on a tile of MiniGames.TilesActivatorsData.TileTriggerType
    public enum TilesActivatorsType
    {
        Tile
    }
}
