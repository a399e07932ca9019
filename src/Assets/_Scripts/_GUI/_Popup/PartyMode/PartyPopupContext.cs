/*
 * Carries the party duration into the begin-party popup, plus a promise the popup resolves with
 * the start-party server response, or with null when starting fails.
 */
using BoardKings.PartyMode.Communication;
using RSG;

namespace BoardKings.GUI.Popup.PartyMode
{
	public class PartyPopupContext
	{
		public PartyPopupContext(int partyDuration)
		{
			ClosedPromise = new Promise<ServerResponseStartParty>();
			PartyDuration = partyDuration;
		}

		public Promise<ServerResponseStartParty> ClosedPromise { get; private set; }
		public int PartyDuration { get; private set; }
	}
}
