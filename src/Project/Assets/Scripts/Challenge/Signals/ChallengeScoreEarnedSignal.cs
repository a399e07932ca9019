/*
 * Score signal: ChallengeService fills ScoreDelta with the action's points, Score with the running
 * total, and EventOrigin with the given position or zero.
 */
using UnityEngine;

namespace BoardKings.Challenge.Signals
{
	public class ChallengeScoreEarnedSignal : strange.extensions.signal.impl.Signal<ChallengeScoreEarnedSignalContext>
	{
	}

	public class ChallengeScoreEarnedSignalContext
	{
		public long ScoreDelta { get; set; }
		public long Score { get; set; }
		public Vector3 EventOrigin { get; set; }
	}
}
