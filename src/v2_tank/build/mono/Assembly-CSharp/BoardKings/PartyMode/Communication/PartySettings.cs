/*
 * Party mode settings, read from the login response's current settings.
 */
using System;
namespace BoardKings.PartyMode.Communication
{
	[Serializable]
	public class PartySettings
	{
		/// <summary>
		/// Set on deserialized settings. The mediator in this document does not read it.
		/// </summary>
		public byte NumberOfBunnies
		{
			get;
			set;
		}

		/// <summary>
		/// Used as a length in seconds by the party coroutine's waits.
		/// </summary>
		public int PartyDuration
		{
			get;
			set;
		}

		public PartySettings()
		{
		}
	}
}
