/*
 * Moves and rotates its own GameObject in world space toward a target over a set duration, shaping
 * progress with an AnimationCurve, and reports completion through a promise. Only one tween runs
 * at a time. Starting a tween or resetting to the parent stops the running coroutine and rejects
 * its pending promise with "Animation aborted". The coroutine resolves the promise once the full
 * duration has elapsed.
 */
using BoardKings.Utils.RSGPromiseExtensions;
using RSG;
using UnityEngine;

namespace BoardKings.VideoReward
{
    // Unity doesn't have builtin easing curves for Vector3, so using AnimationCurve as a selector.
    public class CardTweener : MonoBehaviour
    {
        private Promise _currentPromise;
        private Coroutine _currentCoroutine;

        public IPromise TweenTo(Vector3 targetPosition, Quaternion targetRotation, AnimationCurve curve, float duration)
        {
            // Aborts first so the previous promise is rejected before the field is replaced.
            TryAbortCurrentAnimation();
            
            _currentPromise = new Promise();
            _currentCoroutine = StartCoroutine(TweenToCoroutine(targetPosition, targetRotation, curve, duration));

            return _currentPromise;
        }

        public void ResetToParent()
        {
            TryAbortCurrentAnimation();
            var cachedTransform = transform;
            // Local zero pose puts the card exactly on its parent's transform.
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.localRotation = Quaternion.identity;
        }

        private void TryAbortCurrentAnimation()
        {
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }

            if (_currentPromise != null)
            {
                _currentPromise.RejectWithGenericException("Animation aborted");
                _currentPromise = null;
            }
        }

        private System.Collections.IEnumerator TweenToCoroutine(Vector3 targetPosition, Quaternion targetRotation, AnimationCurve curve, float duration)
        {
            var startTime = Time.time;
            var elapsed = 0f;
            var tweenProgress = 0f;
            var cachedTransform = transform;
            // The start pose is captured in world space when the coroutine starts, so the tween
            // runs from wherever the card was at TweenTo.
            var initialPosition = cachedTransform.position;
            var initialRotation = cachedTransform.rotation;
            
            do
            {
                elapsed = Time.time - startTime;
                // Example: with a duration of 0.5 and 0.25 elapsed, progress is 0.5, and the curve
                // maps that to the lerp factor. Vector3.Lerp and Quaternion.Lerp clamp that factor
                // to 0..1, so curve overshoot is flattened.
                tweenProgress = Mathf.Min(elapsed / duration, 1f);
                var easingProgress = curve.Evaluate(tweenProgress);
                
                Vector3 position = Vector3.Lerp(initialPosition, targetPosition, easingProgress);
                Quaternion rotation = Quaternion.Lerp(initialRotation, targetRotation, easingProgress);
                cachedTransform.position = position;
                cachedTransform.rotation = rotation;

                // The last frame, with progress at 1, is applied before the loop exits, so the
                // card lands on the curve's end value without an extra frame.
                if (elapsed < duration)
                {
                    yield return null;
                }
            } while (elapsed < duration);

            // The field is cleared before Resolve, so a resolve handler that starts another tween
            // won't reject this already settled promise.
            var promise = _currentPromise;
            _currentPromise = null;
            promise.Resolve();            
        }
    }
}
