/*
 * Request for starting a party, with only the base request's members.
 */
using BoardKings.Game.Communication;
namespace BoardKings.PartyMode.Communication
{
	public class ServerRequestStartParty : BaseServerRequest
	{
	}
}
