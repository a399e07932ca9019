/*
 * Holds an avatar id and its theme as plain integers.
 */
namespace BoardKings.Gatcha
{
	public class VendingMachineCompleteSetData
	{
		public VendingMachineCompleteSetData()
		{
		}

		public int AvatarId { get; set; }

		public int AvatarTheme { get; set; }
	}
}
