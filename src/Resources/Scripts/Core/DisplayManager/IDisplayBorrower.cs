namespace BoardKings.Game.DisplayManager
{
    /// <summary>
    /// One who borrows displayers from the DisplayManager.
    /// </summary>
    public interface IDisplayBorrower
    {
    }
}
