/*
 * Carries the coming-soon bar's type and whether it opens immediately.
 */
namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonPanelContext
    {
        public ComingSoonType ComingSoonType { get; set; }
        public bool Immediate { get; set; }
    }
}
