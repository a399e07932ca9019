/*
 * Turns the switch-theme button click into a signal for ThemeAdminPanelMediator to handle.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel
{
    public class ThemeAdminPanelView : View
    {
        public Signal SwitchThemeSignal = new Signal();

        public void SwitchThemeClicked()
        {
            SwitchThemeSignal.Dispatch();
        }
    }
}
