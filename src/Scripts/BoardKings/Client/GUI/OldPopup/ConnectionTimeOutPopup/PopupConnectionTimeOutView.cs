/*
 * A popup view with no members of its own; its mediator drives it.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupConnectionTimeOutView : PopupView
    {
    }
}
