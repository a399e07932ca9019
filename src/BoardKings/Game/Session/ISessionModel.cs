/*
 * Session state after login: player identity and key, travel and session counters and the last
 * login response, with an initializer that takes that response.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Game.Session
{
	public interface ISessionModel
	{
		PlayerIdentifierData PlayerIdentifier { get; }

		string PlayerKey { get; }

		int TravelNumber { get; set; }

		int SessionNumber { get; }

		int ClientSessionNumber { get; }

		bool IsInitialized { get; }

		ServerResponseLogin LastLoginResponse { get; }

		void Initalize(ServerResponseLogin loginResponse);

		long? FetchLastLoginTime();
	}
}
