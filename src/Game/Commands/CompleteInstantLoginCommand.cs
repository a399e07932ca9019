/*
 * Finishes instant login. It reports a Facebook connection only when LoginContext records a
 * Facebook reward, then announces completion.
 */
using BoardKings.Analytics.Signals;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class CompleteInstantLoginCommand : Command
	{
		[Inject]
		public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

		[Inject]
		public ReportAnalyticsFacebookConnectedSignal ReportAnalyticsFacebookConnectedSignal { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; set; }

		public override void Execute()
		{
			if (LoginContext.RecivedFacebookReward)
			{
				ReportAnalyticsFacebookConnectedSignal.Dispatch();
			}

			InstantLoginCompletedSignal.Dispatch();
			// ReconnectCommand reads this flag to choose between manual login selection and the
			// loaded session type.
			LoginContext.LoginSequenceFinished = true;
		}
	}
}
