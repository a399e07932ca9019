/*
 * Strange signal that dispatches a JuiceReceivedContext to its listeners.
 */
using BoardKings.TemporaryResources.Contexts;
using strange.extensions.signal.impl;

namespace BoardKings.TemporaryResources.Signals
{
	public class JuiceReceivedSignal : Signal<JuiceReceivedContext>
	{
	}
}
