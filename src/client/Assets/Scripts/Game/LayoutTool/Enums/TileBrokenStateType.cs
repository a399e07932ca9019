namespace BoardKings.Layouts.Tool
{
    public enum TileBrokenStateType
    {
        None,
        Broken,

        // names other versions of the layout code use
        Normal = None,
        Work = None,
        Damaged = Broken
    }
}
