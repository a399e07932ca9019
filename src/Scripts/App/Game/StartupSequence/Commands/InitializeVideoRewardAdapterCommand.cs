/*
 * Sets up the video reward adapter from the server login response. It reads the player's stored
 * video count, the cap and the refill settings, and starts a refill timer aligned to when the
 * player last received a video. It needs LoginContext.LoginResponse, which LoginCommand fills, and
 * throws if that is missing. Missing video reward settings are only logged, and progress is still
 * reported as complete.
 */
using BoardKings.Logs;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.VideoReward;
using MideRel.Logs;
using strange.extensions.injector.api;
using System;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeVideoRewardAdapterCommand : BaseStartupCommand
    {
        private const string VIDEO_REWARD_ADATPER_LOGGER_PREFIX = "VideoRewardAdapter";

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IBKVideoRewardAdapter VideoRewardAdapter { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        protected override void InternalExecute(bool forceFail)
        {
            if (LoginContext.LoginResponse == null)
            {
                throw new Exception("Cannot initialize video reward adapter before login occured. Player Id is required.");
            }

            IJellyLogger logger = BKLoggingService.GetLogger(VIDEO_REWARD_ADATPER_LOGGER_PREFIX);

            // Without settings the step still reports full progress so loading can go on, but the
            // adapter is never initialized.
            if (LoginContext.LoginResponse.CurrentSettings == null ||
                LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings == null)
            {
                LoadingService.ReportProgress<InitializeVideoRewardAdapterCommand>(1);
                logger.Log("Cannot initialize video reward adapter - server settings for video rewards were not supplied",
                           LogLevelType.Error);
                return;
            }

            int maxVideoAmount = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.MaxVideoAmount;
            long lastVideoTimestamp = LoginContext.LoginResponse.Player.LastReceivedVideoTimestamp;
            int refillDurationInSeconds = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.VideoRefillDurationInSeconds;
            int refillAmount = LoginContext.LoginResponse.CurrentSettings.VideoRewardsSettings.VideoRefillAmount;
            // Elapsed time since the last video: the server timestamp minus the player's last
            // video timestamp, converted from ticks to seconds.
            double timePassed = TimestampUtil.GetSecondsFromTicks(LoginContext.LoginResponse.ServerTimestamp - lastVideoTimestamp);
            int amountStored = LoginContext.LoginResponse.Player.VideosLeft;
            string rewardAccessToken = LoginContext.LoginResponse.Key;
            // Time left in the current refill period. With a 3600-second refill and 1000 seconds
            // elapsed, the first firing is due after 2600 seconds.
            float nextTimerFiresAt = refillDurationInSeconds - (float)timePassed;
            // The timer gets the refill duration and this remaining time, and is then handed to
            // the adapter, which receives the response's Key as its access token.
            Timer refillTimer = TimerRunner.FireTimer(refillDurationInSeconds, null, true, nextTimerFiresAt, true);

            VideoRewardAdapter.InitializeAndEnable(rewardAccessToken,
                                                   amountStored,
                                                   maxVideoAmount,
                                                   refillTimer,
                                                   refillAmount,
                                                   logger);
            LoadingService.ReportProgress<InitializeVideoRewardAdapterCommand>(1);
        }
    }
}
