/*
 * Runs the first dice roll step. The main button is shown, and after one move the currency display
 * is turned on: Score when the NoCash flag is set, FakeBankroll otherwise. Skipping does both at
 * once without waiting for a move.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.MainPanel;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialFirstRollCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            StartStep();
            // Release happens only in OnPlayerMovedOnce, after the first move ends.
            WaitForMoves(1, OnPlayerMovedOnce);
        }

        protected override void SkipStep()
        {
            StartStep();
            EndStep();
        }

        private void OnPlayerMovedOnce()
        {
            EndStep();
            Release();
        }

        private void StartStep()
        {
            ChangeMainButtonVisibility(true);
        }

        private void EndStep()
        {
            CurrencyDisplayType currencyToDisplay = FeatureFlagsModel.NoCash ? CurrencyDisplayType.Score : CurrencyDisplayType.FakeBankroll;
            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, (IMainPanelDisplayer displayer) =>
            {
                displayer.ShowHideCurrencyDisplay(currencyToDisplay, true);
            });
        }
    }
}
