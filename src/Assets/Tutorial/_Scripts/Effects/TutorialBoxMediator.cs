/*
 * Turns the tutorial box's animation event strings into camera effects. Once registered, the
 * mediator listens to the view's signal and unsubscribes on removal. "Shake" dispatches the view's
 * shake settings. The two zoom names build a camera move from the view's position and look-at
 * transforms and its duration. Any other string is ignored.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.mediation.impl;

namespace BoardKings.Board
{
    public class TutorialBoxMediator : BaseMediator<TutorialBoxView>, IDisplayBorrower
    {
        private const string ZOOM_OUT_FAST_TRIGGER = "ZoomOutFast";
        private const string ZOOM_IN_SLOW_TRIGGER = "ZoomInSlow";
        private const string SHAKE_TRIGGER = "Shake";

        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            // Registering after base.OnRegister means MediatedView is already set before the
            // mediator subscribes.
            MediatedView.OnAnimationEventTriggeredSignal.AddListener(OnAnimationEventTriggered);
        }

        public override void OnRemove()
        {
            // Unsubscribing before base.OnRemove mirrors OnRegister, so the view's signal stops
            // calling this mediator once it is removed.
            MediatedView.OnAnimationEventTriggeredSignal.RemoveListener(OnAnimationEventTriggered);

            base.OnRemove();
        }

        private void OnAnimationEventTriggered(string trigger)
        {
            // Matching is exact and case-sensitive. "shake" would fall through every branch and do
            // nothing.
            if (trigger.Equals(SHAKE_TRIGGER))
            {
                GameCameraService.ShakeCamera.Dispatch(MediatedView.CameraShakeData);
            }
            else if (trigger.Equals(ZOOM_OUT_FAST_TRIGGER))
            {
                // World positions are read from the transforms at the moment the event fires.
                // Moving those transforms during the animation therefore changes where the camera
                // goes.
                MoveCameraData outMoveCameraData = new MoveCameraData
                {
                    WorldPosition = MediatedView.ZoomOutFastDirectionData.PositionTransform.position,
                    LookAt = MediatedView.ZoomOutFastDirectionData.LookAtTransform.position,
                    Immediate = false,
                    Duration = MediatedView.ZoomOutFastDuration
                };

                GameCameraService.MoveCameraToPosition.Dispatch(outMoveCameraData);
            }
            else if (trigger.Equals(ZOOM_IN_SLOW_TRIGGER))
            {
                // This is the same construction as the zoom-out branch, but it uses the slow
                // zoom-in target and duration.
                MoveCameraData inMoveCameraData = new MoveCameraData
                {
                    WorldPosition = MediatedView.ZoomInSlowDirectionData.PositionTransform.position,
                    LookAt = MediatedView.ZoomInSlowDirectionData.LookAtTransform.position,
                    Immediate = false,
                    Duration = MediatedView.ZoomInSlowDuration
                };

                GameCameraService.MoveCameraToPosition.Dispatch(inMoveCameraData);
            }
        }
    }
}
