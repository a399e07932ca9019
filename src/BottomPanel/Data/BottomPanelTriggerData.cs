/*
 * Carries which bottom panel to open and whether its landmarks button is disabled.
 */
namespace BoardKings.GUI.BottomPanel.Data
{
    public class BottomPanelTriggerData
    {
        public BottomPanelViewType BottomPanelViewType { get; set; }
        public bool DisableLandmarksButton { get; set; }
    }
}
