/*
 * Holds coins, gems and rolls as a queue of prize portions handed out one at a time, and starts or
 * stops the population timers owned by Connections.Population. CalculatePrizesStack folds every
 * queued prize and earlier leftover back into the new amounts. It then rebuilds the whole queue,
 * with big portions ahead of small ones. GetNextPrize takes from the front and stops the timers
 * when the big portions run out or the queue empties. StartTimerOnRoll and the inactivity
 * coroutine set isInactive, which CheckForStartTimer and GetNextPrize read to decide whether
 * timers may run.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.LoginSettings;
using BoardKings.Population.MaxScripts.Scripts.Classes;
using MideRel.Extensions;
using UnityEngine;
using BoardKings.Utils;

namespace BoardKings.Population.MaxScripts
{
    public class PopulationPoolManager : Connected
    {
        [SerializeField] private PopulationPoolData _poolData;

        /// <summary>
        /// Prize queue, replaced by a new instance in Clear and in every CalculatePrizesStack call,
        /// so references to an older instance go stale.
        /// </summary>
        public Prizes PoolPrizes;

        public PopulationResourcesRanges ResourcesRanges;
        public PopulationTimerData TimerData;
        public List<MoodTimerMultiplier> MoodTimerMultiplier;

        /// <summary>
        /// Share of coins and rolls paid out as small portions; 20 means 20 percent.
        /// </summary>
        [Header("Persentage 0-100%")]
        [Range(0.0f, 100.0f)]
        public float SmallEndAtPercentage = 20;

        /// <summary>
        /// Seconds of real time after a roll before the user counts as inactive.
        /// </summary>
        public float TimeToSetUserAsInactive = 10f;

        /// <summary>
        /// When true, portions are shuffled inside the big group and inside the small group; big
        /// still comes before small.
        /// </summary>
        bool _isNeedSuffle = true;

        private Coroutine corInactiveTimer;
        public bool isInactive;

        /// <summary>
        /// Amounts too small to form a portion, carried into the next CalculatePrizesStack through
        /// CollapseExistingData.
        /// </summary>
        private readonly PopulationPoolData _resourcesNotAssigned = new PopulationPoolData { Coins = 0, Gems = 0, Rolls = 0};

        /// <summary>
        /// Copies every cap and timer setting from ranges, keeping the current MoodTimerMultiplier
        /// if the incoming one is null, then resets the timer data and starts the timers.
        /// </summary>
        public void SetResourcesRanges(BunniesVisualSettings ranges)
        {
            ResourcesRanges.Coins.PartionMin = ranges.CoinsCapMinimum;
            ResourcesRanges.Coins.PartionMax = ranges.CoinsCapMaximum;
            ResourcesRanges.Gems.PartionMin = ranges.GemsCapMinimum;
            ResourcesRanges.Gems.PartionMax = ranges.GemsCapMaximum;
            ResourcesRanges.Rolls.PartionMin = ranges.RollsCapMinimum;
            ResourcesRanges.Rolls.PartionMax = ranges.RollsCapMaximum;

            SmallEndAtPercentage = ranges.SmallEndAtPrecentage;
            TimerData.Min = ranges.MinTimeToShowResourcesInSeconds;
            TimerData.Max = ranges.MaxTimeToShowResourcesInSeconds;
            TimerData.SmallPortionsTimerMultiplier = ranges.SmallPortionsTimerMultiplier;
            if (ranges.MoodTimerMultiplier != null)
            {
                MoodTimerMultiplier = ranges.MoodTimerMultiplier;
            }
            TimeToSetUserAsInactive = ranges.TimeToSetUserAsInactive;

            ResourcesRanges.Coins.SmallPortionsMultiplier = ranges.CoinsSmallPortionsMultiplier;
            ResourcesRanges.Gems.SmallPortionsMultiplier = ranges.GemsSmallPortionsMultiplier;
            ResourcesRanges.Rolls.SmallPortionsMultiplier = ranges.RollsSmallPortionsMultiplier;

            Connections.Population.SetTimerData();
            Connections.Population.StartTimers();
        }

        public void DebugResetTimers()
        {
            Connections.Population.SetTimerData();
            Connections.Population.StartTimers();
        }

        public void DebugAddData()
        {
            var resources = new PopulationPoolData
            {
                Coins = Random.Range(ResourcesRanges.Coins.DebugAddMin, ResourcesRanges.Coins.DebugAddMax),
                Gems  = Random.Range(ResourcesRanges.Gems.DebugAddMin, ResourcesRanges.Gems.DebugAddMax),
                Rolls = Random.Range(ResourcesRanges.Rolls.DebugAddMin, ResourcesRanges.Rolls.DebugAddMax)
            };
            CalculatePrizesStack(resources);
            Connections.Population.StartTimers();
        }

        public void AddData(BKResource resources)
        {
            // A zero resource leaves the queue and timers untouched instead of rebuilding and
            // reshuffling.
            if (resources.IsZero)
                return;
            // Keys become Coins, PremiumCurrency becomes Gems and Energy becomes Rolls.
            var result = new PopulationPoolData {Coins = resources.Keys, Gems = resources.PremiumCurrency, Rolls=resources.Energy};
            CalculatePrizesStack(result);
            Connections.Population.StartTimers();
        }

        public void Clear()
        {
            _poolData.Clear();
            _resourcesNotAssigned.Clear();
            PoolPrizes = new Prizes();
            if (Connections.DebugStack != null)
            {
                Connections.DebugStack.Clear_Stack();
            }
        }
        
        /// <summary>
        /// Mutates the passed resources and discards the current queue, building a new one from the
        /// combined total.
        /// </summary>
        public void CalculatePrizesStack(PopulationPoolData resources)
        {
            var collapsedExistingData = CollapseExistingData();
            resources.Coins += collapsedExistingData.Coins;
            resources.Gems += collapsedExistingData.Gems;
            resources.Rolls += collapsedExistingData.Rolls;
            
            var percentage = SmallEndAtPercentage / 100f;
            // With Coins 1000, Rolls 7 and 20 percent, small shares are floor(200)=200 coins and
            // floor(1.4)=1 roll, leaving 800 coins and 6 rolls for big portions.
            var coins = (long)System.Math.Floor(resources.Coins * percentage);
            var rolls = Mathf.FloorToInt(resources.Rolls * percentage);
            var coinsBigPortion = resources.Coins - coins; // Big portions
            var rollsBigPortion = resources.Rolls - rolls; // Big portions
            // Gems get no small share; they are all split as big portions.
            var gems = resources.Gems;

            #region Small portions

            // All three leftovers accumulate across both the small and the big split of the same
            // resource.
            long coinsLeft = 0;
            long rollsLeft = 0;
            long gemsLeft = 0;

            //Small portions -- Data by persentage
            var coinsPortions = BreakResourceToPortions(coins, ResourcesRanges.Coins, ResourcesRanges.Coins.SmallPortionsMultiplier, ref coinsLeft);
            // Small portions use ranges scaled by SmallPortionsMultiplier, so they can be smaller
            // than big ones.
            var rollsPortions = BreakResourceToPortions(rolls, ResourcesRanges.Rolls, ResourcesRanges.Rolls.SmallPortionsMultiplier, ref rollsLeft);

            //Big portions
            var coinsBigPortions = BreakResourceToPortions(coinsBigPortion, ResourcesRanges.Coins, 1f, ref coinsLeft);
            var rollsBigPortions = BreakResourceToPortions(rollsBigPortion, ResourcesRanges.Rolls, 1f, ref rollsLeft);
            var gemsBigPortions = BreakResourceToPortions(gems, ResourcesRanges.Gems, 1f, ref gemsLeft);

            // Leftouvers

             _resourcesNotAssigned.Coins = coinsLeft;
             // Rolls and gems are stored as int, so the long leftovers go through
             // SafeConvertToInt.
             _resourcesNotAssigned.Rolls = MathUtils.SafeConvertToInt(rollsLeft);
             _resourcesNotAssigned.Gems = MathUtils.SafeConvertToInt(gemsLeft);

            // Data packaging

            var smallPortions = new List<PopulationPrizeItem>(rollsPortions.Count + coinsPortions.Count);
            smallPortions.AddRange(rollsPortions);
            smallPortions.AddRange(coinsPortions);
            // Counted before shuffling; GetNextPrize compares it with the queue size to see when
            // only small prizes remain.
            PoolPrizes.SmallPrizesCount = smallPortions.Count;

            // Without shuffling, big portions come out as rolls, then gems, then coins.
            var bigPortions = new List<PopulationPrizeItem>(rollsBigPortions.Count + coinsBigPortions.Count + gemsBigPortions.Count);
            bigPortions.AddRange(rollsBigPortions);
            bigPortions.AddRange(gemsBigPortions);
            bigPortions.AddRange(coinsBigPortions);

            if (_isNeedSuffle == true)
            {
                smallPortions.ShuffleList();
                bigPortions.ShuffleList();
            }

            // Big portions go first, so small portions are dispensed last.
            PoolPrizes.Items.AddRange(bigPortions);
            PoolPrizes.Items.AddRange(smallPortions);

            #endregion 


            if (Connections.DebugStack != null)
            {
                Connections.DebugStack.Init_Stack(PoolPrizes);
            }
        }
        
        // Summ exiting data in pool
        private PopulationPoolData CollapseExistingData()
        {
            // Sums queued amounts by resource type plus the leftovers, then empties the queue and
            // the leftovers, so a second call returns all zeros.
            var result = new PopulationPoolData();
            foreach (var prize in PoolPrizes.Items)
            {
                switch (prize.ResourceType)
                {
                    case PopulationResourceType.Coins:
                        result.Coins += prize.Amount;
                        break;
                    case PopulationResourceType.Gems:
                        result.Gems += MathUtils.SafeConvertToInt(prize.Amount);
                        break;
                    case PopulationResourceType.Rolls:
                        result.Rolls += MathUtils.SafeConvertToInt(prize.Amount);
                        break;
                }
            }

            result.Coins += _resourcesNotAssigned.Coins;
            result.Rolls += _resourcesNotAssigned.Rolls;
            result.Gems += _resourcesNotAssigned.Gems;
            PoolPrizes = new Prizes();
            _resourcesNotAssigned.Clear();
            return result;
        }

        /// <summary>
        /// Cuts resourceAmount into random portions between scaled min and max, inclusive. With
        /// PartionMin 10, PartionMax 50 and multiplier 0.5, min is 5 and max 25. A remainder below
        /// min is added to leftOvers.
        /// </summary>
        private List<PopulationPrizeItem> BreakResourceToPortions(long resourceAmount, PopulationResourceRange range, float multiplier, ref long leftOvers)
        {
            var prizes = new List<PopulationPrizeItem>();
            var min = (long)System.Math.Floor(range.PartionMin * multiplier);
            var max = (long)System.Math.Floor(range.PartionMax * multiplier);
            // Forcing min to at least 1 makes each loop pass subtract something, so the loop ends;
            // max is raised to min if the scaled range is inverted.
            min = System.Math.Max(1, min);
            max = System.Math.Max(min, max);

            while (resourceAmount >= min)
            {
                var amount = (long)System.Math.Floor(min + (max - min) * UnityEngine.Random.Range(0.0f, 1.0f));
                // The draw is capped at what remains, and the loop guard keeps that remainder at
                // or above min.
                var portionAmount = System.Math.Min(amount, resourceAmount);
                if (portionAmount >= min)
                {
                    resourceAmount -= portionAmount;
                    prizes.Add(new PopulationPrizeItem(portionAmount, range.ResourceType));
                }
            }

            // A negative input yields no portions and adds nothing to leftOvers.
            leftOvers += System.Math.Max(0, resourceAmount);
            return prizes;
        }

        /// <summary>
        /// Returns null when the queue is empty.
        /// </summary>
        public PopulationPrizeItem GetNextPrize()
        {
            PopulationPrizeItem result=null;
            if (PoolPrizes.Items.Count > 0)
            {
                // One item more than the small count means the item about to leave is the last big
                // portion, so timers stop unless the user is inactive.
                if ((PoolPrizes.Items.Count == PoolPrizes.SmallPrizesCount + 1) && !isInactive)
                {
                    Connections.Population.StopAllTimers();
                }
                result = PoolPrizes.Items[0];
                PoolPrizes.Items.RemoveAt(0);
            }

            if (PoolPrizes.Items.Count == 0)
            {
                Connections.Population.StopAllTimers();
            }
            // The debug stack drops its first child even when nothing was taken.
            if (Connections.DebugStack != null)
            {
                Connections.DebugStack.Remove_First_Child();
            }
            return result;
        }

        /// <summary>
        /// Called on each roll: marks the user active and stops the timers if IsSmallPrizes holds.
        /// It then restarts a single inactivity countdown, stopping any earlier one first.
        /// </summary>
        public  void StartTimerOnRoll()
        {
            isInactive = false;
            if (PoolPrizes.IsSmallPrizes())
            {
                Connections.Population.StopAllTimers();
            }

            if (corInactiveTimer !=null)
            {
                StopCoroutine(corInactiveTimer);
            }
            corInactiveTimer = StartCoroutine(Timer(TimeToSetUserAsInactive));
        }

        private IEnumerator Timer(float duration)
        {

            // Real-time wait, so Time.timeScale does not stretch the countdown.
            yield return new WaitForSecondsRealtime(duration);

            OnInactiveTimerComplete();

        }

        /// <summary>
        /// Once the user goes idle, timers resume only if IsSmallPrizes holds.
        /// </summary>
        private void OnInactiveTimerComplete()
        {
            if (PoolPrizes.IsSmallPrizes())
            {
                Connections.Population.StartTimers();
            }
            
            isInactive = true;
        }

        /// <summary>
        /// Blocks timers only while IsSmallPrizes holds and the user is still active.
        /// </summary>
        public bool CheckForStartTimer()
        {
            if (PoolPrizes.IsSmallPrizes() && !isInactive)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Affects only later CalculatePrizesStack calls, not the current queue.
        /// </summary>
        public void SetShuffle(bool isNeedSuffle)
        {
            _isNeedSuffle = isNeedSuffle;
        }
    }
}
