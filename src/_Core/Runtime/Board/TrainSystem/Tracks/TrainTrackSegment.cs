/*
 * A pooled piece of train track that can be snapped into place and grown or shrunk with a scale
 * animation. The Place methods move the whole segment so that one of its connection pivots lands
 * on a given world point. Each Scale method starts the shared ScaleTween coroutine on the front or
 * rear scale pivot. Each one returns a promise that is dispatched when the tween ends. The pool
 * hook resets both scale pivots to full size, so a segment that was scaled out to zero is visible
 * again when reused.
 */
using MideRel.Extensions;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using System.Collections;
using UnityEngine;

namespace BoardKings.TrainSystem.Tracks
{
    public class TrainTrackSegment : MonoBehaviour, IFastPoolItem
    {
        /// <summary>
        /// World points where this segment joins its neighbours. They are read live on each call,
        /// so they follow any move of the segment.
        /// </summary>
        [SerializeField]
        private Transform _frontConnectionPivot;

        [SerializeField]
        private Transform _rearConnectionPivot;

        [SerializeField]
        private Transform _scaleTweenPivotFront;

        [SerializeField]
        private Transform _scaleTweenPivotRear;

        /// <summary>
        /// Seconds per scale tween. Zero or a negative value makes ScaleTween jump straight to the
        /// target scale.
        /// </summary>
        [SerializeField]
        private float _scaleTweenDuration = 0.3f;

        private Transform _cachedTransform;

        /// <summary>
        /// Looks up transform only once and reuses it afterwards.
        /// </summary>
        protected Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }

                return _cachedTransform;
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            set
            {
                CachedTransform.position = value;
            }
        }

        public Vector3 RearConnectionPivotWorldPosition
        {
            get
            {
                return _rearConnectionPivot.position;
            }
        }

        public Vector3 FrontConnectionPivotWorldPosition
        {
            get
            {
                return _frontConnectionPivot.position;
            }
        }

        /// <summary>
        /// Returns before the tween runs, and the caller waits on the promise. With a non-positive
        /// duration, the coroutine reaches its Dispatch inside StartCoroutine, so the promise is
        /// already dispatched when it is returned.
        /// </summary>
        public IPromise ScaleInFromRear()
        {
            Promise endPromise = new Promise();
            StartCoroutine(ScaleTween(_scaleTweenPivotRear, 0f, 1f, _scaleTweenDuration, endPromise));

            return endPromise;
        }

        public IPromise ScaleOutFromRear()
        {
            Promise endPromise = new Promise();
            StartCoroutine(ScaleTween(_scaleTweenPivotRear, 1f, 0f, _scaleTweenDuration, endPromise));

            return endPromise;
        }

        public IPromise ScaleInFromFront()
        {
            Promise endPromise = new Promise();
            StartCoroutine(ScaleTween(_scaleTweenPivotFront, 0f, 1f, _scaleTweenDuration, endPromise));

            return endPromise;
        }

        public IPromise ScaleOutFromFront()
        {
            Promise endPromise = new Promise();
            StartCoroutine(ScaleTween(_scaleTweenPivotFront, 1f, 0f, _scaleTweenDuration, endPromise));

            return endPromise;
        }

        /// <summary>
        /// Keeps the pivot's offset from the root and puts the root so that the pivot lands on
        /// worldPosition. Example: root at (0,0,0), pivot at (2,0,0) and target (10,0,0) give an
        /// offset of (2,0,0) and a root at (8,0,0), as long as the pivot moves with the segment.
        /// </summary>
        public void PlaceByFrontConnectionPivotAt(Vector3 worldPosition)
        {
            Vector3 vectorDistanceToPivot = _frontConnectionPivot.position - CachedTransform.position;
            CachedTransform.position = worldPosition - vectorDistanceToPivot;
        }

        public void PlaceByRearConnectionPivotAt(Vector3 worldPosition)
        {
            Vector3 vectorDistanceToPivot = _rearConnectionPivot.position - CachedTransform.position;
            CachedTransform.position = worldPosition - vectorDistanceToPivot;
        }

        private IEnumerator ScaleTween(Transform tweened, float sourceScale, float targetScale, float duration, IPromise endPromise)
        {
            Vector3 normalizedScale = Vector3.one;

            // Instant path: sets the final scale and dispatches without waiting a frame.
            if (duration <= 0)
            {
                tweened.localScale = targetScale * normalizedScale;
                endPromise.Dispatch();
                yield break;
            }

            float startTime = Time.time;
            float elapsed = 0;
            float animationProgress = 0;

            // The do-while scales at least one frame. Progress is elapsed time over duration,
            // clamped to 1, so a late frame lands exactly on the target. Example: duration 0.3 and
            // elapsed 0.15 give progress 0.5, which is a local scale of (0.5,0.5,0.5) when scaling
            // in.
            do
            {
                elapsed = Time.time - startTime;
                animationProgress = Mathf.Min(1, elapsed / duration);
                tweened.localScale = Vector3.Lerp(sourceScale * normalizedScale, targetScale * normalizedScale, animationProgress);

                // The loop test uses the elapsed value from before this yield, so once the target
                // scale is set the coroutine waits one more frame and then dispatches.
                yield return null;
            } while (elapsed < duration);
            endPromise.Dispatch();
        }

        public void OnFastInstantiate()
        {
            _scaleTweenPivotFront.localScale = Vector3.one;
            _scaleTweenPivotRear.localScale = Vector3.one;
        }

        public void OnFastDestroy()
        {
        }
    }
}
