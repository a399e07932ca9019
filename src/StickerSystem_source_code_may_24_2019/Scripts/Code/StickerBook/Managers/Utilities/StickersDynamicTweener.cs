/*
 * Animates a list of pack reward stickers in one of three ways. They can grow back to their own
 * scale while moving to target positions, flip, or fly toward one world point along randomized
 * curves. Each entry point shuffles the stickers; then SetTween schedules one callback per sticker
 * through a fresh DelayedDispatcher, staggered in time, and returns a promise settled through the
 * last scheduled sticker. The fly path runs a per-frame coroutine driven by curves in the
 * serialized animation data. Initialize and FinalPositions must be set before a tween starts, and
 * SkipTween cancels pending callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Effects;
using BoardKings.Utils.DelayDispatch;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BoardKings.StickerSystem {
	
	public class StickersDynamicTweener : MonoBehaviour {
		private enum TweenAction {
			Move,
			Flip,
			AtoB
		}
		#region Const
        /// <summary>
        /// Stagger between consecutive stickers in a non-immediate tween. With 0.5 s tweens, the
        /// third sticker starts at 0.2 s and ends at 0.7 s after the pre-delay.
        /// </summary>
        private const float CARD_TWEEN_DELAY = 0.1f;
		/// <summary>
		/// Tween lengths in seconds: FAST_TWEEN is used for immediate runs and after SkipTween, and
		/// SLOW_TWEEN otherwise.
		/// </summary>
		private const float FAST_TWEEN = 0.2f;
		private const float SLOW_TWEEN = 0.5f;
		/// <summary>
		/// Lower bound of the fly-out offset radius as a fraction of the maximum, so the offset
		/// falls between 40% and 100% of it.
		/// </summary>
		private const float START_RANDOM_RADIUS_PERCENTAGE = 0.4f;
		/// <summary>
		/// Each component of the random offset angle is drawn from -10 to 10.
		/// </summary>
		private const float RANDOM_ANGLE_THRESHOLD = 10;
		#endregion
		
		/// <summary>
		/// Targets handed to SetTween. Move reads FinalPositions per sticker index and FinalScale,
		/// while Flip and AtoB pass a single-entry list.
		/// </summary>
		public class TweenData {
			public List<Vector3> FinalPositions;		// Target
			public float FinalScale;					// Target
		}
		
		#region Members
		[SerializeField]
		private AnimationCurve _moveOutCurve;
		[SerializeField]
		private AnimationCurve _flipCurve;
		
		[SerializeField] 
		private UIResourceAnimationData _animationData;

		private Promise _tweenOutPromise;
		private Promise _stickerFlipPromise;
		private float _stickerSize;

		private List<PackRewardStickerController> _stickers = new List<PackRewardStickerController>();
		
		/// <summary>
		/// Target local positions, one per sticker at the same index. RandomizeArray reads and
		/// replaces this list on every tween start, so it must hold at least as many entries as
		/// there are stickers.
		/// </summary>
		public List<Vector3> FinalPositions { get; set; }
		
		/// <summary>
		/// Replaced on each SetTween call; the token names the outer callback that waits out the
		/// pre-delay.
		/// </summary>
		private DelayedDispatcher _delayedDispatcher;
		private string _dispatcherToken;
		private Camera _camera;

		/// <summary>
		/// Tokens of the per-sticker callbacks, which are cancelled and cleared only by SkipTween.
		/// </summary>
		private List<string> _cascadingTweenTokenList = new List<string>();
		
		/// <summary>
		/// Gets a value indicating whether this instance is tweening.
		/// </summary>
		/// <value><c>true</c> if this instance is tweening; otherwise, <c>false</c>.</value>
		public bool IsTweening { get; private set; } = false;
		
		#endregion
		
		#region Unity Callbacks

		/// <summary>
		/// Keeps the given list itself rather than a copy.
		/// </summary>
		public void Initialize(List<PackRewardStickerController> Stickers, GameObject prefab) {
			_stickers = Stickers;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Starts the tween out.
		/// </summary>
		/// <returns>The tween out.</returns>
		public IPromise StartTweenOut(bool immediate, float startScale) {
			IsTweening = true;
			_tweenOutPromise = new Promise();
			
			if (_stickers.IsNullOrEmpty()) {
				_tweenOutPromise.Reject(new Exception("No Cards to tween."));
				IsTweening = false;
				return _tweenOutPromise;
			}
			
			// The target scale is the first sticker's current x scale, read before every sticker
			// is reset to startScale, so the stickers grow back to that size while moving.
			TweenData data = new TweenData {
				FinalPositions = FinalPositions,
				FinalScale = _stickers.First().transform.localScale.x,
			};
			
			foreach (var sticker in _stickers)
			{
				sticker.transform.localScale = Vector3.one * startScale;
			}
			
			SetTween(_tweenOutPromise, RandomizeArray(_stickers), data, immediate, 0f, TweenAction.Move);
			
			return _tweenOutPromise;
		}

		public IPromise StartStickerFlipping(bool immediate, float idleTime) {
			_stickerFlipPromise = new Promise();
			
			if (_stickers.IsNullOrEmpty()) {
				_stickerFlipPromise.Reject(new Exception("No Cards to flip."));
				IsTweening = false;
				return _stickerFlipPromise;
			}
			
			// Target angles come from the first sticker's localRotation components, with 180 added
			// to y. Because it is the only entry, SetTween applies it to every sticker.
			Vector3 finalPosition = new Vector3(_stickers.First().transform.localRotation.x, _stickers.First().transform.localRotation.y + 180,_stickers.First().transform.localRotation.z);
			
			TweenData data = new TweenData{
				FinalPositions = new List<Vector3> { finalPosition }
			};
			
			SetTween(_stickerFlipPromise, RandomizeArray(_stickers), data, immediate, idleTime, TweenAction.Flip);
			
			return _stickerFlipPromise;
		}

		public IPromise SendStickersAToB(bool immediate, Vector3 finalPosition, float idleTime, Camera camera, bool rotate = true)
		{
			Promise promise = new Promise();
			
			if (_stickers.IsNullOrEmpty()) {
				promise.Reject(new Exception("No Cards to A to B."));
				IsTweening = false;
				return promise;
			}
			
			// Stored in fields because AnimateAToB reads them later, when each sticker's callback
			// fires.
			_rotateAToB = rotate;
			_camera = camera;
			
			TweenData data = new TweenData{
				FinalPositions = new List<Vector3>{finalPosition},
			};
			
			SetTween(promise, RandomizeArray(_stickers), data, immediate, idleTime, TweenAction.AtoB);

			return promise;
		}
		
		public void SkipTween()
		{
			if(_delayedDispatcher == null) return;
			// Callbacks that still fire after the cancels read _tweenTime at that point, so they
			// run at FAST_TWEEN length.
			_tweenTime = FAST_TWEEN;
            _delayedDispatcher.Cancel(_dispatcherToken, true);
			
			foreach(var cascadingTokenId in _cascadingTweenTokenList)
				_delayedDispatcher.Cancel(cascadingTokenId, true);
			
			_cascadingTweenTokenList.Clear();
        }

		private void SetTween(Promise promise, List<PackRewardStickerController> stickerList, TweenData tweenData, bool immediate, float preDelay, TweenAction action)
		{
			if (stickerList.IsNullOrEmpty() || promise == null) return;
			_tweenTime = immediate ? FAST_TWEEN : SLOW_TWEEN;
            float delayTime = immediate ? 0 : CARD_TWEEN_DELAY;
            Vector3 finalPosition = Vector3.zero;
            
            // A shared target is taken only when exactly one position is given. For Move with
            // several positions it stays zero, and each sticker reads its own entry instead.
            if (!tweenData.FinalPositions.IsNullOrEmpty() && tweenData.FinalPositions.Count == 1)
            {
	            finalPosition = tweenData.FinalPositions.First();
            }

            // The outer callback fires after preDelay and schedules one callback per sticker at
            // delayTime * i.
            _delayedDispatcher = new DelayedDispatcher();
            _dispatcherToken = _delayedDispatcher.Dispatch(() => {
                // The shared index advances once per fired callback, so each callback handles the
                // sticker after the previous one rather than capturing i.
                int index = 0;
	            
	            for (int i = 0; i < stickerList.Count; i++)
	            {
		            _cascadingTweenTokenList.Add(_delayedDispatcher.Dispatch(() =>
		            {
			            Tweener tweener = null;
			            switch (action)
			            {
				            case TweenAction.Move:
					            stickerList[index].transform.DOScale(tweenData.FinalScale, _tweenTime).SetEase(_moveOutCurve);
					            tweener = stickerList[index].transform
						            .DOLocalMove(tweenData.FinalPositions[index], _tweenTime).SetEase(_moveOutCurve);
					            // Only the last sticker keeps its tweener, so the promise resolves
					            // when that sticker's tween completes.
					            if (index < stickerList.Count - 1)
					            {
						            tweener = null;
					            }
					            break;

				            case TweenAction.Flip:
					            tweener = stickerList[index].transform
						            .DOLocalRotate(finalPosition, _tweenTime, RotateMode.Fast).SetEase(_flipCurve);
					            if (index < stickerList.Count - 1)
					            {
						            tweener = null;
					            }
					            break;

				            case TweenAction.AtoB:
					            var targetPositionArc = finalPosition;
					            
					            // Only the last sticker receives the promise; the others pass null
					            // and resolve nothing.
					            AnimateAToB(stickerList[index], targetPositionArc, stickerList.Count, Random.Range(0,1.0f), (index < stickerList.Count - 1 ? null : promise));
					            break;
			            }

			            if (tweener != null)
			            {
				            tweener.OnComplete(() =>
				            {
					            promise.Resolve();
					            promise = null;
				            });
			            }

			            index++;
		            }, delayTime * i));
	            }

            }, preDelay);
        }

        private float _tweenTime;
        private bool _rotateAToB = true;

        /// <summary>
        /// Flies one sticker from its world position to finalPosition while shrinking it to zero
        /// scale. When rotation is on, it also spins the sticker about y and bows its path toward
        /// the camera.
        /// </summary>
        private void AnimateAToB(PackRewardStickerController stickerController, Vector3 finalPosition, int resourceAmount, float seed, Promise promise)
        {
	        Transform stickerTransform = stickerController.transform;
	        UIResourceAnimationData animationData = _animationData;
	        Vector3 startPos = stickerTransform.transform.position;
	        Vector3 endPos = finalPosition;
	        Vector3 startScale = stickerTransform.localScale;
	        Vector3 endScale = Vector3.zero;
	        Vector3 startRot = stickerTransform.transform.eulerAngles;
	        // The y spin is an integer from 180 to 359 with a random sign, since the int overload
	        // of Random.Range excludes its maximum.
	        Vector3 endRot = _rotateAToB ? stickerTransform.transform.rotation.eulerAngles + (Vector3.up * Random.Range(180,360) * (Random.Range(0f,1f) > 0.5f ? -1 : 1)) : startRot;
	        
	        // Example: a duration of 1 and a randomness of 0.2 give a length between 0.8 and 1.
	        float duration =
		        animationData.AnimationDuration -
		        Random.Range(0, animationData.AnimationDuration * animationData.DurationRandomness);

	        // Fewer stickers spread wider. One sticker gives MaxRadius, while four give a point a
	        // quarter of the way from MinRadius to MaxRadius.
	        float maxDistanceFromCenter = Mathf.Lerp(animationData.MinRadius, animationData.MaxRadius,
		        1f / resourceAmount);
	        float distanceFromCenter = Random.Range(maxDistanceFromCenter * START_RANDOM_RADIUS_PERCENTAGE,
		        maxDistanceFromCenter);
	        Vector3 randomAngle = new Vector3(Random.Range(-RANDOM_ANGLE_THRESHOLD, RANDOM_ANGLE_THRESHOLD),Random.Range(-RANDOM_ANGLE_THRESHOLD, RANDOM_ANGLE_THRESHOLD),Random.Range(-RANDOM_ANGLE_THRESHOLD, RANDOM_ANGLE_THRESHOLD));
	        StartCoroutine(EveluateValue(duration, (progress) =>
	        {
		        float progressionAtoB = animationData.CurveAtoBProgress.Evaluate(progress);
		        float rotationProgress = animationData.CurveRotation.Evaluate(progress);
		        float towardCameraOffset = animationData.CurveTowardCameraOffset.Evaluate(progress);
		        float scaleModifier = animationData.CurveScale.Evaluate(progress);

		        Vector3 offsetFromCenter = Quaternion.Euler(randomAngle) * randomAngle * distanceFromCenter;

		        Vector3 towardCameraVector = ((_camera.transform.position - startPos).normalized * towardCameraOffset);
		        Vector3 finalTowardCameraVector = towardCameraVector + offsetFromCenter * towardCameraOffset;
		        
		        // The seed picks one of two mirrored sides for the bow. With rotation off, the
		        // sticker follows a plain lerp.
		        stickerTransform.transform.position = (Vector3.Lerp(startPos, endPos, progressionAtoB) + (_rotateAToB ? (finalTowardCameraVector * (seed > .5f ? -1 : 1)) : Vector3.zero));
		        stickerTransform.localScale = Vector3.Lerp(startScale, endScale, progressionAtoB) * scaleModifier;
		        stickerTransform.eulerAngles = Vector3.Lerp(startRot, endRot, rotationProgress);
	        }, () =>
	        {
		        if (promise == null) return;
		        promise.Resolve();
		        promise = null;
	        }));
        }

        /// <summary>
        /// Progress is taken before time advances, so the first frame gets 0. The final call with 1
        /// always runs before onComplete, even when duration is zero or less and the loop is
        /// skipped.
        /// </summary>
        private IEnumerator EveluateValue(float duration, Action<float> progressionFunc, Action onComplete)
        {
	        float time = 0;
	        while (time < duration)
	        {
		        float progress = time / duration;
		        time += Time.deltaTime;
		        progressionFunc.Invoke(progress);
		        yield return null;
	        }
	        
	        progressionFunc.Invoke(1);
	        onComplete.Invoke();
        }
		
		/// <summary>
		/// Randomizes the array.
		/// </summary>
		/// <returns>The array.</returns>
		/// <param name="originalList">Original list.</param>
		private List<PackRewardStickerController> RandomizeArray(List<PackRewardStickerController> originalList) {
			List<PackRewardStickerController> randomList = new List<PackRewardStickerController>();
			List<Vector3> finalPositions = new List<Vector3>();
			
			foreach (PackRewardStickerController item in originalList){
				randomList.Add(item);
			}

			foreach (var finalPosition in FinalPositions)
			{
				finalPositions.Add(finalPosition);
			}
			
			// Each index swaps with a random index over the whole list, and the same swap is
			// applied to the position copy, so FinalPositions stays aligned with the returned
			// list. Example: with three stickers, i = 0 and newIndex = 2 swap the first and third
			// entries in both lists.
			for (int i = 0; i < originalList.Count; i++){
				int newIndex = UnityEngine.Random.Range(0,originalList.Count);
				var itemCopy = randomList[newIndex];
				var positionCopy = finalPositions[newIndex];
				
				randomList[newIndex] = randomList[i];
				finalPositions[newIndex] = finalPositions[i];

				randomList[i] = itemCopy;
				finalPositions[i] = positionCopy;
			}
			
			FinalPositions = finalPositions;
			return randomList;
		}
		#endregion

	}
}
