/*
 * Animates the police level-up stars. Play resets the animator's StarsCount parameter to zero, and
 * while playing, every Update writes NewPoliceMax into it, so the animator sees the count go from
 * zero to the new limit. Writing stops once OnHideAnimationStarted runs.
 */
using BoardKings.GUI.OverlayPopup;
using UnityEngine;

namespace BoardKings.GUI.LevelUp
{
    public class PoliceLevelUpPanelView : BaseOverlayPopupView
    {
        private const string STARS_AMOUNT_ANIMATION_PARAM = "StarsCount";
        private const string POLICE_STARS_ANIMATION_FORMAT = "Stars_{0}";

        [SerializeField]
        private Animator _policeStarsAnimator;

        private bool _playing;

        public int NewPoliceMax { get; set; }

        public override void Play()
        {
            _policeStarsAnimator.SetInteger(STARS_AMOUNT_ANIMATION_PARAM, 0);
            _playing = true;
            base.Play();
        }

        protected override void OnHideAnimationStarted()
        {
            _playing = false;
        }

        private void Update()
        {
            if (_playing)
            {
                _policeStarsAnimator.SetInteger(STARS_AMOUNT_ANIMATION_PARAM, NewPoliceMax);
            }
        }
    }
}
