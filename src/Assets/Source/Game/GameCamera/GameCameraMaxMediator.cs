using BoardKings.PlayerAccount.Models;
using BoardKings.Game.Data.Services;
using BoardKings.GameCamera.Data;
using BoardKings.Game.Services;
using BoardKings.GUI.Signals;
using BoardKings.Economy;
using BoardKings.PlayerAccount;
using BoardKings.PlayerAccount.Data.Models;
using BoardKings.Fulfillment;
using BoardKings.Presentation.Services;
using BoardKings.Logs;
using BoardKings.Board.Data;
using BoardKings.Board.Controller;
using BoardKings.Grid;
using BoardKings.Board;
using BoardKings.LoginSettings;
using BoardKings.Resources;
using UnityEngine;
using BoardKings.Player.Signals;
using BasicTools.Definitions;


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
