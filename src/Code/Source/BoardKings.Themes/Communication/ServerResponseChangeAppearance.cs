/*
 * Appearance-change reply with the current avatar data and the nullable current skin and dice ids.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Themes.Communication
{
	public class ServerResponseChangeAppearance : BaseServerResponse
	{
		public AvatarData CurrentAvatar { get; set; }
		
		public int? CurrentSkinId { get; set; }
		
		public int? CurrentDiceId { get; set; }
	}
}
