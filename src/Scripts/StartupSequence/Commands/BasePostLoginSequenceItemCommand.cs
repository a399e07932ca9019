/*
 * Base for commands that act as post-login sequence items: subclasses implement Run and call
 * NotifyDone to raise Done, which the sequencer waits for before starting the next item.
 */
using System;
using MideRel.Extensions;
using strange.extensions.command.impl;
using BoardKings.Game.StartupSequence;

namespace BoardKings.StartupSequence.Commands
{
	public abstract class BasePostLoginSequenceItemCommand : Command, IPostLoginSequenceItem
	{
		public abstract void Run();

		public event Action Done;

		protected void NotifyDone()
		{
			Done.SafeInvoke();
		}
	}
}
