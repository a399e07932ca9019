/*
 * Fills and animates a perks popup. A big slot shows either one perk's icon, colours and countdown
 * or, when several perks run, a shared Hyper Power or Surprise Gift entry; in that case each perk
 * also gets a small slot. Open checks the context and raises OnShowSignal. Initialize with a timer
 * dictionary fills the slots, shows the object and starts the animator, then raises
 * OnFinishedAnimationSignal once the animation promise resolves. UpdateTimers refreshes labels
 * through _bigTimer and _timers, so it does nothing until Initialize has set _bigTimer.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.FreeEconomy;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LoginSettings;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Popup
{
	public class PopupFreeEconomyPerksView : View, IUIPanel, IScreenUIAdjustable
	{
		private static readonly int ANIMATOR_SHOW_HASH = Animator.StringToHash("Show");
		private static readonly int ANIMATOR_WEIGHT_HASH = Animator.StringToHash("Weight");
		private static readonly int ANIMATOR_EXIT_STATE_HASH = Animator.StringToHash("ExitState");

		[Header("References")]
		[SerializeField]
		private RectTransform _mainHolder;
		[SerializeField]
		private Animator _animator;
		[SerializeField]
		private Text _title;
		[SerializeField]
		private PerkFields _bigPerk;
		[SerializeField]
		private PerkFields[] _perksList;

		[Header("Data")]
		[FormerlySerializedAs("_freeEconomyPerksDataSo")]
		[FormerlySerializedAs("_perkData")]
		[SerializeField]
		private FreeEconomyPerksUiDataSO _freeEconomyPerksData;

		/// <summary>
		/// _bigTimer pairs the first dictionary key with the big slot; _timers holds one entry per
		/// perk only when there are two or more perks.
		/// </summary>
		public PerksTimer _bigTimer;
		public List<PerksTimer> _timers = new List<PerksTimer>();
		/// <summary>
		/// Entry names looked up in the data list for the big slot when more than one perk is
		/// shown.
		/// </summary>
		private const string BIG_ICON_HYPER_POWER_NAME = "Hyper Power";
		private const string BIG_ICON_GIFT_NAME = "Surprise Gift";

		public FreeEconomyPerkStartedSignal OnShowSignal = new FreeEconomyPerkStartedSignal();
		public Signal<PerkTimerType[]> OnFinishedAnimationSignal = new Signal<PerkTimerType[]>();
		public Signal<PerkTimerType[]> OnCloseSignal = new Signal<PerkTimerType[]>();

		public void Initialize(object context)
		{

		}

		public void Open(object context)
		{
			// Rebind resets the animator to its defaults, so a reopened popup does not start with
			// the previous Show and Weight values.
			_animator.Rebind();
			// Any context that is not a FreeEconomyPerksContext, null included, closes the popup
			// instead of raising OnShowSignal.
			if (!(context is FreeEconomyPerksContext perksContext))
			{
				Close(null);
				return;
			}

			OnShowSignal.Dispatch(perksContext);
		}

		public void Close(object context)
		{
			OnCloseSignal.Dispatch(null);
		}

		public void Initialize(Dictionary<PerkTimerType, long> timers, bool isHyperPower)
		{
			// An empty timer set closes the popup before any slot is filled, so _bigTimer keeps
			// whatever it held before.
			if (timers.IsNullOrEmpty())
			{
				Close(null);
				return;
			}

			// The big slot tracks the first key, so with several perks its label counts down that
			// perk's time while its icon shows the shared entry.
			_bigTimer = new PerksTimer
			{
				Type = timers.Keys.ToArray().FirstOrDefault(),
				Fields = _bigPerk
			};

			PopulateBigUi(_bigTimer, timers.Count, isHyperPower);
			PopulateSmallUi(timers);

			GameObjectUtils.SafeSetActive(gameObject, true);
			// Weight carries the perk count to the animator; for example, 3 timers set Weight to
			// 3.
			_animator.SetInteger(ANIMATOR_WEIGHT_HASH, timers.Count);
			_animator.SetBool(ANIMATOR_SHOW_HASH, true);

			// Without this state behaviour no finished signal is raised and the popup simply stays
			// shown.
			BasicAnimationState state = _animator.GetBehaviour<BasicAnimationState>();
			if (state.IsNull())
			{
				return;
			}

			// The callback captures this call's timers, so the dispatched keys are the ones shown
			// here even if UpdateTimers later passes another dictionary.
			IPromise animationPromise = state.GetEnterPromise(ANIMATOR_EXIT_STATE_HASH);
			animationPromise.Then(() =>
			{
				OnFinishedAnimationSignal.Dispatch(timers.Keys.ToArray());
			});
		}

		public void UpdateTimers(Dictionary<PerkTimerType, long> timers)
		{
			if (_bigTimer == null)
			{
				return;
			}
			// Perks missing from an update keep their last label text.
			if (timers.ContainsKey(_bigTimer.Type))
			{
				_bigTimer.Fields.UpdateTimerLabel(timers[_bigTimer.Type]);
			}

			if (_timers.IsNullOrEmpty())
			{
				return;
			}

			foreach (PerksTimer perkTimer in _timers)
			{
				if (!timers.ContainsKey(perkTimer.Type))
				{
					continue;
				}

				perkTimer.Fields.UpdateTimerLabel(timers[perkTimer.Type]);
			}
		}

		private void PopulateSmallUi(Dictionary<PerkTimerType, long> perkTimers)
		{
			_timers.Clear();
			// A single perk is shown only in the big slot, so the small list stays empty and
			// UpdateTimers refreshes just that label.
			if (perkTimers.Count <= 1)
			{
				return;
			}

			// Slot i gets key i, so _perksList needs at least as many entries as there are timers.
			for (int i = 0; i < perkTimers.Count; i++)
			{
				var perkTimer = new PerksTimer
				{
					Type = perkTimers.Keys.ToArray()[i],
					Fields = _perksList[i]
				};
				perkTimer.Fields.SetUiData(GetPerkUiData(perkTimer.Type));

				_timers.Add(perkTimer);
			}
		}

		private void PopulateBigUi(PerksTimer perkTimer, int amount, bool isHyperPower)
		{
			FreeEconomyPerksUiData perksUiData = null;
			var iconBigBackground = false;
			// With one perk the big slot uses that perk's own data without the IconColor tint;
			// with more, it uses the named shared entry and applies IconColor.
			if (amount == 1)
			{
				perksUiData = GetPerkUiData(perkTimer.Type);
			}
			else
			{
				if (isHyperPower)
				{
					perksUiData = GetPerkUiData(BIG_ICON_HYPER_POWER_NAME);
					iconBigBackground = true;
				}
				else
				{
					perksUiData = GetPerkUiData(BIG_ICON_GIFT_NAME);
					iconBigBackground = true;
				}
			}

			perkTimer.Fields.SetUiData(perksUiData, iconBigBackground);
			_title.text = perksUiData.Name;
		}

		private FreeEconomyPerksUiData GetPerkUiData(PerkTimerType type)
		{
			// FirstOrDefault returns null when no entry has the type, and the first match wins
			// when entries share a type.
			return _freeEconomyPerksData.FreeEconomyPerksData.FirstOrDefault(perk => perk.Type == type);
		}

		private FreeEconomyPerksUiData GetPerkUiData(string name)
		{
			return _freeEconomyPerksData.FreeEconomyPerksData.FirstOrDefault(perk => perk.Name == name);
		}

		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			// For a GoldenAspectRatio of 1.25 the holder scales to 0.8 on x and y while z stays 1.
			float scale = 1f / canvasScreenManager.GoldenAspectRatio;

			_mainHolder.localScale = new Vector3(scale, scale, 1f);
		}

		/// <summary>
		/// Serialized group of slot widgets, coloured by SetUiData and counted down by
		/// UpdateTimerLabel.
		/// </summary>
		[System.Serializable]
		public class PerkFields
		{
			public Image Icon;
			public Text Timer;
			public Image TimerBg;
			public Image IconBg;

			public void SetUiData(FreeEconomyPerksUiData uiData, bool setIconColor = false)
			{
				// Null data, as from a failed lookup, leaves the slot's previous visuals in place.
				if (uiData == null)
				{
					return;
				}

				// The icon is reset to white first, so a tint from an earlier shared-entry use
				// does not carry over when setIconColor is false.
				Icon.color = Color.white;
				Icon.sprite = uiData.Icon;
				TimerBg.color = uiData.PerkColor;
				IconBg.color = uiData.PerkColor;

				if (setIconColor)
				{
					Icon.color = uiData.IconColor;
				}
			}

			public void UpdateTimerLabel(long ticksTillEnd, bool showDays = true)
			{
				// Zero or negative remaining ticks leave the last text shown, as does a missing or
				// inactive label.
				if (ticksTillEnd <= 0 || Timer == null || !Timer.isActiveAndEnabled)
				{
					return;
				}

				// Ticks are 100-nanosecond units, so 36,000,000,000 ticks is one hour.
				System.TimeSpan timeSpan = System.TimeSpan.FromTicks(ticksTillEnd);
				Timer.text = timeSpan.ToTimerDisplayFormat(showDays);
			}
		}

		/// <summary>
		/// Links a perk type to the slot whose label shows its remaining time.
		/// </summary>
		public class PerksTimer
		{
			public PerkTimerType Type;
			public PerkFields Fields;
		}
	}
}
