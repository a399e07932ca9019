/*
 * Shows a critical popup after a server response fails validation.
 */
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class ResponseValidationFailedCommand : Command
	{
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public bool ReloginOnFail { get; private set; }

		[Inject]
		public ShowPopupData showPopupData { get; private set; }

		public override void Execute()
		{
			// With relogin, the injected popup data is shown, or a generic something-wrong popup
			// when none was given. Without relogin, a no-connection popup is shown instead.
			if (ReloginOnFail)
			{
				if (showPopupData == null)
				{
					showPopupData = new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical);
				}
				ShowPopupSignal.Dispatch(showPopupData);
			}
			else
			{
				var showData = new ShowPopupData(PopupType.NoConnection, null, PopupPriorityType.Critical);
				ShowPopupSignal.Dispatch(showData);	
			}
		}
	}
}
