namespace BoardKings.Layouts.Tool
{
    public enum TileOccupyStateType
    {
        None,
        Occupied,

        // names other versions of the layout code use
        Free = None,
        Occupy = Occupied
    }
}
