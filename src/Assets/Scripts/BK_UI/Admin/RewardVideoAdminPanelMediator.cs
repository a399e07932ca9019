/*
 * Connects the reward video admin panel to the video reward adapter. A button click dispatches the
 * card sequence signal tagged as an AdminPanel trigger, and each Update rewrites the panel text
 * with the current and maximum video counts and the seconds until the next video is gained.
 */
using BoardKings.Utils.StrangeIOC;
using BoardKings.VideoReward;
using System;

namespace BoardKings.GUI.AdminPanel
{
    public class RewardVideoAdminPanelMediator : BaseMediator<RewardVideoAdminPanelView>
    {
        private const string AVAILABILITY_TEXT_FORMAT = "Vids: {0}/{1} Gain in: {2}s";

        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public StartRewardVideoCardSequenceSignal StartRewardVideoCardSequenceSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.PlayVideoButtonClicked += OnPlayVideoButtonClicked;
        }

        public override void OnRemove()
        {
            base.OnRemove();

            // Removes the handler added in OnRegister so that a removed view no longer starts the
            // sequence.
            MediatedView.PlayVideoButtonClicked -= OnPlayVideoButtonClicked;
        }

        private void OnPlayVideoButtonClicked()
        {
            StartRewardVideoCardSequenceSignal.Dispatch(RewardVideoSequenceTriggerType.AdminPanel);
        }

        protected void Update()
        {
            int available = BKVideoRewardAdapter.AvailableVideoCount;
            int max = BKVideoRewardAdapter.MaxAvailableVideos;
            TimeSpan toNext = BKVideoRewardAdapter.TimeToNextVideoGain;

            // TotalSeconds is a double printed with default formatting, so 2 of 5 videos with 90.5
            // seconds left reads "Vids: 2/5 Gain in: 90.5s".
            string textToSet = string.Format(AVAILABILITY_TEXT_FORMAT, available, max, toNext.TotalSeconds);
            MediatedView.SetAvailabilityText(textToSet);
        }
    }
}
