/*
 * Runs a tutorial step that stays open from the player's next move until a card is dismissed and
 * the camera has come back. InternalExecute retains the command, subscribes once to card dismissal
 * and waits for one move. That move hides the quest panel and the main button. The dismissal shows
 * the diamond display (skipped when the NoCash flag is set), starts the camera return, and
 * releases only in the camera callback. SkipStep applies the same visible end state at once, using
 * the immediate camera reset.
 */
using BoardKings.Cards.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.MainPanel;
using BoardKings.Quests;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialGetCardCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public CardDismissedSignal CardDismissedSignal { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            // Subscribed with AddOnce, so only the first card dismissal drives the rest of the
            // step.
            CardDismissedSignal.AddOnce(OnCardFinished);
            WaitForMoves(1, OnMoveFinished, true);
        }

        private void OnMoveFinished()
        {
            HideInteractableUI();
        }

        private void OnCardFinished()
        {
            ShowPremiumCurrency();
            // Release is deferred to the camera callback, so the step does not end while the
            // camera is still moving back.
            ReturnCameraToDefault(OnCameraReturned);
        }

        private void OnCameraReturned()
        {
            Release();
        }

        private void ShowPremiumCurrency()
        {
            if (FeatureFlagsModel.NoCash)
            {
                return;
            }

            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.ShowHideCurrencyDisplay(CurrencyDisplayType.Diamonds, true);
            });
        }

        private void HideInteractableUI()
        {
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, displayer =>
            {
                displayer.Hide();
            });
            ChangeMainButtonVisibility(false);
        }

        protected override void SkipStep()
        {
            ReturnCameraToDefaultImmediate();
            ShowPremiumCurrency();
            HideInteractableUI();
        }
    }
}
