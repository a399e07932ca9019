namespace BoardKings.VideoReward
{
    /// <summary>
    /// The server's settings of rewarded videos: how many a player may hold, and how fast they refill.
    /// </summary>
    public class VideoRewardsSettings
    {
        public int MaxVideoAmount { get; set; }
        public int VideoRefillDurationInSeconds { get; set; }
        public int VideoRefillAmount { get; set; }
    }
}
