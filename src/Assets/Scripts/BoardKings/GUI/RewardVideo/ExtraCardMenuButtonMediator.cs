/*
 * Drives the extra-card menu button. It keeps a badge in sync with the number of available reward
 * videos. After each board is built, it dims and disables the button unless the board is the
 * player's own. The badge is set right after registration, so it is correct before any
 * count-change event arrives.
 */
using BoardKings.Analytics;
using UnityEngine;
using BoardKings.Board;
using BoardKings.VideoReward;
using BoardKings.GUI.Base;
using BoardKings.Board.Signals;

namespace BoardKings.GUI.RewardVideo
{
    public class ExtraCardMenuButtonMediator : BaseBadgeMediator
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public ExtraCardMenuButtonView MediatedView { get; private set; }

        protected override BaseBadgeView BaseBadgeView
        {
            get
            {
                return MediatedView;
            }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            BKVideoRewardAdapter.AvailableVideoCountUpdated += OnAvailableVideoCountUpdated;
            // Syncs the badge with the current count, since the event only reports later changes.
            OnAvailableVideoCountUpdated(BKVideoRewardAdapter.AvailableVideoCount);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            BKVideoRewardAdapter.AvailableVideoCountUpdated -= OnAvailableVideoCountUpdated;
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);
        }

        /// <summary>
        /// Runs after every board creation, so the button's state follows whichever board was
        /// loaded last.
        /// </summary>
        private void OnBoardCreationFinished()
        {
            MediatedView.SetEnabled(BoardModel.IsOwnBoard);
        }

        /// <summary>
        /// The badge shows 1 whenever any video is available; 3 available videos still show 1.
        /// </summary>
        private void OnAvailableVideoCountUpdated(int availableVideoCount)
        {
            if (availableVideoCount > 0)
            {
                SetBadgeValue(1);
                ShowBadge();
            }
            else
            {
                HideBadge();
            }
        }
    }
}
