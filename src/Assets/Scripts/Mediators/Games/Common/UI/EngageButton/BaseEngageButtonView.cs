/*
 * Base view for a pressable button whose look comes from inspector presets keyed by an enum-like
 * visual type. Pointer down marks the button pressed at once and raises OnPress. Pointer up only
 * requests a release, which Update carries out on a later frame by raising OnRelease and restoring
 * the highlight color. Subclasses implement SetVisualState and SetStateColors, while the base
 * finds the preset for a type and drives shared animator parameters through precomputed hashes.
 * Initialize supplies the logger used when a preset is missing.
 */
using System;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.Logs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace BoardKings.EngageButton {
    /// <summary>
    /// The first type parameter is the visual-type key and the second is the preset class carrying
    /// that key, so a lookup can compare a preset's VisualType with the requested type.
    /// </summary>
    public abstract class BaseEngageButtonView<TVisualStateEnum, TVisualState>
        : View, IPointerDownHandler, IPointerUpHandler where TVisualStateEnum : struct, IConvertible, IComparable, IFormattable where TVisualState : ButtonVisualState<TVisualStateEnum> {
        public event Action OnPress;
        public event Action OnRelease;

        #region constants, animator hashes, colors
        private const string NO_STATE_ERROR
            = "No visual-state configured for visual-type {0}";

        protected static readonly int RollHash = Animator.StringToHash(name: "rollDice");
        protected static readonly int HideTriggerHash = Animator.StringToHash(name: "hideButton");
        protected static readonly int ImmediateTriggerHash = Animator.StringToHash(name: "Immediately");
        protected static readonly int EngageEnterStateHash = Animator.StringToHash(name: "BTN_Enter");
        #endregion
        #region inspector data
        [Tooltip("List of available visual button state presets")]
        [SerializeField]
        protected TVisualState[] _visualButtonStates;

        [SerializeField]
        protected Animator _animator;
        [SerializeField]
        protected Image _highlightImage;

        [SerializeField]
        protected Color _normalColor;
        [SerializeField]
        protected Color _pressedColor;
        [SerializeField]
        protected Image[] _colorImages;
        #endregion
        #region property data
        protected TVisualStateEnum _currentVisualType;
        protected int _pressFrame = 0;
        /// <summary>
        /// Set by pointer up or RequestRelease, and cleared on each new press and after Update
        /// carries out the release.
        /// </summary>
        protected bool _releaseRequested = false;
        #endregion

        protected IBKLoggingService _logginService;
        public bool IsPressed { get; protected set; }
        /// <summary>
        /// Defaults to false, so presses are ignored until something sets it true.
        /// </summary>
        public bool IsInteractable { get; set; }

        public TVisualStateEnum CurrentVisualState { get { return _currentVisualType; } }

        /// <summary>
        /// True on any frame other than the one recorded at the last press.
        /// </summary>
        protected bool DidNotPressThisFrame {
            get {
                return !(Time.frameCount == _pressFrame);
            }
        }

        /// <summary>
        /// The release waits for a frame later than the press. A press and release arriving in the
        /// same frame still leave IsPressed true for that frame, and OnRelease is raised on the
        /// next Update.
        /// </summary>
        protected bool ShouldReleaseButton {
            get {
                return _releaseRequested && IsPressed && DidNotPressThisFrame;
            }
        }

        #region IPointer Events
        protected override void Awake() {
            base.Awake();

            _highlightImage.color = _normalColor;
            // The logger is set only by Initialize, so a missing preset here is logged only if
            // Initialize has already run.
            ApplyVisualStateImmediate(_currentVisualType);
        }

        public virtual void Initialize(IBKLoggingService logginService) {
            _logginService = logginService;
        }

        public virtual void OnPointerDown(PointerEventData eventData) {
            // Repeat downs are ignored while pressed, and all downs are ignored while not
            // interactable. OnPress is raised before IsPressed becomes true, so its handlers still
            // read false.
            if (IsPressed || !IsInteractable) { return; }

            OnPress.SafeInvoke();
            _releaseRequested = false;
            _pressFrame = Time.frameCount;
            IsPressed = true;
            _highlightImage.color = _pressedColor;
        }

        public virtual void OnPointerUp(PointerEventData eventData) {
            RequestRelease();
        }

        public void RequestRelease() {
            _releaseRequested = true;
        }

        protected virtual void Update() {
            if(ShouldReleaseButton) {
                OnRelease.SafeInvoke();
                IsPressed = false;
                _releaseRequested = false;
                _highlightImage.color = _normalColor;
            }
        }

        #endregion

        public abstract void SetVisualState(TVisualStateEnum stateType, bool immediately = false);

        protected virtual void ResetTriggers() {
            _animator.ResetTrigger(HideTriggerHash);
            _animator.ResetTrigger(ImmediateTriggerHash);
        }

        protected virtual void SetIdleState() {
            _animator.SetBool(RollHash, false);
        }

        protected virtual void ApplyVisualStateImmediate(TVisualStateEnum visualType)
        {
            var preset = GetVisualStateForVisualType(visualType);
            // A missing or disabled preset leaves the current colors untouched.
            if (preset == null || !preset.Enabled) { return; }

            SetStateColors(preset);
        }

        protected abstract void SetStateColors(TVisualState state);

        /// <summary>
        /// Linear search that returns the first preset whose VisualType equals the requested type,
        /// or null for a null or empty array. With no match it logs an error when a logger is set
        /// and falls back to the first preset; asking for a type absent from [A, B] returns A.
        /// </summary>
        protected virtual TVisualState GetVisualStateForVisualType(TVisualStateEnum visualType) {
            if(_visualButtonStates.IsNullOrEmpty()) { return null; }

            for(int i = 0; i < _visualButtonStates.Length; i++) {
                if(_visualButtonStates[i].VisualType.Equals(visualType)) {
                    return _visualButtonStates[i];
                }
            }

            if (_logginService != null) {
                _logginService.Log(string.Format(NO_STATE_ERROR, visualType), LogLevelType.Error);
            }
            return _visualButtonStates[0];
        }
    }
}
