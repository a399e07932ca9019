/*
 * Carries a TimeSpan; ChallengeService dispatches it with TimeToEnd once the threshold is reached.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class ShowChallengeBarTimerSignal : Signal<TimeSpan>
	{
	}
}
