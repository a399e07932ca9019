/*
 * Request that names the theme to unlock by its integer id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerRequestUnlockTheme : BaseServerRequest
	{
		public int ThemeId { get; set; }
	}
}
