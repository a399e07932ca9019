using System;
using MideRel.Logs;

namespace MideRel.VideoReward.Adapters.SupersonicVideo
{
    /// <summary>
    /// Rewarded videos through the Supersonic (IronSource) SDK.
    /// </summary>
    public class SupersonicVideoRewardAdapter : IVideoRewardAdapter
    {
        private const string PLAY_VIDEO_LOG_FORMAT = "Supersonic rewarded video for {0}: {1}";

        private readonly string _userId;
        private readonly TelraRa _logger;

        public SupersonicVideoRewardAdapter(string appKey, string userId, float rewardTimeout, bool validateIntegration, TelraRa logger = null)
        {
            // The SDK stand-in takes no app key, timeout or integration check: only the user and the logger are kept.
            _userId = userId;
            _logger = logger;
        }

        public event Action<bool> VideoAvailabilityChanged;

        public bool IsEnabled { get; private set; }
        public bool IsVideoAvailable => IsEnabled && IronSource.Agent.isRewardedVideoAvailable();
        public bool IsCurrentlyPlayingVideo { get; private set; }

        public void PlayVideo(Action<RewardVideoResultType> onVideoEnded)
        {
            if (!IsVideoAvailable || IsCurrentlyPlayingVideo)
            {
                Log(RewardVideoResultType.VideoPlayError);
                onVideoEnded?.Invoke(RewardVideoResultType.VideoPlayError);
                return;
            }

            IsCurrentlyPlayingVideo = true;
            IronSource.Agent.showRewardedVideo();
            IsCurrentlyPlayingVideo = false;

            // The SDK reports no reward for the video that was shown.
            Log(RewardVideoResultType.VideoNotRewarded);
            onVideoEnded?.Invoke(RewardVideoResultType.VideoNotRewarded);
            VideoAvailabilityChanged?.Invoke(IsVideoAvailable);
        }

        public void Enable()
        {
            IsEnabled = true;
            VideoAvailabilityChanged?.Invoke(IsVideoAvailable);
        }

        public void Disable()
        {
            IsEnabled = false;
            VideoAvailabilityChanged?.Invoke(false);
        }

        private void Log(RewardVideoResultType result)
        {
            _logger?.Log(string.Format(PLAY_VIDEO_LOG_FORMAT, _userId, result), LogLevelType.Log);
        }
    }
}
