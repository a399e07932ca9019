using BoardKings.Economy;
using UnityEngine;

namespace BoardKings.Analytics
{
    public class BKSessionStatistics
    {
        public int VideoOffersCompleted { get; private set; }
        public int VideoOffersErrors { get; private set; }
        public int VideoOffersRequested { get; private set; }
        public int PoliceAmountStart { get; private set; }

        public int RollsAmountStart { get; private set; }
        public int SaleOfferAmount { get; private set; }
        public float StartTime { get; private set; }

        public int TotalRollsInSession { get; private set; }

        public BKResource TotalEarned { get; private set; }
        public BKResource TotalUsed { get; private set; }

        public int TotalCoinsEarnedPiggyBankPass { get; private set; }
        public int TotalCoinsEarnedPiggyBankLand { get; private set; }

        public int TotalGemsEarnedTownHallPass { get; private set; }
        public int TotalGemsEarnedTownHallLand { get; private set; }

        public int StealCount { get; private set; }


        public BKSessionStatistics(int policeCount, int rollsCount)
        {
            Reset();

            PoliceAmountStart = policeCount;
            RollsAmountStart = rollsCount;
        }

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

        public void AddEarnings(BKResource earnings)
        {
            TotalEarned += earnings;
        }

        public void AddUsedResources(BKResource usedResources)
        {
            TotalUsed += usedResources;
        }
    }
}
