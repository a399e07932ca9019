/*
 * A view whose public click handler raises OnHelpButtonClickedSignal, so a mediator can react to
 * the help button without touching the view's internals.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.VendingMachine
{
    public class VendingMachineHelpButtonView : View
    {
		#region Exposed signals
		
		public Signal OnHelpButtonClickedSignal = new Signal();

        #endregion
        
        #region Public Methods
        
        public void OnHelpButtonClicked()
        {
            OnHelpButtonClickedSignal.Dispatch();
        }
        #endregion
    }
}
