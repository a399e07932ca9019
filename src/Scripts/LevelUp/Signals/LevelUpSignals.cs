/*
 * Level-up signals: LevelUpSignal carries the upgrade request, the perk offers and a completion
 * promise, PreLevelUpSignal has no payload, and UpgradePerkSelectedSignal carries a
 * SelectUpgradePerkContext.
 */
using BoardKings.Building;
using BoardKings.LevelUp.Commands;
using BoardKings.LevelUp.Communication;
using RSG;
using strange.extensions.signal.impl;

namespace BoardKings.LevelUp.Signals
{
    public class LevelUpSignal : Signal<LevelUpSignalContext>
    {
    }

    public class LevelUpSignalContext
    {
        public Promise CallbackPromise;
        public BuildingUpgradeRequestData UpgradeData;
        public UpgradePerkPopupData PerksData;
    }

    public class PreLevelUpSignal : Signal
    {
    }

    public class UpgradePerkSelectedSignal : Signal<SelectUpgradePerkContext>
    {
    }
}
