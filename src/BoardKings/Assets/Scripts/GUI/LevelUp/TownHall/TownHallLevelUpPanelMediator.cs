/*
 * Supplies the town hall level-up panel with the new gem amount and holds back its playback until
 * the board expand animations finish. Unlike the base flow, it neither waits for the upgrade
 * animation nor disables the engage button. It dispatches LevelUpAnimationStartedSignal as soon as
 * the upgrade is accepted.
 */
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.LoginSettings;
using BoardKings.Themes.Signals;
using RSG;

namespace BoardKings.GUI.LevelUp
{
    public class TownHallLevelUpPanelMediator : BaseLevelUpPanelMediator<TownHallLevelUpPanelView>
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; set; }

        protected override BuildingType ProgressionType
        {
            get { return BuildingType.TownHall; }
        }

        protected override void PassDataToView(BuildingData building)
        {
            int currentGemBonusAmount = LoginSettingsModel.LoginSettings.LandBonuses.BaseGoTile.PremiumCurrency;
            int upgradeGemBonus = LoginSettingsModel.LoginSettings.TownHallUpgradeBonus.PremiumCurrency;

            // Go-tile gem bonus plus the per-level bonus times the new level: 10 plus 5 at level 4
            // gives 30.
            MediatedView.NewGemsAmount = currentGemBonusAmount + upgradeGemBonus*building.Level;
        }

		protected override IPromise Play(BuildingData buildingData)
		{
			var promise = new Promise();
            // One-shot, so only the next board expand finish starts the panel; the returned
            // promise resolves when the base playback completes.
            BoardExpandAnimationsFinishedSignal.AddOnce(() =>
            {
                base.Play(buildingData).Then(() =>
                {
                    promise.Resolve();
                });
            });

			return promise;
		}

		public override void OnDependencyUpgrade(ServerResponseBuildingUpgrade upgradeData)
		{
            if (ShouldNotPlayUpgradeAnimation(upgradeData))
                return;
         
            Play(upgradeData.NewBuildingData).Then(() =>
            {
                PresentThemeSelection(upgradeData);
            });

            LevelUpAnimationStartedSignal.Dispatch();
		}
    }
}
