/*
 * A displayer that the tutorial borrows through the display manager. It exposes camera direction
 * data for each tutorial moment, from the start and first upgrade through police, train, jail,
 * town hall and piggy bank shots. It also plays rising-stars effects and carrot or cash flow
 * effects between the jail, police and piggy bank.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.promise.api;

namespace BoardKings.Tutorial.Effects
{
	public interface ITutorialEffectsManagerDisplayer : IDisplayer
	{
		CameraDirectionData StartTutorialCameraDirectionData { get; }
		CameraDirectionData FirstUpgradeCameraDirectionData { get; }
		CameraDirectionData PoliceBuyCameraDirectionData { get; }
		CameraDirectionData TrainBuyCameraDirectionData { get; }
		CameraDirectionData FirstVisitorCameraDirectionData { get; }
		CameraDirectionData TakeBackCameraDirectionData { get; }
		CameraDirectionData PoliceCarCameraDirectionData { get; }
		CameraDirectionData FixCameraDirectionData { get; }
		CameraDirectionData JailCameraDirectionData { get; }
		CameraDirectionData JailFineCameraDirectionData { get; }
		CameraDirectionData TownHallCameraDirectionData { get; }
		CameraDirectionData PiggyBankCameraDirectionData { get; }
		CameraDirectionData NoCashPiggyBankCameraDirectionData { get; }

		/// <summary>
		/// Each effect returns a promise, so callers can chain the next step onto it.
		/// </summary>
		IPromise ShowPiggyRisingStarsEffect();
		IPromise ShowPoliceRisingStarsEffect();
		IPromise ShowCarrotsToPiggyBankEffect();
		IPromise ShowCarrotsJailToPoliceEffect();
		IPromise ShowCashJailToPoliceEffect();
		IPromise ShowCashToPiggyBankEffect();
	}
}
