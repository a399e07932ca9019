namespace BoardKings.Types
{
    /// <summary>
    /// The game's modes; no mode is named by the code that is kept (LazyUILoader keeps serialized lists of them).
    /// </summary>
    public enum GameModeType
    {
    }
}
