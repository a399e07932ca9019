/*
 * When a Police building is upgraded, passes the view the police car limit that the login settings
 * model gives for the building's new level.
 */
using BoardKings.LoginSettings;
using RSG;
using BoardKings.Building;

namespace BoardKings.GUI.LevelUp
{
    public class PoliceLevelUpPanelMediator : BaseLevelUpPanelMediator<PoliceLevelUpPanelView>
    {
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }

        protected override BuildingType ProgressionType
        {
            get { return BuildingType.Police; }
        }

        protected override void PassDataToView(BuildingData building)
        {
            MediatedView.NewPoliceMax = LoginSettingsModel.GetPoliceCarLimitForPoliceStationLevel(building.Level);
        }
    }
}
