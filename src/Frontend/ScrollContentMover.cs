/*
 * Switches horizontally between two full-width screens. It parents both screens to a mover,
 * animates the mover one root width left or right, then returns both screens to the root.
 * Initialize must run first: it caches the root width used by every position, puts the default
 * screen at x 0 and the other one width to the right. SwitchContent places the target screen next
 * to the current one and runs the animation as a coroutine on the shared helper object.
 */
using BoardKings.Utils.Animation;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public class ScrollContentMover : MonoBehaviour
	{
		private const int MOVE_TO_RIGHT_MULTIPLIER = 1;
		private const int MOVE_TO_LEFT_MULTIPLIER = -1;
		
		[SerializeField] private Transform _root;
		[SerializeField] private RectTransform _rootRect;
		[SerializeField] private AnimationCurve _contentMoveCurve;
		[SerializeField] private RectTransform _screenOneRect;
		[SerializeField] private RectTransform _screenTwoRect;
		[SerializeField] private Transform _mover;
		[SerializeField] private RectTransform _moverRect;

		[SerializeField] private float _contentAnimationTransitionSeconds = 0.6f;
		[SerializeField] private float _contentYPosition;

		public bool IsMoving
		{
			get { return _isMoving; }
		}

		private bool _isMoving;
		private float _rootWidth;
		private int _currentSideMultiplier;
		
		public void Initialize(ScrollContentScreenType defaultScreen)
		{
			_rootWidth = _rootRect.rect.width;
			
			ResetMover();

			// The second vector is the off-screen slot one root width to the right; whichever
			// screen is not the default goes there.
			var screenZeroPosition = new Vector2(0, _contentYPosition);
			var screenOneDefaultPosition = new Vector2(_rootWidth, _contentYPosition);

			_screenOneRect.anchoredPosition = defaultScreen == ScrollContentScreenType.ScreenOne
				? screenZeroPosition
				: screenOneDefaultPosition;

			_screenTwoRect.anchoredPosition = defaultScreen == ScrollContentScreenType.ScreenTwo
				? screenZeroPosition
				: screenOneDefaultPosition;
		}

		/// <summary>
		/// With moveRight the target is placed at +width and the mover travels to -width. For
		/// example, a root width of 1080 puts the target at 1080, and moving both screens left by
		/// 1080 brings it to 0.
		/// </summary>
		public void SwitchContent(ScrollContentScreenType currentScreen, ScrollContentScreenType targetScreen, bool moveRight)
		{
			_currentSideMultiplier = moveRight
				? MOVE_TO_RIGHT_MULTIPLIER
				: MOVE_TO_LEFT_MULTIPLIER;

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
			nextRect.anchoredPosition = new Vector2(_rootWidth * _currentSideMultiplier, _contentYPosition);
			currentRect.anchoredPosition = new Vector2(0, _contentYPosition);
		}

		private void ReparentScreensToMover()
		{
			_screenOneRect.transform.SetParent(_mover);
			_screenTwoRect.transform.SetParent(_mover);
		}

		private void AnimateMover()
		{
			// The curve turns linear progress into a 0 to 1 magnitude, which is lerped between 0
			// and toPosition. IsMoving becomes true on the first callback, not when this method is
			// called.
			var toPosition = -_rootWidth * _currentSideMultiplier;

			JBMonoHelper.HelperGameObject.StartCoroutine(BKAnimationUtils.AnimateValue(_contentAnimationTransitionSeconds, (val, isDone) =>
			{
				_isMoving = true;
				var moveMagnitude = _contentMoveCurve.Evaluate(val);

				_moverRect.anchoredPosition = new Vector2(Mathf.Lerp(0, toPosition, moveMagnitude), _contentYPosition);

				if (isDone)
				{
					ResetMover();
					_isMoving = false;
				}
			}));
		}

		private void ResetMover()
		{
			// SetParent keeps world positions by default, so the screens stay where the slide left
			// them while the mover is set back to x 0.
			_screenOneRect.transform.SetParent(_root);
			_screenTwoRect.transform.SetParent(_root);
			_moverRect.anchoredPosition = new Vector2(0f, _contentYPosition);
		}
		
		/// <summary>
		/// Any value other than ScreenOne selects screen two.
		/// </summary>
		private RectTransform GetRectFromScreenType(ScrollContentScreenType screenType)
		{
			return screenType == ScrollContentScreenType.ScreenOne
				? _screenOneRect
				: _screenTwoRect;
		}
	}
}
