/*
 * Unlock reply carrying the player's PlayerMetaData.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Themes.Communication
{
    public class ServerResponseUnlockTheme : BaseServerResponse
	{
		public PlayerMetaData MetaData { get; set; }
	}
}
