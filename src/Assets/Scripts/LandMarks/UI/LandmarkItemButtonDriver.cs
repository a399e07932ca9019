/*
 * Maps a card button type to an animator trigger and keeps a separate Disable flag on the same
 * animator.
 */
using UnityEngine;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkItemButtonDriver : MonoBehaviour
    {
        private static readonly int UseHash = Animator.StringToHash(STATE_USE);
        private static readonly int BuyHash = Animator.StringToHash(STATE_BUY);
        private static readonly int PlaceHash = Animator.StringToHash(STATE_PLACE);
        private static readonly int RevertHash = Animator.StringToHash(STATE_REVERT);
        private static readonly int DisableHash = Animator.StringToHash(STATE_DISABLE);

        private const string STATE_BUY = "Buy";
        private const string STATE_PLACE = "Place";
        private const string STATE_REVERT = "Revert";
        private const string STATE_USE = "Use";
        private const string STATE_DISABLE = "Disable";

        [SerializeField]
        private Animator _animator;

        public void InitializeState(LandmarkCardButtonType buttonState, bool enabled)
        {
            // Rebind resets the animator to its default state first, so the trigger set next
            // starts from that state.
            _animator.Rebind();
            SetButtonState(buttonState, enabled);
        }

        public void SetButtonState(LandmarkCardButtonType buttonState, bool enable)
        {
            // Types not listed here set no trigger, but the enable flag is still updated.
            switch (buttonState)
            {
                case LandmarkCardButtonType.Buy:
                    _animator.SetTrigger(BuyHash);
                    break;

                case LandmarkCardButtonType.Place:
                    _animator.SetTrigger(PlaceHash);
                    break;

                case LandmarkCardButtonType.Revert:
                    _animator.SetTrigger(RevertHash);
                    break;

                case LandmarkCardButtonType.Placed:
                    _animator.SetTrigger(UseHash);
                    break;
            }

            SetButtonEnableState(enable);
        }

        public void SetButtonEnableState(bool enable)
        {
            // The flag is the inverse of the argument: enable false sets Disable true.
            _animator.SetBool(DisableHash, !enable);
        }
    }
}
