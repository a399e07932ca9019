/*
 * Shows a critical SomethingWrong popup with the glitch message each time the view reports a click
 * on its out-of-service sign. The handler is attached in OnRegister and detached in OnRemove.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Trial {
	public class TrialOutOfServiceMediator : BaseMediator<TrialOutOfServiceView> {

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		public override void OnRegister() {
			base.OnRegister();
			MediatedView.OnSignClick += HandleOutOfServiceSignClick;
		}

		public override void OnRemove() {
			MediatedView.OnSignClick -= HandleOutOfServiceSignClick;
			base.OnRemove();
		}

		private void HandleOutOfServiceSignClick() {
			// No error code is passed here, unlike the exception handler's call with the same
			// message.
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it.", false), PopupPriorityType.Critical));
		}

	}
}
