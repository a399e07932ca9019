/*
 * Party mode contract: update status from player state flags, start a party, set credentials whose
 * parameters default to null, and report whether a party is pending.
 */
using BoardKings.Player;

namespace BoardKings.PartyMode {
	public interface IPartyModeManager {
		void UpdatePartyStatus(PlayerStateFlags playerState);
		void StartParty();
		void SetPartyCredentials(string jellyPackageId = null, string transactionId = null);

		bool HasPartyPending { get; }
	}
}
