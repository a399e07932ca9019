/*
 * Service facade that forwards every video-card deck call to the deck handed to Initialize.
 * Initialize must run before any other call. After Deinitialize clears the reference, the
 * forwarding methods have no deck to call. The promise-returning methods hand back the deck's own
 * promises, so callers chain directly on the deck's animations.
 */
using BoardKings.Utils.Animation;
using RSG;
using UnityEngine;

namespace BoardKings.Cards.Deck
{
    public class BKCardDeckService : IBKCardDeck, IBKCardDeckService
    {
        private IBKCardDeck _cardDeck;

        public void Initialize(IBKCardDeck cardDeck)
        {
            _cardDeck = cardDeck;
        }

        public void Deinitialize()
        {
            _cardDeck = null;
        }

        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation)
        {
            return _cardDeck.DrawVideoCard(targetPosition, targetRotation);
        }

        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation)
        {
            return _cardDeck.RevealDrawnVideoCard(cardData, targetPosition, targetRotation);
        }

        public void PlayVideoCardFloatingAnimation()
        {
            _cardDeck.PlayVideoCardFloatingAnimation();
        }

        public IPromise PlayVideoCardHidingAnimation()
        {
            return _cardDeck.PlayVideoCardHidingAnimation();
        }

        public void ResetVideoCard()
        {
            _cardDeck.ResetVideoCard();
        }
    }
}
