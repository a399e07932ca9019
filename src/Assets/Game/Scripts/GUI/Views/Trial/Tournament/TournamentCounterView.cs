/*
 * Gives the base trial counter a 2.3-second change delay and a 0.4-second change duration for
 * tournament score updates.
 */
namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentCounterView : BaseTrialCounterView
    {
        private const float SCORE_GRADUAL_CHANGE_DURATION = 0.4f;
        private const float SCORE_GRADUAL_CHANGE_DELAY = 2.3f;

        protected override float CounterChangeDelay
        {
            get { return SCORE_GRADUAL_CHANGE_DELAY; }
        }

        protected override float CounterChangeDuration
        {
            get { return SCORE_GRADUAL_CHANGE_DURATION; }
        }
    }
}
