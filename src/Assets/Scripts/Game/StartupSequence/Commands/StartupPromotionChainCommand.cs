/*
 * Startup step that shows the chain of promotions after login, unless any of eleven conditions
 * holds. It gathers flags from the login response's player data and from the transition, layout
 * game, sticker book and layout quest services. It skips the chain when any flag is true.
 * Otherwise it retains itself and releases once the promotion chain promise settles.
 */
using BoardKings.LayoutGame;
using BoardKings.LayoutTransition;
using BoardKings.Player;
using BoardKings.Promotion;
using strange.extensions.command.impl;
using RSG;
using BoardKings.StickerSystem.Services;
using BoardKings.Layouts;
using BoardKings.Game.StartupSequence.Context;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartupPromotionChainCommand : Command
    {
        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public ILayoutGameService LayoutGameService { get; private set; }
        
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }
        
        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }
        
        [Inject]
        public LoginContext LoginContext { get; private set; }
        
        public override void Execute()
        {
            var playerData = LoginContext.LoginResponse.Player;
            bool isPlayerOnTutorial = playerData.IsOnTutorial;
            // StateFlags is a bit set; a flag counts as set when ANDing with it gives a nonzero
            // value, whatever other bits are set alongside.
            bool isPlayerRefundingPerks = (playerData.StateFlags & PlayerStateFlagsBridgeType.IsDeveloper) > 0;
            bool isLastLoginToDifferentBoard = (playerData.StateFlags & PlayerStateFlagsBridgeType.LastLoginToDifferentBoard) > 0;
            bool canTravelToOtherBoard = playerData.CanTravelToOtherBoard;
            bool isPlayerMovingToAnotherBoard = LoginContext.LoginResponse.CarrotKingSkins != null;
            bool hasPlayerOngoingTransition = TransitionSequenceService.DoesPlayerHaveOngoingTransition(playerData.PublicPlayerId);
            // Mirrors the condition StartPendingLayoutGameCommand checks before resuming a
            // mini-game, read here from LoginContext.
            bool isInMiniGame = LayoutGameService.IsActive && LoginContext.LoginResponse.Board.LayoutGameData != null && LoginContext.LoginResponse.LayoutGameOperation != null;
            bool isInStickerbookFTUE = StickerBookService.IsFTUE;
            // The same null check gates the level-up flow in OpenLevelUpPopupStartupCommand.
            bool hasUpgradePerkPopupData = LoginContext.LoginResponse.UpgradePerkPopupData != null;
            bool searchesForQuests = LayoutQuestService.ObservedQuestInLogin;
            bool isPlayerInJail = playerData.IsInJail;
            bool shouldNotStartPromotionChain = isPlayerOnTutorial || isPlayerRefundingPerks ||
                                                isLastLoginToDifferentBoard ||
                                                canTravelToOtherBoard || isPlayerMovingToAnotherBoard ||
                                                hasPlayerOngoingTransition || isInMiniGame ||
                                                isInStickerbookFTUE || hasUpgradePerkPopupData ||
                                                searchesForQuests || isPlayerInJail
                    ;

            if (shouldNotStartPromotionChain) return;

            Retain();
            IPromise promotionChain = PromotionManager.ShowPromotionChain();
            // Finally runs on both resolution and rejection, so a failed chain still ends the
            // command.
            promotionChain.Finally(Release);
        }
    }
}
