/*
 * Turns pointer input on the engage button into OnPress and OnRelease events, and maps a visual
 * type to a fill color and animator parameters. A press takes effect at once in OnPointerDown. A
 * release is only flagged by OnPointerUp or RequestRelease and is carried out later in Update,
 * never in the frame of the press. IsPressed, _releaseRequested and _pressFrame are shared between
 * the input handlers and Update. SetVisualState ignores repeats, colors the images from the
 * matching preset, clears pending spin and hide triggers, and then sets one trigger or the roll
 * flag.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using BoardKings.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using BoardKings.Player.Profile;

namespace BoardKings.EngageButton
{
    /** The UI representation of the engage button.
      * Clients set the current visual state and the view
      * responds accordingly by adjusting it's visuals and behaviour. */
    public class EngageButtonView : View, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        [Tooltip("List of available visual button state presets")]
        private EngageButtonVisualState[] _visualButtonStates;
        
        [SerializeField]
        private Animator _animator;
        
        [SerializeField]
        private Image _highlightImage;
        
        [SerializeField]
        private Color _normalColor;
        
        [SerializeField]
        private Color _pressedColor;
        
        [SerializeField]
        private GameObject _visualsContainer;
        
        [SerializeField]
        [Tooltip("The display bar beneath the button")]
        private EngageButtonBarController _buttonBar;
        
        [SerializeField]
        private Image[] _colorImages;
        
        [SerializeField]
        private AmandaBar _amandaBar;

        /// <summary>
        /// Time.frameCount at the last accepted press, compared in DidNotPressThisFrame so a
        /// release is held back until a later frame.
        /// </summary>
        private int _pressFrame;
        /// <summary>
        /// Set by a pointer-up or RequestRelease, consumed by Update, and cleared again on the next
        /// accepted press.
        /// </summary>
        private bool _releaseRequested;
        /// <summary>
        /// Starts at the enum's default value, so a first SetVisualState call with that value
        /// returns early and sets no animator parameter.
        /// </summary>
        private EngageButtonVisualType _currentVisualType;

        private Action _abortTransitionCallback;

        // Animator params
        private static readonly int AnimatorRollDiceTriggerName = Animator.StringToHash("rollDice");
        private static readonly int AnimatorHideButtonTriggerName = Animator.StringToHash("hideButton");
        private static readonly int AnimatorRegularSpinsTriggerName = Animator.StringToHash("regularSpins");
        private static readonly int AnimatorFreeSpinsTriggerName = Animator.StringToHash("freeSpins");
        
        public event Action OnPress;
        public event Action OnRelease;

        public bool IsPressed { get; private set; }

        private void Awake()
        {
            base.Awake();

            _highlightImage.color = _normalColor;

            // Colors the images for the default type; GetVisualStateForVisualType throws
            // NotSupportedException if no preset matches it.
            this.ApplyVisualStateImmediate(_currentVisualType);
        }

        #region Button State

        /** Signals whether there is anyway to interact with the button.
         * Button can't be pressed if it's not interactable. */
        public bool IsInteractable { get; set; }

        /** Determines whether the button is visible or not. */
        public bool IsVisible
        {
            get
            {
                return _visualsContainer.activeSelf;
            }
            set
            {
                _visualsContainer.SetActive(value);
                // The bar is switched together with the visuals, but the getter reports only the
                // container's own active flag.
                _buttonBar.gameObject.SetActive(value);
            }
        }

        public void SetVisualState(EngageButtonVisualType state)
        {
            // Skipping an unchanged state keeps triggers from being set again for the same state.
            if (state == _currentVisualType)
            {
                return;
            }

            _currentVisualType = state;

            this.ApplyVisualStateImmediate(state);

            // Clears any spin or hide trigger the animator has not consumed yet, so it cannot fire
            // after the newly chosen state.
            this.ResetTriggers();
            switch (state)
            {
                case EngageButtonVisualType.OwnBoard:
                    _animator.SetTrigger(AnimatorRegularSpinsTriggerName);
                    this.SetIdleState();
                    break;
                case EngageButtonVisualType.MingleBoard:
                    _animator.SetTrigger(AnimatorFreeSpinsTriggerName);
                    this.SetIdleState();
                    break;
                case EngageButtonVisualType.Hidden:
                    _animator.SetTrigger(AnimatorHideButtonTriggerName);
                    this.SetIdleState();
                    break;
                case EngageButtonVisualType.Roll:
                    // Roll is a bool rather than a trigger, so it stays true until another case
                    // calls SetIdleState.
                    _animator.SetBool(AnimatorRollDiceTriggerName, true);
                    break;
                case EngageButtonVisualType.Idle:
                    this.SetIdleState();
                    break;
            }
        }

        private void ResetTriggers()
        {
            _animator.ResetTrigger(AnimatorRegularSpinsTriggerName);
            _animator.ResetTrigger(AnimatorFreeSpinsTriggerName);
            _animator.ResetTrigger(AnimatorHideButtonTriggerName);
        }

        private void SetIdleState()
        {
            _animator.SetBool(AnimatorRollDiceTriggerName, false);
        }

        /// <summary>
        /// Assigns the given data to the on-screen bar.
        /// </summary>
        /// <param name="barData">Bar data.</param>
        public void SetBarData(EngageButtonBarData barData)
        {
            _buttonBar.SetData(barData);
        }

        /// <summary>
        /// Assigns the given data to the Amanda bar and picture.
        /// </summary>
        public void UpdateAmandaBarData(MinglePlayer player, IProfilePictureProvider pictureProvider)
        {
            _amandaBar.SetData(player, pictureProvider);
        }

        /// <summary>
        /// Opens the Amanda bar.
        /// </summary>
        public void OpenAmandaBar()
        {
            _amandaBar.Open();
        }

        /// <summary>
        /// Closes the Amanda bar.
        /// </summary>
        public void CloseAmandaBar()
        {
            _amandaBar.Close();
        }

        /// <summary>
        /// Determines whether the bar is visible or not.
        /// </summary>
        /// <value><c>true</c> if is bar visible; otherwise, <c>false</c>.</value>
        public bool IsBarVisible
        {
            get
            {
                return _buttonBar.IsVisible;
            }
            set
            {
                _buttonBar.IsVisible = value;
            }
        }

        #endregion

        #region Event Handling
        public void OnPointerDown(PointerEventData eventData)
        {
            // Ignores a second pointer-down while already pressed, and every press while
            // IsInteractable is false.
            if (IsPressed || !IsInteractable)
            {
                return;
            }

            // Handlers run before IsPressed becomes true, so during OnPress they still read false.
            OnPress.SafeInvoke();

            _releaseRequested = false;
            // Example: with a press and a pointer-up both in frame 100, Update skips the release
            // in frame 100 and raises OnRelease in frame 101.
            _pressFrame = Time.frameCount;
            IsPressed = true;
            
            _highlightImage.color = _pressedColor;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.RequestRelease();
        }

        /// <summary>
        /// Only sets a flag. When the button is not pressed, ShouldReleaseButton stays false and
        /// the next accepted press clears the flag.
        /// </summary>
        public void RequestRelease()
        {
            _releaseRequested = true;
        }

        private void SetMainColor(Color color)
        {
            foreach (var graphic in _colorImages)
            {
                graphic.color = color;
            }
        }
        #endregion

        #region Update
        private void Update()
        {
            // All three release conditions must hold: a requested release, an active press, and a
            // frame later than the press.
            if (ShouldReleaseButton)
            {
                // OnRelease fires before IsPressed is cleared, so its handlers still see the
                // button as pressed.
                OnRelease.SafeInvoke();

                IsPressed = false;
                _releaseRequested = false;

                _highlightImage.color = _normalColor;
            }
        }
        #endregion

        #region Visual States
        private void ApplyVisualStateImmediate(EngageButtonVisualType visualType)
        {
            EngageButtonVisualState visualState = this.GetVisualStateForVisualType(visualType);
            // A disabled preset leaves the image colors unchanged rather than applying its fill
            // color.
            if (!visualState.Enabled)
            {
                return;
            }

            Color mainColor = visualState.FillColor;
            SetMainColor(mainColor);
        }

        private EngageButtonVisualState GetVisualStateForVisualType(EngageButtonVisualType visualType)
        {
            // Linear search in array order; when two presets share a type, the first one wins.
            foreach (var visualButtonState in _visualButtonStates)
            {
                if (visualType == visualButtonState.VisualType)
                {
                    return visualButtonState;
                }
            }

            string message = "No visual-state configured for visual-type " + visualType;
            // A missing preset is an error here, not a silent no-op, both from Awake and from
            // SetVisualState.
            throw new NotSupportedException(message);
        }
        #endregion

        private bool ShouldReleaseButton
        {
            get { return _releaseRequested && IsPressed && DidNotPressThisFrame; }
        }

        private bool DidNotPressThisFrame
        {
            get {  return Time.frameCount != _pressFrame; }
        }
    }
}
