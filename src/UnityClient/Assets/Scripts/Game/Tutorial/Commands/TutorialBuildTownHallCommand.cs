/*
 * Runs the tutorial step where the player builds the town hall. Control starts either at once on
 * the first step or when the train finally departs the local board. Two delayed actions then each
 * take a token: a wait for the building quest, with the engage button hidden, and a camera zoom
 * onto the town hall. When both tokens are returned, the camera is reset after a delay, the button
 * is shown again, and the command is released. Skipping does nothing.
 */
using BoardKings.Building;
using BoardKings.GameCamera;
using BoardKings.Game.DisplayManager;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using BoardKings.TrainSystem;
using System;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialBuildTownHallCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        private const float WAIT_TIME_BEFORE_LOCKING = 0.2f;
        private const float DELAY_BEFORE_CAMERA_ZOOM = 1.0f;
        private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;

        protected override void InternalExecute()
        {
            // Retain keeps the command alive across the delays and waits. FinishedTokenedActions
            // releases it.
            Retain();
            // When this is the resume point there is no train arrival to wait for, so the step
            // starts immediately.
            if (IsFirstStep()){
                OnPlayerArrived();
            }else{
                TrainSystemService.FinallyDepartTrainFromLocalBoard.AddOnce(OnPlayerArrived);
            }
        }

        private void OnPlayerArrived()
        {
            // The button is hidden and the quest token is taken at 0.2 s. The zoom token follows
            // at 1.0 s, and the finish hook runs when the last borrowed token is returned.
            DelayedDispatcher.Dispatch(() =>
            {
                ChangeMainButtonVisibility(false);
                WaitForBuildingQuestTokened();
            }, WAIT_TIME_BEFORE_LOCKING);
            DelayedDispatcher.Dispatch(() =>
            {
                StartTokenedAction(ZoomIntoTownHall);
            } , DELAY_BEFORE_CAMERA_ZOOM);
        }

        private void ZoomIntoTownHall(string zoomToken)
        {
            Action finalizeCallback = () =>
                                             {
                                                 FinalizeWithToken(zoomToken);
                                             };
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // The token is returned when the camera move finishes, through StartMoveCamera's
                // one-shot callback.
                StartMoveCamera(displayer.TownHallCameraDirectionData, false, finalizeCallback);
            });
        }

        protected override void FinishedTokenedActions()
        {
            DelayedDispatcher.Dispatch(() =>
            {
                ReturnCameraToDefault();
            }, DELAY_BEFORE_CAMERA_RESET);
            // This pops the hidden state that was pushed in OnPlayerArrived. The camera reset is
            // delayed by 2.3 s, but Release runs now.
            ChangeMainButtonVisibility(true);
            Release();
        }

        protected override void SkipStep()
        {
        }
    }
}
