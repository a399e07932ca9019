/*
 * Appearance-change request whose nullable avatar, skin and dice ids let a request carry any
 * subset of them.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
	public class ServerRequestChangeAppearance : BaseServerRequest
	{
		public int? AvatarId { get; set; }
		
		public int? SkinId { get; set; }
		
		public int? DiceId { get; set; }
	}
}
