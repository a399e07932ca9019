/*
 * Server reply for a video reward. RewardVideoSequenceGetRewardCommand reads all three values: the
 * count for the adapter, the card for validation and the provider for analytics.
 */
using BoardKings.Cards;
using BoardKings.Game.Communication;

namespace BoardKings.VideoReward.Communication
{
    public class ServerResponseVideoReward : BaseServerResponse
    {
        public int VideosLeftCount { get; set; }
        public CardData Card { get; set; }
        public string AdProvider { get; set; }
    }
}
