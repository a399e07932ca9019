/*
 * Drives a drop animation. An action element is placed above a drop point, and on start a tween
 * from 0 to 1 moves the root down along an animation curve. The highlight and event signals each
 * fire once as the tween passes set fractions, and then the game finishes. Initialize places the
 * element and uses a coroutine to wait for the mediator's flag before dispatching
 * MiniGameInitialized. A non-interactive game then starts at once, while an interactive one waits
 * for a tap. Finishing dispatches pre-finish, returns the borrowed UI, hides the root and
 * dispatches finished. Reset blanks the view for pooling.
 */
using BoardKings.GameCamera;
using BoardKings.MiniGames.UI;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.JellyTween;
using MideRel.JellyTween.Base.Easing;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using System.Collections;

namespace BoardKings.MiniGames.BaseDropMiniGame
{
	[RequireComponent(typeof(ValueToTween))]
	public abstract class BaseDropMiniGameView : View
	{
		[SerializeField]
		private GameObject _miniGameRoot = null;

		[SerializeField]
		protected GameObject _actionElement = null;
		
		[SerializeField]
		private GameObject _arrowElement = null;

		[SerializeField]
		private AnimationCurve _actionDropAnimationCurve = null;

		[SerializeField]
		private float _actionDistanceY = 2.5f;
		
		[SerializeField]
		private float _actionAnimationTime = .705f;

		/// <summary>
		/// A fraction of the tween, not seconds, past which MiniGameHighlight fires. With the
		/// defaults it is passed about 0.6 * 0.705 ≈ 0.42 s into the linear tween.
		/// </summary>
		[SerializeField] 
		private float _highlightTimePrecent = .6f;
		
		/// <summary>
		/// The fraction past which MiniGameEvent fires. The default 0.705 is passed about 0.50 s
		/// into the 0.705 s tween.
		/// </summary>
		[SerializeField] 
		private float _eventTimePrecent = .705f;
		
		[SerializeField]
		private Transform _cameraLookAtPivot = null;
		[SerializeField]
		private Transform _cameraPositionPivot = null;

		[SerializeField]
		private BasicMiniGameUI _miniGameUI = null;
		
		[SerializeField]
		private CameraShakeData _actionShake;
		
		/// <summary>
		/// Set by Initialize; when present, its local height decides where the drop starts.
		/// </summary>
		protected Transform _relativeShowTransform = null;
		protected Animator _actionElementAnimator = null;

		private ValueToTween _actionTween = null;
		
		/// <summary>
		/// Start point of the drop, captured in ShowActionElement and used as the lerp origin on
		/// every tween step.
		/// </summary>
		private Vector3 _startLocalPosition;

		private static readonly int IdleAnimationTrigger = Animator.StringToHash("idle");
		private static readonly int AppearAnimationTrigger = Animator.StringToHash("appear");
		
		/// <summary>
		/// These flags make each signal fire at most once per run; StartMiniGame clears them.
		/// </summary>
		private bool _passedHighlight = false;
		private bool _passedEvent = false;
		
		/// <summary>
		/// Written by the mediator on register and on remove; InitializeCoro waits until it is
		/// true.
		/// </summary>
		private bool _isMediatorInitialized = false;
		
		public Signal MiniGameHighlight { get; private set; }
		
		public Signal MiniGameEvent { get; private set; }
		
		public Signal MiniGameFinished { get; private set; }
		
		public Signal MiniGamePreFinished { get; private set; }
		
		public Signal MiniGameInitialized { get; private set; }

		public Signal UITapped { get; private set; }
		
		public bool IsInteractive { get; private set; }
		
		public CameraShakeData ActionShake => _actionShake;

		public bool IsInputDisabled { get; set; }

		protected BaseDropMiniGameView()
		{
			MiniGameEvent = new Signal();
			
			MiniGameHighlight = new Signal();
			
			MiniGameFinished = new Signal();
			MiniGamePreFinished = new Signal();
			MiniGameInitialized = new Signal();
			UITapped = new Signal();
		}
		
		protected override void Awake()
		{
			// The ValueToTween component is guaranteed by RequireComponent. Its callbacks drive
			// every drop frame and the finish.
			_actionTween = gameObject.GetComponent<ValueToTween>();
			_actionTween.OnValueChanged = OnActionAnimationChanged;
			_actionTween.OnTweenComplete = OnDropTweenComplete;
		}

		public virtual void Initialize(Transform relativeTransform, Vector3 forward, bool interactive)
		{
			_relativeShowTransform = relativeTransform;
			IsInteractive = interactive;
			
			// The element is placed and shown before the wait for the mediator, so it appears even
			// while initialization is still pending.
			ShowActionElement(forward);
			
			StartCoroutine(InitializeCoro(interactive));
		}

		private IEnumerator InitializeCoro(bool interactive)
		{
			yield return StartCoroutine(WaitForMediatorInit());
			
			if (interactive)
			{
				// Removing the handler before adding it keeps a reused view from holding it twice.
				_miniGameUI.OnClick -= OnPlayerTap;
				_miniGameUI.OnClick += OnPlayerTap;
				ShowHideArrow(true);
			}
			
			MiniGameInitialized.Dispatch();
			
			if (!interactive)
			{
				// The game starts right after the initialized signal, so that signal's listeners
				// run before the drop begins.
				StartMiniGame();
			}
		}

		private IEnumerator WaitForMediatorInit()
		{
			while (!_isMediatorInitialized)
			{
				yield return null;
			}
		}

		public void SetMediatorInitialized(bool value)
		{
			_isMediatorInitialized = value;
		}
		
		private void OnPlayerTap()
		{
			// Taps while input is locked are ignored and leave the handler attached, so a later
			// tap can still start the game.
			if (IsInputDisabled)
			{
#pragma warning disable 0162
				return;
#pragma warning restore 0162
			}

			UITapped.Dispatch();
			
			StartMiniGame();
			
			// Detaching after the first accepted tap stops further taps from restarting the
			// running drop.
			_miniGameUI.OnClick -= OnPlayerTap;
		}

		public Line GetCameraLook()
		{
			return new Line()
			{
				Point1 = _cameraPositionPivot.position,
				Point2 = _cameraLookAtPivot.position
			};
		}
			
		public void BorrowUI(Canvas targetCanvas)
		{
			_miniGameUI.PutInCanvas(targetCanvas);
		}

		private void RevertUI()
		{
			_miniGameUI.transform.SetParent(transform);
		}

		private void ShowActionElement(Vector3 forward)
		{
			Vector3 startLocalPosition = GetStartDropLocalPosition();
			// Example: with a relative transform at local y 1.2 the start is (0, 1.2, 0), which
			// the default 2.5 raises to (0, 3.7, 0).
			startLocalPosition.y += _actionDistanceY;
			
			// Must come before the trigger below, because it fetches the animator that SetTrigger
			// uses.
			InitializeGameRoot();
			
			_startLocalPosition = startLocalPosition;
			
			_miniGameRoot.transform.localPosition = startLocalPosition;
			_miniGameRoot.transform.forward = forward;
			
			_actionElementAnimator.SetTrigger(AppearAnimationTrigger);
		}

		protected virtual Vector3 GetStartDropLocalPosition()
		{
			Vector3 startLocalPosition = transform.localPosition;
			if (_relativeShowTransform != null)
			{
				// Only the relative height is kept and x and z are zero, so the drop stays over
				// the origin in local space.
				startLocalPosition = new Vector3(0, _relativeShowTransform.localPosition.y, 0);
			}

			return startLocalPosition;
		}

		private void InitializeGameRoot()
		{
			ShowHideMiniGameRoot(true);
			_actionElementAnimator = _actionElement.GetComponentInChildren<Animator>();
		}
		
		public void StartMiniGame()
		{
			_passedHighlight = false;
			_passedEvent = false;
			
			GoToIdleState();
			// The flags are reset first, so each run fires highlight and event again.
			_actionTween.Play(0, 1, _actionAnimationTime, EaseType.linear, 0, false);
		}

		private void GoToIdleState()
		{
			_actionElementAnimator.SetTrigger(IdleAnimationTrigger);
			ResetActionElement();
		}

		private void OnActionAnimationChanged(float currentValue)
		{
			float animationCurveResult = _actionDropAnimationCurve.Evaluate(currentValue);
			
			// The curve maps tween progress to a blend between start and end, and Vector3.Lerp
			// clamps that blend to the range 0 to 1.
			_miniGameRoot.transform.localPosition = Vector3.Lerp(_startLocalPosition, GetEndDropLocalPosition(), animationCurveResult);
			
			if (!_passedHighlight && currentValue > _highlightTimePrecent)
			{
				MiniGameHighlight.Dispatch();
				_passedHighlight = true;
			}

			if (!_passedEvent && currentValue > _eventTimePrecent)
			{
				MiniGameEvent.Dispatch();
				_passedEvent = true;
			}
		}

		protected virtual Vector3 GetEndDropLocalPosition()
		{
			return Vector3.zero;
		}

		protected virtual void OnDropTweenComplete()
		{
			FinishMiniGame();
		}

		protected void FinishMiniGame()
		{
			// Pre-finish goes out while the UI is still borrowed and the root still visible;
			// finished listeners see both already undone.
			MiniGamePreFinished.Dispatch();
			ForceMiniGameCleanup();
			MiniGameFinished.Dispatch();
		}

		public void ForceMiniGameCleanup()
		{
			RevertUI();
			ShowHideMiniGameRoot(false);
		}

		private void ShowHideArrow(bool show)
		{
			_arrowElement.SetActive(show);
		}

		protected void ShowHideMiniGameRoot(bool show)
		{
			_miniGameRoot.SetActive(show);
		}
		
		/// <summary>
		/// Returns the view to a blank state for pooling: position, rotation, arrow, relative
		/// transform and interactive flag, then the subclass hook.
		/// </summary>
		public void Reset()
		{
			_miniGameRoot.transform.localPosition = Vector3.zero;
			_miniGameRoot.transform.localRotation = Quaternion.identity;
			ShowHideMiniGameRoot(false);
			
			ResetActionElement();
			ShowHideArrow(false);

			_relativeShowTransform = null;
			IsInteractive = false;
			
			OnReset();
		}

		protected virtual void OnReset()
		{
		
		}

		private void ResetActionElement()
		{
			_actionElement.transform.localPosition = Vector3.zero;
			_actionElement.transform.localRotation = Quaternion.identity;
			_actionElement.transform.localScale = Vector3.one;
		}
	}
}
