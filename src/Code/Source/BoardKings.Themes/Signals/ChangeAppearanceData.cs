/*
 * Holds nullable avatar, board theme and dice ids, so a change may set any subset.
 */
namespace BoardKings.Themes.Signals
{
	public class ChangeAppearanceData
	{
		public int? AvatarId { get; set; }
		public int? BoardThemeId { get; set; }
		public int? DiceId { get; set; }
	}
}
