/*
 * Shows one card face out of the child CardControllers under a holder, keyed by each child's
 * CardType, and raises Clicked when the card is clicked. SetCardData hides every face, then shows
 * the face that matches the card's type. Resource types get a formatted amount, and the other
 * types are shown without text. A type with no face is logged and nothing is shown.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BoardKings.Utils;
using MideRel.Logs;

namespace BoardKings.Cards
{
	public class ConfigurableCardController : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] [Tooltip("Object that parents object of CardController type")]
		private Transform _cardControllerHolder;

		public event Action Clicked;

		private Dictionary<CardType, CardController> _cards;

		public void Awake()
		{
			CacheCardControllersIfUncached();
		}
		
		public void Clear()
		{
			// Caching here as well lets Clear run even if it is called before Awake.
			CacheCardControllersIfUncached();

			foreach (var kvp in _cards)
			{
				kvp.Value.HideCard();
			}
		}

		public void SetCardData(CardData cardData)
		{
			Clear();

			if (!_cards.ContainsKey(cardData.Type))
			{
				JellyLogger.Log("Unknown card type: " + cardData.Type, LogLevelType.Error);
				
				return;
			}

			var cardController = _cards[cardData.Type];
			
			switch (cardData.Type)
			{
				case CardType.Cash:
					// The "0" format prints the value with no decimal places.
					cardController.ShowCardWithAmount(cardData.GainedResources.Cash.ToString("0"));
					break;
					
				case CardType.Keys:
					cardController.ShowCardWithAmount(StringFormattingUtils.GetCommaCurrency(cardData.GainedResources.Keys));
					break;
					
				case CardType.Energy:
					cardController.ShowCardWithAmount(cardData.GainedResources.Energy.ToString("0"));
					break;
					
				case CardType.Premium:
					cardController.ShowCardWithAmount(cardData.GainedResources.PremiumCurrency.ToString("0"));
					break;
					
				default:
					cardController.ShowCard();
					break;
			}
			
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			Clicked.SafeInvoke();
		}

		private void CacheCardControllersIfUncached()
		{
			if (_cards != null)
			{
				return;
			}

			_cards = new Dictionary<CardType, CardController>();

			// Inactive children are included. If two children share a CardType, the later one in
			// hierarchy order replaces the earlier one.
			var cachedCardController = _cardControllerHolder.GetComponentsInChildren<CardController>(true);
			
			foreach (var cardController in cachedCardController)
			{
				_cards[cardController.CardType] = cardController;
			}
		}
	}
}
