/*
 * Drives the popup that shows active perk timers. When the view signals it was shown, the
 * context's perks become a map from perk type to remaining ticks, which goes to the view along
 * with whether the perks complete the hyper power combination. Each timer tick from the perks
 * service rebuilds the map and updates the view. When the view's animation finishes or the view
 * closes, one handler hides the object, sends the ended and panel-closed signals, saves the timers
 * as shown and publishes the viewed event.
 */
using System;
using System.Collections.Generic;
using BoardKings.FreeEconomy;
using BoardKings.Game.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;

namespace BoardKings.GUI.Popup
{
	public class PopupFreeEconomyPerksMediator : BaseMediator<PopupFreeEconomyPerksView>
	{
		/// <summary>
		/// Combination taken from the last context; Initialize stores it before calling
		/// IsHyperPower, which reads it.
		/// </summary>
		private PerkTimerType[] _hyperPowerCombination;

		[Inject]
		public IPerksTimersService PerksTimersService { get; private set; }

		[Inject]
		public IBKEventService BKEventService { get; private set; }

		[Inject]
		public OnPerksAnimationEndedSignal OnPerksAnimationEndedSignal { get; private set; }

		[Inject]
		public UIPanelClosedSignal UiPanelClosedSignal { get; private set; }

		[Inject]
		public OnPerksPopupInitializedSignal OnPerksPopupInitializedSignal { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			MediatedView.OnShowSignal.AddListener(Initialize);
			MediatedView.OnFinishedAnimationSignal.AddListener(OnAnimationFinished);
			MediatedView.OnCloseSignal.AddListener(OnAnimationFinished);
			PerksTimersService.TimerTicked.AddListener(OnTick);
		}

		public override void OnRemove()
		{
			MediatedView.OnShowSignal.RemoveListener(Initialize);
			MediatedView.OnFinishedAnimationSignal.RemoveListener(OnAnimationFinished);
			MediatedView.OnCloseSignal.RemoveListener(OnAnimationFinished);
			PerksTimersService.TimerTicked.RemoveListener(OnTick);
			base.OnRemove();
		}

		private void Initialize(FreeEconomyPerksContext context)
		{
			var perksList = CreateDictionaryFromHashSet(context.PerksList);

			// With no perks, nothing is stored, the view is not initialized and no initialized
			// signal is sent.
			if (perksList.IsNullOrEmpty())
			{
				return;
			}

			_hyperPowerCombination = context.HyperPowerCombination;

			MediatedView.Initialize(perksList, IsHyperPower(context.PerksList));
			OnPerksPopupInitializedSignal.Dispatch();
		}

		private void OnTick(HashSet<PerkTimerType> perkTypes)
		{
			var currentTimerTypes = CreateDictionaryFromHashSet(perkTypes);

			// An empty tick means there are no timers to show, so the ended signal is sent instead
			// of updating the view.
			if (currentTimerTypes.IsNullOrEmpty())
			{
				OnPerksAnimationEndedSignal.Dispatch();
				return;
			}

			MediatedView.UpdateTimers(currentTimerTypes);
		}

		private Dictionary<PerkTimerType, long> CreateDictionaryFromHashSet(HashSet<PerkTimerType> perkTypes)
		{
			var perkTimers = new Dictionary<PerkTimerType, long>();
			foreach (var perkType in perkTypes)
			{
				// Service value for the type minus the current timestamp, both in ticks: 1,000 and
				// 400 give 600.
				var remainingTime = PerksTimersService.GetActiveTimerOfTypeRemainingTimeInTicks(perkType) - TimestampUtil.GetCurrentTimestampInTicks();
				// Add throws on a duplicate key, but the HashSet input holds each type once.
				perkTimers.Add(perkType, remainingTime);
			}
			return perkTimers;
		}

		private bool IsHyperPower(HashSet<PerkTimerType> timerTypes)
		{
			if (_hyperPowerCombination.IsNullOrEmpty())
			{
				return false;
			}

			var numCorrect = 0;
			foreach (var timerType in timerTypes)
			{
				if (_hyperPowerCombination.Contains(timerType))
				{
					++numCorrect;
				}
			}
			// True when every combination member is among the timers, given that the combination
			// has no repeats. Combination [A, B] with timers {A, B, C} counts 2 and returns true;
			// timers {A} counts 1 and returns false.
			return numCorrect == _hyperPowerCombination.Length;
		}

		/// <summary>
		/// Bound to both the finished-animation and the close signals, so closing the view runs the
		/// same teardown.
		/// </summary>
		private void OnAnimationFinished(PerkTimerType[] perkTimerTypes)
		{
			GameObjectUtils.SafeSetActive(gameObject, false);
			OnPerksAnimationEndedSignal.Dispatch();
			UiPanelClosedSignal.Dispatch(UIPanelType.FreeEconomyPerksAnimation);
			PerksTimersService.SaveTimersShown(perkTimerTypes);
			BKEventService.PublishEvent(BKEventType.OnViewedPerks);

			// The array is copied into a set because TimerStartedAndShown takes a HashSet.
			var perkTimerTypesHashSet = new HashSet<PerkTimerType>(perkTimerTypes);
			PerksTimersService.TimerStartedAndShown.Dispatch(perkTimerTypesHashSet);
		}
	}
}
