/*
 * Reveals the drawn reward card 4.5 units in front of the main camera, then shows god rays, starts
 * the floating animation and arms a 3-second timeout. The command completes on that timeout or on
 * an overlay tap after the reveal. Completing hides the god rays and releases with the card data.
 * When no card data arrived, it logs, resets the card and releases with null instead of failing.
 */
using BoardKings.Cards.Deck;
using BoardKings.Cards;
using BoardKings.Cards.Signals;
using BoardKings.Utils.DelayDispatch;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.VideoReward.Commands
{
    public class RewardVideoSequenceRevealRewardCardCommand : BaseCameraAccessingRewardVideoSequenceCommand
    {
        [Inject]
        public HideCardGodRaysEffectSignal HideCardGodRaysEffectSignal { get; set; }

        [Inject]
        public ShowCardGodRaysEffectSignal ShowCardGodRaysEffectSignal { get; set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IBKCardDeckService BKCardDeckService { get; private set; }
        [Inject]
        public CardData ParamRewardCardData { get; private set; }

        private string _timeoutToken;

        private const float CARD_DISPLAY_TIMEOUT = 3f;
        private const float CARD_DISPLAY_DISTANCE_FROM_CAMERA = 4.5f;

        private bool _allowCardDismiss;

        public override void RetainedExecute()
        {
            // Taps that arrive before the reveal finishes are ignored.
            _allowCardDismiss = false;

            if (ParamRewardCardData == null)
            {
                Logger.Log("No card data to display", LogLevelType.Error);
                BKCardDeckService.ResetVideoCard();
                ReleaseWithParameters(ParamRewardCardData);
                return;
            }

            var cameraPosition = GetCameraPosition();
            var cameraUp = GetCameraUp();
            var cameraForward = GetCameraForward();
            var targetPosition = cameraPosition + cameraForward * CARD_DISPLAY_DISTANCE_FROM_CAMERA;
            // The card's forward matches the camera's forward here, the reverse of the rotation
            // used when the card was drawn.
            var targetRotation = Quaternion.LookRotation(cameraForward, cameraUp);

            var promise = BKCardDeckService.RevealDrawnVideoCard(ParamRewardCardData, targetPosition, targetRotation);
            promise.Then(() => { OnCardRevealed(); });
        }

        private void OnCardRevealed()
        {
            _allowCardDismiss = true;

            ShowCardGodRaysEffectSignal.Dispatch();

            BKCardDeckService.PlayVideoCardFloatingAnimation();
            _timeoutToken = DelayedDispatcher.Dispatch(OnCardDisplayTimeout, CARD_DISPLAY_TIMEOUT);
        }

        private void OnCardDisplayTimeout()
        {
            CompleteCommand();
        }

        private void CompleteCommand()
        {
            HideCardGodRaysEffectSignal.Dispatch();
            ReleaseWithParameters(ParamRewardCardData);
        }

        protected override void OnOverlayClick()
        {
            if (!_allowCardDismiss)
            {
                return;
            }

            // Cancels the pending timeout so CompleteCommand doesn't run a second time.
            DelayedDispatcher.Cancel(_timeoutToken);
            CompleteCommand();
        }
    }
}
