/*
 * Runs camera cutscene actions as coroutines: move, pan, reset or follow, each started by
 * dispatching a camera-service signal. When an action asks to wait, a one-shot listener on the
 * matching completion signal is added before the dispatch. That listener clears the shared
 * _cameraIsMoving flag, which WaitForCamera polls. IsWorking marks a running action, and actions
 * that arrive meanwhile are skipped. Following a quest bunny borrows the bunnies displayer from
 * the display manager to look up the bunny's transform.
 */
using System.Collections;
using BoardKings.Cutscenes.Action;
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.LayoutTransition;
using BoardKings.QuestBunnies;
using UnityEngine;

namespace BoardKings.Cutscenes.Subsystems
{
    public class CameraCutsceneSubsystem : BaseCutsceneSubsystem, ICameraCutsceneSubsystem, IDisplayBorrower
    {
        /// <summary>
        /// Polling interval in seconds for moves that give no Duration. It is also the interval
        /// used for pan, follow and reset waits.
        /// </summary>
        private const float DEFAULT_WAIT_FOR_CAMERA = 1;
        /// <summary>
        /// Pause in seconds before a reset while landmark auto-placement is allowed.
        /// </summary>
        private const float AUTOPLACE_LANDMARKS_WAIT = 1.5f;

        /// <summary>
        /// Shared by every handler. It stays true while a waited camera action has not yet received
        /// its completion signal.
        /// </summary>
        private bool _cameraIsMoving;


        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IAutoPlaceLandmarksService AutoPlaceLandmarksService { get; private set; }


        public override GeneralCutsceneActionType CutsceneSubsystemType => GeneralCutsceneActionType.CameraAction;


        public override IEnumerator HandleCutsceneAction(CutsceneActionBase action)
        {
            if (!(action is CameraCutsceneActionBase cameraAction) || IsWorking)
            {
                yield break;
            }

            yield return HandleCameraAction(cameraAction);
        }

        private IEnumerator HandleCameraAction(CameraCutsceneActionBase cameraAction)
        {
            IsWorking = true;

            // A camera action type not listed here does nothing, but it still sets and clears
            // IsWorking.
            switch (cameraAction.CameraActionType)
            {
                case CameraActionType.MoveCamera:
                    yield return HandleMoveCamera(cameraAction, cameraAction.ShouldWait);
                    break;

                case CameraActionType.PanCamera:
                    yield return HandlePanCamera(cameraAction, cameraAction.ShouldWait);
                    break;

                case CameraActionType.ResetCamera:
                    yield return HandleCameraReset(cameraAction, cameraAction.ShouldWait);
                    break;

                case CameraActionType.CameraFollow:
                    yield return HandleCameraFollow(cameraAction, cameraAction.ShouldWait);
                    break;
            }

            IsWorking = false;
        }
        
        private IEnumerator HandleMoveCamera(CameraCutsceneActionBase cameraAction, bool shouldWait)
        {
            // A wrong action type or missing move data ends the coroutine without touching the
            // camera.
            if (!(cameraAction is MoveCameraCutsceneAction moveCameraAction) || moveCameraAction.MoveCameraData == null)
            {
                yield break;
            }

            MoveCameraData moveData = moveCameraAction.MoveCameraData;
            // Immediate moves never wait, even when shouldWait is set. The flag and listener are
            // set before the dispatch, so a completion raised during the dispatch still clears the
            // flag.
            if (!moveData.Immediate && shouldWait)
            {
                _cameraIsMoving = true;
                GameCameraService.MoveCameraFinished.AddOnce(() => { _cameraIsMoving = false; });
            }
            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraAction.MoveCameraData);

            if (!moveData.Immediate && shouldWait)
            {
                // Duration also serves as the polling interval. With a Duration of 2, the flag is
                // checked every 2 seconds, so the wait can end up to 2 seconds after the move
                // finishes. A null Duration falls back to 1 second.
                yield return WaitForCamera(moveCameraAction.MoveCameraData.Duration ?? DEFAULT_WAIT_FOR_CAMERA);
            }
        }

        private IEnumerator HandlePanCamera(CameraCutsceneActionBase cameraAction, bool shouldWait)
        {
            if (!(cameraAction is PanCameraCutsceneAction panCameraAction))
            {
                yield break;
            }

            if (shouldWait)
            {
                _cameraIsMoving = true;
                // Pan completion is detected through CameraFollowingStopped, the same signal the
                // follow action uses.
                GameCameraService.CameraFollowingStopped.AddOnce(() => { _cameraIsMoving = false; });
            }

            GameCameraService.PanCameraToPosition.Dispatch(panCameraAction.LookAt);

            if (shouldWait)
            {
                yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
            }
        }

        private IEnumerator HandleCameraFollow(CameraCutsceneActionBase cameraAction, bool shouldWait)
        {
            if (!(cameraAction is CameraFollowCutsceneAction cameraFollowAction))
            {
                yield break;
            }

            var objectToFollow = cameraFollowAction.ObjectToFollow;

            // When a bunny is given, the displayer callback overwrites objectToFollow with that
            // bunny's transform. Otherwise ObjectToFollow from the action is used.
            if (cameraFollowAction.BunnyToFollow != null && cameraFollowAction.BunnyToFollow.HasValue)
            {
                DisplayManager.UseDisplayer<IQuestBunniesDisplayer>(this, displayer =>
                {
                    objectToFollow = displayer.GetBunnyTransform(cameraFollowAction.BunnyToFollow.Value);
                });
            }

            // Without a target, nothing is dispatched and nothing is waited on.
            if(objectToFollow == null)
            {
                yield break;
            }

            if (shouldWait)
            {
                _cameraIsMoving = true;
                GameCameraService.CameraFollowingStopped.AddOnce(() => { _cameraIsMoving = false; });
            }

            GameCameraService.StartCameraFollow.Dispatch(objectToFollow);

            // The follow always runs for FollowDuration seconds. Only when waiting does polling
            // then continue until following stops.
            yield return new WaitForSeconds(cameraFollowAction.FollowDuration);

            if (shouldWait)
            {
                yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
            }
        }

        private IEnumerator HandleCameraReset(CameraCutsceneActionBase cameraAction, bool shouldWait)
        {
            // The pause comes before the type check, so it happens even if the cast below fails.
            if (AutoPlaceLandmarksService.IsAllowedToAutoPlaceLandmarks())
            {
                yield return new WaitForSeconds(AUTOPLACE_LANDMARKS_WAIT);
            }
            
            if (!(cameraAction is ResetCameraCutsceneAction resetAction))
            {
                yield break;
            }

            // An immediate reset dispatches its own signal and returns without waiting, whatever
            // shouldWait says.
            if (resetAction.Immediate)
            {
                GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
                yield break;
            }

            if (shouldWait)
            {
                _cameraIsMoving = true;
                GameCameraService.ResetCameraToDefaultFinished.AddOnce(() => { _cameraIsMoving = false; });
            }

            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();

            if (shouldWait)
            {
                yield return WaitForCamera(DEFAULT_WAIT_FOR_CAMERA);
            }
        }
        
        private IEnumerator WaitForCamera(float expectedDuration)
        {
            // Checks the flag before each sleep, so a flag that is already false returns at once.
            // Otherwise the coroutine sleeps whole expectedDuration intervals.
            while (_cameraIsMoving)
            {
                yield return new WaitForSeconds(expectedDuration);
            }
        }
    }
}
