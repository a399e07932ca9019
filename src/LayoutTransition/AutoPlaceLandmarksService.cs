/*
 * Decides whether landmarks may be auto-placed after a layout transition and, when asked, places
 * them one after another. Eligibility depends on player, board, quest and landmark state, and on a
 * session flag that is set once the mayor chat ended signal fires. PlaceAllLandmarks first moves
 * the camera to a fixed zoomed-out view and waits for the move to finish. It then schedules each
 * landmark's placement with a growing delay and dispatches action and landed signals after each
 * one. The engage button is hidden for the whole run, and the button and camera are restored once
 * all placements settle.
 */
using BoardKings.Board;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Player;
using BoardKings.Utils.DelayDispatch;
using RSG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.LayoutTransition
{
    public class AutoPlaceLandmarksService : IAutoPlaceLandmarksService
    {
        [Inject]
        public ILandmarkService LandmarkService { get; private set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBuildingTileController BuildingTileController { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

        [Inject]
        public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

        [Inject]
        public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }

        /// <summary>
        /// Seconds between successive placements, so the first placement starts at 0, the second at
        /// 0.6 and the third at 1.2.
        /// </summary>
        private const float LANDMARK_DELAY = 0.6f;

        /// <summary>
        /// World position for the zoomed-out camera, which looks at the origin.
        /// </summary>
        private readonly Vector3 ZOOM_OUT_CAMERA_POSITION = new Vector3(-25.0f, 48.0f, 25.0f);


        /// <summary>
        /// Set only by the mayor chat ended handler and never cleared in this class, so once true
        /// it stays true for this instance's lifetime.
        /// </summary>
        private bool _didTransitionSinceStartOfSession;


        [PostConstruct]
        public void Initialize()
        {
            MayorChatEndedSignal.AddListener(NotifyDidTransitionThisSession);
        }

        [Deconstruct]
        public void Deconstruct()
        {
            // Removes the same handler added in Initialize, so the signal no longer calls into
            // this instance after teardown.
            MayorChatEndedSignal.RemoveListener(NotifyDidTransitionThisSession);
        }

        public IPromise PlaceAllLandmarks()
        {
            // Need to zoom.
            return Promise.Sequence(ZoomOutToShowLandmarks, InternalPlaceAllLandmarks);
        }

        public bool IsAllowedToAutoPlaceLandmarks()
        {
            // Each check returns false as soon as it fails, and only when every condition passes
            // is auto-placing allowed.
            if (PlayerModel.IsOnTutorial)
            {
                return false;
            }

            if (!PlayerModel.EnableAutoPlaceLandmarksAfterLayoutTransition)
            {
                return false;
            }

            if (!_didTransitionSinceStartOfSession)
            {
                return false;
            }

            if (LayoutQuestService.LayoutQuestEnabled)
            {
                return false;
            }

            if (!BoardModel.IsOwnBoard)
            {
                return false;
            }

            // Zero or a negative count both block auto-placing.
            if (LandmarkService.NumberOfOwnedLandmarks <= 0)
            {
                return false;
            }

            // If even one landmark is already placed, the whole auto-place is refused.
            if (LandmarkService.Landmarks.Any(landmark => landmark.IsPlaced))
            {
                return false;
            }

            return true;
        }

        private IPromise InternalPlaceAllLandmarks()
        {
            // Should not happen, but just to be safe..
            var landmarks = LandmarkService.Landmarks
                .Where(landmark => landmark.IsPlaced).ToList();

            // With nothing to place, resolve at once without hiding the engage button or resetting
            // the camera.
            if (landmarks.Count == 0)
            {
                return Promise.Resolved();
            }

            // The same state instance is pushed here and popped in Finally, so the pop matches
            // this push.
            var invisibleState = new InvisibleEngageButtonState();
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(invisibleState);

            var promises = new List<IPromise>();
            var landmarkDeltaTime = 0.0f;
            foreach (var landmark in landmarks)
            {
                var buildingId = BoardModel.GetLandmarkBuildingId(landmark.Data.Id);
                if (!buildingId.HasValue)
                {
                    // Skipped landmarks do not advance the delay, so for A (no building id), B and
                    // C, B starts at 0 and C at 0.6.
                    continue;
                }

                // Captured per iteration so each delayed callback reports its own landmark id.
                var currentLandmark = landmark;
                promises.Add(
                    DelayedDispatcher.DelayedPromise(landmarkDeltaTime).Then(() =>
                    {
                        return
                            BuildingTileController.PlaceBuildingAfterTransition(buildingId.Value).Then(() =>
                            {
                                var landmarkActionPerformedSignalContext = new LandmarkActionPerformedSignalContext
                                {
                                    BuildingId = buildingId.Value,
                                    ActionType = LandmarkActionType.AutoPlace,
                                    LandmarkId = currentLandmark.Data.Id,
                                };
                                LandmarkActionPerformedSignal.Dispatch(landmarkActionPerformedSignalContext);

                                // Dispatched only after PlaceBuildingAfterTransition resolves,
                                // following the action signal.
                                LandmarkLandedSignal.Dispatch(buildingId.Value);
                            });
                    }));

                landmarkDeltaTime += LANDMARK_DELAY;
            }

            // Finally runs whether the combined promise resolves or rejects, so the button and
            // camera are restored in both cases.
            return Promise.All(promises).Finally(() =>
            {
                EngageButtonService.EngageButtonPopStateSignal.Dispatch(invisibleState);
                GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            });
        }

        private IPromise ZoomOutToShowLandmarks()
        {
            // Resolved by the next MoveCameraFinished dispatch.
            Promise finishedPromise = new Promise();
            GameCameraService.MoveCameraToPosition.Dispatch(new MoveCameraData
            {
                // Center of board.
                LookAt = Vector3.zero,
                WorldPosition = ZOOM_OUT_CAMERA_POSITION,
                ReleaseCameraOnFinish = true
            });

            // AddOnce detaches the listener after its first call, so later camera moves do not
            // resolve this promise again.
            GameCameraService.MoveCameraFinished.AddOnce(() => finishedPromise.Resolve());

            return finishedPromise;
        }

        void NotifyDidTransitionThisSession()
        {
            _didTransitionSinceStartOfSession = true;
        }
    }
}
