/*
 * Accumulates per-session gameplay and monetization counters for analytics, each changed only
 * through its own increment, add or set method rather than assigned from outside. The constructor
 * captures the police and roll amounts at session start, and Reset and ResetStartTime restart part
 * of the totals and the session clock. Resource totals are summed with BKResource addition, and
 * tournament points are kept per action name in a dictionary that Reset replaces. Callers reach an
 * instance through the analytics manager's SessionStatistics, as
 * AnalyticsUpdatePlayerResourcesCommand does.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Analytics
{
    public class BKSessionStatistics
    {
        public int VideoOffersCompleted { get; private set; }
        public int VideoOffersErrors { get; private set; }
        public int VideoOffersRequested { get; private set; }
        /// <summary>
        /// Police amount at session start; assigned only in the constructor and zeroed by Reset.
        /// </summary>
        public int PoliceAmountStart { get; private set; }

        public int RollsAmountStart { get; private set; }
        public int SaleOfferAmount { get; private set; }
        /// <summary>
        /// Value of Time.unscaledTime at the last ResetStartTime, so session length can be measured
        /// against Time.unscaledTime regardless of the time scale.
        /// </summary>
        public float StartTime { get; private set; }

        public int TotalRollsInSession { get; private set; }

        public BKResource TotalEarned { get; private set; }
        public BKResource TotalUsed { get; private set; }

        public int TotalCoinsEarnedPiggyBankPass { get; private set; }
        public int TotalCoinsEarnedPiggyBankLand { get; private set; }

        public int TotalGemsEarnedTownHallPass { get; private set; }
        public int TotalGemsEarnedTownHallLand { get; private set; }

        public int StealCount { get; private set; }

        public int NumberOfCompletedQuests { get; private set; }
        public int MissionsInSession { get; private set; }
        public int ProgressionMapEntries { get; private set; }
        public int TotalLandmarksBought { get; private set; }
        public int TotalLandmarksUsed { get; private set; }
        public int TotalLandmarksRemoved { get; private set; }
        public int TotalWheelSpins { get; private set; }
        public int TotalWheelsValue { get; private set; }
        public int TotalJuiceCollected { get; private set; }
        public int JuiceCollectedMingle { get; private set; }
        public int JuiceCollectedBoard { get; private set; }
        public int TotalLayoutGames { get; private set; }
        public int LayoutGamesCompleted { get; private set; }
        public int LayoutItems { get; private set; }
        public BKResource LayoutGamesEarned { get; private set; }
        public int UniqueStickersInSessionStart { get; private set; }
        /// <summary>
        /// Unlike the other counters this one has a public setter, so any holder can overwrite it
        /// directly.
        /// </summary>
        public int TotalGemsUsedRefreshPolice { get; set; }
        public BKResource TotalResourcesEarned { get; private set; }
        public BKResource TradeAmountOfSession { get; private set; }
        public BKResource BunnyEarnings { get; private set; }
        public BKResource BunnyResourcesClaims { get; private set; }
        /// <summary>
        /// Points per action name, summed by AddTournamentPoints; Reset creates a new empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, int> TournamentPoints { get; private set; }


        /// <summary>
        /// Reset must run first because it zeroes PoliceAmountStart and RollsAmountStart; assigning
        /// them afterwards keeps the given starting values.
        /// </summary>
        public BKSessionStatistics(int policeCount, int rollsCount)
        {
            Reset();

            PoliceAmountStart = policeCount;
            RollsAmountStart = rollsCount;
        }

        /// <summary>
        /// Clears only the steal count, roll total, earned and used resources, start amounts, sale
        /// offers and tournament points, and restarts the clock; the video offer, piggy bank, town
        /// hall, quest, landmark, wheel, juice, layout and other counters keep their values.
        /// </summary>
        public void Reset()
        {
            StealCount = 0;
            TotalRollsInSession = 0;
            TotalEarned = BKResource.Zero;
            PoliceAmountStart = 0;

            ResetStartTime();
            TotalUsed = BKResource.Zero;
            RollsAmountStart = 0;
            SaleOfferAmount = 0;
            TournamentPoints = new Dictionary<string, int>();
        }

        public void ResetStartTime()
        {
            // ReSharper disable once RedundantCast
            StartTime = (float)Time.unscaledTime;
        }

        public void IncrementTotalCoinsEarnedPiggyBankPass(int incrementBy)
        {
            TotalCoinsEarnedPiggyBankPass += incrementBy;
        }

        public void IncrementTotalCoinsEarnedPiggyBankLand(int incrementBy)
        {
            TotalCoinsEarnedPiggyBankLand += incrementBy;
        }

        public void IncrementTotalGemsEarnedTownHallPass(int incrementBy)
        {
            TotalGemsEarnedTownHallPass += incrementBy;
        }

        public void IncrementTotalGemsEarnedTownHallLand(int incrementBy)
        {
            TotalGemsEarnedTownHallLand += incrementBy;
        }

        /// <summary>
        /// Returns the count after incrementing, so the first call on a fresh instance returns 1;
        /// the error, completed and steal variants below work the same way.
        /// </summary>
        public int IncrementVideoOffersRequested()
        {
            VideoOffersRequested++;
            return VideoOffersRequested;
        }

        public int IncrementVideoOffersErrors()
        {
            VideoOffersErrors++;
            return VideoOffersErrors;
        }

        public int IncrementVideoOffersCompleted()
        {
            VideoOffersCompleted++;
            return VideoOffersCompleted;
        }

        public int IncrementStealCount()
        {
            StealCount++;
            return StealCount;
        }

        public void IncrementRolls()
        {
            TotalRollsInSession++;
        }

        public void IncrementSalesOffers() { SaleOfferAmount++; }

        /// <summary>
        /// AnalyticsUpdatePlayerResourcesCommand passes only the positive parts of a resource
        /// change here, and the negated negative parts to AddUsedResources.
        /// </summary>
        public void AddEarnings(BKResource earnings)
        {
            TotalEarned += earnings;
        }

        public void AddUsedResources(BKResource usedResources)
        {
            TotalUsed += usedResources;
        }

        public void IncrementNumberOfCompletedQuests() { NumberOfCompletedQuests++; }
        public void IncrementMissionsInSession() { MissionsInSession++; }
        public void IncrementProgressionMapEntry() { ProgressionMapEntries++; }
        public void IncrementTotalLandmarksBought() { TotalLandmarksBought++; }
        public void IncrementTotalLandmarksUsed() { TotalLandmarksUsed++; }
        public void IncrementTotalLandmarksRemoved() { TotalLandmarksRemoved++; }
        public void IncrementTotalWheelSpins() { TotalWheelSpins++; }
        public void AddTotalWheelsValue(int value) { TotalWheelsValue += value; }
        public void AddTotalJuiceCollected(int juice) { TotalJuiceCollected += juice; }
        public void AddJuiceCollectMingle(int juice) { JuiceCollectedMingle += juice; }
        public void AddJuiceCollectBoard(int juice) { JuiceCollectedBoard += juice; }
        public void AddLayoutItems(int items) { LayoutItems += items; }
        public void SetUniqueStickersInSessionStart(int uniqueStickers) { UniqueStickersInSessionStart = uniqueStickers; }
        public void AddTotalResourcesEarned(BKResource earnings) { TotalResourcesEarned += earnings; }
        public void AddToTradeAmountOfSession(BKResource traded) { TradeAmountOfSession += traded; }
        public void AddBunnyEarnings(BKResource earnings) { BunnyEarnings += earnings; }

        /// <summary>
        /// Every call counts one game, and completed games also raise LayoutGamesCompleted, so it
        /// never exceeds TotalLayoutGames.
        /// </summary>
        public void AddToTotalLayoutGames(bool completed)
        {
            TotalLayoutGames++;
            if (completed)
            {
                LayoutGamesCompleted++;
            }
        }

        /// <summary>
        /// Packs the prize into a BKResource and adds it; Cash is not set in the added value.
        /// </summary>
        public void AddLayoutGameEarnedPrize(long keys, int premiumCurrency, int energy)
        {
            LayoutGamesEarned += new BKResource { Keys = keys, PremiumCurrency = premiumCurrency, Energy = energy };
        }

        /// <summary>
        /// Coin claims go into the Keys slot, gem claims into PremiumCurrency and energy claims
        /// into Energy, matching how keys are reported as coins in these analytics events.
        /// </summary>
        public void AddBunnyResourcesClaims(int coinClaims, int gemClaims, int energyClaims)
        {
            BunnyResourcesClaims += new BKResource { Keys = coinClaims, PremiumCurrency = gemClaims, Energy = energyClaims };
        }

        /// <summary>
        /// TryGetValue leaves current at 0 for a new name, so adding 5 and then 3 for the same
        /// action stores 5 and then 8; a null actionName makes the dictionary throw.
        /// </summary>
        public void AddTournamentPoints(string actionName, int points)
        {
            int current;
            TournamentPoints.TryGetValue(actionName, out current);
            TournamentPoints[actionName] = current + points;
        }
    }
}
