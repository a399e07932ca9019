/*
 * Callbacks for a box's opening start, the end of its idle animation and the completed avatar
 * unlock.
 */
namespace BoardKings.Gatcha
{
	public interface IVendingMachineBoxDelegate
	{
		void OnStartOpenBox();
		void OnStopIdleAnimation();
		void CompletSetUnlockAvatar();
	}
}
