/*
 * Animates the board growing into a larger layout in two phases, run as coroutines and exposed as
 * promises. AnimateBoardPreExpansion plays the expansion sound and measures the current and next
 * board models. It scales a marker from the current size to the next, waits, then scales the
 * ground pivot by the size ratio alongside the glue handler's pre-expansion routine, and finally
 * plays the particle effects. AnimateBoardPostExpansion resets the ground scale and runs the glue
 * post-expansion routine. Initialize must supply the glue handler and sound manager first.
 */
using System.Collections;
using MideRel.Extensions;
using BoardKings.Audio.SFX;
using BoardKings.Utils;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
    public class BoardExpansionHandler : MonoBehaviour
    {
        [SerializeField] private float _expansionBoardAnimationDuration = 1f;
        [SerializeField] private float _expansionMarkerAnimationDuration = 1f;
        [SerializeField] private AnimationCurve _expansionAnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        [SerializeField] private ParticleSystem[] _postExpansionParticleSystems = null;
        [SerializeField] private Transform _expansionMarker = null;
        [SerializeField] private Transform _groundScalePivot = null;
        /// <summary>
        /// Pause in seconds between the marker finishing and the ground starting to scale.
        /// </summary>
        [SerializeField] private float _expansionGroundDelay;

        private BoardGlueHandler _glueHandler;
        private ISFXManager _sfxManager;

        public void Initialize(BoardGlueHandler glueHandler, ISFXManager sfxManager)
        {
            _glueHandler = glueHandler;
            _sfxManager = sfxManager;
        }

        public void ResetScale()
        {
            _groundScalePivot.localScale = Vector3.one;
        }

        public IPromise AnimateBoardPostExpansion()
        {
            var promise = new Promise();

            // promise.Resolve is passed as the end callback, so the promise resolves when the
            // coroutine finishes. If this GameObject is disabled or destroyed midway, Unity stops
            // the coroutine and the promise stays pending.
            StartCoroutine(AnimaterBoardPostExpansion(promise.Resolve));

            return promise;
        }
        
        public IPromise AnimateBoardPreExpansion(GameObject currentBoard, GameObject nextBoard)
        {
            _sfxManager.Play("BoradExpansion");
            
            var promise = new Promise();

            // Calculate the max size between the current board with the upcoming board.
            var currentBoundSize = CalculateBoardBounds(currentBoard);
            var nextBoundSize = CalculateBoardBounds(nextBoard);

            // Per-axis ratio of next to current extent; e.g. a current size of 10×1×10 and a next
            // size of 14×1×14 give (1.4, 1, 1.4). A zero extent on an axis of the current board
            // makes that ratio non-finite.
            var differenceScale = new Vector3(nextBoundSize.size.x / currentBoundSize.size.x, nextBoundSize.size.y / currentBoundSize.size.y, nextBoundSize.size.z / currentBoundSize.size.z);

            StartCoroutine(AnimaterBoardPreExpansion(differenceScale, currentBoundSize.size, promise.Resolve));

            return promise;
        }

        /// <summary>
        ///     Coroutine for handling the final stage of the expansion: the ground scale reset and the glue animation
        /// </summary>
        private IEnumerator AnimaterBoardPostExpansion(System.Action onEnd)
        {
            // Reset the scale back to normal, ready for the new board.
            ResetScale();

            yield return _glueHandler.PostExpansionRoutine();

            onEnd.SafeInvoke();
        }

        private IEnumerator AnimaterBoardPreExpansion(Vector3 scaleDifference, Vector3 markerStartScale, System.Action onEnd)
        {
            // The marker ends at the current size times the ratio, which per axis equals the next
            // board's extent, e.g. (10,1,10) × (1.4,1,1.4) = (14,1,14).
            var targetMarkerScale = Vector3.Scale(markerStartScale, scaleDifference);

            // The marker is centred on the ground pivot and is active only for the duration of
            // this routine.
            _expansionMarker.position = _groundScalePivot.position;
            _expansionMarker.gameObject.SetActive(true);
            yield return MarkerScaleOut(markerStartScale, targetMarkerScale);
            yield return new WaitForSeconds(_expansionGroundDelay);

            // StartCoroutine launches the ground scaling here, so it is already running while the
            // glue routine is obtained.
            var groundCoro = GroundScaleOut(scaleDifference);
            var glueCoro = _glueHandler.PreExpansionRoutine();

            // Wait till both glue and ground are done their animations
            yield return groundCoro;
            yield return glueCoro;

            PlayerExpansionParticleEffects();

            _expansionMarker.gameObject.SetActive(false);
            onEnd.SafeInvoke();
        }

        /// <summary>
        ///     Scale out the Expansion marker.
        /// </summary>
        private Coroutine MarkerScaleOut(Vector3 sourceScale, Vector3 targetScale)
        {
            return StartCoroutine(BoardUtils.ScaleTween(_expansionMarker, sourceScale, targetScale, _expansionAnimationCurve, _expansionMarkerAnimationDuration));
        }

        /// <summary>
        ///     Board animations
        /// </summary>
        /// <returns>Returns coroutine. Use this object if needing to wait for this animation</returns>
        private Coroutine GroundScaleOut(Vector3 targetScale)
        {
            // The tween starts from Vector3.one rather than the pivot's current scale and ends at
            // the size ratio.
            return StartCoroutine(BoardUtils.ScaleTween(_groundScalePivot, Vector3.one, targetScale, _expansionAnimationCurve, _expansionBoardAnimationDuration));
        }

        /// <summary>
        ///     Play each of the post expansion particle systems.
        /// </summary>
        private void PlayerExpansionParticleEffects()
        {
            foreach (var particleSystem in _postExpansionParticleSystems)
            {
                particleSystem.Play();
            }
        }

        /// <summary>
        /// Takes, per axis, the largest world-space MeshRenderer size among the children visited,
        /// not the size of their union. For example, children 4 and 6 wide give x = 6 even when
        /// they sit side by side. Children without a MeshRenderer are ignored. The returned Bounds
        /// is centred at the origin, so only its size carries meaning.
        /// </summary>
        private Bounds CalculateBoardBounds(GameObject currentBoardSizeModel)
        {
            var boundSize = Vector3.zero;

            currentBoardSizeModel.ApplyActionOnAllChildren<Transform>((child) =>
            {
                var meshRenderer = child.GetComponent<MeshRenderer>();

                if (meshRenderer == null)
                {
                    return;
                }

                boundSize.x = Mathf.Max(meshRenderer.bounds.size.x, boundSize.x);
                boundSize.y = Mathf.Max(meshRenderer.bounds.size.y, boundSize.y);
                boundSize.z = Mathf.Max(meshRenderer.bounds.size.z, boundSize.z);
            });

            return new Bounds(Vector3.zero, boundSize);
        }
    }
}
