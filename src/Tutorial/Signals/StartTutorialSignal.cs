/*
 * Signal with no payload, fired to start the tutorial.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Tutorial.Signals
{
	public class StartTutorialSignal : Signal
	{
	}
}
