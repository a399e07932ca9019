/*
 * Tournament counter that only tunes the base trial counter's score animation, giving it a change
 * duration of 0.4 and a delay of 2.3.
 */
using BoardKings.GUI.PlayerTrial;

namespace BoardKings.GUI.Tournament
{
    public class TournamentCounterView : BaseTrialCounterView
    {
        private const float SCORE_GRADUAL_CHANGE_DURATION = 0.4f;
        private const float SCORE_GRADUAL_CHANGE_DELAY = 2.3f;

        protected override float ScoreChangeDuration {get { return SCORE_GRADUAL_CHANGE_DURATION; } }
        protected override float ScoreChangeDelay {get { return SCORE_GRADUAL_CHANGE_DELAY; } }
    }
}
