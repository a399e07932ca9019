/*
 * Holds the current energy settings and keeps them in step with perk timers. Initialize stores the
 * settings and subscribes to the perk timer service. When a refill-amount, refill-duration,
 * max-energy or double-dice perk starts or ends, the matching flags and values on the settings
 * object are changed in place and one update signal is dispatched. The settings can also be
 * replaced wholesale, and the model estimates how long until energy is full.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using DataObjects.Timers;
using strange.extensions.signal.impl;

namespace BoardKings.Services
{
    public class EnergyModel : IEnergyModel
    {
        private static PerkTimerType[] INTERESTING_PERKS = new[] 
        {
            PerkTimerType.RefillAmount,
            PerkTimerType.RefillDuration,
            PerkTimerType.MaxEnergy,
            PerkTimerType.UseDoubleDice
        };
        
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }
        
        [Inject]
        public IPerksTimersService PerksTimersService { get; private set; }
        
        public Signal EnergySettingsUpdatedSignal { get; private set; }
        public EnergySettings EnergySettings { get; private set; }
        
        public EnergyModel()
        {
            EnergySettingsUpdatedSignal = new Signal();
        }
        
        /// <summary>
        /// Must run before perk timers fire, because the handlers write into EnergySettings, which
        /// is null until it is set here.
        /// </summary>
        public void Initialize(EnergySettings energySettings)
        {
            EnergySettings = energySettings;
            
            PerksTimersService.TimerStarted.AddListener(OnPerksTimersStarted);
            PerksTimersService.TimerEnded.AddListener(OnPerksTimersEnded);
        }

        private void OnPerksTimersEnded(HashSet<PerkTimerType> timersEnded)
        {
            // Batches that touch none of the four perks return without dispatching the signal.
            if (!timersEnded.Intersect(INTERESTING_PERKS).Any())
            {
                return;
            }
            
            if (timersEnded.Contains(PerkTimerType.RefillAmount))
            {
                EnergySettings.SuperRefillAmountActive = false; 

                // Restores the refill amount to the timer data's default; if the data is missing
                // or of another type, only the flag is cleared.
                if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.RefillAmount) is RefillAmountTimerData refillAmount)
                {
                    EnergySettings.EnergyRefillAmount = refillAmount.Default; 
                }
            }
            
            if (timersEnded.Contains(PerkTimerType.MaxEnergy))
            {
                EnergySettings.SuperEnergyBaseActive = false; 
            }
            
            if (timersEnded.Contains(PerkTimerType.RefillDuration))
            {
                EnergySettings.SuperRefillDurationActive = false;
                
                if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.RefillDuration) is RefillDurationTimerData refillDuration)
                {
                    EnergySettings.EnergyRefillDurationInSeconds = refillDuration.Default;
                }
            }
            
            if (timersEnded.Contains(PerkTimerType.UseDoubleDice))
            {
                EnergySettings.UseDoubleDice = false; 
            }
            
            // One dispatch covers all perks that ended in this batch.
            EnergySettingsUpdatedSignal.Dispatch();
        }

        private void OnPerksTimersStarted(HashSet<PerkTimerType> timersStarted)
        {
            if (!timersStarted.Intersect(INTERESTING_PERKS).Any())
            {
                return;
            }
            
            if (timersStarted.Contains(PerkTimerType.RefillAmount)) 
            {
                EnergySettings.SuperRefillAmountActive = true;

                // While the perk runs, the refill amount takes the timer data's Free value.
                if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.RefillAmount) is RefillAmountTimerData refillAmount)
                {
                    EnergySettings.EnergyRefillAmount = refillAmount.Free;
                }
            }
            
            if (timersStarted.Contains(PerkTimerType.MaxEnergy))
            {
                EnergySettings.SuperEnergyBaseActive = true;
            }
            
            if (timersStarted.Contains(PerkTimerType.RefillDuration))
            {
                EnergySettings.SuperRefillDurationActive = true;
                
                if (PerksTimersService.GetPerkTimerDataOfType(PerkTimerType.RefillDuration) is RefillDurationTimerData refillDuration)
                {
                    EnergySettings.EnergyRefillDurationInSeconds = refillDuration.Free;
                }      
            }
            
            if (timersStarted.Contains(PerkTimerType.UseDoubleDice))
            {
                EnergySettings.UseDoubleDice = true;
            }

            EnergySettingsUpdatedSignal.Dispatch();
        }

        public void UpdatedEnergySettings(EnergySettings energySettings)
        {
            // Null is ignored: the current settings stay and no signal is sent.
            if (energySettings == null)
            {
                return;
            }
            
            EnergySettings = energySettings;
            EnergySettingsUpdatedSignal.Dispatch();
        }

        public TimeSpan GetTimeToNextFullRolls()
        {
            var energyToFill = PlayerModel.MaxEnergy - ResourcesModel.Energy;
            
            //(fullBar)
            if (energyToFill <= 0)
            {
                return TimeSpan.Zero;
            }
            
            var timeSinceLastTick = PlayerModel.EnergyTimer.TimeSinceLastTick;

            // The float cast keeps the division from truncating. The refill amount must be
            // non-zero, because an infinite result would make TimeSpan.FromSeconds throw.
            var timePerPoint = (float)EnergySettings.EnergyRefillDurationInSeconds / EnergySettings.EnergyRefillAmount;
            // Example: 3600 s per refill of 5 gives 720 s per point; 3 points short is 2160 s, and
            // with 300 s since the last tick the result is 1860 s.
            var remainingTimeForNextFullRoll = TimeSpan.FromSeconds(energyToFill * timePerPoint) - timeSinceLastTick;
            
            return remainingTimeForNextFullRoll;
        }
    }
}
