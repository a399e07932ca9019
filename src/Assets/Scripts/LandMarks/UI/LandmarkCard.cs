/*
 * Controls one landmark card's animator: the flip to the info side, the purchase animation, a
 * shake loop and the default state. Initialize finds the BasicAnimationState behaviour on the
 * animator and listens for its enter and exit events. While the purchase state plays, a coroutine
 * copies two alpha fields into the card images every frame. Reset removes the listeners and stops
 * the coroutine, so Initialize must run again before the card is used again.
 */
using System.Collections;
using BoardKings.Utils.Animation;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkCard : MonoBehaviour 
    {
        private readonly int CARD_PURCHASED_ANIMATION_STATE = Animator.StringToHash("Landmark_purchased");
        private readonly int CARD_SHAKE_ANIMATION_STATE = Animator.StringToHash("Reverse_CardShake");
        private readonly int CARD_DEFAULT_ANIMATION_STATE = Animator.StringToHash("Default");
        private const string CARD_FLIP_PARAMETER = "Flip";

        [SerializeField]
        private Image _landmarkImage;

        [SerializeField]
        private Image _landmarkBG;

        [SerializeField]
        private Image _landmarkInfoBG;

        /// <summary>
        /// Public and serialized. Initialize seeds both from the current image alphas, and the
        /// purchase coroutine writes them back into the images each frame.
        /// </summary>
        [SerializeField]
        public float _landmarkImageAlpha;

        [SerializeField]
        public float _landmarkBackgroundAlpha;

        [SerializeField]
        private Color _enabledItemColor;

        [SerializeField]
        private Color _disabledItemColor;

        [SerializeField]
        private Color _disabledBGColor;

        [SerializeField]
        private Button _cardFront;

        [SerializeField]
        private Button _cardInfo;

        [SerializeField]
        private Animator _cardAnimator;

        /// <summary>
        /// Set by Initialize and cleared by Reset.
        /// </summary>
        private BasicAnimationState _purchasedState;
        private bool _isAnimatingLandmarkActivation;
        private Coroutine _changeColorsCoroutine;

        public void Initialize()
        {
            _purchasedState = _cardAnimator.GetBehaviour<BasicAnimationState>();

            _purchasedState.EnterSignal.AddListener(OnEnterSignal);
            _purchasedState.ExitSignal.AddListener(OnExitSignal);

            _landmarkImageAlpha = _landmarkImage.color.a;
            _landmarkBackgroundAlpha = _landmarkBG.color.a;
        }

        private void OnEnterSignal(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The behaviour reports other states too; only the purchase state starts the color
            // loop.
            if (stateInfo.shortNameHash != CARD_PURCHASED_ANIMATION_STATE)
            {
                return;
            }

            _isAnimatingLandmarkActivation = true;
            _changeColorsCoroutine = StartCoroutine(ChangeCardColors());
        }

        private IEnumerator ChangeCardColors()
        {
            // Runs once per frame until OnExitSignal clears the flag for the purchase state.
            while (_isAnimatingLandmarkActivation)
            {
                UpdateLandmarkColor();
                yield return null;
            }
        }

        private void UpdateLandmarkColor()
        {
            Color landmarkImageColor = _landmarkImage.color;
            Color landmarkBgColor = _landmarkBG.color;

            // The image keeps its own RGB with the stored alpha. Both backgrounds take the main
            // background's RGB with the background alpha, so they match.
            landmarkImageColor.a = _landmarkImageAlpha;
            _landmarkImage.color = landmarkImageColor;
            landmarkBgColor.a = _landmarkBackgroundAlpha;
            _landmarkInfoBG.color = landmarkBgColor;
            _landmarkBG.color = landmarkBgColor;
        }

        public void SetupLandmarkActiveColors(bool isEnabled)
        {
            // Enabled cards use one color for all three images. Disabled cards use one color for
            // the image and another for both backgrounds.
            _landmarkImage.color = isEnabled ? _enabledItemColor : _disabledItemColor;
            _landmarkInfoBG.color = isEnabled ? _enabledItemColor : _disabledBGColor;
            _landmarkBG.color = isEnabled ? _enabledItemColor : _disabledBGColor;
        }

        public void ShowHideInfo(bool show)
        {
            _cardAnimator.SetBool(CARD_FLIP_PARAMETER, show);
        }

        public void PlayPurchaseAnimation()
        {
            // Clears the flip flag before playing the purchase state.
            ShowHideInfo(false);
            _cardAnimator.Play(CARD_PURCHASED_ANIMATION_STATE);
        }

        public void ToggleShakeOnOff(bool shouldShake)
        {
            if (shouldShake)
            {
                // A random normalized start time puts each card at a different point in its shake
                // cycle.
                float randomStart = UnityEngine.Random.Range(0f, 1f);
                _cardAnimator.Play(CARD_SHAKE_ANIMATION_STATE, -1, randomStart);
                // Button color tinting is off while shaking and is set back to ColorTint when the
                // shake stops.
                ChangeCardButtonTransition(Selectable.Transition.None);
            }
            else
            {
                _cardAnimator.Play(CARD_DEFAULT_ANIMATION_STATE);
                ChangeCardButtonTransition(Selectable.Transition.ColorTint);
            }
        }

        private void ChangeCardButtonTransition(Selectable.Transition transition)
        {
            _cardFront.transition = transition;
            _cardInfo.transition = transition;
        }

        private void OnExitSignal(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.shortNameHash != CARD_PURCHASED_ANIMATION_STATE)
            {
                return;
            }

            _isAnimatingLandmarkActivation = false;
        }

        public void Reset()
        {
            // Restores the enabled color on all three images, then removes the listeners and stops
            // the color coroutine if one was started.
            var landmarkInfoBG = _landmarkInfoBG;
            var color = _enabledItemColor;
            _landmarkImage.color = color;
            color = _enabledItemColor;
            _landmarkBG.color = color;
            landmarkInfoBG.color = color;

            _purchasedState.EnterSignal.RemoveListener(OnEnterSignal);
            _purchasedState.ExitSignal.RemoveListener(OnExitSignal);

            if (_changeColorsCoroutine != null)
            {
                StopCoroutine(_changeColorsCoroutine);
            }

            _purchasedState = null;
        }
    }
}
