/*
 * Turns the video result into a reward card. If the video wasn't fully watched, it reports
 * analytics with no card and fails after the hiding animation. Otherwise it asks the game server
 * for the reward while a 2-second minimum wait runs. After the reply is validated it waits out any
 * remaining delay, then reports analytics and releases with the card data. Validation syncs the
 * adapter's video count and rejects card types outside AllowedCardTypes. Any rejection fails the
 * command, and PreFail resets the video card before the overlay is hidden.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Cards;
using BoardKings.Cards.Deck;
using BoardKings.Game.Communication;
using BoardKings.Logs;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward.Communication;
using MideRel.Logs;
using MideRel.VideoReward;
using RSG;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceGetRewardCommand : BaseRewardVideoSequenceCommand
    {
        private const float MINIMUM_PRE_REVEAL_TIME = 2.0f;

        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; } 
        [Inject] public IBKCardDeckService BKCardDeckService { get; private set; }
        [Inject] public IGameServerMediatorService GameServerMediatorService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }
        [Inject] public RewardVideoSequenceTriggerType ParamSequenceTrigger { get; private set; }
        [Inject] public RewardVideoResultType ParamVideoResultType { get; private set; }
        
        /// <summary>
        /// The only card types a rewarded video may grant; any other type rejects the server reply.
        /// </summary>
        private static readonly CardType[] AllowedCardTypes = 
        {
            CardType.Cash,
            CardType.Cop,
            CardType.Energy,
            CardType.Keys,
            CardType.Premium
        };
        
        public override void RetainedExecute()
        {
            bool wasVideoWatched = ParamVideoResultType == RewardVideoResultType.VideoRewarded;

            if (!wasVideoWatched)
            {
                Logger.Log("Reward Video result was: " + ParamVideoResultType, LogLevelType.Warn);
                
                // Fail runs only once the hiding animation resolves. Analytics are sent at once,
                // without waiting for it.
                BKCardDeckService.PlayVideoCardHidingAnimation()
                    .Then(() => { Fail(); });
                ReportAnalytics(null, null);
                return;
            }

            Logger.Log("Reward video adapter reported video was watched completely!", LogLevelType.Log);

            // Both start together so server latency overlaps the wait. A 0.5 s reply still waits
            // until 2 s, while a 3 s reply goes on at once because the delay has already resolved.
            var minimumWaitPromise = DelayedDispatcher.DelayedPromise(MINIMUM_PRE_REVEAL_TIME);
            var serverPromise = GetAndValidateRewardFromServer();

            CardData rewardCardData = null;
            string videoProviderName = null;
            serverPromise.Then(response =>
                {
                    rewardCardData = response.Card;
                    videoProviderName = response.AdProvider;
                    // Returning the delay promise makes the next Then wait for it. The reply
                    // values are kept in locals because the delay passes none along.
                    return minimumWaitPromise;
                })
                .Then(() => { OnGotServerReward(rewardCardData, videoProviderName); })
                .Catch(e => { Fail(); });
        }

        protected override void PreFail()
        {
            // Resets the video card before the base hides the overlay.
            BKCardDeckService.ResetVideoCard();
            base.PreFail();
        }

        private void OnGotServerReward(CardData cardData, string videoProviderName)
        {
            ReportAnalytics(cardData, videoProviderName);
            ReleaseWithParameters(cardData);
        }

        private bool CheckCardTypeIsValid(CardType cardType)
        {
            foreach (CardType allowedCardType in AllowedCardTypes)
            {
                if (allowedCardType == cardType)
                {
                    return true;
                }
            }

            return false;
        }

        private IPromise<ServerResponseVideoReward> GetAndValidateRewardFromServer()
        {
            bool isEnded = false;
            
            Promise<ServerResponseVideoReward> rewardPromise = new Promise<ServerResponseVideoReward>();
            GameServerMediatorService.GetVideoRewards(ParamSequenceTrigger, isEnded)
                .Then(response =>
                {
                    // The count from the server is applied before validation, so it is synced even
                    // when the card is rejected.
                    BKVideoRewardAdapter.UpdateAvailableVideoCount(response.VideosLeftCount);
                    if (CheckCardTypeIsValid(response.Card.Type))
                    {
                        rewardPromise.Resolve(response);
                    }
                    else
                    {
                        string exceptionMessage = string.Format("Card type is not allowed via rewarded video: {0}", response.Card.Type);
                        Logger.Log(exceptionMessage, LogLevelType.Error);
                        rewardPromise.RejectWithGenericException<ServerResponseVideoReward>(exceptionMessage);
                    }
                })
                .Fail(rewardPromise.Reject);

            return rewardPromise;
        }

        private void ReportAnalytics(CardData cardData, string provider)
        {
            // A null card marks a video that earned nothing; the provider is then null as well.
            bool isCardAwarded = cardData != null;
            var analyticsEventRewardedVideo = new BKAnalyticsEventRewardedVideo(ParamSequenceTrigger, isCardAwarded, cardData, provider);
            BKAnalyticsManager.SendSessionEvent(analyticsEventRewardedVideo);
        }
    }
}
