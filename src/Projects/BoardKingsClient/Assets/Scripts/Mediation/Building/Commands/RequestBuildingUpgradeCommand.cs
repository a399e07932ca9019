/*
 * Checks whether the player can afford a building upgrade and, if so, sends the upgrade request to
 * the game server. The affordability result chooses the path. Plain or sale-affordable upgrades
 * play a tap click and send the data unchanged. Gem-affordable ones mark the data for gem use and
 * also pass the gem shortfall. Unaffordable ones send nothing.
 */
namespace BoardKings.Building.Commands
{
	using BoardKings.Analytics;
	using BoardKings.Audio.SFX;
	using BoardKings.Player;
	using Building;
	using Game.Communication;
	using LoginSettings;
	using strange.extensions.command.impl;

	public class RequestBuildingUpgradeCommand : Command
	{
		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public BoardKings.Quests.IQuestModel QuestModel { get; set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public BuildingUpgradeData ParamBuildingUpgradeData { get; set; }

		[Inject]
		public bool ParamIsFromQuestMenu { get; private set; }

		public override void Execute()
		{
			BuildingAffordableType canPlayeAffordBuildingUpgrade = QuestModel.CanPlayerAffordBuildingUpgrade(ParamBuildingUpgradeData);

			switch (canPlayeAffordBuildingUpgrade)
			{
				case BuildingAffordableType.AffordableWithSale:
				case BuildingAffordableType.Affordable:

					// The click sound plays only on this path; the gem path sends its request
					// silently.
					SFXManager.Play("TapClick");
					GameServerMediatorService.RequestBuildingUpgrade(ParamBuildingUpgradeData, ParamIsFromQuestMenu);
		
					break;

				case BuildingAffordableType.AffordableWithGems:

					// The gem flag is set before the request is sent. missingGems compares the
					// keys the player holds now with the key price, so it must be read before any
					// later resource update.
					ParamBuildingUpgradeData.UseGemsToUpgrade = true;
					int missingGems = LoginSettingsModel.GetMissingGems(PlayerModel.Keys, ParamBuildingUpgradeData.Price.Keys);
					GameServerMediatorService.RequestBuildingUpgrade(ParamBuildingUpgradeData, ParamIsFromQuestMenu, missingGems);
					
					break;

				// No request, sound or signal happens here; the command simply ends.
				case BuildingAffordableType.NotAffordable:
					return;
			}
		}
	}
}
