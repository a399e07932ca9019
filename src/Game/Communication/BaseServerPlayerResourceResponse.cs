/*
 * Server response that also carries the player's resources after the action and any jail fine
 * resources gained.
 */
using BoardKings.Building;
using BoardKings.Economy;

namespace BoardKings.Game.Communication
{
	public class BaseServerPlayerResourceResponse : BaseServerResponse
	{
		public BaseServerPlayerResourceResponse()
		{
		}

		public BKResource CurrentResources { get; set; }

		public BKResource GainedJailFineResources { get; set; }
	}
}
