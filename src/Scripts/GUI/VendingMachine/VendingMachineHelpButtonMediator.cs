/*
 * Connects the help button view's click signal to a request for the vending machine help popup.
 * OnRegister adds the listener and OnRemove drops it, so a removed mediator no longer opens the
 * popup.
 */
using BoardKings.GUI.Popup.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.GUI.VendingMachine
{
    public class VendingMachineHelpButtonMediator : Mediator
    {
        [Inject]
        public VendingMachineHelpButtonView VendingMachineHelpButtonView { get; private set; }
        
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        #region implemented abstract members of Mediator
        
        public override void OnRegister()
        {
            base.OnRegister();
            VendingMachineHelpButtonView.OnHelpButtonClickedSignal.AddListener(ShowHelpPopup);
        }

        public override void OnRemove()
        {
            // The listener is removed before base cleanup, the reverse of the order in OnRegister.
            VendingMachineHelpButtonView.OnHelpButtonClickedSignal.RemoveListener(ShowHelpPopup);
            base.OnRemove();
        }
        #endregion

        #region Public methods

        public void ShowHelpPopup()
        {
            // Requests the popup with no extra data and regular priority.
            this.ShowPopupSignal.Dispatch(new BoardKings.GUI.Popup.Signals.ShowPopupData(BoardKings.GUI.Popup.PopupType.VendingMachineHelp, null, BoardKings.GUI.Popup.PopupPriorityType.Regular));
        }
        #endregion
    }
}
