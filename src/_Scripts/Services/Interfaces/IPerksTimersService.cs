/*
 * Runs perk timers. Initialize takes settings and StartService begins operation. Four signals each
 * carry the set of perk types whose timers started, started and were shown, ended or ticked.
 * Queries cover per-type activity and existence, visibility, timer data, end times of active
 * timers, and remaining time in ticks. Shown state is saved per type so popup checks can use it.
 */
using System.Collections.Generic;
using BoardKings.LoginSettings;
using DataObjects.Timers;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public interface IPerksTimersService
    {
        Signal<HashSet<PerkTimerType>> TimerStarted { get; }
        Signal<HashSet<PerkTimerType>> TimerStartedAndShown { get; }
        Signal<HashSet<PerkTimerType>> TimerEnded { get; }
        Signal<HashSet<PerkTimerType>> TimerTicked { get; }

        void Initialize(PerksTimersSettings timersSettings);
        void StartService();
        /// <summary>
        /// params lets callers pass any number of perk types, including none.
        /// </summary>
        bool IsAnyTimersOfTypeActive(params PerkTimerType[] perkTimerTypes);
        bool IsTimerOfTypeActive(PerkTimerType perkTimerType);
        bool ShouldAnyTimerBeVisible();
        bool IsTimerExistsForType(PerkTimerType perkTimerType);
        SimpleTimerData GetPerkTimerDataOfType(PerkTimerType perkTimerType);
        Dictionary<PerkTimerType, long> GetActiveTimersEndTime();
        long GetActiveTimerOfTypeRemainingTimeInTicks(PerkTimerType perkTimerType);
        void SaveTimersShown(PerkTimerType[] perkTimersType);
        bool IsPopupTimerNeedsToBeShown(PerkTimerType perkTimerType);
        bool ShouldBeCountingDown(long timerEndTime);
    }
}
