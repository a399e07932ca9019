using System;

namespace MideRel.VideoReward.Adapters.Disabled
{
    /// <summary>
    /// The adapter used when rewarded videos are switched off: no video is ever available.
    /// </summary>
    public class DisabledVideoRewardAdapter : IVideoRewardAdapter
    {
        public event Action<bool> VideoAvailabilityChanged;

        public bool IsEnabled => false;
        public bool IsVideoAvailable => false;
        public bool IsCurrentlyPlayingVideo => false;

        public void PlayVideo(Action<RewardVideoResultType> onVideoEnded)
        {
            onVideoEnded?.Invoke(RewardVideoResultType.VideoPlayError);
        }

        public void Enable()
        {
            VideoAvailabilityChanged?.Invoke(false);
        }

        public void Disable()
        {
        }
    }
}
