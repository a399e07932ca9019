/*
 * Tracks perk timers from the model's settings and raises signals when timers start, end or keep
 * running. Initialize hands the settings to PerksTimersModel. Several queries read
 * PerksTimersSettings without a null check, so it must be set before they run. StartService
 * creates one repeating timer. On each tick it clears the started and ended sets, rescans
 * ActiveInGameTimers against the current time, moves types into or out of the running set, and
 * dispatches a signal for each set that is not empty. Whether a type's popup was already shown is
 * kept per type in saved data: SaveTimersShown writes the timer's end time in seconds, and
 * ShouldPerkPopupBeShown compares against it.
 */
using System.Collections.Generic;
using BoardKings.LoginSettings;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using DataObjects.Timers;
using MideRel.Extensions;
using MideRel.SaveManger;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Services
{
    public class PerksTimersService : IPerksTimersService
    {
        /// <summary>
        /// Format for each type's save key; formatting it with the enum value inserts the value's
        /// name. The saved int is the end time, in whole seconds, of the last timer whose popup was
        /// marked shown.
        /// </summary>
        private const string PLAYER_PREFS_PERK_SHOW_KEY_PREFIX = "PerksTimer_{0}";
        
        [Inject] public IPerksTimersModel PerksTimersModel { get; private set; }
        [Inject] public ITimerRunner TimerRunner { get; private set; }
        [Inject] public IPerkNotificationsService PerkNotificationsService { get; private set; }

        /// <summary>
        /// Guards StartService so the repeating tick timer is created only once, however many times
        /// the method is called.
        /// </summary>
        private bool _serviceStarted;

        /// <summary>
        /// The signals raised by DispatchTimerEvents receive the service's own live sets, which the
        /// next tick clears or edits, so a listener that needs the contents later must copy them.
        /// </summary>
        private readonly Signal<HashSet<PerkTimerType>> _timerStarted = new Signal<HashSet<PerkTimerType>>();
        private readonly Signal<HashSet<PerkTimerType>> _timerStartedAndShown = new Signal<HashSet<PerkTimerType>>();
        private readonly Signal<HashSet<PerkTimerType>> _timerEnded = new Signal<HashSet<PerkTimerType>>();
        private readonly Signal<HashSet<PerkTimerType>> _timerTicked = new Signal<HashSet<PerkTimerType>>();

        /// <summary>
        /// _tickedTimers holds the types that are currently running and persists across ticks;
        /// _startedTimers and _endedTimers hold only the changes found in the latest tick.
        /// </summary>
        private HashSet<PerkTimerType> _startedTimers = new HashSet<PerkTimerType>();
        private HashSet<PerkTimerType> _endedTimers = new HashSet<PerkTimerType>();
        private HashSet<PerkTimerType> _tickedTimers = new HashSet<PerkTimerType>();

        public Signal<HashSet<PerkTimerType>> TimerStarted => _timerStarted;
        public Signal<HashSet<PerkTimerType>> TimerStartedAndShown => _timerStartedAndShown;
        public Signal<HashSet<PerkTimerType>> TimerEnded => _timerEnded;
        public Signal<HashSet<PerkTimerType>> TimerTicked => _timerTicked;

        private Timer PerksTimer { get; set; }

        public void Initialize(PerksTimersSettings timersSettings)
        {
            PerksTimersModel.Initialize(timersSettings);
            PerksTimersModel.TimersUpdatedSignal.AddListener(OnTimersUpdated);
        }

        public void StartService()
        {
            if (_serviceStarted)
            {
                return;
            }

            _serviceStarted = true;

            InitializeTimer();
        }

        /// <summary>
        /// Returns true at the first running type; an empty or omitted argument list gives false.
        /// </summary>
        public bool IsAnyTimersOfTypeActive(params PerkTimerType[] perkTimerTypes)
        {
            foreach (var perkTimerType in perkTimerTypes)
            {
                if (IsTimerOfTypeActive(perkTimerType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the running set, which only TimerTick fills, so every type reports false until the
        /// service has started and ticked.
        /// </summary>
        public bool IsTimerOfTypeActive(PerkTimerType perkTimerType)
        {
            return _tickedTimers != null && _tickedTimers.Contains(perkTimerType);
        }

        /// <summary>
        /// True when some running timer already had its popup shown, i.e. ShouldPerkPopupBeShown
        /// returns false for it; running timers still waiting for their popup don't count.
        /// </summary>
        public bool ShouldAnyTimerBeVisible()
        {
            if (_tickedTimers.IsNullOrEmpty())
            {
                return false;
            }

            foreach (var tickedTimer in _tickedTimers)
            {
                if (!ShouldPerkPopupBeShown(tickedTimer))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsTimerExistsForType(PerkTimerType perkTimerType)
        {
            if (PerksTimersModel.PerksTimersSettings == null)
            {
                return false;
            }

            return PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.ContainsKey(perkTimerType);
        }

        /// <summary>
        /// Returns null when the type has no entry; unlike IsTimerExistsForType it does not check
        /// the settings for null first.
        /// </summary>
        public SimpleTimerData GetPerkTimerDataOfType(PerkTimerType perkTimerType)
        {
            SimpleTimerData timerData = null;

            PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.TryGetValue(perkTimerType, out timerData);

            return timerData;
        }

        /// <summary>
        /// Collects end timestamps only for running timers whose popup was already shown, skipping
        /// types that no longer have an entry in the settings.
        /// </summary>
        public Dictionary<PerkTimerType, long> GetActiveTimersEndTime()
        {
            var timerDataDictionary = new Dictionary<PerkTimerType, long>();

            _tickedTimers.ForEach(perkTimerType =>
            {
                if (ShouldPerkPopupBeShown(perkTimerType))
                {
                    return;
                }

                PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.TryGetValue(perkTimerType, out var timerData);

                if (timerData != null)
                {
                    timerDataDictionary.Add(perkTimerType, timerData.EndTimeStamp);
                }
            });

            return timerDataDictionary;
        }

        /// <summary>
        /// Yields the entry's stored EndTimeStamp in ticks as is, or 0 when the settings, the timer
        /// map or the entry is missing.
        /// </summary>
        public long GetActiveTimerOfTypeRemainingTimeInTicks(PerkTimerType perkTimerType)
        {
            if (PerksTimersModel.PerksTimersSettings == null || PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.IsNullOrEmpty())
            {
                return 0;
            }

            PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.TryGetValue(perkTimerType, out var timerData);

            if (timerData != null)
            {
                return timerData.EndTimeStamp;
            }

            return 0;
        }

        /// <summary>
        /// Marks each type's current timer as shown by saving its end time in whole seconds; a null
        /// array and types without an entry are skipped.
        /// </summary>
        public void SaveTimersShown(PerkTimerType[] perkTimersType)
        {
            if (perkTimersType == null)
            {
                return;
            }

            foreach (var timerType in perkTimersType)
            {
                PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.TryGetValue(timerType, out var timerData);

                if (timerData == null)
                {
                    continue;
                }

                // Integer division by 10,000,000 ticks per second truncates, e.g. 25,000,000 ticks
                // become 2; ShouldPerkPopupBeShown uses the same conversion, so the saved and
                // compared values match.
                var endTimerTimestamp = (int) (timerData.EndTimeStamp / 10000000);

                JellySaveManager.SaveInt(string.Format(PLAYER_PREFS_PERK_SHOW_KEY_PREFIX, timerType), endTimerTimestamp, false);
            }
        }

        /// <summary>
        /// Types failing IsRelevantToShowTimer never ask for a popup, whatever is saved.
        /// </summary>
        public bool IsPopupTimerNeedsToBeShown(PerkTimerType perkTimerType)
        {
            if (!perkTimerType.IsRelevantToShowTimer())
            {
                return false;
            }

            return ShouldPerkPopupBeShown(perkTimerType);
        }

        /// <summary>
        /// True when the type has an entry and either nothing was saved or the saved seconds are
        /// below the current end. For example, saved 100 with end 160 means a newer timer, so the
        /// popup shows; saved 160 with end 160 means it was already shown.
        /// </summary>
        private bool ShouldPerkPopupBeShown(PerkTimerType perkTimerType)
        {
            PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.TryGetValue(perkTimerType, out var timerData);

            if (timerData == null)
            {
                return false;
            }

            // -1 is passed as the load default, so getting it back marks a key that was never
            // saved.
            var savedTimerTimestamp = -1;

            savedTimerTimestamp = JellySaveManager.Load(string.Format(PLAYER_PREFS_PERK_SHOW_KEY_PREFIX, perkTimerType), savedTimerTimestamp);

            if (savedTimerTimestamp == -1) // It was never Initialize
            {
                return true;
            }

            var endTimerTimestamp = (int) (timerData.EndTimeStamp / 10000000); // To Sec

            var timerAlreadyShown = savedTimerTimestamp >= endTimerTimestamp;

            if (timerAlreadyShown)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// True only while the end lies in the future by no more than SecondsToCountUntilTimerEnds.
        /// With 60 s, an end 30 s away gives true; an end 90 s away, or one already passed, gives
        /// false.
        /// </summary>
        public bool ShouldBeCountingDown(long timerEndTime)
        {
            var minTimeToCountDownInTick = TimestampUtil.GetTicksFromSeconds(PerksTimersModel.PerksTimersSettings.SecondsToCountUntilTimerEnds);
            var timeLeftUntilEndTimerInTicks = timerEndTime - TimestampUtil.GetCurrentTimestampInTicks();

            return timeLeftUntilEndTimerInTicks >= 0 && timeLeftUntilEndTimerInTicks <= minTimeToCountDownInTick;
        }
        
        private void OnTimersUpdated()
        {
        }

        private void InitializeTimer()
        {
            // PerksTimer keeps the handle returned for the timer that calls TimerTick.
            PerksTimer = TimerRunner.FireTimer(1f, TimerTick, true, 0f, true);
        }

        /// <summary>
        /// Order matters: the started and ended sets are emptied before the scan refills them, and
        /// dispatch follows the scan so listeners see this tick's changes.
        /// </summary>
        private void TimerTick(BaseTimer obj)
        {
            ResetTimerSets();
            UpdateTimerTypesSets();
            DispatchTimerEvents();
        }

        /// <summary>
        /// Dispatches ended before started before ticked, each only when not empty; newly started
        /// types are also queued as popups on the notification service.
        /// </summary>
        private void DispatchTimerEvents()
        {
            if (!_endedTimers.IsNullOrEmpty())
            {
                _timerEnded.Dispatch(_endedTimers);
            }

            if (!_startedTimers.IsNullOrEmpty())
            {
                _timerStarted.Dispatch(_startedTimers);
                PerkNotificationsService.AddPopupToQueue(_startedTimers);
            }

            if (!_tickedTimers.IsNullOrEmpty())
            {
                _timerTicked.Dispatch(_tickedTimers);
            }
        }

        /// <summary>
        /// Leaves every set untouched when there are no settings or timers. For each entry, elapsed
        /// and remaining seconds are truncated toward zero. A start less than a second ahead
        /// already reads 0 and counts as begun. A timer with under a second left reads 0, so it
        /// cannot start and, if running, ends.
        /// </summary>
        private void UpdateTimerTypesSets()
        {
            if (PerksTimersModel == null || PerksTimersModel.PerksTimersSettings == null || PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.IsNullOrEmpty())
            {
                return;
            }

            PerksTimersModel.PerksTimersSettings.ActiveInGameTimers.ForEach(pair =>
            {
                var timeStamp = TimestampUtil.GetCurrentTimestampInTicks();

                var secondsLeftUntilTimerEnds = (int) ((pair.Value.EndTimeStamp - timeStamp) / 10000000);
                var secondsFromTimerStart = (int) ((timeStamp - pair.Value.StartTimeStamp) / 10000000);

                // Example: a timer that started 10 s ago, ends in 5 s and is not yet running is
                // added to both the started and running sets.
                var timerJustStarted = secondsFromTimerStart >= 0 && secondsLeftUntilTimerEnds > 0 && !_tickedTimers.Contains(pair.Key);

                if (timerJustStarted)
                {
                    _startedTimers.Add(pair.Key);
                    _tickedTimers.Add(pair.Key);
                }

                // Only types already in the running set get an ended event, so a timer that was
                // over when first seen never enters either set.
                if (_tickedTimers.Contains(pair.Key) && secondsLeftUntilTimerEnds <= 0)
                {
                    _endedTimers.Add(pair.Key);
                    _tickedTimers.Remove(pair.Key);
                }
            });
        }

        /// <summary>
        /// _tickedTimers is kept here because it carries the running state from one tick to the
        /// next.
        /// </summary>
        private void ResetTimerSets()
        {
            _startedTimers.Clear();
            _endedTimers.Clear();
        }
    }
}
