/*
 * Challenge service built on the player trial service, trial data and score setter contracts. It
 * takes login data, initializes the challenge, may show a prize collect view through a bool
 * promise, and handles a reset with new login data. It also exposes player and data scores, a
 * nullable running challenge type, start and end popup data, bar timer visibility and a timer tick
 * event.
 */
using BoardKings.Challenge.Data;
using BoardKings.PlayerTrial;
using BoardKings.Promotion;
using BoardKings.Quests.Signals;
using BoardKings.Tournament;
using BoardKings.Trial.Data;
using RSG;
using System;

namespace BoardKings.Challenge
{
    public interface IChallengeService : IPlayerTrialService, IPlayerTrialData, ITrialScoreSetter
    {
        ChallengeLoginData ChallengeData { get; }
        long ChallengePlayerScore { get; }
        long ChallengeDataScore { get; }
        Nullable<BoardKings.Trial.Data.TrialTypes> RunningChallengeType { get; }
        PromotionPopupData StartPopupData { get; }
        PromotionPopupData EndPopupData { get; }
        bool IsBarTimerVisible { get; }

        event Action ChallengeTimerTicked;

        void InitializeLoginData(ChallengeLoginData loginData);
        IPromise InitiailizeChallenge();
        IPromise<bool> TryDisplayPrizeCollectView();
        IPromise HandleReset(ChallengeLoginData loginData);
    }
}
