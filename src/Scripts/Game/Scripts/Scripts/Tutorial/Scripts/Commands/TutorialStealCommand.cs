/*
 * Tutorial step that ends when the steal flow ends, not on a move count. After the first move it
 * shows the diamond display, but only when the NoCash flag is set, and then waits for one more
 * move. The release comes from the once-only StealFlowEndedSignal handler. Skipping applies the
 * same diamond rule.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.Steal.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.Game.DisplayManager;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialStealCommand : BaseWaitForThrowsTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            StealFlowEndedSignal.AddOnce(OnStealEnded);
            WaitForMoves(1, OnFirstMoveFinished, true);
        }

        private void OnFirstMoveFinished()
        {
            ShowPremiumCurrency();
            WaitForMoves(1);
        }

        private void ShowPremiumCurrency()
        {
            // This is the reverse of the card step's check: diamonds appear here only when NoCash
            // is on.
            if (FeatureFlagsModel.NoCash == false)
            {
                return;
            }

            DisplayManager.UseDisplayer<IMainPanelDisplayer>(this, displayer =>
            {
                displayer.ShowHideCurrencyDisplay(CurrencyDisplayType.Diamonds, true);
            });
        }

        private void OnStealEnded()
        {
            Release();
        }

        protected override void SkipStep()
        {
            ShowPremiumCurrency();
        }
    }
}
