namespace BoardKings.GUI.MainPanel.Signals
{
    /// <summary>
    /// The context used to trigger the <see cref="SetMainUIVisibilitySignal"/> signal.
    /// ShowBottomUIs & ShowTopUIs can be set to null to achieve partial shows/hides.
    /// </summary>
    public class SetMainUIVisibilitySignalContext
    {
        public bool? ShowBottomUI;
        
        public bool? ShowTopUI;

        public bool? ShowNavButton;

        public SetMainUIVisibilitySignalContext(bool showBottomUI, bool showTopUI = true, bool showNavButton = true)
        {
            ShowBottomUI = showBottomUI;
            ShowTopUI = showTopUI;
            ShowNavButton = showNavButton;
        }

        public SetMainUIVisibilitySignalContext(){}

        // a plain show/hide of the whole main UI
        public static implicit operator SetMainUIVisibilitySignalContext(bool show)
        {
            return new SetMainUIVisibilitySignalContext(show, show, show);
        }
    }
}
