/*
 * Drives the preloader screen: a progress slider that eases toward a target value every frame, the
 * login-selection controls, a session-type event, and a fade-out of the loading-screen canvas
 * group. Callers push progress through SetProgressSliderValue or SetProgressSliderValueImmediate,
 * which can only raise the target. Update then moves the bar to the largest of a lerp step, a
 * minimum-speed step and a catch-up floor. FadeOut runs a coroutine that lowers the canvas alpha
 * over _fadeOutTime, invokes the callback, then detaches and unloads the sprites of the listed
 * images.
 */
using System;
using System.Collections;
using BoardKings.Game;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Preloader.UI
{
    public class PreloaderUIView : View
    {
        [SerializeField]
        private Image[] _unloadSpritesOnFadeout;
        [SerializeField]
        private CanvasGroup _loadingScreen;
        [SerializeField]
        private GameObject _loginControlsContainer;
        [SerializeField]
        private Slider _progressSlider;
        [SerializeField]
        private GameObject _normalLoadingImage;
        [SerializeField]
        private GameObject _webLoadingImage;
        [Tooltip("Game object for hiding/showing the progrees bar")]
        [SerializeField]
        private GameObject _progressSliderRoot;
        [Tooltip("The minimum movement speed at the end of the progress")]
        [SerializeField]
        private float _minMoveSpeedEnd;
        [SerializeField]
        private float _fadeOutTime = 3F;
        [Tooltip("The feed to the Lerp the progress bar moves by")]
        [SerializeField]
        private float _tweenLerpCoefficient = 1F;
        /// <summary>
        /// Target the bar eases toward; it is only ever raised, because
        /// SetProgressSliderValueImmediate keeps the larger of the old and new values.
        /// </summary>
        private float _destinationValue;
        [SerializeField]
        [Tooltip("The minimum movement speed at the start of the progress")]
        private float _minMoveSpeedStart = .01F;
        [Tooltip("Maximum amount of behind we allow")]
        [SerializeField]
        private float _maxBehind = 0.1F;

        public event Action<BKSessionType> OnSessionTypeSelect;

        protected override void Awake()
        {
            base.Awake();
        }

        private void Update()
        {
            // The bar takes the largest of three candidates. Example with value 0.2, target 0.8,
            // coefficient 1, deltaTime 0.02, _minMoveSpeedStart 0.01, _minMoveSpeedEnd 0.05 and
            // _maxBehind 0.1: the lerp gives 0.212, the step gives 0.2 + 0.018 * 0.02 = 0.20036,
            // the floor gives 0.7, so the bar jumps to 0.7.
            var lerpedSliderValue = Mathf.Lerp(_progressSlider.value, _destinationValue, _tweenLerpCoefficient * Time.deltaTime);
            // The minimum speed blends from the start speed to the end speed as the bar fills, and
            // this candidate keeps the bar creeping forward even once it has reached the target.
            var stepedSliderValue = _progressSlider.value + Mathf.Lerp(_minMoveSpeedStart, _minMoveSpeedEnd, _progressSlider.value) * Time.deltaTime;
            var newProgressValue = Mathf.Max(new[] { lerpedSliderValue, stepedSliderValue, _destinationValue - _maxBehind });
            _progressSlider.value = newProgressValue;
        }

        public void SetProgressSliderVisibility(bool value)
        {
            _progressSliderRoot.SetActive(value);
        }

        /// <summary>
        /// Forwards to the immediate variant, so both setters behave the same.
        /// </summary>
        public void SetProgressSliderValue(float value)
        {
            SetProgressSliderValueImmediate(value);
        }

        public void FadeOut( Action onEnd = null )
        {
            StartCoroutine(FadeOutCoroutine(onEnd));
        }

        public void SetProgressSliderValueImmediate(float value)
        {
            // Any positive progress reveals the bar.
            if (value > 0F)
            {
                SetProgressSliderVisibility(true);
            }

            // At 1 or above the slider is set directly instead of easing toward the value.
            if (value >= 1F)
            {
                _progressSlider.value = value;
            }

            _destinationValue = Mathf.Max(value, _destinationValue);
            // Runs one step at once so the bar reacts within this call rather than on the next
            // frame.
            Update();
        }

        public void ShowLoginSelectionControls()
        {
            _loginControlsContainer.SetActive(true);
        }

        public void HideLoginSelectionControls()
        {
            _loginControlsContainer.SetActive(false);
        }

        public void SelectSessionType( BKSessionType sessionType )
        {
            OnSessionTypeSelect.SafeInvoke(sessionType);
        }

        private IEnumerator FadeOutCoroutine( Action onEnd )
        {
            // elapsed is clamped to _fadeOutTime so the last frame sets alpha to exactly 0 and
            // ends the loop; for example, with a 3 second fade, 1.5 seconds in gives an alpha of
            // 0.5.
            var elapsed = 0F;
            var startTime = Time.time;
            do
            {
                elapsed = Mathf.Min(_fadeOutTime, Time.time - startTime);
                var fadeAlpha = 1F - elapsed / _fadeOutTime;
                _loadingScreen.alpha = fadeAlpha;
                yield return null;
            }
            while (elapsed < _fadeOutTime);

            // The callback runs before the sprites are unloaded.
            onEnd.SafeInvoke();

            // Each Image's sprite is detached before Resources.UnloadAsset, so no Image still
            // points at the unloaded asset; UnloadUnusedAssets then frees whatever is left
            // unreferenced.
            foreach (var spriteHolder in _unloadSpritesOnFadeout)
            {
                var sprite = spriteHolder.sprite;
                spriteHolder.sprite = null;
                Resources.UnloadAsset(sprite);
            }

            Resources.UnloadUnusedAssets();
        }
    }
}
