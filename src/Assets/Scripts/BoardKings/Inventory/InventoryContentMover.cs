/*
 * Slides between two inventory screens inside a root rect. Initialize places the default screen at
 * zero and the other one root width to the right. SwitchContent sets the direction multiplier and
 * positions the two screens. It then reparents both under the mover, animates the mover by one
 * root width, and ResetMover returns them to the root. _rootWidth and _currentSideMultiplier are
 * shared between these steps, so Initialize must run before any switch.
 */
using UnityEngine;
using BoardKings.Utils.Animation;
using MideRel.Utils;

namespace BoardKings.Inventory
{
	public class InventoryContentMover : MonoBehaviour
	{
		private const int MOVE_TO_RIGHT_MULTIPLIER = 1;
		private const int MOVE_TO_LEFT_MULTIPLIER = -1;

		[SerializeField]
		private float _contentAnimationTransitionSeconds = 0.6f;

		[SerializeField]
		private Transform _root;

		[SerializeField]
		private RectTransform _rootRect;

		[SerializeField]
		private AnimationCurve _contentMoveCurve;

		[SerializeField]
		private RectTransform _screenOneRect;

		[SerializeField]
		private RectTransform _screenTwoRect;

        [SerializeField]
		private Transform _mover;

		[SerializeField]
		private RectTransform _moverRect;

		private bool _isMoving = false;

		/// <summary>
		/// Cached once in Initialize, so a later change to the root's width is not picked up.
		/// </summary>
		private float _rootWidth;

		private int _currentSideMultiplier;

		public bool IsMoving => _isMoving;

		public void Initialize(InventoryScreenType defaultScreen)
		{
			_rootWidth = _rootRect.rect.width;

			ResetMover();

			var zeroPosition = Vector2.zero;
			var onePosition = new Vector2(_rootWidth, 0);

			_screenOneRect.anchoredPosition = (defaultScreen == InventoryScreenType.ScreenOne) ? zeroPosition : onePosition;
			_screenTwoRect.anchoredPosition = (defaultScreen == InventoryScreenType.ScreenTwo) ? zeroPosition : onePosition;
		}

		public void SwitchContent(InventoryScreenType currentScreen, InventoryScreenType targetScreen, bool moveRight)
		{
			_currentSideMultiplier = moveRight ? MOVE_TO_RIGHT_MULTIPLIER : MOVE_TO_LEFT_MULTIPLIER;

			var currentRect = GetRectFromScreenType(currentScreen);
			var nextRect = GetRectFromScreenType(targetScreen);

			ApplyCurrentScreen(currentRect, nextRect);

			PlayScreenTransition();
		}

		private void PlayScreenTransition()
		{
			ReparentScreensToMover();

			AnimateMover();
		}

		private void ApplyCurrentScreen(RectTransform currentRect, RectTransform nextRect)
		{
			nextRect.anchoredPosition = new Vector2(_rootWidth * _currentSideMultiplier, 0); // move opposite content to its final position
			currentRect.anchoredPosition = Vector2.zero;
		}

		private void ReparentScreensToMover()
		{
			_screenOneRect.transform.SetParent(_mover);
			_screenTwoRect.transform.SetParent(_mover);
		}

		private void AnimateMover()
		{
			// The mover travels opposite to the side the next screen waits on. With a width of
			// 1000 and moveRight, the next screen sits at 1000 and the mover goes from 0 to -1000,
			// which brings that screen into view.
			float toPosition = -_rootWidth * _currentSideMultiplier;

			JBMonoHelper.HelperGameObject.StartCoroutine(BKAnimationUtils.AnimateValue(_contentAnimationTransitionSeconds, (val, isDone) =>
			{
				_isMoving = true;

				var curveVal = _contentMoveCurve.Evaluate(val);
				_moverRect.anchoredPosition = new Vector2(Mathf.Lerp(0, toPosition, curveVal), 0);

				if (isDone)
				{
					ResetMover();

					_isMoving = false;
				}
			}));
		}

		/// <summary>
		/// SetParent keeps world positions, so when the screens move back under the root they stay
		/// where the animation left them. Zeroing the mover afterwards therefore cannot shift them.
		/// </summary>
		private void ResetMover()
		{
			_screenOneRect.transform.SetParent(_root);
			_screenTwoRect.transform.SetParent(_root);

			_moverRect.anchoredPosition = Vector2.zero;
		}

		private RectTransform GetRectFromScreenType(InventoryScreenType screenType)
		{
			return (screenType == InventoryScreenType.ScreenOne) ? _screenOneRect : _screenTwoRect;
		}
	}
}
