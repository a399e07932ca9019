/*
 * Plain view that exposes the back-to-board click as a signal and turns its GameObject on or off
 * for the mediator.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.GatchaPanel
{
    public class VendingMachinePanelView : View
    {
        public readonly Signal GoBackToBoardClicked = new Signal();

        public void OnGoToBoardClicked()
        {
            GoBackToBoardClicked.Dispatch();
        }

        public void ShowHidePanel(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
