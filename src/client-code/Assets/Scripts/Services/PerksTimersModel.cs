/*
 * Stores the current perk timer settings and announces changes through TimersUpdatedSignal. A
 * whole new settings object can replace the old one, or a single timer type can be inserted or
 * overwritten. Null settings are ignored everywhere, so the last non-null settings stay in place.
 */
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Multipliers;
using BoardKings.Progression;
using DataObjects.Timers;
using MideRel.Extensions;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public class PerksTimersModel : IPerksTimersModel
    {
        private PerksTimersSettings _perksTimersSettings;
        private Signal _timersUpdatedSignal = new Signal();

        public Signal TimersUpdatedSignal => _timersUpdatedSignal;
        public PerksTimersSettings PerksTimersSettings => _perksTimersSettings;

        public void Initialize(PerksTimersSettings timersSettings)
        {
            if (timersSettings == null)
            {
                return;
            }
            
            _perksTimersSettings = timersSettings;
        }

        /// <summary>
        /// Replaces the settings even when no timer is active, but only sends the signal when at
        /// least one active timer exists.
        /// </summary>
        public void UpdateTimers(PerksTimersSettings timersSettings)
        {
            if (timersSettings == null)
            {
                return;
            }
     
            _perksTimersSettings = timersSettings;

            if (!IsAnyTimerActive())
            {
                return;
            }
            
            TimersUpdatedSignal.Dispatch();
        }

        /// <summary>
        /// Does nothing before a non-null Initialize or UpdateTimers. Otherwise it adds or
        /// overwrites the entry for this type and always sends the signal.
        /// </summary>
        public void UpdateTimerOfType(PerkTimerType perkTimerType, SimpleTimerData timerData)
        {
            if (_perksTimersSettings == null)
            {
                return;
            }

            if (_perksTimersSettings.ActiveInGameTimers.ContainsKey(perkTimerType))
            {
                _perksTimersSettings.ActiveInGameTimers[perkTimerType] = timerData;
            }
            else
            {
                _perksTimersSettings.ActiveInGameTimers.Add(perkTimerType, timerData);
            }
            
            TimersUpdatedSignal.Dispatch();
        }

        /// <summary>
        /// True only when settings exist and ActiveInGameTimers has at least one entry.
        /// </summary>
        private bool IsAnyTimerActive()
        {
            var isAnyTimerActive = _perksTimersSettings != null &&
                                   !_perksTimersSettings.ActiveInGameTimers.IsNullOrEmpty();

            return isAnyTimerActive;
        }
    }
}
