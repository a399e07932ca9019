/*
 * A tutorial step that waits for the player to finish one move while the camera zooms into the
 * take-back view. It runs two tokened actions. The first starts at once and waits for a single
 * move. The second starts when a move begins and moves the camera. Each one closes through
 * FinalizeWithToken with its own token. FinishedTokenedActions then schedules the zoom-out one
 * second later and calls Release, which ends the life that Retain started.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialTakeBackFromVisitorCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_ZOOM_OUT = 1f;

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        public TutorialTakeBackFromVisitorCommand() : base()
        {
        }

        protected override void InternalExecute()
        {
            Retain();

            WaitForStartMove(OnMoveStarted);
            StartTokenedAction(WaitForMovement);
        }

        private void WaitForMovement(string moveToken)
        {
            WaitForMoves(1, () => FinalizeWithToken(moveToken));
        }

        private void OnMoveStarted()
        {
            StartTokenedAction(ZoomIntoTakeBack);
        }

        private void ZoomIntoTakeBack(string zoomToken)
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this,
                (displayer) =>
                {
                    StartMoveCamera(displayer.TakeBackCameraDirectionData, false, () => FinalizeWithToken(zoomToken));
                });
        }

        protected override void FinishedTokenedActions()
        {
            DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_ZOOM_OUT);

            Release();
        }

        protected override void SkipStep()
        {
        }
    }
}
