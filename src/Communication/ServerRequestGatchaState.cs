/*
 * Request with no fields beyond the base, for fetching gatcha state.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Gatcha.Communication
{
	public class ServerRequestGatchaState : BaseServerRequest
	{
		
	}
}
