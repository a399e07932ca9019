/*
 * Holds the heights and font sizes for laying out trial action info items, as plain settable
 * integers.
 */
namespace BoardKings.GUI.Trial {
	public class TrialActionInfoVisualConfiguration {
		public int InfoItemHeight { get; set; }
		
		public int InfoItemDescriptionTextFontSize { get; set; }
		
		public int InfoItemNumberTextFontSize { get; set; }
		
		public int InfoItemDashHeight { get; set; }
	}
}
