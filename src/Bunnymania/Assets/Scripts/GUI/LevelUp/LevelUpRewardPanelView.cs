/*
 * Drives the level-up reward panel. Initialize stores the offered perks, resets the animators and
 * fills either the left and right drivers (two perks) or the center driver (any other count), and
 * Play then runs the appear coroutine. The shared _selected flag gates clicks: Initialize sets it,
 * AppearRoutine clears it once the open triggers fire, and the first click sets it again so later
 * clicks return early. A chosen perk may first play a capacity indicator animation, and
 * PerkSelectedSignal is dispatched after a delay. PlayExtraPerkAnimation shows a follow-up perk on
 * the gold driver beside the chosen perk's icon. Close resets state and dispatches CloseSignal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.LevelUp.Communication;
using BoardKings.LevelUp.Signals;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.LevelUp
{
	public class LevelUpRewardPanelView : BaseLevelUpRewardPanelView
	{
		/// <summary>
		/// Message of the rejected promise that PlayExtraPerkAnimation returns when it gets no
		/// selected perk.
		/// </summary>
		private const string EXTRA_PERK_NO_SELECTED_PERK_ERROR = "Cant Display Extra Perks when no Perk was selected";
		
		/// <summary>
		/// Searched by GetPerkPack with FirstOrDefault, so when two entries match, only the earlier
		/// one is ever used.
		/// </summary>
		[SerializeField] protected PerkPack[] _perkPacks;

		[SerializeField] private PerkUIDriver _leftPerkDriver;
		[SerializeField] private PerkUIDriver _rightPerkDriver;
		[SerializeField] private PerkUIDriver _centerPerkDriver;
		/// <summary>
		/// Icon slot for the already-chosen perk while an extra perk appears; it is filled only
		/// while inactive, so later extra perks keep the first icon.
		/// </summary>
		[SerializeField] private PerkBlueprint _selectedPerk;

		[SerializeField] private Animator _specialAnimator;
		[SerializeField] private Text _choseNumberText;
		[SerializeField] private Text _choseMainText;
		[SerializeField] private Text _choseExtraText;

		private readonly int SwitchHash = Animator.StringToHash("Switch");
		private readonly int ArrowsHash = Animator.StringToHash("Arrows");
		private readonly int HideArrowsHash = Animator.StringToHash("HideArrows");
		private readonly int OpenDoubleHash = Animator.StringToHash("OpenDouble");

		/// <summary>
		/// Click lock checked by the three Clicked handlers; true means clicks are ignored.
		/// </summary>
		private bool _selected;

		public readonly Signal<LevelUpSignalContext> OpenSignal = new Signal<LevelUpSignalContext>();
		public readonly Signal<PerkData> PerkSelectedSignal = new Signal<PerkData>();
		public readonly Signal PrePerkSelectionSignal = new Signal();
		public readonly Signal CloseSignal = new Signal();

		public override void Open(object context)
		{
			// A context of any other type reaches listeners as null.
			OpenSignal.Dispatch(context as LevelUpSignalContext);
		}

		public override void Close(object context)
		{
			// Rebinding resets both animators to their default pose so the next opening does not
			// start mid-animation.
			_animator.Rebind();
			_specialAnimator.Rebind();
			HideCapacityIndicators();
			_perks = new List<PerkDataWrapper>();
			_selected = false;

			// Listeners run while the panel is still active; it is deactivated only afterwards.
			CloseSignal.Dispatch();

			gameObject.SetActive(false);
		}

		public void Initialize(List<PerkDataWrapper> perks)
		{
			_perks = perks;

			// Rebind followed by Update(0) applies the default animator state at once, before the
			// object becomes visible.
			_animator.Rebind();
			_animator.Update(0);

			gameObject.SafeSetActive(true);
			_animator.enabled = true;

			// SetupPerks reads _perks, so it must follow the assignment; an empty list makes
			// _perks[0] throw.
			SetupPerks();
			// Clicks stay blocked until AppearRoutine has fired its open triggers.
			_selected = true;

			_specialAnimator.gameObject.SafeSetActive(false);
			_selectedPerk.Blueprint.SafeSetActive(false);
			
			_extraPerkOne.Blueprint.SafeSetActive(false);
			_extraPerkTwo.Blueprint.SafeSetActive(false);
		}

		/// <summary>
		/// The returned promise is rejected when selectedPerk is null, and resolves at once with no
		/// UI change when no pack matches perkData.PerkType. Otherwise it resolves when the gold
		/// driver's Appear callback runs, or, with shouldMinimize, after
		/// HandleExtraPerkAppearDone's promise resolves.
		/// </summary>
		public IPromise PlayExtraPerkAnimation(ExtraPerkDataWrapper perkData, PerkData selectedPerk, bool shouldMinimize = false)
		{
			if (selectedPerk == null)
			{
				return Promise.Rejected(new Exception(EXTRA_PERK_NO_SELECTED_PERK_ERROR));
			}
			
			var extraPerkPack = GetExtraPerkPack(perkData.PerkType);

			if (extraPerkPack == null)
			{
				return Promise.Resolved();
			}
			
			ResetPerkDrivers();

			_specialAnimator.gameObject.SafeSetActive(false);
			HideCapacityIndicators();

			if (!_selectedPerk.Blueprint.activeSelf)
			{
				var selectedPerkPack = GetPerkPack(selectedPerk.PerkType, selectedPerk.ItemType) ?? _unkownPack;
				_selectedPerk.PerkImage.sprite = selectedPerkPack.Sprite;
				_selectedPerk.Blueprint.SafeSetActive(true);
				DOTween.Restart(_selectedPerk.Blueprint);
			}

			// MultiplierUnlock shows Amount through MULTIPLIER_FORMAT instead of the usual number
			// text.
			var isMultiplierUnlockPerk = perkData.PerkType == UpgradePerkType.MultiplierUnlock;
			
			var what = isMultiplierUnlockPerk 
				? string.Format(MULTIPLIER_FORMAT, perkData.Amount)
				: GetNumberText(perkData);
			
			// A non-empty WhatFormat on the data overrides the pack's whatFormat.
			var how = !perkData.WhatFormat.IsNullOrEmpty() 
				? perkData.WhatFormat
				: extraPerkPack.whatFormat;
			
			var color = extraPerkPack.whyColor;

			// An empty BackgroundColor leaves the background clear.
			var backgroundColor = Color.clear;
			if (!perkData.BackgroundColor.IsNullOrEmpty())
			{
				ColorUtility.TryParseHtmlString(perkData.BackgroundColor, out backgroundColor);
			}
			
			_goldPerkDriver.Initialize(extraPerkPack, backgroundColor, color, what, how,
				extraPerkPack.whyFormat.Replace("\\n", "\n"));

			var promise = new Promise();

			_goldPerkDriver.Appear(
				() =>
				{
					if (shouldMinimize)
					{

						HandleExtraPerkAppearDone(perkData)
							.Then(promise.Resolve);
					}

					else
					{
						promise.Resolve();
					}
				});

			return promise;
		}

		public void Play()
		{
			StartCoroutine(AppearRoutine());
		}

		private void ResetPerkDrivers()
		{
			_leftPerkDriver.gameObject.SafeSetActive(false);
			_rightPerkDriver.gameObject.SafeSetActive(false);
			_centerPerkDriver.gameObject.SafeSetActive(false);
		}

		private void SetupPerks()
		{
			ResetPerkDrivers();
			_goldPerkDriver.gameObject.SafeSetActive(false);

			// Only exactly two perks use the side drivers. Any other count, three or more
			// included, shows just _perks[0] in the center.
			if (_perks.Count == 2)
			{
				InitializePerkDriver(_leftPerkDriver, _perks[0]);
				InitializePerkDriver(_rightPerkDriver, _perks[1]);
			}
			else
			{
				InitializePerkDriver(_centerPerkDriver, _perks[0]);
			}
		}

		private IEnumerator AppearRoutine()
		{
			if (_perks.Count == 2)
			{
				_leftPerkDriver.Appear();
				_rightPerkDriver.Appear();
    
				// The arrow and open triggers wait until the cards have had _timeForTitleAppear
				// seconds to appear.
				yield return new WaitForSeconds(_timeForTitleAppear);
    
				_animator.SetTrigger(ArrowsHash);
				_animator.SetTrigger(OpenDoubleHash);
			}
			else
			{
				_centerPerkDriver.Appear();
    
				yield return new WaitForSeconds(_timeForTitleAppear);
    
				_animator.SetTrigger(OpenSingleHash);
			}
			
			// Clicks are unlocked only now, after the open triggers have fired.
			_selected = false;
		}

		private void InitializePerkDriver(PerkUIDriver perkDriver, PerkDataWrapper perkData)
		{
			var perkPack = GetPerkPack(perkData.PerkType, perkData.ItemType) ?? _unkownPack;
			
			var whatNumber = GetNumberText(perkData);
			var what = GetWhatText(perkPack, perkData);
			
			var color = perkPack.whyColor;
			// For these two types the number color follows the magnitude of Amount, with whyColor
			// passed into NumberColor; every other type keeps whyColor.
			if (perkPack.Type == UpgradePerkType.IncreasePiggyBankCapacity || perkPack.Type == UpgradePerkType.OneTimeResources)
			{
				color = NumberUtils.DescriptionTypeForNumber(perkData.Amount).NumberColor(perkPack.whyColor);
			}
			
			perkDriver.Initialize(perkPack, color, whatNumber, what, perkPack.whyFormat.Replace("\\n", "\n"));
		}

		public void ClickedRightPerk()
		{
			if (_selected)
			{
				return;
			}

			_selected = true;

			PrePerkSelectionSignal.Dispatch();

			_animator.SetTrigger(SwitchHash);
			_animator.SetTrigger(HideArrowsHash);

			// Right is index 1, so a right click only works on the two-perk layout; the left
			// driver is hidden.
			StartCoroutine(SelectSidePerk(_perks[1], _rightPerkDriver, _leftPerkDriver));
		}
		
		public void ClickedCenterPerk()
		{
			if (_selected)
			{
				return;
			}

			_selected = true;

			PrePerkSelectionSignal.Dispatch();
			
			var perk = _perks[0];

			// The center path has no switch animation. With an indicator, selection is dispatched
			// _timeToShowCapacity seconds after its animation resolves; without one, it is
			// dispatched at once.
			var indicator = GetCapacityIndicator(perk);

			if (indicator != null)
			{
				PlayCapacityIndicatorAnimation(indicator, perk.CapacityIndicatorParameters)
					.Then(() => StartCoroutine(DelayedClose(perk, _timeToShowCapacity)));
			}
			
			else
			{
				PerkSelectedSignal.Dispatch(perk);
			}
		}

		public void ClickedLeftPerk()
		{
			if (_selected)
			{
				return;
			}
			
			_selected = true;
			
			PrePerkSelectionSignal.Dispatch();
			
			_animator.SetTrigger(SwitchHash);
			_animator.SetTrigger(HideArrowsHash);

			StartCoroutine(SelectSidePerk(_perks[0], _leftPerkDriver, _rightPerkDriver));
		}

		private IEnumerator SelectSidePerk(PerkDataWrapper perk, PerkUIDriver selectedPerkDriver, PerkUIDriver otherPerkDriver)
		{
			// Order: hide the other card, wait, enlarge the chosen one, start the special texts in
			// parallel, then either play the capacity indicator or wait _timeToClose before
			// dispatching.
			otherPerkDriver.Hide();

			yield return new WaitForSeconds(_timeBeforeChoosing);
			selectedPerkDriver.Enlarge();

			StartCoroutine(DelayedSpecialAnimate(perk));

			var capacityIndicator = GetCapacityIndicator(perk);

			if (capacityIndicator != null)
			{
				yield return new WaitForSeconds(_timeBeforeShowCapacity);
				PlayCapacityIndicatorAnimation(capacityIndicator, perk.CapacityIndicatorParameters)
					.Then(() => StartCoroutine(DelayedClose(perk, _timeToShowCapacity)));
			}

			else
			{
				StartCoroutine(DelayedClose(perk, _timeToClose));
			}

			_selected = true;
		}

		/// <summary>
		/// Dispatches PerkSelectedSignal with the chosen perk after the given delay in seconds.
		/// </summary>
		public IEnumerator DelayedClose(PerkDataWrapper data, float delay)
		{
			yield return new WaitForSeconds(delay);

			PerkSelectedSignal.Dispatch(data);
		}

		public IEnumerator DelayedSpecialAnimate(PerkDataWrapper perkData)
		{
			// The texts are filled at once, but the special animator object is switched on only
			// after _timeToSpecialAnimate.
			var perkPack = GetPerkPack(perkData.PerkType, perkData.ItemType) ?? _unkownPack;

			_choseNumberText.text = GetNumberText(perkData);
			_choseMainText.text = GetWhatText(perkPack, perkData);
			_choseExtraText.text = perkPack.whyFormat.Replace("\\n", "\n");

			_choseNumberText.color = perkPack.whyColor;
			_choseExtraText.color = perkPack.whyColor;

			yield return new WaitForSeconds(_timeToSpecialAnimate);

			_specialAnimator.gameObject.SafeSetActive(true);
		}

		private PerkPack GetPerkPack(UpgradePerkType type, PurchaseItemType itemType)
		{
			// OneTimeResources packs differ per item type, so both fields must match; other types
			// match on PerkType alone. It returns null when nothing matches.
			if (type == UpgradePerkType.OneTimeResources)
			{
				return _perkPacks.FirstOrDefault(perk => perk.Type == type && perk.ItemType == itemType);
			}
			
			return _perkPacks.FirstOrDefault(perk => perk.Type == type);
		}
		
		private CapacityIndicator GetCapacityIndicator(PerkDataWrapper perk)
		{
			var perkPack = GetPerkPack(perk.PerkType, perk.ItemType);
			
			// Null when no indicators are set or the perk has no pack; otherwise the indicator
			// matching both the pack's indicator type and the perk type.
			return _capacityIndicators.IsNullOrEmpty() || perkPack == null
				? null
				: _capacityIndicators.FirstOrDefault(indicator => indicator.Type == perkPack.CapacityIndicatorType && indicator.PerkType == perk.PerkType);
		}

		private IPromise PlayCapacityIndicatorAnimation(CapacityIndicator capacityIndicator, CapacityIndicatorParameters capacityIndicatorParameters)
		{
			// An indicator without a controller plays nothing and resolves at once.
			if (capacityIndicator.CapacityIndicatorController == null)
			{
				return Promise.Resolved();
			}

			// The capacity values are converted with SafeConvertToInt before being handed to the
			// animations.
			var roundedCurrentValue = MathUtils.SafeConvertToInt(capacityIndicatorParameters.CurrentAmount);
			var roundedNewCapacity = MathUtils.SafeConvertToInt(capacityIndicatorParameters.NewCapacity);
			var roundedOldCapacity = MathUtils.SafeConvertToInt(capacityIndicatorParameters.OldCapacity);
			
			switch (capacityIndicator.Type)
			{
				case LevelUpCapacityIndicatorType.ProgressBar:
					var rollsBarAnimation = capacityIndicator.CapacityIndicatorController.GetComponent<RollsBarUIAnimation>();

					rollsBarAnimation.CurrentRolls = roundedCurrentValue;
					rollsBarAnimation.NewMaxRolls = roundedNewCapacity;
					rollsBarAnimation.OldMaxRolls = roundedOldCapacity;
					        
					rollsBarAnimation.gameObject.SafeSetActive(true);
					
					return rollsBarAnimation.Play();
				case LevelUpCapacityIndicatorType.Count:
				{
					var animationController = capacityIndicator.CapacityIndicatorController.GetComponent<CapacityAnimationController>();

					animationController.gameObject.SafeSetActive(true);
					
					// Count gets the old capacity and the increase, e.g. old 50 and new 80 pass 50
					// and 30.
					return animationController.Play(
						roundedOldCapacity, 
						roundedNewCapacity - roundedOldCapacity, 
						capacityIndicator.CapacityIndicatorSprite,
						capacityIndicator.CapacityIndicatorBaseSprite);
				}
				// Any other indicator type plays nothing and resolves immediately.
				default:
					return Promise.Resolved();
			}
		}

		private string GetNumberText(IPerkData perkData)
		{
			switch (perkData.PerkType)
			{
				// These two types show no number, so their number label is empty.
				case UpgradePerkType.NewLayout:
				case UpgradePerkType.Expansion:
					return string.Empty;
				default:
					return perkData.Amount.GetAdditionCommaCurrencyText();
			}
		}
		
		private string GetWhatText(BasePerkPack perkPack, PerkDataWrapper perkData)
		{
			switch (perkData.PerkType)
			{
				// For OneTimeResources, the item type's currency text fills the format's
				// placeholder.
				case UpgradePerkType.OneTimeResources:
					return string.Format(perkPack.whatFormat, perkData.ItemType.GetTypeCurrency());
				default:
					return perkPack.whatFormat;
			}
		}
	}
}
