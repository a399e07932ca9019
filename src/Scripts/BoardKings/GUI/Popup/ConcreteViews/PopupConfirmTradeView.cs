/*
 * An empty popup view for confirming a trade; its mediator sets its text.
 */
using BoardKings.GUI.Popup;

public class PopupConfirmTradeView : PopupView
{
}
