/*
 * Manages multipliers. Initialize takes the settings list, the current id and an out-of-rolls
 * strategy, plus an optional forceInit flag. The service then reports the current, next-to-unlock
 * and maximum available multipliers, counts, the next unlock level and intro state. Signals report
 * initialization, a newly unlocked multiplier id and multiplier changes.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace BoardKings.Services
{
    public interface IMultiplierService
    {
        void Initialize(List<BoardKings.Multipliers.MultiplierSetting> settings, int currentMultiplierId, BoardKings.Multipliers.MultiplierOutOfRollsStrategy outOfRollsStrategy, bool forceInit = false);
        /// <summary>
        /// Selects by id; the optional force flag is passed alongside.
        /// </summary>
        void SetCurrentMultiplier(int id, bool force = false);
        BoardKings.Multipliers.MultiplierSetting GetMultiplier(int id);
        int CurrentMultiplierId { get; }
        int AvailableMultipliersCount { get; }
        int NextMultiplierUnlockLevel { get; }
        bool MultipliersAvailable { get; }
        bool DidPassIntro { get; set; }
        BoardKings.Multipliers.MultiplierSetting CurrentMultiplier { get; }
        BoardKings.Multipliers.MultiplierSetting NextMultiplierToUnlock { get; }
        Signal ServiceInitializedSignal { get; }
        Signal<int> UnlockedNewMultiplierSignal { get; }
        Signal ChangedMultiplierSignal { get; }
        List<BoardKings.Multipliers.MultiplierSetting> MultiplierSettings { get; }
        BoardKings.Multipliers.MultiplierSetting MaxMultiplierAvailable { get; }
        BoardKings.Multipliers.MultiplierOutOfRollsStrategy OutOfRollsStrategy { get; }
    }
}
