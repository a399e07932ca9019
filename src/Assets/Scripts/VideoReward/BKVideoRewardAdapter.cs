/*
 * Wraps a video reward adapter built by the configuration and adds a counted allowance of videos
 * on top of it. InitializeAndEnable must run first: it stores the cap, the gain amount and a gain
 * Timer, creates the inner adapter, sets the starting count and enables. A video counts as
 * available only when the inner adapter exists, is enabled and has a video, and the local count is
 * above zero. Timer ticks add videos up to the cap. Every count update raises
 * AvailableVideoCountUpdated and then VideoAvailabilityChanged.
 */
using BoardKings.Timing.Timer;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.VideoReward;
using MideRel.VideoReward.Adapters;
using System;

namespace BoardKings.VideoReward
{
    public class BKVideoRewardAdapter : IVideoRewardAdapter, IBKVideoRewardAdapter
    {
        private readonly BKVideoRewardConfiguration _configuration;

        private IVideoRewardAdapter _internalAdapter;
        private int _availableVideoCount;
        private int _maxAvailableVideos;
        private int _videoGainAmount;
        private Timer _videoGainTimer;

        public BKVideoRewardAdapter(BKVideoRewardConfiguration configuration)
        {
            _configuration = configuration;
        }

        // IBKVideoRewardAdapter interface.
        public event Action<bool> VideoAvailabilityChanged;
        public event Action<int> AvailableVideoCountUpdated;

        // IReadOnlyVideoRewardAdapter interface.
        public bool IsEnabled => _internalAdapter != null && _internalAdapter.IsEnabled;
        public bool IsVideoAvailable => CanPlayVideo;
        public int MaxAvailableVideos => _maxAvailableVideos;
        /// <summary>
        /// Reports zero whenever a video can't be played, even if the stored count is positive. For
        /// example, a stored 3 while the inner adapter has no video reads as 0.
        /// </summary>
        public int AvailableVideoCount => CanPlayVideo ? _availableVideoCount : 0;
        public bool IsCurrentlyPlayingVideo => _internalAdapter != null && _internalAdapter.IsCurrentlyPlayingVideo;

        public bool InternalAdapterVideosAvailable => _internalAdapter != null && _internalAdapter.IsVideoAvailable;
        protected bool CanPlayVideo => _internalAdapter != null && _internalAdapter.IsVideoAvailable && _availableVideoCount > 0 && IsEnabled;

        /// <summary>
        /// Uses exact equality with the cap, so a count above the cap still reports the timer's
        /// next tick.
        /// </summary>
        public TimeSpan TimeToNextVideoGain => _availableVideoCount == _maxAvailableVideos ? TimeSpan.Zero : _videoGainTimer.TimeToNextTick;

        /// <summary>
        /// The fields are set before UpdateAvailableVideoCount so listeners see the new cap. The
        /// inner adapter is created before Enable, which would otherwise throw.
        /// </summary>
        public void InitializeAndEnable(string playerId, int availableVideoCount, int maxAvailableVideos, Timer gainTimer, int videoGainAmount, IJellyLogger logger = null)
        {
            _videoGainAmount = videoGainAmount;
            _maxAvailableVideos = maxAvailableVideos;
            _videoGainTimer = gainTimer;

            _internalAdapter = _configuration.InstantiateVideoRewardAdapter(playerId, logger);
            UpdateAvailableVideoCount(availableVideoCount);
            Enable();
        }

        /// <summary>
        /// Stores the count without clamping. The count event carries the gated
        /// AvailableVideoCount, which is 0 when no video can play.
        /// </summary>
        public void UpdateAvailableVideoCount(int newCount)
        {
            _availableVideoCount = newCount;
            AvailableVideoCountUpdated.SafeInvoke(AvailableVideoCount);
            ReportVideoAvailabilityChanged();
        }

        /// <summary>
        /// Checks only the inner adapter's availability, not the local count, so callers gate on
        /// IsVideoAvailable first. The count drops here without raising any event. When no video is
        /// available, the callback gets VideoPlayError at once and the count is unchanged.
        /// </summary>
        public void PlayVideo(Action<RewardVideoResultType> onVideoEnded)
        {
            ThrowIfNotInitialized();

            if (_internalAdapter.IsVideoAvailable)
            {
                _availableVideoCount--;
                _internalAdapter.PlayVideo(onVideoEnded);
            }
            else
            {
                onVideoEnded.SafeInvoke(RewardVideoResultType.VideoPlayError);
            }
        }

        /// <summary>
        /// Each call adds another subscription to the timer and the inner adapter. The final call
        /// pushes the current availability so listeners get a value right away.
        /// </summary>
        public void Enable()
        {
            ThrowIfNotInitialized();

            _videoGainTimer.TimerTickOccured += OnVideoGainTimerTickOccured;

            _internalAdapter.Enable();
            _internalAdapter.VideoAvailabilityChanged += OnInternalAdapterVideoAvailabilityChanged;
            OnInternalAdapterVideoAvailabilityChanged(_internalAdapter.IsVideoAvailable);
        }

        public void Disable()
        {
            _videoGainTimer.TimerTickOccured -= OnVideoGainTimerTickOccured;

            ThrowIfNotInitialized();
            _internalAdapter.VideoAvailabilityChanged -= OnInternalAdapterVideoAvailabilityChanged;
            _internalAdapter.Disable();
            // The handler ignores its argument and re-reads IsVideoAvailable.
            OnInternalAdapterVideoAvailabilityChanged(false);
        }

        private void OnVideoWatched(RewardVideoResultType resultType)
        {
            if (resultType == RewardVideoResultType.VideoRewarded)
            {
                // When a rewarded video finishes while the count is at or above the cap, gain
                // cycles restart from now. The count then drops by one either way.
                if (_availableVideoCount >= _maxAvailableVideos)
                {
                    _videoGainTimer.ResetBase(DateTime.UtcNow);
                }
            }

            UpdateAvailableVideoCount(_availableVideoCount - 1);
        }

        private void OnVideoGainTimerTickOccured()
        {
            // Example: 3 cycles since base with a gain amount of 2 gives 6. With a count of 4 and
            // a cap of 5, the count becomes min(5, 10) = 5.
            int cyclesSinceBase = _videoGainTimer.CyclesSinceBase;
            int videosToGainCount = cyclesSinceBase * _videoGainAmount;

            if (videosToGainCount > 0)
            {
                // Taking max(count, cap) means a count already above the cap is never lowered by a
                // tick.
                int max = Math.Max(_availableVideoCount, _maxAvailableVideos);
                _availableVideoCount = Math.Min(max, _availableVideoCount + videosToGainCount);
                // The cycle count is reset only when videos were actually added.
                _videoGainTimer.ResetCycleCount();
                UpdateAvailableVideoCount(_availableVideoCount);
            }
        }

        private void OnInternalAdapterVideoAvailabilityChanged(bool value)
        {
            ReportVideoAvailabilityChanged();
        }

        private void ReportVideoAvailabilityChanged()
        {
            VideoAvailabilityChanged.SafeInvoke(IsVideoAvailable);
        }

        private void ThrowIfNotInitialized()
        {
            if (_internalAdapter == null)
            {
                throw new InvalidOperationException("Internal video adapter was not initialized");
            }
        }
    }
}
