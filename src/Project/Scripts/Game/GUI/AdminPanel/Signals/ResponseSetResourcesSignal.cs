/*
 * Signal reporting a set-resources result: a success flag, and an error message that is null on
 * success.
 */
using JetBrains.Annotations;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.AdminPanel.Signals
{
	public class ResponseSetResourcesSignal : Signal<bool, string>
	{
	}
}
