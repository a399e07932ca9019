/*
 * A displayer for the get-out-of-jail panel that can show or hide the fine.
 */
namespace BoardKings.GUI.GetOutOfJailPanel
{
    public interface IGetOutOfJailDisplayer : global::BoardKings.Game.DisplayManager.IDisplayer
    {
        void ChangeFineVisibility(bool show);
    }
}
