/*
 * Shows the Facebook-connect success popup with the injected rewards at regular priority. It also
 * flags the reward in LoginContext, so that CompleteInstantLoginCommand later reports the Facebook
 * connection to analytics.
 */
using BoardKings.Economy;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class DisplayLoginRewardsCommand : Command
	{
		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }
		
		[Inject]
		public BKResource ParamLoginRewards { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; private set; }

		public override void Execute()
		{
			var showData = new ShowPopupData(PopupType.FacebookConnectSuccess, ParamLoginRewards, PopupPriorityType.Regular);
			LoginContext.RecivedFacebookReward = true;
			ShowPopupSignal.Dispatch(showData);
		}
	}
}
