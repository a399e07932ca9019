/*
 * Animates a UI Slider toward a target value over _slideTime and returns an RSG promise that
 * resolves when the slider arrives. A new SetValue call cancels any running slide and resolves its
 * promise early, and the next slide starts from wherever the slider currently stands.
 */
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Utils
{
    public class GradualSlider : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private float _slideTime;

        private float _targetValue;

        private Coroutine _slideRoutine;

        private Promise _slidePromise;

        /// <summary>
        /// Returns the target value, not the value shown part way through a slide.
        /// </summary>
        public float GetValue()
        {
            return _targetValue;
        }

        public IPromise SetValue(float value, bool immediate = false)
        {
            if (_slideRoutine != null)
            {
                StopCoroutine(_slideRoutine);
                _slideRoutine = null;
                // The fields are cleared before resolving, so a callback that calls SetValue again
                // finds no slide in progress.
                var pendingPromise = _slidePromise;
                _slidePromise = null;
                pendingPromise?.Resolve();
            }

            _targetValue = value;

            if (immediate)
            {
                _slider.value = _targetValue;
                return Promise.Resolved();
            }

            var finishPromise = new Promise();
            _slidePromise = finishPromise;
            _slideRoutine = StartCoroutine(SlideRoutine(finishPromise));

            return finishPromise;
        }

        private IEnumerator SlideRoutine(Promise finishPromise)
        {
            float timePassed = 0f;
            float savedValue = _slider.value;
            while (timePassed < _slideTime)
            {
                // Interpolation is linear: going from 0 to 1 over 0.5 s, the value at 0.25 s is
                // 0.5. After the loop the slider is set exactly to the target.
                float ratio = timePassed / _slideTime;
                _slider.value = Mathf.Lerp(savedValue, _targetValue, ratio);
                timePassed += Time.deltaTime;
                yield return null;
            }

            _slider.value = _targetValue;
            _slideRoutine = null;
            _slidePromise = null;
            finishPromise.Resolve();
        }
    }
}
