/*
 * Applies the effect of a card the player has accepted, received as ParamCardData. RetainedExecute
 * branches on the card type. Resource cards change the player's resources and show a gain
 * indicator at the player's current tile. The Cop card sends police to the tile index stored on
 * the card. Movement cards pass the card's stored throw result on through ResponseDiceThrowSignal,
 * marked with whether dice are involved. The command stays retained while a branch runs and is
 * released once that branch has dispatched its signals.
 */
using BoardKings.Board;
using BoardKings.Cards.Context;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Cards.Commands
{
    public class ActivateCardCommand : ParameterSendingCommand
    {
        private const string LOGGER_PREFIX = "ActivateCardCommand";

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public CardContext CardContext { get; private set; }
        [Inject]
        public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }
        /// <summary>
        /// Carries the card to activate; which of its fields get read depends on its Type.
        /// </summary>
        [Inject]
        public CardData ParamCardData { get; private set; }

        public override void RetainedExecute()
        {
            IJellyLogger logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            CardType type = ParamCardData.Type;

            switch (type)
            {
                case CardType.Cash:
                case CardType.Keys:
                case CardType.Energy:
                case CardType.Premium:
                    HandleResourceCard();
                    break;
                case CardType.Cop:
                    DispatchPoliceToTileSignal.Dispatch(ParamCardData.NewCopPosition);
                    break;
                case CardType.ThrowDice:
                case CardType.Gatcha:
                case CardType.MoveToGo:
                case CardType.MoveToAirPort:
                case CardType.MoveToPolice:
                case CardType.MoveToSteal:
                case CardType.MoveToOccupied:
                case CardType.RainingDice:
                    HandleMovementCard(type);
                    break;
                default:
                    logger.Log("Unknown card type, cannot activate: " + type, LogLevelType.Error);
                    break;
            }
            
            // Release runs after every branch, including the unknown-type one, so an unrecognised
            // card does not leave the command retained.
            Release();
        }

        private void HandleMovementCard(CardType cardType)
        {
            ServerResponseDiceThrow moveCardResult = ParamCardData.ThrowResult;

            // Only ThrowDice and RainingDice count as dice moves. Every other movement type, for
            // example MoveToAirPort, gives isDiceless true, and the flag is written onto the throw
            // result object the card holds before it is dispatched.
            bool isDiceless = cardType != CardType.ThrowDice && cardType != CardType.RainingDice;
            moveCardResult.IsDicelessMove = isDiceless;
            
            if (isDiceless)
            {
                // Diceless moves record the card in CardContext, which makes
                // GetAnalyticsTriggeredBy report "Card" instead of "Roll".
                CardContext.ActiveGoToCard = ParamCardData;
                CardContext.IsCurrentMoveFromCard = true;
            }
            
            BKLoggingService.Log("Dispatch new throw /diceless=" + moveCardResult.IsDicelessMove);

            ResponseDiceThrowSignal.Dispatch(moveCardResult);
        }

        private void HandleResourceCard(){

            PlayerModel.ModifyResources(ParamCardData.GainedResources);
            PlayerDataChangedSignal.Dispatch();
            
            // The indicator starts at the world position of the path tile the player currently
            // stands on, looked up by the player's on-board index.
            Vector3 gainIndicatorStartPosition = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex).GridCell.WorldPosition;
            
            BKResourceChangeIndicatorSignalContext indicatorSignalContext = new BKResourceChangeIndicatorSignalContext()
            {
                Resource = ParamCardData.GainedResources,
                WorldPosition = gainIndicatorStartPosition
            };
            
            ShowBKResourceChangeIndicatorSignal.Dispatch(indicatorSignalContext);
        }
    }
}
