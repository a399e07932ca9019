/*
 * Mutable state of one trial: a fixed id and name, plus prize, sticker, timing, score and claim
 * fields that callers update.
 */
using System.Collections.Generic;
using BoardKings.Tournament.Data;

namespace BoardKings.PlayerTrial.Data
{
    public class TrialServiceData
    {
        /// <summary>
        /// Id and name are fixed at construction, while State stays settable afterwards.
        /// </summary>
        public TrialServiceData(string trialId, string trialName, TournamentStateType state)
        {
            TrialId = trialId;
            TrialName = trialName;
            State = state;
        }
        
        public string TrialId { get; private set; }
        
        public string TrialName { get; private set; }       

        public byte? PrizeThemeId { get; set; }

        public Dictionary<int, string> StickerPackStyles { get; set; }
        
        public string StickerPackAlbumId { get; set; }

        public int TrialRemainingTimeInSeconds { get; set; }

        public bool PrizeClaimed { get; set; }

        public long PlayerConditionScore { get; set; }

        public string TrialDescription { get; set; }

        public TournamentStateType State { get; set; }

        public int RemainingTimeForClaimPrizeRaffle { get; set; }
        
        /// <summary>
        /// Stored as given; nothing here bounds it to any range.
        /// </summary>
        public float ChanceToGetPrizeNow { get; set; }
    }
}
