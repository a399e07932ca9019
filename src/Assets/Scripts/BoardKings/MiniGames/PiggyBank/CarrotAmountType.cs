/*
 * Carrot amount sizes, from None at zero up to Large at three.
 */
namespace BoardKings.MiniGames.PiggyBank
{
	public enum CarrotAmountType
	{
		None = 0,
		Small,
		Medium,
		Large
	}
}
