/*
 * Startup step that hides the friends badge on the main panel when the login response's
 * ShowFriendIcon is false. It borrows the main panel displayer and keeps the command retained
 * until the hide animation finishes.
 */
using BoardKings.GUI.MainPanel;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    /// <summary>
    /// Unsticking after server's notification on this mechanic.
    /// </summary>
    public class HideFriendBadgeCommand : Command, IDisplayBorrower
    {
        [Inject]
        public LoginContext LoginContext { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        public override void Execute()
        {
            // Any value other than false leaves the badge as it is and ends the command at once.
            if (LoginContext.LoginResponse.ShowFriendIcon != false)
            {
                return;
            }
            Retain();
            this.DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, HideFriendsBadge);
        }

        void HideFriendsBadge(IMainPanelDisplayer displayer)
        {
	        // Release is chained to the hide animation's promise, so the startup sequence waits
	        // for it.
	        displayer.PlayHideFriendsBadge().Then(Release);
        }
    }
}
