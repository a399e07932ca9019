/*
 * Shared logic for a trial service: it exposes trial state stored in a TrialServiceData object,
 * fetches prize tiers and the leaderboard through the game server mediator, collects the trial
 * prize, and counts down a prize raffle timer. InitializeInternal must run first, because almost
 * every property reads _serviceData and every request uses _gameServerMediator. Prizes and
 * Leaderboard stay null until a successful response is processed, after which they hold lists that
 * may be empty. Requests return promises that resolve only when the server answers OK; any other
 * status or failure rejects them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial.Data;
using BoardKings.PlayerTrial.Signals;
using BoardKings.Timing.Timer;
using BoardKings.Tournament.Communication;
using BoardKings.Player;
using RSG;
using BoardKings.Utils.RSGPromiseExtensions;
using MideRel.Extensions;
using BoardKings.Trial;
using UnityEngine;

namespace BoardKings.PlayerTrial
{
    public abstract class PlayerTrialServiceBase : IPlayerTrialService
    {
        private const string EXCEPTION_NO_RESPONSE_FROM_SERVER = "No response from server";
        private const string EXCEPTION_TRIAL_ID_NOT_SET = "Trial ID is null or empty";
        private const string EXCEPTION_LEADERBOARD_NULL_OR_EMPTY = "Leaderboard returned empty or null";

        /// <summary>
        /// Backing store for most public properties; subclasses read it directly.
        /// </summary>
        protected TrialServiceData _serviceData;

        //Servies
        private IGameServerMediatorService _gameServerMediator;

        //Signals
        private ResetTrialSignal _resetTrialSignal;

        //Timer
        private Timer _prizeRaffleTimer;

        public string TrialId
        {
            get { return _serviceData.TrialId; }
        }

        public string TrialName
        {
            get { return _serviceData.TrialName; }
        }

        public byte? PrizeThemeId
        {
            get { return _serviceData.PrizeThemeId; }
        }

        public Dictionary<int, string> StickerPackStyles
        {
            get { return _serviceData.StickerPackStyles; }
        }

        public string StickerPackAlbumId
        {
            get { return _serviceData.StickerPackAlbumId; }
        }

        public int RemainingTimeInSeconds
        {
            get { return _serviceData.TrialRemainingTimeInSeconds; }
            set { _serviceData.TrialRemainingTimeInSeconds = value; }
        }

        public int RemainingTimeForClaimPrizeRaffle
        {
            get { return _serviceData.RemainingTimeForClaimPrizeRaffle; }
            set { _serviceData.RemainingTimeForClaimPrizeRaffle = value; }
        }

        public float ChanceToGetPrizeNow
        {
            get { return _serviceData.ChanceToGetPrizeNow; }
            set { _serviceData.ChanceToGetPrizeNow = value; }
        }

        public bool PrizeClaimed
        {
            get { return _serviceData.PrizeClaimed; }
        }

        public long PlayerConditionScore
        {
            get { return _serviceData.PlayerConditionScore; }
        }

        public string TrialDescription
        {
            get { return _serviceData.TrialDescription; }
        }

        public List<LeaderboardPositionPrize<GiftingValuablesType>> Prizes { get; private set; }
        public Dictionary<int, StickerPackPrizeInfo> StickerPacksPrizes { get; private set; }
        public string LeaderboardId { get; private set; }
        public List<LeaderboardPlayer> Leaderboard { get; private set; }

        /// <summary>
        /// Converts the remaining seconds to a TimeSpan, so 90 becomes 1 minute 30 seconds.
        /// </summary>
        public TimeSpan TimeToEnd
        {
            get { return TimeSpan.FromSeconds(Convert.ToDouble(RemainingTimeInSeconds)); }
        }

        protected void InitializeInternal(IGameServerMediatorService gameServerMediator, TrialServiceData trialServiceData, ResetTrialSignal resetTrialSignal)
        {
            _gameServerMediator = gameServerMediator;
            _serviceData = trialServiceData;
            _resetTrialSignal = resetTrialSignal;
        }

        /// <summary>
        /// Returns null when the leaderboard has no entries or when no player has that id.
        /// </summary>
        public LeaderboardPlayer GetLeaderboardPlayerById(string publicPlayerId)
        {
            if (Leaderboard.IsNullOrEmpty())
            {
                return null;
            }

            return Leaderboard.FirstOrDefault(player => player.PublicPlayerId == publicPlayerId);
        }

        /// <summary>
        /// Tiers are checked in list order, and the first match wins when ranges overlap.
        /// </summary>
        public LeaderboardPositionPrize<GiftingValuablesType> GetPrizeByPosition(long position)
        {
            return Prizes.FirstOrDefault(prizeTier => IsPlayerInTier(position, prizeTier));
        }

        /// <summary>
        /// FindIndex gives -1 when no tier matches the position.
        /// </summary>
        public int GetPlayerTier(long position)
        {
            return Prizes.FindIndex(prizeTier => IsPlayerInTier(position, prizeTier));
        }

        public bool IsPlayerInTier(long position, LeaderboardPositionPrize<GiftingValuablesType> prizeTier)
        {
            switch (prizeTier.PositionOperator)
            {
                case PositionOperatorType.Between:
                    // Bounds are ordered before the test, so values 10 and 5 both give the range 5
                    // to 10 inclusive, and position 7 matches.
                    return position >= Mathf.Min(prizeTier.PositionOperatorValue1, prizeTier.PositionOperatorValue2) &&
                           position <= Mathf.Max(prizeTier.PositionOperatorValue1, prizeTier.PositionOperatorValue2);
                case PositionOperatorType.Equal:
                    return position == prizeTier.PositionOperatorValue1;
                case PositionOperatorType.GreaterThanOrEqual:
                    return position >= prizeTier.PositionOperatorValue1;
                case PositionOperatorType.LesserThanOrEqual:
                    return position <= prizeTier.PositionOperatorValue1;
            }

            // An operator not handled above never matches.
            return false;
        }

        /// <summary>
        /// Prize data is loaded first and the leaderboard second, because Sequence waits for each
        /// step before starting the next. The returned promise rejects if either step fails, or if
        /// both succeed but the leaderboard is empty.
        /// </summary>
        public IPromise GetLeaderboard(bool cached = false)
        {
            Promise promise = new Promise();

            Promise.Sequence(GetPrizeData, () => RequestLeaderboard(cached))
                .Then(() =>
                {
                    if (Leaderboard.IsNullOrEmpty())
                    {
                        promise.RejectWithGenericException(EXCEPTION_LEADERBOARD_NULL_OR_EMPTY);
                        return;
                    }

                    promise.Resolve();
                }).Catch(ex => { promise.Reject(ex); });

            return promise;
        }

        public IPromise GetPrizeData()
        {
            // Prize tiers load once per instance; a later call makes no request unless the earlier
            // list came back empty.
            if (!Prizes.IsNullOrEmpty())
            {
                return Promise.Resolved();
            }

            Promise promise = new Promise();
            _gameServerMediator.RequestTournamentPrizes(TrialId)
                .Then(response =>
                {
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        ProcessGetPrizesResponse(response);
                        promise.Resolve();
                    }
                    else
                    {
                        promise.RejectWithTrialException(EXCEPTION_NO_RESPONSE_FROM_SERVER, response.Result);
                    }
                })
                .Catch(ex => { promise.Reject(ex); });

            return promise;
        }

        public IPromise<TrialPrize> CollectTrialPrize()
        {
            Promise<TrialPrize> promise = new Promise<TrialPrize>();

            _gameServerMediator.CollectTournamentPrize(TrialId)
                .Then(response =>
                {
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        // The caller's promise resolves before ResetTrialSignal goes out with the
                        // raw response, and the trial is reset only on an OK response.
                        TrialPrize trialPrize = ProcessPrizeCollectResponse(response);
                        promise.Resolve(trialPrize);
                        _resetTrialSignal.Dispatch(response);
                    }
                    else
                    {
                        promise.RejectWithTrialException(EXCEPTION_NO_RESPONSE_FROM_SERVER, response.Result);
                    }
                })
                .Catch(ex => promise.Reject(ex));

            return promise;
        }

        public IPromise RequestLeaderboard(bool cached)
        {
            Promise promise = new Promise();

            // Checked before the cache, so a missing trial id always rejects.
            if (TrialId.IsNullOrEmpty())
            {
                promise.RejectWithGenericException(EXCEPTION_TRIAL_ID_NOT_SET);
                return promise;
            }

            // A cached request skips the server only when a non-empty leaderboard is already
            // loaded; otherwise it falls through to a fresh request.
            if (cached && !Leaderboard.IsNullOrEmpty())
            {
                promise.Resolve();
                return promise;
            }

            _gameServerMediator.RequestTournamentLeaderboard(TrialId)
                .Then(response =>
                {
                    if (response.Result == ServerResponseStatusType.OK)
                    {
                        ProcessLeaderboardResponse(response);
                        promise.Resolve();
                    }
                    else
                    {
                        promise.RejectWithTrialException(EXCEPTION_NO_RESPONSE_FROM_SERVER, response.Result);
                    }
                }).Catch(ex => { promise.Reject(ex); });

            return promise;
        }

        public bool RaffleResultIsGetPrizeNow()
        {
            // Compares a uniform random value in the 0 to 1 range against the stored chance, so
            // 0.25 makes roughly one call in four return true.
            return UnityEngine.Random.value <= ChanceToGetPrizeNow;
        }

        protected virtual void ProcessGetPrizesResponse(ServerResponseTournamentPrizes response)
        {
            // Null lists from the server become empty collections, which lets later cache checks
            // tell a finished load apart from no load.
            Prizes = response.PositionPrizes ?? new List<LeaderboardPositionPrize<GiftingValuablesType>>();
            StickerPacksPrizes = response.PacksInfo ?? new Dictionary<int, StickerPackPrizeInfo>();
            _serviceData.PrizeThemeId = response.ThemeId;
            _serviceData.StickerPackStyles = response.PackStyles;
            _serviceData.StickerPackAlbumId = response.AlbumId;
            LeaderboardId = response.LeaderBoardId;
        }

        protected virtual TrialPrize ProcessPrizeCollectResponse(ServerResponseCollectTournamentPrize response)
        {
            // A response with zero resource change and no theme counts as no new prize, and the
            // method returns null for it while still marking the prize claimed.
            bool noNewPrize = response.DeltaResources.IsZero && !response.ThemeId.HasValue;
            TrialPrize trialPrize = noNewPrize
                ? null
                : new TrialPrize(response.DeltaResources, response.ThemeId);

            if (!noNewPrize)
            {
                trialPrize.HasRealStickers = !response.Stickers.IsNullOrEmpty();
            }
            
            _serviceData.PrizeClaimed = true;
            return trialPrize;
        }

        protected virtual void ProcessLeaderboardResponse(ServerResponseTournamentLeaderboard response)
        {
            // Updating the remaining time here keeps TimeToEnd in step with each leaderboard
            // fetch.
            RemainingTimeInSeconds = response.TournamentRemainingTimeInSeconds;
            Leaderboard = response.Leaderboard ?? new List<LeaderboardPlayer>();
        }

        public void SetUpPrizeRaffleTimer(ITimerRunner timerRunner)
        {
            // Stopping any running timer first keeps two timers from both decreasing the same
            // counter.
            StopPrizeRaffleTimer();
            _prizeRaffleTimer = timerRunner.FireTimer(1f, timer => OnPrizeRaffleTimerTick(),
                true, 0f, true);
        }

        private void OnPrizeRaffleTimerTick()
        {
            // Each tick takes one off the counter; starting at 3, the third tick reaches 0 and
            // stops the timer, and a start at 0 clamps back to 0 on the first tick.
            RemainingTimeForClaimPrizeRaffle--;
            if (RemainingTimeForClaimPrizeRaffle <= 0)
            {
                RemainingTimeForClaimPrizeRaffle = 0;
                StopPrizeRaffleTimer();
            }
        }

        private void StopPrizeRaffleTimer()
        {
            if (_prizeRaffleTimer == null)
            {
                return;
            }

            _prizeRaffleTimer.Stop();
            // Clearing the reference lets the null check above skip repeated stops.
            _prizeRaffleTimer = null;
        }
    }
}
