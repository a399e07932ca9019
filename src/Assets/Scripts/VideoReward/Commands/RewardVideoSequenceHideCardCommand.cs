/*
 * Plays the hiding animation on the video card, then resets the card and releases with the reward
 * card data unchanged. The overlay shown by the base command stays up until release hides it.
 */
using BoardKings.Cards.Deck;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceHideCardCommand : BaseRewardVideoSequenceCommand
    {
        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; } 
        [Inject]
        public Cards.CardData ParamRewardCardData { get; private set; }

        private const float CARD_DISPLAY_TIMEOUT = 3f;
        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4f;

        public override void RetainedExecute()
        {
            BKCardDeckService.PlayVideoCardHidingAnimation()
                .Then(() => { OnCardHidden(); });
        }

        private void OnCardHidden()
        {
            BKCardDeckService.ResetVideoCard();
            ReleaseWithParameters(ParamRewardCardData);
        }
    }
}
