namespace BoardKings.Layouts.Tool
{
    public enum TileOccupyStateType
    {
        None,
        Occupied
    }
}
