/*
 * Turns a failed trial action into a critical SomethingWrong popup, passing errorCode through. A
 * TrialResponseException with OutOfService status also marks the tournament service as out of
 * service in the server state model and shows the glitch message with the flag false. Any other
 * exception, null included, shows the reconnecting message with the flag true.
 */
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.Trial.Communication;
using System;

namespace BoardKings.GUI.Trial {
	public class TrialExceptionHandler : ITrialExceptionHandler {
		
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public IServerServicesStateModel ServerServicesStateModel { get; private set; }

		public void HandleTrialActionException(Exception ex, int? errorCode = null) {
			var exception = ex as TrialResponseException;
			if (exception != null && exception.ResponseStatusType == ServerResponseStatusType.OutOfService) {
				ServerServicesStateModel.UpdateServiceStatus(ServiceType.TournamentService, ServerResponseStatusType.OutOfService);
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it.", false, errorCode), PopupPriorityType.Critical));
			} else {
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, new SomethingWrongContext("Something went wrong,\nreconnecting...", true, errorCode), PopupPriorityType.Critical));
			}
		}

	}
}
