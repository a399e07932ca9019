/*
 * Train panel list rows: an invite, a Facebook entry or a player.
 */
namespace BoardKings.GUI.TrainPanel.PlayerList
{
	public enum TrainListItemType
	{
		Invite,
		Facebook,
		Player
	}
}
