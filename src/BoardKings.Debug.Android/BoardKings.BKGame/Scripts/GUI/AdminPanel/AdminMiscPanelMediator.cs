/*
 * Routes the admin misc panel's debug console button to the display manager. When the view
 * dispatches ToggleDebugConsole, this mediator asks DisplayManager to lend it the
 * IDebugConsoleDisplayer, passing itself as the borrower, and flips the console's visibility. The
 * listener is added in OnRegister and removed in OnRemove.
 */
using BoardKings.GUI.Popup;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;
using BoardKings.Player;
using BoardKings.Game.DisplayManager;

namespace BoardKings.GUI.AdminPanel
{
    public class AdminMiscPanelMediator : BaseMediator<AdminMiscPanelView>, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager 
        { 
            get; 
            private set; 
        }

        public override void OnRegister()
        {
            base.OnRegister();
            MediatedView.ToggleDebugConsole.AddListener(OnToggleDebugConsole);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            MediatedView.ToggleDebugConsole.RemoveListener(OnToggleDebugConsole);
        }

        void OnToggleDebugConsole()
        {
            DisplayManager.UseDisplayer<IDebugConsoleDisplayer>(this, displayer =>
                displayer.ToggleVisibility());
        }
    }
}
