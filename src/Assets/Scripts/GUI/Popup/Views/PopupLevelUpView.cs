/*
 * Shows three consecutive level numbers and closes itself through the exit promise of the
 * level-upgrade animator state.
 */
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupLevelUpView : PopupView
    {
        private static readonly int AnimatorStateHash = Animator.StringToHash("Levelup_TW_LevelUpgrade");

        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Text _currentLevel;
        [SerializeField]
        private Text _previousLevel;
        [SerializeField]
        private Text _nextLevel;

        protected override void OnShown()
        {
            base.OnShown();
            // Close is chained to the exit promise for the upgrade state's hash, so the popup
            // stays open until that promise resolves.
            BasicClosedAnimationState animatorState = _animator.GetBehaviour<BasicClosedAnimationState>();
            animatorState.GetExitPromise(AnimatorStateHash).Then(() => Close());
        }

        public void SetPlayerLevel(int playerLevel)
        {
            // For level 4 the labels read previous 4, current 5 and next 6.
            _previousLevel.text = playerLevel.ToString();
            _currentLevel.text = (playerLevel + 1).ToString();
            _nextLevel.text = (playerLevel + 2).ToString();
        }
    }
}
