/*
 * Server reply to a started party, carrying collectible resources and bunny visual settings.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
namespace BoardKings.PartyMode.Communication
{
	public class ServerResponseStartParty : BaseServerResponse
	{
		/// <summary>
		/// Its Keys, PremiumCurrency and Energy values go into the party-started analytics event.
		/// </summary>
		public BKResource CollectiblePartyResources
		{
			get;
			set;
		}

		public BunniesVisualSettings BunniesVisualSettings
		{
			get;
			set;
		}
	}
}
