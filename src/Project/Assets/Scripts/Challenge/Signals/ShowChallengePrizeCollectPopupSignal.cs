/*
 * Parameterless signal that ChallengeService.ShowCollectPrizePopup dispatches once the challenge
 * has ended.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Challenge.Signals
{
	public class ShowChallengePrizeCollectPopupSignal : Signal
	{
	}
}
