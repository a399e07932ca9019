/*
 * Plays one reward video through the counted adapter, records session statistics for the result
 * and releases with the result as the next command's parameter. Both rewarded and not rewarded
 * count as a requested offer, only rewarded counts as completed, and play errors are counted on
 * their own.
 */
using BoardKings.Analytics;
using BoardKings.Cards.Deck;
using BoardKings.Utils.DelayDispatch;
using MideRel.VideoReward;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceDisplayVideoCommand : BaseRewardVideoSequenceCommand
    {
        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; }

        public override void RetainedExecute()
        {
            // With no inner video, the adapter calls back with VideoPlayError at once, so
            // OnVideoPlayFinished can run before this method returns.
            BKVideoRewardAdapter.PlayVideo(OnVideoPlayFinished);
        }

        private void OnVideoPlayFinished(RewardVideoResultType result)
        {
            // A result value not listed here updates no statistics but is still passed on.
            switch (result)
            {
                case RewardVideoResultType.VideoPlayError:
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersErrors();
                    break;
                case RewardVideoResultType.VideoNotRewarded:
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersRequested();
                    break;
                case RewardVideoResultType.VideoRewarded:
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersRequested();
                    BKAnalyticsManager.SessionStatistics.IncrementVideoOffersCompleted();
                    break;
            }

            // Valid values:
            // RewardVideoResultType.VideoPlayError - video couldn't be displayed.
            // RewardVideoResultType.VideoNotRewarded - user didn't watch the video.
            // RewardVideoResultType.VideoRewarded - user completed the video.
            ReleaseWithParameters(result);
        }
    }
}
