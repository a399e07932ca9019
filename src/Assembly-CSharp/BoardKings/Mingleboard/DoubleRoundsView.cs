/*
 * Banner with one or more round-count labels and an intro animation. The mediator sets the count,
 * shows the banner and hides it through ResetToDefault.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Utils;
using MideRel.Extensions;

namespace BoardKings.Mingleboard
{
    public class DoubleRoundsView : View
    {
        [SerializeField] private Animator _doubleRoundsAnimator;
        [SerializeField] private GameObject _doubleRoundsHolder;
        [SerializeField] private Text[] _roundsAmountTextFields;

        private readonly int DOUBLE_ROUND_START_ANIMATION = Animator.StringToHash("DoubleRound_in");

        public void ResetToDefault()
        {
            GameObjectUtils.SafeSetActive(_doubleRoundsHolder, false);
        }

        /// <summary>
        /// A null or empty label array is skipped; otherwise every label gets the same string.
        /// </summary>
        public void SetRoundsAmount(int roundsCount)
        {
            if (_roundsAmountTextFields.IsNullOrEmpty())
                return;

            var roundsCountString = roundsCount.ToString();
            for (int i = 0; i < _roundsAmountTextFields.Length; i++)
            {
                _roundsAmountTextFields[i].text = roundsCountString;
            }
        }

        /// <summary>
        /// The holder is activated before the intro state is played on the animator.
        /// </summary>
        public void ShowDoubleRounds()
        {
            GameObjectUtils.SafeSetActive(_doubleRoundsHolder, true);
            _doubleRoundsAnimator.Play(DOUBLE_ROUND_START_ANIMATION);
        }
    }
}
