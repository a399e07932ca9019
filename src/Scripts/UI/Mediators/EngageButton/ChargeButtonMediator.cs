/*
 * Mediates the multiplier call-out button. It opens the multiplier panel on click, restyles the
 * button when the current multiplier changes, and shows or hides it as the parent element enters
 * or exits and as the panel opens or closes. Apart from the click, each handler acts only while
 * the multiplier service reports multipliers available. The listeners and click callback set in
 * OnRegister are removed in OnRemove.
 */
#region using statements

using BoardKings.Multipliers.Signals;
using BoardKings.Services;
using strange.extensions.signal.impl;

#endregion

namespace BoardKings.EngageButton {
    public class ChargeButtonMediator : BaseCallOutButtonMediator<ChargeButtonView> {
        #region injection

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }

        [Inject]
        public MultiplierPanelVisibilityChangingSignal MultiplierPanelVisibilityChangingSignal { get; private set; }

        [Inject]
        public ChangeMultiplierPanelVisibilitySignal ChangeMultiplierPanelVisibilitySignal { get; private set; }

        #endregion

        #region event handling

        public override void OnRegister() {
            base.OnRegister();

            MultiplierPanelVisibilityChangingSignal.AddListener(OnMultiplierPanelVisibilityChanging);
            MultiplierService.ChangedMultiplierSignal.AddListener(MultiplierChanged);
            MultiplierService.ServiceInitializedSignal.AddListener(OnMultipliersInit);
            MediatedView.Initialize();
            MediatedView.OnClickedAction = OnButtonClicked;
        }

        public override void OnRemove() {
            base.OnRemove();

            MultiplierPanelVisibilityChangingSignal.RemoveListener(OnMultiplierPanelVisibilityChanging);
            MultiplierService.ChangedMultiplierSignal.RemoveListener(MultiplierChanged);
            MultiplierService.ServiceInitializedSignal.RemoveListener(OnMultipliersInit);
            MediatedView.OnClickedAction = null;
        }

        private void OnButtonClicked() {
            ChangeMultiplierPanelVisibilitySignal.Dispatch(true);
        }

        private void OnMultipliersInit() {
            if (MultiplierService.MultipliersAvailable) {
                // The button shows only with more than one multiplier and a visible parent; a
                // count of 1 hides it.
                MediatedView.SetVisibility(MultiplierService.AvailableMultipliersCount > 1 && _parentElementVisible);
            }
        }

        private void MultiplierChanged() {
            if (MultiplierService.MultipliersAvailable) {
                MediatedView.ConfigureVisuals(MultiplierService.CurrentMultiplier);
            }
        }

        private void OnMultiplierPanelVisibilityChanging(bool isPanelVisible) {
            // A closing panel must not reveal the button while the parent is hidden, but an
            // opening panel still hides it.
            if (!_parentElementVisible && !isPanelVisible) {
                return;
            }

            if (MultiplierService.MultipliersAvailable) {
                // The button is hidden while the panel is open and shown again once it closes.
                MediatedView.SetVisibility(!isPanelVisible);
            }
        }

        protected override void OnParentEnter() {
            base.OnParentEnter();

            // Restyles before showing, so the button appears with the current multiplier's look.
            if (MultiplierService.MultipliersAvailable) {
                MediatedView.ConfigureVisuals(MultiplierService.CurrentMultiplier);
                MediatedView.SetVisibility(true);
            }
        }

        protected override void OnParentExit() {
            base.OnParentExit();

            if (MultiplierService.MultipliersAvailable) {
                MediatedView.SetVisibility(false);
            }
        }
        #endregion
    }
}
