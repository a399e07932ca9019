/*
 * Wraps the IronSource SDK's rewarded videos behind IVideoRewardAdapter: the constructor
 * initializes the SDK, Enable and Disable attach and detach its event handlers, and PlayVideo
 * starts a video. Every SDK outcome then goes through EndVideo, which clears the stored callback,
 * stops any reward wait, logs and reports the result, and announces availability again.
 */
using System;
using System.Collections;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.VideoReward.Adapters.SupersonicVideo
{
    /// <summary>
    /// Rewarded videos through the Supersonic (IronSource) SDK. A video ends when the SDK closes it: rewarded if the SDK
    /// reported the reward, which may come after the close (it is waited for up to the reward timeout); a video the SDK
    /// fails to show ends with a play error.
    /// </summary>
    public class SupersonicVideoRewardAdapter : IVideoRewardAdapter
    {
        private const string PLAY_VIDEO_LOG_FORMAT = "Supersonic rewarded video for {0}: {1}";
        private const string SHOW_FAILED_LOG_FORMAT = "Supersonic rewarded video failed to show: {0} {1}";

        private readonly string _userId;
        private readonly float _rewardTimeout;
        private readonly IJellyLogger _logger;

        /// <summary>
        /// Non-null for the duration of one play; EndVideo ignores SDK events while it is null.
        /// </summary>
        private Action<RewardVideoResultType> _onVideoEnded;
        /// <summary>
        /// Reset for each play; the reward event may arrive before or after the close event.
        /// </summary>
        private bool _isRewarded;
        /// <summary>
        /// Non-null only while waiting after a close that had no reward yet.
        /// </summary>
        private Coroutine _rewardTimeoutRoutine;

        public SupersonicVideoRewardAdapter(string appKey, string userId, float rewardTimeout, bool validateIntegration, IJellyLogger logger = null)
        {
            _userId = userId;
            _rewardTimeout = rewardTimeout;
            _logger = logger;

            IronSource.Agent.setUserId(userId);
            // IsEnabled stays false until Enable is called, so no video is available before that.
            IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);
            if (validateIntegration)
            {
                IronSource.Agent.validateIntegration();
            }
        }

        public event Action<bool> VideoAvailabilityChanged;

        public bool IsEnabled { get; private set; }
        public bool IsVideoAvailable => IsEnabled && IronSource.Agent.isRewardedVideoAvailable();
        public bool IsCurrentlyPlayingVideo => _onVideoEnded != null;

        public void PlayVideo(Action<RewardVideoResultType> onVideoEnded)
        {
            // The play is refused with a synchronous VideoPlayError when the adapter is disabled,
            // when the SDK has no video ready, or while another play is pending.
            if (!IsVideoAvailable || IsCurrentlyPlayingVideo)
            {
                Log(RewardVideoResultType.VideoPlayError);
                onVideoEnded?.Invoke(RewardVideoResultType.VideoPlayError);
                return;
            }

            _onVideoEnded = onVideoEnded;
            _isRewarded = false;
            IronSource.Agent.showRewardedVideo();
        }

        public void Enable()
        {
            IsEnabled = true;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnVideoAvailabilityChanged;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += OnVideoRewarded;
            IronSourceEvents.onRewardedVideoAdClosedEvent += OnVideoClosed;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnVideoShowFailed;
            // Reports the current state at once rather than waiting for the SDK's next change.
            VideoAvailabilityChanged?.Invoke(IsVideoAvailable);
        }

        public void Disable()
        {
            IsEnabled = false;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnVideoAvailabilityChanged;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnVideoRewarded;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= OnVideoClosed;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnVideoShowFailed;
            VideoAvailabilityChanged?.Invoke(false);
        }

        private void OnVideoAvailabilityChanged(bool isAvailable)
        {
            VideoAvailabilityChanged?.Invoke(IsEnabled && isAvailable);
        }

        private void OnVideoRewarded(IronSourcePlacement placement)
        {
            _isRewarded = true;
            // A running wait means the close came first, so the video ends now as rewarded;
            // otherwise the close event will end it.
            if (_rewardTimeoutRoutine != null)
            {
                EndVideo(RewardVideoResultType.VideoRewarded);
            }
        }

        private void OnVideoClosed()
        {
            if (_isRewarded)
            {
                EndVideo(RewardVideoResultType.VideoRewarded);
                return;
            }

            // Example with a 2 s timeout: a reward 0.5 s after the close ends the play as
            // VideoRewarded through OnVideoRewarded, and no reward within 2 s ends it as
            // VideoNotRewarded.
            _rewardTimeoutRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(WaitForReward());
        }

        private void OnVideoShowFailed(IronSourceError error)
        {
            _logger?.Log(string.Format(SHOW_FAILED_LOG_FORMAT, error.getCode(), error.getDescription()), LogLevelType.Log);
            EndVideo(RewardVideoResultType.VideoPlayError);
        }

        private IEnumerator WaitForReward()
        {
            yield return new WaitForSecondsRealtime(_rewardTimeout);
            // Cleared first so that EndVideo does not stop the coroutine that is calling it.
            _rewardTimeoutRoutine = null;
            EndVideo(_isRewarded ? RewardVideoResultType.VideoRewarded : RewardVideoResultType.VideoNotRewarded);
        }

        private void EndVideo(RewardVideoResultType result)
        {
            // A repeated end event, or one with no play started here, does nothing.
            if (_onVideoEnded == null)
            {
                return;
            }

            if (_rewardTimeoutRoutine != null)
            {
                JBMonoHelper.HelperGameObject.StopCoroutine(_rewardTimeoutRoutine);
                _rewardTimeoutRoutine = null;
            }

            // The field is cleared before the call, so the callback may start the next video
            // without being refused as a play in progress.
            Action<RewardVideoResultType> onVideoEnded = _onVideoEnded;
            _onVideoEnded = null;
            Log(result);
            onVideoEnded(result);
            VideoAvailabilityChanged?.Invoke(IsVideoAvailable);
        }

        private void Log(RewardVideoResultType result)
        {
            _logger?.Log(string.Format(PLAY_VIDEO_LOG_FORMAT, _userId, result), LogLevelType.Log);
        }
    }
}
