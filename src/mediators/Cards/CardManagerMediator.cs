/*
 * Shows the 2D card when a card flow starts and decides when it is accepted. ShowCard stores the
 * server response, fills the view, pushes an invisible engage-button state and starts a timeout. A
 * click on the card, a click outside it or the timeout all call ActivateCard. It acts only while a
 * card is shown and after the appear animation has finished. Activation hides the card, pops the
 * pushed button state and sets the player's resources from the response. It then dispatches
 * ActivateCardSignal with the card, followed by CardDismissedSignal.
 */
using MideRel.Extensions;
using System.Collections;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Cards.Context;
using BoardKings.Cards.Signals;
using BoardKings.Dice.Signals;
using BoardKings.EngageButton;
using BoardKings.Economy;
using BoardKings.GUI.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Logs;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Utils.DelayDispatch;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Dice.Communication;

namespace BoardKings.Cards{
	public class CardManagerMediator : Mediator 
	{
		private const float DELAY_BEFORE_RETHROUGH = 1.0f;

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public StartCardFlowSignal StartCardFlowSignal { get; set; }
		
		[Inject]
		public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }

		[Inject]
		public BackPanelViewClickSignal BackPanelViewClickSignal { get; set; }

		[Inject]
		public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; set; }

		[Inject]
		public CardContext CardContext { get; private set; }
		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; set; }

		[Inject] 
		public CardManagerView MediatedCardManagerView { get; set; }
		
		[Inject]
		public CardDismissedSignal CardDismissedSignal { get; set; }
		
		[Inject]
		public ActivateCardSignal ActivateCardSignal { get; set; }

		[Inject]
		public ShowCardAnimationFinished CardDidAnimateAppearSignal { get; set; }
		
		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		/// <summary>
		/// Holds the response of the flow in progress; ActivateCard reads its resources and its
		/// card.
		/// </summary>
		private ServerResponseDiceThrow _currentResponse;
		private bool _isShowingCard;
		private bool _blockActivation;
		private IEngageButtonState _invisibleButtonState;
		/// <summary>
		/// Seconds after ShowCard before the card is activated without any input.
		/// </summary>
		private float _cardActivationTimeout = 4f;

		public override void OnRegister()
		{
			base.OnRegister();
			StartCardFlowSignal.AddListener(ShowCard);
			MediatedCardManagerView.OnViewClicked.AddListener(ActivateCard);
			BackPanelViewClickSignal.AddListener(OnOutOfCardAreaClicked);
		}

		public override void OnRemove()
		{
			StartCardFlowSignal.RemoveListener(ShowCard);
			MediatedCardManagerView.OnViewClicked.RemoveListener(ActivateCard);
			BackPanelViewClickSignal.RemoveListener(OnOutOfCardAreaClicked);
			base.OnRemove();
		}

		private void ShowCard(ServerResponseDiceThrow diceResponse)
		{
			SFXManager.Play("ShowCard", false);
			_isShowingCard = true;
			_currentResponse = diceResponse;
			MediatedCardManagerView.SetCardData(_currentResponse.Card);
			_invisibleButtonState = new InvisibleEngageButtonState();
			EngageButtonService.EngageButtonPushStateSignal.Dispatch(_invisibleButtonState);
			// The timeout runs as a coroutine on this mediator. If it fires after the card was
			// already activated, the _isShowingCard check in ActivateCard turns it into a no-op.
			StartCoroutine(DelayedActivateCard(_cardActivationTimeout));
			// Activation stays blocked until the appear animation reports its end, so clicks made
			// earlier are ignored.
			_blockActivation = true;
			CardDidAnimateAppearSignal.AddOnce(() =>
			{
				_blockActivation = false;
			});
		}
		
		private void OnOutOfCardAreaClicked(Vector2 screenPosition)
		{
			ActivateCard();
		}

		private IEnumerator DelayedActivateCard(float timout){
			yield return new WaitForSeconds(timout);
			ActivateCard();
		}

		private void ActivateCard()
		{
			// Guards against repeat calls: after the first activation _isShowingCard is false, so
			// a later click or the timeout returns here.
			if(_isShowingCard == false || _blockActivation == true)
			{
				return;
			}
			
			HideCard();
			PlayerModel.SetPlayerResources(_currentResponse.CurrentResources);
			ActivateCardSignal.Dispatch(_currentResponse.Card);
			CardDismissedSignal.Dispatch();
		}

		private void HideCard()
		{
			SFXManager.Play("HideCard", false);
			_isShowingCard = false;
			// Pops the exact state instance that ShowCard pushed, then drops the reference.
			EngageButtonService.EngageButtonPopStateSignal.Dispatch(_invisibleButtonState);
			_invisibleButtonState = null;
		}
	}
}
