/*
 * Maps card signals onto the line-effects view. Starting a card flow shows the effects after the
 * view's entry delay, and an explicit show request shows them at once. Both card dismissal and
 * explicit hide requests hide them.
 */
using BoardKings.Cards.Signals;
using BoardKings.Dice.Communication;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Cards
{
	public class CardLineEffectsMediator : Mediator
	{
		[Inject]
		public StartCardFlowSignal StartCardFlowSignal { get; set; }
		
		[Inject]
		public CardDismissedSignal CardDismissedSignal { get; set; }
		
		[Inject]
		public HideCardGodRaysEffectSignal HideCardGodRaysEffectSignal { get; set; }

		[Inject]
		public ShowCardGodRaysEffectSignal ShowCardGodRaysEffectSignal { get; set; }
		
		[Inject]
		public CardLineEffectsView MediatedEffectsView { get; set; }

		public override void OnRegister()
		{
			StartCardFlowSignal.AddListener(OnStartCardFlow);
			// Dismissal and hide requests share OnHideRequested, so the effects hide the same way
			// whichever one arrives.
			CardDismissedSignal.AddListener(OnHideRequested);
			ShowCardGodRaysEffectSignal.AddListener(OnShowRequested);
			HideCardGodRaysEffectSignal.AddListener(OnHideRequested);
		}

		public override void OnRemove()
		{
			StartCardFlowSignal.RemoveListener(OnStartCardFlow);
			CardDismissedSignal.RemoveListener(OnHideRequested);
			ShowCardGodRaysEffectSignal.RemoveListener(OnShowRequested);
			HideCardGodRaysEffectSignal.RemoveListener(OnHideRequested);
		}

		private void OnStartCardFlow(ServerResponseDiceThrow diceThrow)
		{
			// A card flow start uses the delayed variant, unlike OnShowRequested, which plays
			// immediately.
			MediatedEffectsView.StartDelayedAnimation();
		}

		private void OnShowRequested()
		{
			MediatedEffectsView.StartImmediateAnimation();
		}

		private void OnHideRequested()
		{
			MediatedEffectsView.Hide();
		}
	}
}
