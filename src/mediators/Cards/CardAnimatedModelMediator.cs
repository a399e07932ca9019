/*
 * Drives the 3D card's entry and exit animations from card-flow signals. Starting a card flow
 * plays the entry animation, forwards its end as ShowCardAnimationFinished and disables camera
 * interaction. Dismissing the card plays the hide animation and re-enables camera interaction once
 * that finishes.
 */
using BoardKings.Cards.Signals;
using BoardKings.Dice.Communication;
using BoardKings.GameCamera;
using strange.extensions.mediation.impl;

namespace BoardKings.Cards
{
	public class CardAnimatedModelMediator : Mediator
	{
		[Inject]
		public CardAnimatedModelView MediatedCardView { get; set; }

		[Inject]
		public StartCardFlowSignal StartCardFlowSignal { get; set; }

		[Inject]
		public CardDismissedSignal CardDismissedSignal { get; set; }

		[Inject]
		public IGameCameraService GameCameraService { get; set; }
		
		[Inject]
		public ShowCardAnimationFinished CardDidAnimateAppearSignal { get; set; }

		public override void OnRegister()
		{
			StartCardFlowSignal.AddListener(OnStartCardFlow);
			CardDismissedSignal.AddListener(OnCardDismissed);
		}

		public override void OnRemove()
		{
			StartCardFlowSignal.RemoveListener(OnStartCardFlow);
			CardDismissedSignal.RemoveListener(OnCardDismissed);
		}

		private void OnStartCardFlow(ServerResponseDiceThrow diceThrow)
		{
			// The listener is added once per flow before the animation starts, so each entry
			// animation reports its end a single time.
			MediatedCardView.OnEntryAnimationFinished.AddOnce(CardDidAnimateAppearSignal.Dispatch);
			MediatedCardView.StartAnimationFlow();
			GameCameraService.SetUserInteractionEnabled.Dispatch(false);
		}

		private void OnCardDismissed()
		{
			MediatedCardView.Hide();
			MediatedCardView.OnExitAnimationFinished.AddOnce(() =>
			{
				GameCameraService.SetUserInteractionEnabled.Dispatch(true);
			});
		}
	}
}
