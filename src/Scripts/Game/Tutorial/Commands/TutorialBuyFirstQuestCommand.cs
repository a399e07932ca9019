/*
 * Drives the tutorial step around the first building quest purchase. It holds the command open and
 * waits on the building quest through the base class's tokened wait. At the same time, under a
 * second token, it moves the camera toward the first upgrade. Once the tokened work is done it
 * restores the main button, the score display and the board population, schedules the camera reset
 * and releases. Skipping runs only the UI restore, with no camera movement.
 */
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialBuyFirstQuestCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_CAMERA_RESET = 1f;
        private string _buildingToken;
        private string _cameraToken;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            WaitForBuildingQuestTokened();
            // The zoom token is passed back only from the camera move's completion callback, once
            // the camera has reached the first upgrade.
            StartTokenedAction(ZoomIntoFirstUpgrade);
        }

        private void ZoomIntoFirstUpgrade(string zoomToken)
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, (ITutorialEffectsManagerDisplayer displayer) =>
            {
                StartMoveCamera(displayer.FirstUpgradeCameraDirectionData, immediate: false, () => FinalizeWithToken(zoomToken));
            });
        }

        protected override void SkipStep()
        {
            EndStep();
        }

        protected override void FinishedTokenedActions()
        {
            // Release below runs right away, while the camera reset fires one second later through
            // the dispatcher.
            DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);

            EndStep();
            Release();
        }

        private void EndStep()
        {
            ChangeMainButtonVisibility(true);
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, (IMainPanelDisplayer displayer) =>
            {
                displayer.ShowHideCurrencyDisplay(BoardKings.GUI.MainPanel.CurrencyDisplayType.Score, true);
            });
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, (IBoardDisplayer displayer) =>
            {
                displayer.ChangePopulationVisibility(true);
            });
        }
    }
}
