/*
 * Runs the police car step with two tokened actions. One waits for the player's move to end. The
 * other starts 2.5 seconds after the move begins and zooms the camera to the police car. When the
 * tokened work finishes the command releases at once, and the camera returns to default 2.3
 * seconds later. Skipping does nothing.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialGenerateCopCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;
        private const float DELAY_BEFORE_CAMERA_ZOOM = 2.5f;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            WaitForStartMove(() =>
            {
                // The zoom token is created only after this delay, not when the command starts.
                DelayedDispatcher.Dispatch(() => StartTokenedAction(ZoomIntoPoliceCar), DELAY_BEFORE_CAMERA_ZOOM);
            });
            StartTokenedAction(WaitForPlayerMoves);
        }

        private void WaitForPlayerMoves(string token)
        {
            WaitForMoves(1, () => FinalizeWithToken(token));
        }

        private void ZoomIntoPoliceCar(string zoomToken)
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, (ITutorialEffectsManagerDisplayer displayer) =>
            {
                StartMoveCamera(displayer.PoliceCarCameraDirectionData, immediate: false, () => FinalizeWithToken(zoomToken));
            });
        }

        protected override void FinishedTokenedActions()
        {
            DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);
            Release();
        }

        protected override void SkipStep()
        {
        }
    }
}
