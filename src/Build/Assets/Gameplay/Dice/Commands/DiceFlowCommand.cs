/*
 * Plays a normal dice turn from a server dice-throw response. It locks the player's resources for
 * the duration and shows the thrown dice unless the move is diceless. It then hands the response
 * to the move handler and, after the move, writes the server's position and resources into the
 * player model and unlocks. When the flow ends it announces the end, and if the response carries a
 * card it starts the card flow and reports the card to analytics.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Cards.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class DiceFlowCommand : BaseDiceFlowCommand
    {
        private string _actionToken;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public ILandingQuestManager LandingQuestManager { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        [Inject]
        public MovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; private set; }

        [Inject]
        public StartCardFlowSignal StartCardFlowSignal { get; set; }

        [Inject]
        public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }

        protected override void FlowStarted()
        {
            // The token returned here goes to the move handler and must be given back through
            // UnlockModelResources after the move.
            _actionToken = PlayerModel.LockResources();

            LandingQuestManager.UpdateLandingQuest(ParamServerResponseDiceThrow.LandingQuest);
        }

        protected override void ShowDice()
        {
            // A diceless move skips the throw animation and resolves the show promise at once, so
            // MovePlayer runs immediately.
            if (ParamServerResponseDiceThrow.IsDicelessMove)
            {
                _showDicePromise.Dispatch();
            }
            else
            {
                ShowDiceThrowSignal.Dispatch(ParamServerResponseDiceThrow.DiceResults);
            }
        }

        protected override void MovePlayer()
        {
            // The move handler receives _movePlayerPromise, and resolving it is what triggers
            // PlayerFinishedMove and FlowEnded.
            MovePlayerSignal.Dispatch(ParamServerResponseDiceThrow, _actionToken, _movePlayerPromise);
        }

        protected override void OnPlayerFinishedMove()
        {
            // Resources are written before unlocking, and the finished signal goes out last, once
            // the model holds the server values.
            ApplyResponseToPlayerModel();
            UnlockModelResources();
            MovePlayerFinishedSignal.Dispatch(ParamServerResponseDiceThrow);
        }

        private void ApplyResponseToPlayerModel()
        {
            PlayerModel.CurrentOnBoardIndex = ParamServerResponseDiceThrow.NewPosition;
            // PlayerHardMovedSignal follows the position write so its listeners read the new
            // index.
            PlayerHardMovedSignal.Dispatch();

            PlayerModel.Cash = ParamServerResponseDiceThrow.CurrentResources.Cash;
            PlayerModel.Keys = ParamServerResponseDiceThrow.CurrentResources.Keys;
            PlayerModel.PremiumCurrency = ParamServerResponseDiceThrow.CurrentResources.PremiumCurrency;
            PlayerModel.JailFinesReceived = ParamServerResponseDiceThrow.AvailableJailFine;

            // A single change notification is sent after all resource fields are set.
            PlayerDataChangedSignal.Dispatch();
        }

        protected override void FlowEnded()
        {
            DiceFlowEndedSignal.Dispatch(ParamServerResponseDiceThrow.DiceResults);
            // base.FlowEnded releases the command, and the card flow still starts afterwards from
            // this same call.
            base.FlowEnded();

            if (ParamServerResponseDiceThrow.Card != null)
            {
                StartCardFlowSignal.Dispatch(ParamServerResponseDiceThrow);
                ReportAnalyticsForCard();
            }
        }

        private void ReportAnalyticsForCard()
        {
            var animationCardEvent = new BKAnalyticsEventCard(ParamServerResponseDiceThrow.Card);
            BKAnalyticsManager.SendSessionEvent(animationCardEvent);
        }

        private void UnlockModelResources()
        {
            PlayerModel.UnlockResources(_actionToken);
            // The token is cleared after use and stays null until the next FlowStarted.
            _actionToken = null;
        }
    }
}
