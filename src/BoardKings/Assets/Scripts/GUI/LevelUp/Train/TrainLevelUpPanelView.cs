/*
 * Animates the train level-up roll counter and bar. Play shows current/old max and the number of
 * rolls added. While playing, Update maps the animator's bar state onto frame numbers: it first
 * grows the maximum from old to new, then adds the bonus rolls to the current count, and it
 * stretches the slider range to match. Outside that state it shows the final values.
 */
using BoardKings.GUI.OverlayPopup;
using UnityEngine;

namespace BoardKings.GUI.LevelUp
{
    public class TrainLevelUpPanelView : BaseOverlayPopupView
    {
        private const string TEXT_FORMAT = "{0}/{1}";

        private const int CHANGE_MAX_START_FRAME = 20;
        private const int CHANGE_MAX_END_FRAME = 45;
        private const int CHANGE_MAX_FRAME_COUNT = CHANGE_MAX_END_FRAME - CHANGE_MAX_START_FRAME;

        private const int ADD_BONUS_START_FRAME = 80;
        private const int ADD_BONUS_END_FRAME = 95;
        private const int ADD_BONUS_FRAME_COUNT = ADD_BONUS_END_FRAME - ADD_BONUS_START_FRAME;

        private const int FRAME_COUNT = 95;

        [SerializeField]
        private UnityEngine.UI.Slider _slider;
        [SerializeField]
        private UnityEngine.UI.Text _rollsText;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private UnityEngine.UI.Text _numRollsAddedText;

        private bool _playing;

        public int CurrentRolls { get; set; }
        public int NewMaxRolls { get; set; }
        public int OldMaxRolls { get; set; }

        public override void Play()
        {
            UpdateRollsText(CurrentRolls, OldMaxRolls);
            _numRollsAddedText.text = ((this.NewMaxRolls - OldMaxRolls)).ToString();
            _playing = true;
            base.Play();
        }

        protected override void OnHideAnimationStarted()
        {
            _playing = false;
        }

        private void Update()
        {
            if (!_playing)
                return;

            var animInfo = _animator.GetCurrentAnimatorStateInfo(0);
            if (!animInfo.IsName("LevelUp_Train_Bar"))
            {
                // Final values: current 40, old max 50 and new max 60 show 50/60.
                UpdateRollsText(this.CurrentRolls + (this.NewMaxRolls - OldMaxRolls), this.NewMaxRolls);
                return;
            }

            // Normalized time is scaled to 95 frames and wrapped, so 1.5 maps to frame 47.
            int currentFrame = (int)(FRAME_COUNT*animInfo.normalizedTime)%FRAME_COUNT;

            float timeChange = (currentFrame - CHANGE_MAX_START_FRAME)/(float) CHANGE_MAX_FRAME_COUNT;
            timeChange = Mathf.Clamp01(timeChange);

            // Frames 20 to 45 grow the maximum: with old 50 and new 60, frame 30 gives timeChange
            // 0.4 and maxEnergy 54.
            int maxEnergy = (int) ((this.NewMaxRolls - OldMaxRolls)*timeChange + OldMaxRolls);

            float timeBonus = (currentFrame - ADD_BONUS_START_FRAME) / (float) ADD_BONUS_FRAME_COUNT;
            timeBonus = Mathf.Clamp01(timeBonus);

            // Frames 80 onward add the bonus. The cast truncates, so current 40 at frame 94 shows
            // 49, and the final values appear once the animator leaves this state.
            int currentEnergy = (int) ((this.NewMaxRolls - OldMaxRolls)*timeBonus + CurrentRolls);

            float diffRolls = NewMaxRolls - OldMaxRolls;

            float barBeginningOffset = OldMaxRolls / diffRolls;
            float barFullWidth = barBeginningOffset + diffRolls * timeChange;

            // Zero sits at fraction energyPercentage of the slider range: with 40/54 and width 9,
            // min is about -6.67 and max about 2.33.
            float energyPercentage = currentEnergy/(float) maxEnergy;
            _slider.minValue  = - energyPercentage * barFullWidth;
            _slider.maxValue = (1 - energyPercentage) * barFullWidth;

            UpdateRollsText(currentEnergy, maxEnergy);
        }

        private void UpdateRollsText(int available, int max)
        {
            _rollsText.text = string.Format(TEXT_FORMAT, available, max);
        }
    }
}
