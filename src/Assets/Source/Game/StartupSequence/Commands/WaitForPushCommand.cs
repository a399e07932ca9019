/*
 * Keeps the command retained until the push promise resolves; a rejected promise leaves it
 * retained.
 */
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class WaitForPushCommand : Command
	{
		#region Dependencies

		[Inject] public LoginContext LoginContext { get; private set; }

		#endregion
		public override void Execute ()
		{
			this.Retain ();

			LoginContext.PushPromise
				.Then( this.Release );
		}
	}
}
