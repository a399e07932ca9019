/*
 * Player trial service contract. It exposes the trial identity, prize theme, sticker pack data,
 * remaining times, claim state and the leaderboard. It maps leaderboard positions to prizes and
 * tiers, fetches leaderboard and prize data, and collects the prize, all as promises.
 */
using System;
using System.Collections.Generic;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Tournament.Communication;

using RSG;


namespace BoardKings.PlayerTrial
{
    public interface IPlayerTrialService
    {
        string TrialId { get; }
        string TrialName { get; }
        /// <summary>
        /// Nullable, so a trial can have no prize theme id.
        /// </summary>
        byte? PrizeThemeId { get; }
        Dictionary<int, string> StickerPackStyles { get; }
        string StickerPackAlbumId { get; }
        /// <summary>
        /// Both remaining-time values are settable ints counted in seconds, alongside the
        /// TimeSpan-based TimeToEnd.
        /// </summary>
        int RemainingTimeInSeconds { get; set; }
        int RemainingTimeForClaimPrizeRaffle { get; set; }
        
        bool PrizeClaimed { get; }
        
        long PlayerConditionScore { get; }
        string TrialDescription { get; }
        List<LeaderboardPositionPrize<GiftingValuablesType>> Prizes { get; }
        Dictionary<int, StickerPackPrizeInfo> StickerPacksPrizes { get; }
        
        string LeaderboardId { get; }
        List<LeaderboardPlayer> Leaderboard { get; }
        
        TimeSpan TimeToEnd { get; }
        
        LeaderboardPlayer GetLeaderboardPlayerById(string publicPlayerId);
        /// <summary>
        /// Positions are long here, as in GetPlayerTier and IsPlayerInTier.
        /// </summary>
        LeaderboardPositionPrize<GiftingValuablesType> GetPrizeByPosition(long position);
        int GetPlayerTier(long position);
        bool IsPlayerInTier(long position, LeaderboardPositionPrize<GiftingValuablesType> prizeTier);
        
        /// <summary>
        /// cached defaults to false here, while RequestLeaderboard requires the flag explicitly.
        /// </summary>
        IPromise GetLeaderboard(bool cached = false);
        IPromise GetPrizeData();
        IPromise<TrialPrize> CollectTrialPrize();
        IPromise RequestLeaderboard(bool cached);

        bool RaffleResultIsGetPrizeNow();
    }
}
