/*
 * When forced to fail, this step retains the command and returns with no release here; otherwise
 * it does nothing.
 */
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using strange.extensions.command.impl;

namespace BoardKings.Game.Commands
{
	public class StartCommand : BaseStartupCommand
	{
		public StartCommand()
		{
		}

		protected override void InternalExecute(bool forceFail)
		{
			if (forceFail)
			{
				Retain();
				return;
			}
		}
	}
}
