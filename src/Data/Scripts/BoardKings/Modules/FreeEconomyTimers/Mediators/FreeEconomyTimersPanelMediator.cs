/*
 * Drives a panel that lists the perk timers still running. On register it listens for the
 * visibility signal, gives the view the inherited delayed dispatcher, maps each perk timer type to
 * its view element, and subscribes to the timer service's tick and end signals. Showing the panel
 * reads end times from the service, keeps those still in the future, sorts them latest-ending
 * first, shows up to six, and chains their OnTick handlers into one event that each service tick
 * fires. Ended timers hide their element and lower the shared count, and the panel resizes or
 * closes when none remain.
 */
using BoardKings.Utils.DelayDispatch;
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using BoardKings.EngageButton;
using BoardKings.FreeEconomyTimersPanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Utils;
using strange.extensions.signal.impl;

namespace BoardKings.FreeEconomyTimersPanel
{
	public class FreeEconomyTimersPanelMediator : BaseBonusesPanelMediator<FreeEconomyTimersPanelView>
	{
		/// <summary>
		/// Cap on visible rows: shown elements and panel height both stop at six, while the count
		/// of running timers can exceed it.
		/// </summary>
		private const int MAX_AMOUNT_OF_PERKS_TO_SHOW = 6;
		/// <summary>
		/// Filled once in PopulatePerkTimerObjects; Dictionary.Add throws on a duplicate key, so
		/// that method must run only once per mediator instance.
		/// </summary>
		Dictionary<PerkTimerType, FreeEconomyTimerElement> PerksObjectsByTypes = new Dictionary<PerkTimerType, FreeEconomyTimerElement>();
		/// <summary>
		/// Counts every running timer with a mapped element, including those past the six shown;
		/// set in ShowHidePanel and lowered in OnTimerEnded.
		/// </summary>
		int _amountOfActiveTimers;

		[Inject]
		public FreeEconomyTimersPanelVisibilityChangingSignal ChangeVisibilitySignal { get; set; }

		[Inject]
		public IPerksTimersService PerksTimersService { get; private set; }

		/// <summary>
		/// Holds the OnTick of each element shown right now; ShowHidePanel resets it to null on
		/// every show or hide, so hidden elements stop receiving ticks.
		/// </summary>
		private event Action _timerTickedAction;

		readonly Signal<FreeEconomyTimerElement> _itemClickedSignal = new Signal<FreeEconomyTimerElement>();

		public override void OnRegister()
		{
			ChangeVisibilitySignal.AddListener(ShowHidePanel);

			base.OnRegister();

			MediatedView.PanelInitialized(DelayedDispatcher);
			PopulatePerkTimerObjects();

			PerksTimersService.TimerTicked.AddListener(OnTimerTicked);
			PerksTimersService.TimerEnded.AddListener(OnTimerEnded);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			ChangeVisibilitySignal.RemoveListener(ShowHidePanel);
			PerksTimersService.TimerTicked.RemoveListener(OnTimerTicked);
			PerksTimersService.TimerEnded.RemoveListener(OnTimerEnded);
		}

		// Link between type of perk to matching element at scene
		private void PopulatePerkTimerObjects()
		{
			PerksObjectsByTypes.Add(PerkTimerType.Crm_Card, MediatedView.ExtraCardTileTimer);
			PerksObjectsByTypes.Add(PerkTimerType.Crm_Steal, MediatedView.ExtraStealTileTimer);
			PerksObjectsByTypes.Add(PerkTimerType.MaxEnergy, MediatedView.RockNRollTimer);
			PerksObjectsByTypes.Add(PerkTimerType.PassBy, MediatedView.IncomeBashTimer);
			PerksObjectsByTypes.Add(PerkTimerType.RefillAmount, MediatedView.TurboTimer);
			PerksObjectsByTypes.Add(PerkTimerType.RefillDuration, MediatedView.ExpressTimer);
			PerksObjectsByTypes.Add(PerkTimerType.CardsIncomeMultiplier, MediatedView.WildCardTimer);
			PerksObjectsByTypes.Add(PerkTimerType.Crm_TrainStation, MediatedView.ExtraTravelTileTimer);
			PerksObjectsByTypes.Add(PerkTimerType.UnlockNextMultiplier, MediatedView.RollsBoosterTimer);
			PerksObjectsByTypes.Add(PerkTimerType.UseDoubleDice, MediatedView.DoubleDiceTimer);
		}

		protected override void ClosePanel()
		{
			ChangeVisibilitySignal.Dispatch(false);
		}

		/// <summary>
		/// The set of active types is ignored; each shown element refreshes itself through its
		/// chained OnTick.
		/// </summary>
		void OnTimerTicked(HashSet<PerkTimerType> activeTimers)
		{
			_timerTickedAction.SafeInvoke();
		}

		void OnTimerEnded(HashSet<PerkTimerType> endedTimers)
		{
			foreach (var timerType in endedTimers)
			{
				FreeEconomyTimerElement timerElement;
				// Types with no mapped element leave timerElement null and are skipped, so they do
				// not lower the count.
				PerksObjectsByTypes.TryGetValue(timerType, out timerElement);

				if (timerElement != null)
				{
					HideTimerElement(timerElement);
					// The count drops even for an element past the first six that was never shown,
					// since it was counted too; hidden elements are not brought in to replace
					// ended ones. Example: 8 running, 2 end, count becomes 6 and the panel resizes
					// for 6.
					_amountOfActiveTimers--;
				}
			}

			if (_amountOfActiveTimers > 0)
			{
				ResizeContentHolderToFitElement(Math.Min(_amountOfActiveTimers, MAX_AMOUNT_OF_PERKS_TO_SHOW));
			}
			else
			{
				ClosePanel();
			}
		}
		
		void ShowHidePanel(bool show)
		{
			MediatedView.ShowHidePanel(show);
			// Drops all tick handlers first so only the elements activated below get ticks after a
			// show.
			_timerTickedAction = null;

			if (show)
			{
				var timerEndTimeByTypes = PerksTimersService.GetActiveTimersEndTime();
				// Sizes from every entry the service returns, before the expired ones and those
				// without an element are filtered out below.
				ResizeContentHolderToFitElement(timerEndTimeByTypes.Count);

				var perkTimerTypeEndTimePairs = new List<PerkTimerTypeEndTimePair>();

				timerEndTimeByTypes.ForEach(pair =>
				{
					// Keeps only timers whose end time, in ticks, is still later than now.
					if (pair.Value > TimestampUtil.GetCurrentTimestampInTicks())
					{
						perkTimerTypeEndTimePairs.Add(new PerkTimerTypeEndTimePair { PerkTimerType = pair.Key, EndTime = pair.Value });
					}
				});

				// Sorts descending by end time, so the longest-running timers take the six visible
				// slots; SetAsLastSibling then stacks them in that order.
				perkTimerTypeEndTimePairs.Sort((item1, item2) => item2.EndTime.CompareTo(item1.EndTime));

				_amountOfActiveTimers = 0;

				foreach (var perkTimerEndTimePair in perkTimerTypeEndTimePairs)
				{
					FreeEconomyTimerElement timerElement;
					PerksObjectsByTypes.TryGetValue(perkTimerEndTimePair.PerkTimerType, out timerElement);

					if (timerElement == null)
					{
						continue;
					}

					// Example: 8 valid timers shows the first 6 but leaves the count at 8, so
					// OnTimerEnded can track the rest.
					if (_amountOfActiveTimers < MAX_AMOUNT_OF_PERKS_TO_SHOW)
					{
						timerElement.gameObject.SafeSetActive(true);
						timerElement.Initialize(perkTimerEndTimePair.EndTime, _itemClickedSignal);
						_timerTickedAction += timerElement.OnTick;
						timerElement.transform.SetAsLastSibling();
					}

					_amountOfActiveTimers++;
				}
			}
			else
			{
				// Hiding resets the count and deactivates every mapped element.
				_amountOfActiveTimers = 0;

				foreach (var timer in PerksObjectsByTypes)
				{
					HideTimerElement(timer.Value);
				}
			}
		}

		private void ResizeContentHolderToFitElement(int count)
		{
			MediatedView.ResizeContentHolderToFitElements(Math.Min(MAX_AMOUNT_OF_PERKS_TO_SHOW, count));
		}
		
		private static void HideTimerElement(FreeEconomyTimerElement freeEconomyTimerElement)
		{
			// Already inactive elements are skipped, so Remove runs only on elements that were
			// shown.
			if (freeEconomyTimerElement == null || !freeEconomyTimerElement.gameObject.activeSelf)
			{
				return;
			}

			freeEconomyTimerElement.Remove();
			freeEconomyTimerElement.gameObject.SafeSetActive(false);
		}

		/// <summary>
		/// Pairs type and end time so the list can be sorted by end time.
		/// </summary>
		private struct PerkTimerTypeEndTimePair
		{
			public PerkTimerType PerkTimerType;
			public long EndTime;
		}
	}
}
