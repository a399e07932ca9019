/*
 * Vending machine settings received at login. LoginSettingsModel uses RefreshIntervalInSeconds to
 * compute the time until the next refresh.
 */
using BoardKings.Themes.ContentData;

namespace BoardKings.LoginSettings
{
	public class VendingMachineSettings
	{
		#region Public Properties

		public byte ItemsPerSkin { get; set; }

		public byte ItemsToUnlockSkin {get; set; }

		public int RefreshIntervalInSeconds { get; set; }

		public BoardKings.Themes.ContentData.Themes Themes {get; set;}

		public int MinScoreToUnlockVendingMachine {get; set;}

		#endregion
	}
}
