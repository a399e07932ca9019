/*
 * Lists the kinds of content a side panel can hold, with None at 0 as the default.
 */
namespace BoardKings.GUI.SidePanel
{
	public enum SidePanelContentType
	{
		None,
		MainMenu,
		Settings,
		Invite,
		News,
		Leaderboard,
		ManageFriends
	}
}
