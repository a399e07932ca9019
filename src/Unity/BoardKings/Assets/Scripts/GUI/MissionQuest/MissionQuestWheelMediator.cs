/*
 * Links the mission wheel view to mission state and services, and registers itself with the
 * display manager as the wheel displayer. Through that interface other code stops the wheel on a
 * result, reconfigures it, opens or closes it, enables it or resets it. Engage presses arrive at
 * OnEngage. It checks connectivity, the trail transition, the juice offer and energy, then starts
 * the spin and asks the service for the next result. _isEngageBlocked holds off overlapping
 * requests until that promise settles. The spin start time recorded there lets
 * StopSpinningWheelOnResult enforce a minimum spin time. Energy shown on the button follows both
 * the model update signal and the gained-energy signal.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.MissonQuest.Signals;
using BoardKings.Shop;
using BoardKings.Timing;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.StrangeIOC;
using UnityEngine;

namespace BoardKings.GUI.MissionQuest
{
	using RSG;

	public class MissionQuestWheelMediator : BaseMediator<MissionQuestWheelView>, IMissionQuestWheelDisplayer
	{
		/// <summary>
		/// A spin lasts at least 0.5 s, and a stop is scheduled at least 0.1 s after the result
		/// arrives.
		/// </summary>
		private const float MINIMUM_SPIN_DURATION = 0.5f;
		private const float MINIMUM_SPIN_STOP_DELAY = 0.1f;

		[Inject]
		public MissionQuestGainedEnergySignal MissionQuestGainedEnergySignal { get; private set; }

		[Inject]
		public StartNotEnoughJuiceSignal StartNotEnoughJuiceSignal { get; private set; }

		[Inject]
		public IMissionStateModel MissionStateModel { get; private set; }

		[Inject]
		public IMissionQuestService MissionQuestService { get; private set; }

		[Inject]
		public IPlatformersService PlatformersService { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IBKLoggingService BkLoggingService { get; private set; }

		[Inject]
		public IConnectivityService ConnectivityService { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IShopModel ShopModel { get; private set; }

		private bool HasEnergyToSpin()
		{
			// A missing configuration counts as zero energy.
			if(MissionStateModel.Configuration == null)
			{
				return false;
			}

			return MissionStateModel.Configuration.MissionEnergy > 0;
		}

		private bool IsFightingBoss()
		{
			return MissionStateModel.IsEndSection;
		}

		/// <summary>
		/// Schedules the stop animation after the delay computed in StopSpinningWheelOnResult.
		/// </summary>
		private IDelayedDispatcher _delayedSpinStopper = new DelayedDispatcher();

		/// <summary>
		/// Set when a spin request is sent and cleared in the request's Finally, so presses during
		/// a pending request are ignored.
		/// </summary>
		private bool _isEngageBlocked = false;

		private long _currentSpinTimestamp;

		public override void OnRegister()
		{
			base.OnRegister();

			MissionStateModel.MissionDataUpdatedSignal.AddListener(OnMissionUpdate);
			MissionQuestGainedEnergySignal.AddListener(OnEnergyUpdate);
			DisplayManager.RegisterDisplayer<IMissionQuestWheelDisplayer>(this);
			MediatedView.OnOpenRequestedSignal.AddListener(OnOpen);

			Initialize();
		}

		public override void OnRemove()
		{
			MissionStateModel.MissionDataUpdatedSignal.RemoveListener(OnMissionUpdate);
			MissionQuestGainedEnergySignal.RemoveListener(OnEnergyUpdate);
			MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpen);

			base.OnRemove();
		}

		private void Initialize()
		{
			MediatedView.EngageButton.Initialize(BkLoggingService);
			MediatedView.EngageButton.ChangeIcon(IsFightingBoss(), true);
		}

		private void OnMissionUpdate()
		{
			MediatedView.UpdateEnergy(MissionStateModel.Configuration.MissionEnergy);
		}

		private void OnEnergyUpdate(MissionQuestEnergyEarnedSignalContext context)
		{
			MediatedView.UpdateEnergy(context.Energy);
		}

		private void OnEngage()
		{
			if(!ConnectivityService.IsInternetReachable)
			{
				// OnEngage itself is passed as the callback, and nothing else happens on this
				// press.
				ConnectivityService.ShowNoConnection(false, OnEngage);
				return;
			}

			if(MediatedView.EngageButton.IsInTrailTransition)
			{
				PlatformersService.TransitionFromProgressionToWorldUI();
				return;
			}

			// Zero energy with a one-click juice offer opens the not-enough-juice flow. Without an
			// offer, the code goes on and only sets the button to Spinning before it returns
			// below.
			if(ShopModel.OneClickBuyJuiceOffer != null && !HasEnergyToSpin())
			{
				StartNotEnoughJuiceSignal.Dispatch();
				return;
			}

			MediatedView.SetButtonState(WheelEngageButtonStateType.Spinning);

			if (!HasEnergyToSpin())
			{
				return;
			}

			if (_isEngageBlocked)
			{
				return;
			}

			// Tick timestamp of the spin start, read by StopSpinningWheelOnResult.
			_currentSpinTimestamp = TimestampUtil.GetCurrentTimestampInTicks();

			SFXManager.Play("PlayerStepOnGo");

			MediatedView
				.StartSpinningWheel();

			_isEngageBlocked = true;

			// On success the button returns to Idle. On failure the wheel stops at once, then the
			// button returns to Idle. In both cases the block is lifted.
			MissionQuestService.GetNextSpinResultPromise()
				.Then(() =>
				{
					MediatedView.SetButtonState(WheelEngageButtonStateType.Idle);
				})
				.Catch(ex =>
				{
					MediatedView.StopWheelImmediatly()
						.Then(() =>
						{
							MediatedView.SetButtonState(WheelEngageButtonStateType.Idle);
						});
				})
				.Finally(() =>
				{
					_isEngageBlocked = false;
				});
		}

		public IPromise StopSpinningWheelOnResult(MissionWheelSpinResult result)
		{
			var promise = new Promise();

			// Ticks are divided as whole numbers, so the elapsed time is truncated to whole
			// seconds. Example: 0.3 s elapsed gives 0, remaining 0.5, delay 0.5. 2.4 s elapsed
			// gives 2, remaining -1.5, delay 0.1.
			var elapsedTicks = TimestampUtil.GetCurrentTimestampInTicks() - _currentSpinTimestamp;
			var elapsedSeconds = elapsedTicks / TimeSpan.TicksPerSecond;
			var remainingSeconds = MINIMUM_SPIN_DURATION - elapsedSeconds;
			var delay = Mathf.Max(MINIMUM_SPIN_STOP_DELAY, remainingSeconds);

			_delayedSpinStopper.Dispatch(() =>
			{
				// Stops on the slice given by the result's SlotIndex. The button becomes Disabled
				// before the returned promise resolves.
				MediatedView.StopWheelOnSlice(result.SlotIndex)
					.Then(() =>
					{
						MediatedView.SetButtonState(WheelEngageButtonStateType.Disabled);
						promise.Resolve();
					});
			}, delay);

			return promise;
		}

		public void ChangeIcon(bool isBossMode, bool immediate = false)
		{
			MediatedView.EngageButton.ChangeIcon(isBossMode, immediate);
		}

		/// <summary>
		/// Reconfigures from the service's CurrentWheelConfiguration. It resolves only when the
		/// view's shrink-and-grow animation has finished.
		/// </summary>
		public IPromise ChangeWheelConfiguration(MissionWheelConfig config)
		{
			var promise = new Promise();

			MediatedView.ChangeWheelConfiguration(MissionQuestService.CurrentWheelConfiguration)
				.Then(() =>
				{
					promise.Resolve();
				});

			return promise;
		}

		public IPromise OpenCloseWheel(bool doOpen, bool immediate = false)
		{
			return MediatedView.OpenCloseWheel(doOpen, immediate);
		}

		public void EnableWheel(bool enable)
		{
			MediatedView.SetButtonState(enable ? WheelEngageButtonStateType.Idle : WheelEngageButtonStateType.Disabled);
		}

		public void ResetWheel()
		{
			// Rebuilds the wheel from the service's current configuration and rebinds the press
			// handler to OnEngage.
			MediatedView.InitializeWheel(MissionQuestService.CurrentWheelConfiguration, OnEngage);
		}

		private void OnOpen(object context)
		{
			// Does nothing while no mission is active. Otherwise it clears any leftover block,
			// rebuilds the wheel and refreshes the energy display.
			if(!MissionQuestService.IsMissionActive)
			{
				return;
			}

			_isEngageBlocked = false;
			MediatedView
				.InitializeWheel(MissionQuestService.CurrentWheelConfiguration, OnEngage);

			OnMissionUpdate();
		}
	}
}
