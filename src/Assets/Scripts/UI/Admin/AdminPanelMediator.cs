/*
 * Shows or hides the admin panel each time ToggleAdminPanelSignal fires. It tracks visibility in
 * its own flag, which starts false, so the first toggle shows the panel.
 */
using BoardKings.GUI.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.AdminPanel
{
    public class AdminPanelMediator : Mediator
    {
        private bool _isVisible;

        [Inject]
        public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }

        [Inject]
        public AdminPanelView MediatedAdminPanelView { get; private set; }
        
        public override void OnRegister()
        {
            ToggleAdminPanelSignal.AddListener(OnToggleAdminPanel);
        }

        private void OnToggleAdminPanel()
        {
            _isVisible = !_isVisible;
            MediatedAdminPanelView.ShowHide(_isVisible);
        }

        public override void OnRemove()
        {
            // Removing the listener keeps a removed mediator from reacting to later toggles.
            ToggleAdminPanelSignal.RemoveListener(OnToggleAdminPanel);
        }
    }
}
