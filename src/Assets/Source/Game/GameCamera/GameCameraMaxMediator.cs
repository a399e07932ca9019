/*
 * Binds the shared camera mediator logic to an injected GameCameraMaxView; that view is what every
 * base-class handler drives.
 */
using BoardKings.GameCamera.Data;
using BoardKings.GUI.Signals;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Board.Data;
using BoardKings.Grid;
using BoardKings.Board;
using BoardKings.LoginSettings;
using UnityEngine;
using BoardKings.Player.Signals;


namespace BoardKings.GameCamera
{
	public class GameCameraMaxMediator : BaseGameCameraMediator
	{
		#region Property Injection

		[Inject]
		public GameCameraMaxView GameCameraMaxView { get; private set; }

		protected override IGameCameraView MediatedGameCameraView {
			get { return this.GameCameraMaxView; }
		}

		#endregion
	}
}
