/*
 * Request with no fields beyond BaseServerRequest, used to ask for a refreshed theme selection.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerRequestRefreshThemeSelection : BaseServerRequest
	{
	}
}
