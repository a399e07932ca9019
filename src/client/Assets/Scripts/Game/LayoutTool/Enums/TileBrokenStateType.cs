namespace BoardKings.Layouts.Tool
{
    public enum TileBrokenStateType
    {
        None,
        Broken
    }
}
