/*
 * First step of the sequence. It fails with a warning log when the board isn't the player's own,
 * when a tutorial is running or when no video is available; in the last case a menu trigger also
 * shows a critical VideoCapReached popup. Otherwise it draws the video card to a point in front of
 * the main camera. Once the draw resolves, it starts the floating animation and releases with no
 * parameters.
 */
using BoardKings.Utils.DelayDispatch;
using BoardKings.Analytics;
using BoardKings.Board;
using BoardKings.Cards.Deck;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Tutorial;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceTakeCardCommand : BaseCameraAccessingRewardVideoSequenceCommand
    {
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public ITutorialModel TutorialModel { get; private set; }
        [Inject]
        public IBKVideoRewardAdapter BKVideoRewardAdapter { get; private set; }
        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; }
        [Inject]
        public RewardVideoSequenceTriggerType ParamSequenceTrigger { get; private set; }

        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4.5f;

        public override void RetainedExecute()
        {
            // No videos available if not on own board.
            if (!BoardModel.IsOwnBoard)
            {
                Logger.Log("No videos available during mingleplayer", LogLevelType.Warn);
                Fail();
                return;
            }

            // No videos available if in tutorial.
            if (TutorialModel.IsTutorialInProgress)
            {
                Logger.Log("No videos available during tutorial", LogLevelType.Warn);
                Fail();
                return;
            }

            // Show error pop-up if Video Cap reached.
            if (!BKVideoRewardAdapter.IsVideoAvailable)
            {
                Logger.Log("No videos available", LogLevelType.Warn);

                // Only menu-triggered sequences show the popup; other triggers fail with just the
                // log.
                if (ParamSequenceTrigger == RewardVideoSequenceTriggerType.Menu)
                {
                    DisplayOutOfVideosPopup();
                }

                Fail();
                return;
            }

            var cameraPosition = GetCameraPosition();
            var cameraUp = GetCameraUp();
            var cameraForward = GetCameraForward();
            // Example: a camera at (0,1,-10) looking along +z puts the target at (0,1,-5.5).
            var targetPosition = cameraPosition + cameraForward * CARD_DISPLAY_DISTANCE_FROM_CAMERA;
            // The negated forward points the card's forward back toward the camera; the reveal
            // step later uses the positive forward.
            var targetRotation = Quaternion.LookRotation(-cameraForward, cameraUp);

            var promise = BKCardDeckService.DrawVideoCard(targetPosition, targetRotation);
            promise.Then(() => { OnCardDrawn(); });
        }

        private void OnCardDrawn()
        {
            BKCardDeckService.PlayVideoCardFloatingAnimation();
            Release();
        }

        private void DisplayOutOfVideosPopup()
        {
            var data = new ShowPopupData(PopupType.VideoCapReached, null, PopupPriorityType.Critical);
            // The trigger is recorded by its enum name.
            data.TriggerName = ParamSequenceTrigger.ToString();
            ShowPopupSignal.Dispatch(data);
        }
    }
}
