/*
 * Perk timer settings store: Initialize takes settings, UpdateTimers takes a newer set,
 * UpdateTimerOfType targets one perk type, and TimersUpdatedSignal serves listeners.
 */
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IPerksTimersModel
    {
        Signal TimersUpdatedSignal { get; }
        PerksTimersSettings PerksTimersSettings { get; }

        void Initialize(PerksTimersSettings timersSettings);
        void UpdateTimers(PerksTimersSettings timersSettings);
        void UpdateTimerOfType(PerkTimerType perkTimerType, DataObjects.Timers.SimpleTimerData timerData);
    }
}
