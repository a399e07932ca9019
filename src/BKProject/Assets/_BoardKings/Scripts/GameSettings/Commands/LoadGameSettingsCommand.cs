/*
 * A command that loads and applies the game settings, then reports this step to the loading
 * service as fully done.
 */
using BoardKings.Game;

using strange.extensions.command.impl;

using UnityEngine;


namespace BoardKings.GameSettings.Commands
{
	public class LoadGameSettingsCommand : Command
	{
		[Inject]
		public IGameSettingsModel GameSettingsModel { get; private set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		public override void Execute()
		{
			GameSettingsModel.LoadAndApply();
			LoadingService.ReportProgress<LoadGameSettingsCommand>(1.0f);
		}
	}
}
