/*
 * Decides how perk timer starts are announced. Each incoming type is either shown in a popup
 * animation or passed on to the ticker through TimerStartedAndShown, and types that are neither
 * are dropped. Popup types are split into groups and queued. One group plays at a time, through
 * the FreeEconomyPerksAnimation panel. The next group plays when PlayerNoLongerEngagedSignal
 * fires, and playback waits for that signal to start if the player cannot get perks yet.
 */
using System.Collections.Generic;
using BoardKings.FreeEconomy;
using BoardKings.LoginSettings;
using BoardKings.Utils.GUI;
using MideRel.Extensions;

namespace BoardKings.Services
{
    public class PerkNotificationsService : IPerkNotificationsService
    {
        private bool _isPlaying;
        private Queue<HashSet<PerkTimerType>> _popupQueue = new Queue<HashSet<PerkTimerType>>();
        /// <summary>
        /// These three types form the hyper power set. When all of them arrive together, they are
        /// queued as their own popup.
        /// </summary>
        private readonly PerkTimerType[] _hyperPowerCombination = new[]
        {
            PerkTimerType.RefillAmount,
            PerkTimerType.MaxEnergy,
            PerkTimerType.UnlockNextMultiplier
        };

        [Inject]
        public IPerksTimersService PerksTimersService { get; private set; }
        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        public void AddPopupToQueue(HashSet<PerkTimerType> context)
        {
            var perksPopupSet = new HashSet<PerkTimerType>();
            var perksTickerSet = new HashSet<PerkTimerType>();

            // Popup eligibility is checked first, so a type that needs a popup never goes to the
            // ticker as well.
            foreach (var timerType in context)
            {
                if (PerksTimersService.IsPopupTimerNeedsToBeShown(timerType))
                {
                    perksPopupSet.Add(timerType);
                } 
                else if (timerType.IsRelevantToShowTimer())
                {
                    perksTickerSet.Add(timerType);
                }
            }

            if (!perksTickerSet.IsNullOrEmpty())
            {
                PerksTimersService.TimerStartedAndShown.Dispatch(perksTickerSet);
            }
            
            if (perksPopupSet.IsNullOrEmpty())
            {
                return;
            }
            
            SplitAndQueue(perksPopupSet);
            // While an animation is playing, new groups only join the queue. OnAnimationFinished
            // picks them up.
            if (_isPlaying)
            {
                return;
            }

            // AddOnce defers the first animation until the player is no longer engaged. Later
            // groups are played from OnAnimationFinished.
            if (!PlayerEngagementService.CanGetPerks)
            {
                PlayerEngagementService.PlayerNoLongerEngagedSignal.AddOnce(PlayNextAnimation);
            }
            else
            {
                PlayNextAnimation();
            }
        }

        /// <summary>
        /// Expects a non-empty queue. Both callers only reach here after SplitAndQueue has queued a
        /// group or after checking that the count is not zero.
        /// </summary>
        private void PlayNextAnimation()
        {
            _isPlaying = true;
            
            var nextPopup = _popupQueue.Dequeue();
            var context = new FreeEconomyPerksContext
            {
                PerksList = nextPopup,
                HyperPowerCombination = _hyperPowerCombination
            };
            
            OpenUIPanelSignal.Dispatch(UIPanelType.FreeEconomyPerksAnimation, context);
            // Registered after each dispatch and removed in OnAnimationFinished only once the
            // queue is empty, so it keeps draining the queue one group at a time.
            PlayerEngagementService.PlayerNoLongerEngagedSignal.AddListener(OnAnimationFinished);
        }

        private void OnAnimationFinished()
        {
            _isPlaying = false;
            if (_popupQueue.Count == 0)
            {
                PlayerEngagementService.PlayerNoLongerEngagedSignal.RemoveListener(OnAnimationFinished);
                return;
            }

            PlayNextAnimation();
        }
        
        /// <summary>
        /// Changes the passed-in set by removing the hyper power types when all three are present.
        /// The rest are chunked into groups of at most three, in set enumeration order. For
        /// example, seven other types give groups of 3, 3 and 1, queued after any hyper power
        /// group.
        /// </summary>
        private void SplitAndQueue(HashSet<PerkTimerType> timers)
        {
            var hasHyperPower = HasHyperPower(timers);
            if (hasHyperPower)
            {
                var hyperPowerHashSet = new HashSet<PerkTimerType>(_hyperPowerCombination);
                timers.RemoveWhere(type => _hyperPowerCombination.Contains(type));
                _popupQueue.Enqueue(hyperPowerHashSet);
            }
            
            var queueList = new List<HashSet<PerkTimerType>> {new HashSet<PerkTimerType>()};
            var currentQueueIndex = 0;

            foreach (var timerType in timers)
            {
                if (queueList[currentQueueIndex].Count < 3)
                {
                    queueList[currentQueueIndex].Add(timerType);
                }
                else
                {
                    var set = new HashSet<PerkTimerType>();
                    queueList.Add(set);
                    currentQueueIndex++;
                    queueList[currentQueueIndex].Add(timerType);
                }
            }
            
            // Skips the initial empty group, which stays empty when only hyper power types were
            // present.
            foreach (var hashSet in queueList)
            {
                if (hashSet.Count == 0)
                {
                    continue;
                }
                _popupQueue.Enqueue(hashSet);
            }
        }

        /// <summary>
        /// A HashSet holds no duplicates, so a count equal to the combination length means every
        /// hyper power type is present. An empty combination always returns false.
        /// </summary>
        private bool HasHyperPower(HashSet<PerkTimerType> timerTypes)
        {
            if (_hyperPowerCombination.IsNullOrEmpty())
            {
                return false;
            }

            var validTypesInHyperComboCount = 0;
            
            foreach (var timerType in timerTypes)
            {
                if (_hyperPowerCombination.Contains(timerType))
                {
                    validTypesInHyperComboCount++;
                }
            }

            return validTypesInHyperComboCount == _hyperPowerCombination.Length;
        }
    }
}
