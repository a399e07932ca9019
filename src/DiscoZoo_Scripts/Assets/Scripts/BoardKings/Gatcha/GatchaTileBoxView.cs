/*
 * Drives the box's visibility through one animator bool, which is true only while the box is
 * marked visible and not closed up. Both flags are stored, so either setter recomputes the result
 * using the latest value of the other.
 */
using DG.Tweening;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings
{
    public class GatchaTileBoxView : View
    {
        [SerializeField]
        private Animator _animator;

        private bool _closeUp;
        private bool _boxvisible;

        private static int _isVisibleAnimatorParam = Animator.StringToHash("IsVisible");

        public void SetBoxVisibility(bool visible)
        {
            _boxvisible = visible;
            SetBoxState(visible);
        }

        public void SetCloseState(bool closeUp)
        {
            _closeUp = closeUp;
            SetBoxState(_boxvisible && !_closeUp);
        }

        private void SetBoxState(bool active)
        {
            _animator.SetBool(_isVisibleAnimatorParam, active && !_closeUp);
        }
    }
}
