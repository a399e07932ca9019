/*
 * Bonus resources per building kind. RegularBuilding and UpgradedBuildingFormula give level-scaled
 * bonuses in LoginSettingsModel.
 */
using BoardKings.Economy;

namespace BoardKings.LoginSettings
{
    public class Bonuses
    {
        public BKResource BaseGoTile { get; set; }

        public BKResource RegularBuilding { get; set; }

        public BKResource PiggyBank { get; set; }

        public float UpgradedBuildingFormula { get; set; }
    }
}
