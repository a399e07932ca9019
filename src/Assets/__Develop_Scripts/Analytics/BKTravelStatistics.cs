/*
 * Tracks statistics for one travel: rolls, earnings, jail activity, attacks on the tiles landed
 * on, piggy bank results, juice and tournament points. The constructor calls Reset, so the
 * dictionary and resource totals are ready before any add call. Reset lets the same instance be
 * reused for the next travel.
 */
using System;
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Mingleboard.Data;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Analytics
{
    public class BKTravelStatistics
    {
        public BKTravelStatistics()
        {
            Reset();
        }

        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Derived rather than stored: for example, 2 occupied, 1 destroyed and 3 damaged give 6.
        /// </summary>
        public int TotalAttacks { get { return TotalOccupied + TotalDestroyed + TotalDamaged; } }
        public BKResource TotalEarned { get; private set; }
        public int TotalRolls { get; private set; }

        public bool EnteredJail { get; set; }
        public int JailRolls { get; private set; }
        public BKResource? JailFinePaid { get; set; }

        public int TotalOccupied { get; private set; }
        public int TotalDestroyed { get; private set; }
        public int TotalDamaged { get; private set; }

        /// <summary>
        /// Null until ApplyPiggyBankPercent runs, so an unset score is distinguishable from a score
        /// of 0.
        /// </summary>
        public int? PiggyBankScore { get; private set; }
        public BKResource? PiggyBankGain { get; private set; }

        public int BonusPercentages { get; set; }

        public int JailedAmount { get; private set; }
        public BKResource GemsPaidInJail { get; set; }
        public int JuiceCollectedMingle { get; private set; }
        public Dictionary<string, int> TournamentPoints { get; private set; }

        public void IncrementJailedAmount() { JailedAmount++; }
        public void AddJuiceCollectMingle(int juice) { JuiceCollectedMingle += juice; }

        public void AddTournamentPoints(string actionName, int points)
        {
            int current;
            TournamentPoints.TryGetValue(actionName, out current);
            TournamentPoints[actionName] = current + points;
        }

        public void IncrementRolls()
        {
            TotalRolls++;
        }

        public void AddEarnings(BKResource gains)
        {
            TotalEarned += gains;
        }

        public void IncrementJailRolls()
        {
            JailRolls++;
        }

        /// <summary>
        /// Converts a fraction to a whole percent rounded down: 0.756 becomes 75.6 and then 75.
        /// </summary>
        public void ApplyPiggyBankPercent(float hitPercent)
        {
            PiggyBankScore = Mathf.FloorToInt(hitPercent*100);
        }

        public void ApplyPiggyBankGains(BKResource gains)
        {
            PiggyBankGain = gains;
        }

        /// <summary>
        /// AnalyticsUtils.GetAttackType maps the tile type; None counts nothing, and any other
        /// unmatched value only logs a warning.
        /// </summary>
        public void ApplyMingleTypeLand(MingleTileType? mingleTileType)
        {
            AttackType type = AnalyticsUtils.GetAttackType(mingleTileType);

            switch(type)
            {
                case AttackType.None:
                    break;
                case AttackType.Damage:
                    TotalDamaged++;
                    break;
                case AttackType.Destroy:
                    TotalDestroyed++;
                    break;
                case AttackType.Occupy:
                    TotalOccupied++;
                    break;
                default:
                    JellyLogger.Log(string.Format("Unsupported analytics attack type {0}", type), LogLevelType.Warn);
                    break;
            }
        }

        /// <summary>
        /// EnteredJail and BonusPercentages are not touched here and keep their last values.
        /// </summary>
        public void Reset()
        {
            ResetStartTime();

            TotalRolls = 0;
            TotalEarned = BKResource.Zero;
            JailRolls = 0;
            JailFinePaid = null;
            TotalOccupied = 0;
            TotalDamaged = 0;
            TotalDestroyed = 0;
            PiggyBankScore = null;
            PiggyBankGain = null;
            JailedAmount = 0;
            GemsPaidInJail = BKResource.Zero;
            JuiceCollectedMingle = 0;
            TournamentPoints = new Dictionary<string, int>();
        }

        /// <summary>
        /// Uses the local wall clock, unlike BKSessionStatistics, which uses Unity's unscaled time.
        /// </summary>
        public void ResetStartTime()
        {
            StartTime = DateTime.Now;
        }
    }
}
