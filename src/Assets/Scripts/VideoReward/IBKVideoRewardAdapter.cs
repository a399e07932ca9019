/*
 * Contract for the game's rewarded-video adapter. Beside availability and playback, it tracks a
 * count of available videos, a maximum and a time to the next gain, and raises
 * AvailableVideoCountUpdated.
 */
using BoardKings.Timing.Timer;
using MideRel.Logs;
using MideRel.VideoReward;
using System;

namespace BoardKings.VideoReward
{
    public interface IBKVideoRewardAdapter
    {
        event Action<bool> VideoAvailabilityChanged;
        event Action<int> AvailableVideoCountUpdated;

        bool IsEnabled { get; }
        bool IsVideoAvailable { get; }
        int MaxAvailableVideos { get; }
        int AvailableVideoCount { get; }
        TimeSpan TimeToNextVideoGain { get; }

        /// <summary>
        /// Takes the player id, the starting and maximum counts, a gain timer and a gain amount;
        /// the logger is optional.
        /// </summary>
        void InitializeAndEnable(string playerId, int availableVideoCount, int maxAvailableVideos, Timer gainTimer, int videoGainAmount, IJellyLogger logger = null);
        void UpdateAvailableVideoCount(int newCount);
        void PlayVideo(Action<RewardVideoResultType> onVideoEnded);
    }
}
