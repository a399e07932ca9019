/*
 * Supplies the piggy bank level-up panel with the new piggy bank amount when a PiggyBank building
 * is upgraded.
 */
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.LoginSettings;
using BoardKings.Themes.Signals;
using RSG;

namespace BoardKings.GUI.LevelUp
{
    public class PiggyBankLevelUpPanelMediator : BaseLevelUpPanelMediator<PiggyBankLevelUpPanelView>
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        protected override BuildingType ProgressionType
        {
            get { return BuildingType.PiggyBank; }
        }

        protected override void PassDataToView(BuildingData building)
        {
            long previousPiggyBankAmount = LoginSettingsModel.LoginSettings.LandBonuses.PiggyBank.Keys;
            long upgradePiggyBankJackpot = LoginSettingsModel.LoginSettings.PiggyBankUpgradeBonus.Keys;

            // Base amount plus the per-level bonus times the new level: base 1000, bonus 500 and
            // level 3 give 2500.
            MediatedView.NewPiggyBankAmount = previousPiggyBankAmount + upgradePiggyBankJackpot * building.Level;
        }
    }
}
