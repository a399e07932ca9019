/*
 * Startup step that plays the level-up flow when the login response carries upgrade perk popup
 * data. It prepares the town hall, announces the coming level-up, hides the main UI and moves the
 * camera onto the town hall. Once the camera move finishes, it dispatches the level-up signal with
 * the perk data and a promise. The command stays retained until whoever handles that signal
 * resolves the promise.
 */
using BoardKings.Board;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Signals;
using RSG;
using strange.extensions.command.impl;
using BoardKings.Game.StartupSequence.Context;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class OpenLevelUpPopupStartupCommand : Command
	{
		/// <summary>
		/// Created on each run and passed out with the level-up signal; resolving it is what
		/// releases the command.
		/// </summary>
		private Promise _levelupPromise;


		[Inject]
		public LoginContext LoginContext { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public ITownHallService TownHallService { get; private set; }

		[Inject]
		public PreLevelUpSignal PreLevelUpSignal { get; private set; }

		[Inject]
		public LevelUpSignal LevelUpSignal { get; private set; }

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		public override void Execute()
		{
			if (LoginContext.LoginResponse.UpgradePerkPopupData == null)
			{
				return;
			}

			Retain();

			_levelupPromise = new Promise();

			TownHallService.PrepareTownhall();

			ZoomIn();

			_levelupPromise.Then(Release);
		}


		private void ZoomIn()
		{
			PreLevelUpSignal.Dispatch();
			SetMainUIVisibilitySignal.Dispatch(new SetMainUIVisibilitySignalContext(false, false, false));

			ZoomCameraOnTownHall()
				.Then(FireUpLevelPopup);
		}

		private void FireUpLevelPopup()
		{
			LevelUpSignal.Dispatch(new LevelUpSignalContext()
			{
				PerksData = LoginContext.LoginResponse.UpgradePerkPopupData, CallbackPromise = _levelupPromise
			});
		}

		private IPromise ZoomCameraOnTownHall()
		{
			Promise promise = new Promise();

			MoveCameraData moveCameraSignalContext = BoardModel.GetTownHallCameraZoomData();
			// Subscribes before dispatching the move, so a finish event raised during the dispatch
			// itself still resolves the promise.
			GameCameraService.MoveCameraFinished.AddOnce(promise.Resolve);
			GameCameraService.MoveCameraToPosition.Dispatch(moveCameraSignalContext);

			return promise;
		}
	}
}
