/*
 * Slides a RectTransform along one axis to a set coordinate and can slide it back, using DOTween,
 * with the mask Image shown only while a slide runs. Slide saves the starting anchored position in
 * _originPoint so that a restart or OnDisable can snap the transform back. The completion
 * callbacks clear that point, and OnDisable clears both it and the tween field; these two fields
 * are the only state the methods share.
 */
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BoardKings.Utils.GUI
{
	public class MaskedSlideUIAnimation : MonoBehaviour
	{
		[System.Serializable]
		public enum SlideDirection { UpDown, LeftRight }

		[SerializeField] private Image _maskImage;
		[SerializeField] private RectTransform _animatedTransform;
		[SerializeField] private AnimationCurve _slideOutCurve;
		[SerializeField] private AnimationCurve _slideInCurve;
		[SerializeField] private float _slideToValue;
		[SerializeField] private float _slideOutDuration;
		[SerializeField] private float _slideInDuration;
		[SerializeField] private float _slidePhasesDelay;
		[SerializeField] private SlideDirection _slideDirection;

		public event System.Action SlideOutDoneEvent;
		public event System.Action SlideInDoneEvent;
		public event System.Action SlideAnimationKilled;

		private Tweener _positionTween;
		private Vector2? _originPoint;

		#region Public

		/// <summary>
		/// Calling this during a slide kills the running tween and restores the saved origin first,
		/// so a new slide starts from the position before the first call, not from partway. It does
		/// nothing while this object or the animated one is inactive in the hierarchy.
		/// </summary>
		public void Slide(bool slideBack = true)
		{
			if (!this.gameObject.activeInHierarchy || !_animatedTransform.gameObject.activeInHierarchy)
				return;

			if (_positionTween != null)
			{
				_positionTween.Kill();
				_positionTween = null;
			}

			if (_originPoint != null)
				_animatedTransform.anchoredPosition = _originPoint.Value;

			_maskImage.enabled = true;
			_originPoint = _animatedTransform.anchoredPosition;

			// This local is captured by the slide-in lambda, so the return target stays fixed even
			// after _originPoint is cleared.
			float originalPosition = (_slideDirection == SlideDirection.UpDown? _animatedTransform.anchoredPosition.y : _animatedTransform.anchoredPosition.x);

			_positionTween = StartSlide(_slideDirection, _slideToValue, _slideOutDuration, _slideOutCurve);

			_positionTween.OnComplete(() =>
				{
					SlideOutDoneEvent.SafeInvoke();

					if (slideBack)
					{
						// Storing the return tween in _positionTween lets OnDisable or a new Slide
						// kill this phase too; _slidePhasesDelay is the pause between the two
						// phases.
						_positionTween = StartSlide(_slideDirection, originalPosition, _slideInDuration, _slideInCurve).SetDelay(_slidePhasesDelay).OnComplete(() =>
							{
								SlideInDoneEvent.SafeInvoke();

								_maskImage.enabled = false;
								_originPoint = null;
							});
					}
					else
					{
						_maskImage.enabled = false;
						_originPoint = null;
					}
				}
			   );
		}
		#endregion

		#region Private

		/// <summary>
		/// Only the axis chosen by slideDirection is tweened, and the other anchored coordinate is
		/// left unchanged; toValue is an absolute anchored coordinate, not an offset.
		/// </summary>
		private Tweener StartSlide(SlideDirection slideDirection, float toValue, float duration, AnimationCurve ease)
		{
			Tweener tweenX;

			if (slideDirection == SlideDirection.UpDown)
			{
				tweenX = _animatedTransform.DOAnchorPosY(toValue, duration).SetEase(ease);
			}
			else
			{
				tweenX = _animatedTransform.DOAnchorPosX(toValue, duration).SetEase(ease);
			}

			return tweenX;
		}

		/// <summary>
		/// Disabling during a slide raises SlideAnimationKilled, kills the tween and snaps the
		/// transform back to its origin; the mask image's enabled state is not changed here.
		/// </summary>
		private void OnDisable()
		{
			if (_positionTween != null)
			{
				SlideAnimationKilled.SafeInvoke();

				_positionTween.Kill();
				_positionTween = null;
			}

			if(_originPoint != null)
			{
				_animatedTransform.anchoredPosition = _originPoint.Value;
				_originPoint = null;
			}

		}
		#endregion
	}
}
