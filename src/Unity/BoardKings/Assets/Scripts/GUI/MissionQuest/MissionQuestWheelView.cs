/*
 * Presents the mission wheel. It opens and closes the wheel by scaling its container between a
 * quarter and full size, passes spin and stop calls to WheelView, and drives the engage button's
 * visual state together with a fading cover image. Presses are polled in Update rather than taken
 * from events. While the button is held, idle and off cooldown, the handler stored by
 * InitializeWheel runs, so holding the button can fire again at most once per second after it
 * returns to idle. When the button's empty animation finishes, the state goes back to Idle.
 * Initialize builds the slices from a platformer bundle. InitializeWheel and
 * ChangeWheelConfiguration apply a mission wheel configuration.
 */
using System;
using BoardKings.GUI.MissonQuest;
using BoardKings.MissonQuest;
using BoardKings.Platformer;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Ease = DG.Tweening.Ease;

namespace BoardKings.GUI.MissionQuest
{
	public class MissionQuestWheelView : global::strange.extensions.mediation.impl.View
	{
		/// <summary>
		/// Closed size is 0.25 on each axis; open size is 1.
		/// </summary>
		private static Vector3 WHEEL_SMALL_SCALE = Vector3.one / 4;
		private static Vector3 WHEEL_BIG_SCALE = Vector3.one;
		private const float PRESS_COOLDOWN_DURATION = 1.0f;
		private const float DEFAULT_WHEEL_OPEN_CLOSE_DURATION = 1.0f;

		[SerializeField]
		private WheelView _wheelView;

		[SerializeField]
		private Transform _wheelContainer;

		public readonly Signal<object> OnOpenRequestedSignal = new Signal<object>();
		public WheelEngageButtonView EngageButton => _engageButton;

		private bool IsIdle => _engageButton.CurrentVisualState == WheelEngageButtonVisualStateType.Idle;
		/// <summary>
		/// Example: a press at 10.0 s leaves the button on cooldown at 10.6 s (9.6 &lt; 10). At
		/// 11.0 s it is free again (10.0 &lt; 10 is false).
		/// </summary>
		private bool IsOnCooldown => Time.time - PRESS_COOLDOWN_DURATION < _lastPressTime;


		[SerializeField]
		private WheelEngageButtonView _engageButton;

		[Header("Enable/Disable")]
		[SerializeField]
		private Image _coverLayerImage;

		[SerializeField]
		private WheelView.FadeConfiguration _coverShowConfig;

		[SerializeField]
		private WheelView.FadeConfiguration _coverHideConfig;

		[Header("Speed configurations")]
		[SerializeField]
		private float _wheelOpenCloseDuration = DEFAULT_WHEEL_OPEN_CLOSE_DURATION;

		private Action _pressHandler;
		private MissionWheelConfig _config;
		private float _lastPressTime;
		/// <summary>
		/// Nullable so that the very first SetButtonState call is always applied.
		/// </summary>
		private WheelEngageButtonStateType? _stateType;

		protected override void Awake()
		{
			base.Awake();
			// Unsubscribed again in OnDestroy.
			_engageButton.OnEmptyAnimationDone += ResetToIdleState;
		}

		protected override void OnDestroy()
		{
			_engageButton.OnEmptyAnimationDone -= ResetToIdleState;
			base.OnDestroy();
		}

		private void ConstructWheel(PlatformerBundle bundle)
		{
			_wheelView.PlatformerBundle = bundle;
			_wheelView.GenerateWheel();
		}

		public void InitializeWheel(MissionWheelConfig config, Action onPressHandler)
		{
			_config = config;
			_wheelView.SetupWheel(config);
			_pressHandler = onPressHandler;
		}

		public void StartSpinningWheel()
		{
			_wheelView.StartWheel();
		}

		public IPromise OpenCloseWheel(bool doOpen, bool isImmediate = false)
		{
			var promise = new Promise();

			// Immediate mode sets the scale and resolves before returning. Otherwise the promise
			// resolves when the tween completes.
			if(isImmediate)
			{
				SetWheelOpenClosed(doOpen);
				promise.Resolve();
			}
			else
			{
				DoOpenCloseWheel(doOpen)
					.Then(() =>
					{
						promise.Resolve();
					});
			}

			return promise;
		}

		public IPromise ChangeWheelConfiguration(MissionWheelConfig config)
		{
			_config = config;
			var promise = new Promise();

			var sequence = DOTween.Sequence();

			// Shrinks first only when the wheel is bigger than its closed size. Example: already
			// at 0.25, it skips straight to setup and growth. The slices are set up while the
			// wheel is small, and the promise resolves after it has grown back to full size.
			if(_wheelContainer.localScale.x > WHEEL_SMALL_SCALE.x)
			{
				sequence.Append(_wheelContainer.DOScale(WHEEL_SMALL_SCALE, _wheelOpenCloseDuration)
					.SetEase(Ease.OutCubic));
			}

			sequence.AppendCallback(() =>
				{
					_wheelView.SetupWheel(_config);
				})
				.Append(_wheelContainer.DOScale(WHEEL_BIG_SCALE, _wheelOpenCloseDuration)
					.SetEase(Ease.OutExpo))
				.AppendCallback(() =>
				{
					promise.Resolve();
				});

			sequence.Play();

			return promise;
		}

		private void ResetToIdleState()
		{
			SetButtonState(WheelEngageButtonStateType.Idle);
		}

		private IPromise DoOpenCloseWheel(bool doOpen)
		{
			var promise = new Promise();

			// Open and close both use InBack easing over _wheelOpenCloseDuration.
			_wheelContainer.DOScale(doOpen ? WHEEL_BIG_SCALE : WHEEL_SMALL_SCALE, _wheelOpenCloseDuration)
				.SetEase(Ease.InBack)
				.OnComplete(promise.Resolve);

			return promise;
		}

		private void SetWheelOpenClosed(bool isOpen)
		{
			_wheelContainer.localScale = isOpen
				? WHEEL_BIG_SCALE
				: WHEEL_SMALL_SCALE;
		}

		public void SetupSlicePrefab(PlatformerBundle bundle)
		{
			_wheelView.NumberOfSlices = bundle.WheelDefinitions.WheelSlotNumber;
			_wheelView.PrefabSlice.SetSlideParameters(bundle.WheelDefinitions);
		}

		public void SetButtonState(WheelEngageButtonStateType stateType)
		{
			// Repeating the current state does nothing, so the cover fade is not restarted.
			if(_stateType.HasValue && _stateType.Value == stateType)
			{
				return;
			}

			_stateType = stateType;
			switch(stateType)
			{
				case WheelEngageButtonStateType.Idle:
					_engageButton.SetVisualState(WheelEngageButtonVisualStateType.Idle);
					break;

				case WheelEngageButtonStateType.Spinning:
					_engageButton.SetVisualState(WheelEngageButtonVisualStateType.Spin);
					break;

				case WheelEngageButtonStateType.Disabled:
					_engageButton.SetVisualState(WheelEngageButtonVisualStateType.Disabled);
					break;
			}

			// The cover fades in only for Disabled; Idle and Spinning fade it out.
			var isVisible = stateType == WheelEngageButtonStateType.Disabled;
			SetWheelCover(isVisible);
		}

		public void UpdateEnergy(int energy)
		{
			_engageButton.UpdateEnergy(energy);
		}

		public IPromise StopWheelImmediatly()
		{
			return _wheelView.StopWheelImmediatly();
		}

		public IPromise StopWheelOnSlice(int sliceId)
		{
			return _wheelView.PlayStopAnimation(sliceId, false);
		}

		public void Open(object context)
		{
			OnOpenRequestedSignal.Dispatch(context);
		}

		/// <summary>
		/// Applies the wheel definitions, generates the wheel, then sets the slice count and slice
		/// parameters from the same bundle.
		/// </summary>
		public void Initialize(PlatformerBundle bundle)
		{
			_wheelView.InitializeWheel(bundle.WheelDefinitions);
			ConstructWheel(bundle);
			SetupSlicePrefab(bundle);
		}

		private void SetWheelCover(bool isVisible)
		{
			var alpha = isVisible ? _coverShowConfig.targetAlpha : _coverHideConfig.targetAlpha;
			var duration = isVisible ? _coverShowConfig.duration : _coverHideConfig.duration;
			var easeType = isVisible ? _coverShowConfig.ease : _coverHideConfig.ease;

			_coverLayerImage
				.DOFade(alpha, duration)
				.SetEase(easeType);
		}

		private void Update()
		{
			// Checked every frame, so a held button fires again once it is back to Idle and the 1
			// s cooldown has passed.
			if(_engageButton.IsPressed && IsIdle && !IsOnCooldown)
			{
				CallPressHandler();
			}
		}

		protected virtual void CallPressHandler()
		{
			_pressHandler.SafeInvoke();
			// The cooldown is measured from after the handler returns.
			_lastPressTime = Time.time;
		}
	}
}
