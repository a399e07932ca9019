/*
 * Holds a flat set of settable trial values for a mock setup; the class is abstract and declares
 * nothing but auto-properties, so it can be used only through derived types.
 */
using System;
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Tournament.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Trial.Mock
{
	[System.Serializable]
	public abstract class TrialMockConfiguration
	{
        #region Getters And Setters       
        public string TrialBundleId { get; set; }
        
        public bool TrialActive { get; set; }

        public int TrialScore { get; set; }
        
        public int TrialMinimumScore { get; set; }

        public string TrialDescription { get; set; }

        public int TrialEventEndOnLeaderboardRefreshInSeconds { get; set; }

        public int TimeTillEndToShowTimerBarInSeconds { get; set; }

        public int TrialEventEndInSeconds { get; set; }

        public int TimeToEndPrizesRuffleInSeconds { get; set; }

        /// <summary>
        /// Kept as a float with no range check when it is set.
        /// </summary>
        public float ChanceToClaimPrize { get; set; }
        
        public bool InTrialLeaderboard { get; set; }

        public int PositionInLeaderboard { get; set; }

        /// <summary>
        /// Stays null until assigned, since no initializer or constructor creates the list.
        /// </summary>
        public List<TournamentActionType> TrialActions { get; set; }
        
        public bool MockOutOfService { get; set; }

        #endregion
    }
}
