/*
 * Ties the vending machine help popup type to its injected view for the shared help popup mediator
 * base.
 */
using BoardKings.GUI.Popup;

namespace BoardKings.GUI.VendingMachine
{
    public class PopupVendingMachineHelpMediator : BasePopupHelpMediator
    {
        [Inject]
        public PopupVendingMachineHelpView PopupVendingMachineHelpView { get; private set; }

        /// <summary>
        /// Tells the base which popup this mediator handles.
        /// </summary>
        protected override PopupType PopupType
        {
            get { return PopupType.VendingMachineHelp; }
        }

        private PopupType _popupType;

        private PopupView _mediatedBasePopupView;

        protected override BoardKings.GUI.Popup.PopupView MediatedBasePopupView
        {
            get { return PopupVendingMachineHelpView; }
        }
    }
}
