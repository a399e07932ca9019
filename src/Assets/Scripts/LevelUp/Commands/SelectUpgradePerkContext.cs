/*
 * Carries a select-perk server response, the chosen and the other perk, the upgrade request and a
 * promise resolved once the response has been applied.
 */
using BoardKings.Building;
using BoardKings.LevelUp.Communication;
using RSG;

namespace BoardKings.LevelUp.Commands
{
    public class SelectUpgradePerkContext
    {
        public ServerResponseSelectUpgradePerk ParamServerResponseSelectPerk { get; set; }

        public PerkData SelectedPerk { get; set; }

        public PerkData OtherPerk { get; set; }

        public BuildingUpgradeRequestData UpgradeData { get; set; }

        public Promise CallbackPromise { get; set; }
    }
}
