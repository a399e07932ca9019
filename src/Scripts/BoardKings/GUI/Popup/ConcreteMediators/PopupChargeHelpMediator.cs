/*
 * Ties the charge help view to the ChargeHelp popup type; all behavior comes from the help base
 * mediator.
 */
namespace BoardKings.GUI.Popup
{
    public class PopupChargeHelpMediator : BasePopupHelpMediator
    {
        [Inject]
        public PopupChargeHelpView PopupChargeHelpView { get; private set; }

        protected override PopupType PopupType { get { return PopupType.ChargeHelp; } }

        protected override PopupView MediatedBasePopupView { get { return PopupChargeHelpView; } }
    }
}
