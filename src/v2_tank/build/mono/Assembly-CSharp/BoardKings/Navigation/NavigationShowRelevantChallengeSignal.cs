/*
 * Parameterless signal that asks listeners to show the relevant running challenge.
 */
using strange.extensions.signal.impl;
namespace BoardKings.Navigation
{
	public class NavigationShowRelevantChallengeSignal : Signal
	{
	}
}
