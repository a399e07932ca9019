/*
 * Bottom panel views: none, all, or a single inventory, landmark or mission view.
 */
namespace BoardKings.GUI.BottomPanel
{
	public enum BottomPanelViewType
	{
		None,
		All,
		Inventory,
		Landmarks,
		Missions
	}
}
