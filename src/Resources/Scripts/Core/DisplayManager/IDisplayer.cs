namespace BoardKings.Game.DisplayManager
{
    /// <summary>
    /// Something shown on screen that the DisplayManager lends to one borrower at a time.
    /// </summary>
    public interface IDisplayer
    {
    }
}
