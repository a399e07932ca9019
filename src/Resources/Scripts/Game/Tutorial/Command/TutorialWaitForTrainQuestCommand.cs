/*
 * A tutorial step that lets the player make three moves, then waits for the building quest while
 * zooming the camera onto the train purchase view. Both the quest wait and the zoom are tokened,
 * and the zoom finalizes its token from StartMoveCamera's completion callback. In
 * FinishedTokenedActions the camera goes back to default after 2.3 seconds, the main button hidden
 * at the quest start is shown again, and Release ends the Retain from InternalExecute.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialWaitForTrainQuestCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        public TutorialWaitForTrainQuestCommand() : base()
        {
        }

        protected override void InternalExecute()
        {
            Retain();

            WaitForMoves(3, OnPlayerFinishedMoves);
        }

        private void OnPlayerFinishedMoves()
        {
            ChangeMainButtonVisibility(false);
            WaitForBuildingQuestTokened();
            
            StartTokenedAction(ZoomIntoTrainStation);
        }
        
        private void ZoomIntoTrainStation(string zoomToken)
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, 
                (displayer) =>
                {
                    StartMoveCamera(displayer.TrainBuyCameraDirectionData, false, () => FinalizeWithToken(zoomToken));
                });
        }

        protected override void FinishedTokenedActions()
        {
            DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);
            ChangeMainButtonVisibility(true);
            
            Release();
        }

        protected override void SkipStep()
        {
        }
    }
}
