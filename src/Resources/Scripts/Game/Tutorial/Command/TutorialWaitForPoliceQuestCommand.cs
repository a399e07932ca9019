/*
 * A tutorial step that hides the quest panel, lets the player make two moves, then brings the
 * panel back and steers the player to the building quest. After the second move it does three
 * things: it starts a tokened camera zoom onto the police purchase view, hides the main button,
 * and waits for the quest through the tokened base wait. In FinishedTokenedActions the camera
 * returns to default 2.3 seconds later and the main button reappears.
 */
using System;
using BoardKings.Game.DisplayManager;
using BoardKings.Quests;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialWaitForPoliceQuestCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_CAMERA_RESET = 2.3f;

        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        public TutorialWaitForPoliceQuestCommand() : base()
        {
        }

        protected override void InternalExecute()
        {
            // Retain keeps this command alive across the asynchronous waits. Release in
            // FinishedTokenedActions is its only matching call.
            Retain();

            ShowHideQuestPanel(false);

            WaitForMoves(2, OnPlayerFinishedMoves);
        }

        private void OnPlayerFinishedMoves()
        {
            StartTokenedAction(ZoomIntoPolice);
            
            ShowHideQuestPanel(true);
            
            ChangeMainButtonVisibility(false);
            WaitForBuildingQuestTokened();
        }

        private void ZoomIntoPolice(string zoomToken)
        {
            Action finalizeAction = () => FinalizeWithToken(zoomToken);

            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this,
                (displayer) =>
                {
                    StartMoveCamera(displayer.PoliceBuyCameraDirectionData, false, finalizeAction);
                });
        }

        protected override void FinishedTokenedActions()
        {
            DelayedDispatcher.Dispatch(() => ReturnCameraToDefault(), DELAY_BEFORE_CAMERA_RESET);
            ChangeMainButtonVisibility(true);

            Release();
        }

        private void ShowHideQuestPanel(bool show)
        {
            // Borrows the panel displayer only for this one Show or Hide call and returns it
            // straight away, so no borrow stays open between steps.
            IQuestPanelDisplayer displayer = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
            
            if (show)
            {
                displayer.Show();
            }
            else
            {
                displayer.Hide();
            }
            
            DisplayManager.ReturnDisplayer(displayer, this);
        }

        protected override void SkipStep()
        {
        }
    }
}
