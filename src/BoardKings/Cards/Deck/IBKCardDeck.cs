
/*
 * Drives a video card on screen: drawing and revealing move it to a target position and rotation
 * and return promises, beside floating, hiding and reset calls.
 */
namespace BoardKings.Cards.Deck
{
    public interface IBKCardDeck
    {
        RSG.IPromise DrawVideoCard(UnityEngine.Vector3 targetPosition, UnityEngine.Quaternion targetRotation);
        RSG.IPromise RevealDrawnVideoCard(CardData cardData, UnityEngine.Vector3 targetPosition, UnityEngine.Quaternion targetRotation);
        void PlayVideoCardFloatingAnimation();
        RSG.IPromise PlayVideoCardHidingAnimation();
        void ResetVideoCard();
    }
}
