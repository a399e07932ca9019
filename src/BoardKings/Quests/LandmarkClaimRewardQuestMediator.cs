/*
 * Drives a landmark bubble that holds a reward claim with a countdown and an optional upgrade
 * quest. On view setup it decides whether the claim section is shown. If it is, the mediator
 * starts a timer that recomputes the time left from the landmark's next collection timestamp and
 * the current server time. When the countdown reaches zero the timer stops, and the claim
 * section's visibility then depends on whether any path tile of the building has a cop. Clicking
 * deploy asks the landmark service to collect the reward; on success the bubble closes, the
 * landmark data is reloaded and setup runs again. The timer is stopped when the mediator is
 * removed.
 */
using System;
using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Path.Data;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using UnityEngine;

namespace BoardKings.Quests
{
    public class LandmarkClaimRewardQuestMediator : BaseCanAlmostAffordBuildingQuestMediator
    {
        /// <summary>
        /// Held so the running timer can be stopped before a new one starts and when the mediator
        /// is removed.
        /// </summary>
        private Timing.Timer.Timer _timer;
        /// <summary>
        /// Cached during setup so that deploy and refresh can look the landmark up again after its
        /// data object is replaced.
        /// </summary>
        private int _landmarkId;

        #region INJECTIONS

        [Inject]
        public LandmarkClaimRewardQuestView LandmarkClaimRewardQuestView { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        #endregion

        protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
        {
            get { return LandmarkClaimRewardQuestView; }
        }

        protected override CanAlmostAffordBuildingQuestView CanAlmostAffordBuildingQuestView
        {
            get { return LandmarkClaimRewardQuestView; }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            LandmarkClaimRewardQuestView.DeployRewardClickedSignal.AddListener(OnDeployRewardClicked);
            LandmarkClaimRewardQuestView.CloseBubbleRequestedSignal.AddListener(CloseRequested);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            LandmarkClaimRewardQuestView.DeployRewardClickedSignal.RemoveListener(OnDeployRewardClicked);
            LandmarkClaimRewardQuestView.CloseBubbleRequestedSignal.RemoveListener(CloseRequested);

            StopTimer();
        }

        private void CloseRequested()
        {
            // The claim section ends up visible only when none of the building's path tiles has a
            // cop.
            bool shouldHideCollectQuest = !IsPoliceAlreadyOnTile();
            LandmarkClaimRewardQuestView.CloseBubble(shouldHideCollectQuest);
        }

        private void CheckUpgradeQuestAfforability()
        {
            BuildingUpgradeData data = LandmarkClaimRewardQuestView.QuestData.UpgradeData;

            // The upgrade section is shown only when upgrade data exists, is Available, and
            // QuestModel rates it as anything but NotAffordable; a null QuestModel hides it.
            bool isUpgradeDataAvailable = data != null && data.State == QuestState.Available;
            if (isUpgradeDataAvailable == false)
            {
                LandmarkClaimRewardQuestView.ShowHideUpgradeQuest(false);
                return;
            }

            bool isAffordable = QuestModel != null &&
                                QuestModel.GetUpgradeAffordability(data) != BuildingAffordableType.NotAffordable;

            LandmarkClaimRewardQuestView.ShowHideUpgradeQuest(isAffordable);
        }

        protected override void OnViewSetup()
        {
            base.OnViewSetup();
            CheckUpgradeQuestAfforability();

            _landmarkId = LandmarkClaimRewardQuestView.QuestData.LandmarkData.Id;

            // The claim section is shown first and then hidden below if the conditions rule it
            // out.
            LandmarkClaimRewardQuestView.ShowHideClaimQuest(true);

            bool isPermittedToClaimReward = IsPermittedToClaimReward();
            bool isPoliceAlreadyOnTile = IsPoliceAlreadyOnTile();
            bool isRewardReadyToClaim = IsRewardReadyToClaim();

            // Hidden when a cop is already on the tile and the reward is ready, or when claiming
            // is not permitted. For example, with a cop present but 30 seconds still left, the
            // timer starts.
            if ((isPoliceAlreadyOnTile && isRewardReadyToClaim) || !isPermittedToClaimReward)
            {
                LandmarkClaimRewardQuestView.ShowHideClaimQuest(false);
            }
            else
            {
                StartTimer();
                // The immediate update draws the correct state before the timer first fires.
                UpdateTimer();
            }
        }

        private bool IsPermittedToClaimReward()
        {
            // False when QuestData is null, when the building is damaged, or when something
            // occupies it.
            bool isPermittedToClaimReward =
                LandmarkClaimRewardQuestView.QuestData != null &&
                !LandmarkClaimRewardQuestView.QuestData.BuildingTileData.BuildingData.IsDamaged &&
                LandmarkClaimRewardQuestView.QuestData.BuildingTileData.BuildingData.OccupiedBy == null;
            return isPermittedToClaimReward;
        }

        private bool IsRewardReadyToClaim()
        {
            TimeSpan span = TimeToClaimReward();
            // Zero or negative time counts as ready, and that includes a landmark with no
            // collection timestamp.
            return span <= TimeSpan.Zero;
        }

        private bool IsPoliceAlreadyOnTile()
        {
            PathTileViewData[] paths =
                BoardModel.GetAllPathTilesByBuildingId(LandmarkClaimRewardQuestView.QuestData.BuildingTileData
                    .BuildingIndex);
            // True if any path tile linked to the building's index has a cop.
            return paths.Any(path => path.PathTile.HasCop);
        }

        private void OnDeployRewardClicked()
        {
            // Disabled so the reward cannot be requested again while the collect request is
            // pending; Finally re-enables it on success or failure.
            LandmarkClaimRewardQuestView.SetDeployButtonInteractivity(false);
            
            LandmarkService.CollectLandmarkReward(_landmarkId)
                .Then(() =>
                {
                    RefreshViewAfterDeployment();
                })
                .Finally(() =>
                {
                    LandmarkClaimRewardQuestView.SetDeployButtonInteractivity(true);
                });
        }

        private void RefreshViewAfterDeployment()
        {
            // The parameterless CloseBubble only raises CloseBubbleRequestedSignal, which ends up
            // in CloseRequested above.
            LandmarkClaimRewardQuestView.CloseBubble();

            Landmark landmark = LandmarkService.GetLandmarkData(_landmarkId);
            if (landmark == null)
            {
                return;
            }

            // The fresh data supplies the new timestamp to TimeToClaimReward; OnViewSetup then
            // re-evaluates the sections and restarts the timer.
            LandmarkClaimRewardQuestView.QuestData.LandmarkData = landmark.Data;
            OnViewSetup();
            RecalculatePrice();
        }

        private void UpdateTimer()
        {
            // Skips the update when the game object is gone or inactive; the timer itself keeps
            // running.
            if (gameObject == null || !gameObject.activeSelf)
            {
                return;
            }

            TimeSpan timeSpanToReward = TimeToClaimReward();
            var data = LandmarkClaimRewardQuestView.QuestData.LandmarkData;
            // The collection interval is passed as the full span, so the view can compute the fill
            // fraction.
            LandmarkClaimRewardQuestView.UpdateTimer(timeSpanToReward,
                TimeSpan.FromSeconds(data.CollectionIntervalInSeconds));

            // Once the countdown is over, the timer stops and the claim section stays visible only
            // if no cop is on the building's path tiles.
            if (timeSpanToReward <= TimeSpan.Zero)
            {
                StopTimer();

                bool shouldHideClaimQuest = !IsPoliceAlreadyOnTile();
                LandmarkClaimRewardQuestView.ShowHideClaimQuest(shouldHideClaimQuest);
            }
        }

        private TimeSpan TimeToClaimReward()
        {
            LandmarkData data = LandmarkClaimRewardQuestView.QuestData.LandmarkData;
            // With no next collection time the reward is treated as ready.
            if (!data.NextCollectionUnixTimestamp.HasValue)
            {
                return TimeSpan.Zero;
            }

            var unixTimestampInTicksFromUtcDate = data.NextCollectionUnixTimestamp.Value;
            var currentUtcServerTime = ServerTimeTranslator.CurrentUtcServerTime;
            var serverUtcDateInTicks = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(currentUtcServerTime);
            // Both values are Unix ticks, so the difference is the time left. For example, if the
            // next collection is 90 seconds of ticks ahead of server time, this gives 90 seconds;
            // past timestamps give a negative span.
            return TimeSpan.FromTicks(unixTimestampInTicksFromUtcDate - serverUtcDateInTicks);
        }

        private void StartTimer()
        {
            // Stopping first keeps only one timer referenced, so repeated setups do not stack
            // callbacks.
            StopTimer();
            _timer = TimerRunner.FireTimer(1f, timer => { UpdateTimer(); }, true);
        }

        private void StopTimer()
        {
            // Safe to call when no timer is running, as OnRemove and StartTimer both do.
            if (_timer == null) return;
            _timer.Stop();
            _timer = null;
        }
    }
}
