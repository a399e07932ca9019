/*
 * Drives the two reward-video card controllers of the deck: the idle card sitting in the deck
 * shows video availability and the low-on-rolls state, while the flying card plays the draw,
 * reveal, float and hide animations. The flying card is hidden by Initialize and ResetVideoCard
 * and made visible only by DrawVideoCard, so it is visible only from a draw until the next reset.
 */
using BoardKings.VideoReward;
using RSG;
using UnityEngine;

namespace BoardKings.Cards.Deck {
    public class CardDeckView : strange.extensions.mediation.impl.View, IBKCardDeck {
        [Header("Reward video components")]
        [SerializeField]
        public VideoRewardInDeckCardController _deckIdleVideoCardController;
        [SerializeField]
        public VideoRewardFlyingCardController _deckDrawVideoCardController;

        public CardDeckView() {
        }

        public void Initialize() {
            _deckDrawVideoCardController.IsVisible = false;
        }

        public void SetVideosAvailable(bool value) {
            _deckIdleVideoCardController.SetVideosAvailable(value);
        }

        public void SetLowOnRolls(bool value) {
            _deckIdleVideoCardController.SetLowOnRolls(value);
        }

        /// <summary>
        /// Visibility is set before the draw animation starts, so the card is visible for the whole
        /// animation the promise tracks.
        /// </summary>
        public IPromise DrawVideoCard(Vector3 targetPosition, Quaternion targetRotation) {
            _deckDrawVideoCardController.IsVisible = true;
            IPromise drawVideoCardPromise = _deckDrawVideoCardController.DrawCardFromDeck(targetPosition, targetRotation);
            return drawVideoCardPromise;
        }

        public IPromise RevealDrawnVideoCard(CardData cardData, Vector3 targetPosition, Quaternion targetRotation) {
            IPromise revealCardPromise = _deckDrawVideoCardController.RevealCardFace(cardData, targetPosition, targetRotation);
            return revealCardPromise;
        }

        public void PlayVideoCardFloatingAnimation() {
            _deckDrawVideoCardController.PlayFloatingAnimation();
        }

        public IPromise PlayVideoCardHidingAnimation() {
            return _deckDrawVideoCardController.PlayHidingAnimation();
        }

        public void ResetVideoCard() {
            // The card is reset first and then hidden, ready for the next draw.
            _deckDrawVideoCardController.ResetCard();
            _deckDrawVideoCardController.IsVisible = false;
        }
    }
}
