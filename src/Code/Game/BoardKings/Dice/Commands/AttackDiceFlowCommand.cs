/*
 * Supplies the attack-specific steps of a dice flow built on BaseDiceFlowCommand: showing the
 * thrown dice, moving the player, applying the server's attack-throw response once the move
 * finishes, and announcing the end of the flow. After a move, a response that carries the owned
 * board state takes the player home, either freeing them from jail or starting the train ride
 * back; otherwise the jail fine is recorded and the attack move is marked finished. Travel
 * analytics are counted before any of these changes.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.TrainSystem.Signals;

namespace BoardKings.Dice.Commands {
    public class AttackDiceFlowCommand : BaseDiceFlowCommand {
        public AttackDiceFlowCommand() {
        }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }

        [Inject]
        public AttackMovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public AttackMovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

        [Inject]
        public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; private set; }

        [Inject]
        public UnJailPlayerSignal UnJailPlayerSignal { get; set; }

        /// <summary>
        /// The server response this command was run with; every step reads its dice results,
        /// positions and states from it.
        /// </summary>
        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseThrowDice { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; set; }

        protected override void ShowDice() {
            ShowDiceThrowSignal.Dispatch(ParamServerResponseThrowDice.DiceResults);
        }

        protected override void MovePlayer() {
            // A jailed player does not move: the move promise is dispatched at once so the flow
            // continues without a move animation.
            if (PlayerModel.IsInJail) {
                _movePlayerPromise.Dispatch();
            }
            else {
                MovePlayerSignal.Dispatch(ParamServerResponseThrowDice, _movePlayerPromise);
            }
        }

        protected override void OnPlayerFinishedMove() {
            // Runs before the jail flag is changed below, so a jail roll is counted by the state
            // the player had when throwing.
            ReportTravelAnalytics();

            if (ParamServerResponseThrowDice.OwnedBoardState != null) {
                // Captured before IsInJail is cleared, because it picks between the unjail signal
                // and the train sequence.
                bool wasInJailBefore = PlayerModel.IsInJail;
                PlayerModel.ModifyResources(ParamServerResponseThrowDice.GainedResources);
                PlayerModel.IsInJail = false;

                if (wasInJailBefore) {
                    // The unjail path passes a copied list of building upgrade data from the quest
                    // model, while the train path passes the response's quest list.
                    UnJailPlayerSignal.Dispatch(ParamServerResponseThrowDice.OwnedBoardState, QuestModel.CopyBuildingUpgradeData().ToList());
                } else {
                    StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(ParamServerResponseThrowDice.OwnedBoardState, ParamServerResponseThrowDice.QuestList);
                }
            }
            else {
                // No owned board state means the player stays: the jail fine from the response is
                // stored and listeners get the finished move.
                PlayerModel.JailFine = ParamServerResponseThrowDice.JailFine;
                MovePlayerFinishedSignal.Dispatch(ParamServerResponseThrowDice);
            }

            PlayerDataChangedSignal.Dispatch();
            // Position is only updated when not in jail. Example: after the owned-board branch
            // IsInJail is false, so the new position from the response is always applied and a
            // hard move is signalled.
            if (!PlayerModel.IsInJail) {
                PlayerModel.CurrentOnBoardIndex = ParamServerResponseThrowDice.NewPosition;
                PlayerHardMovedSignal.Dispatch();
            }
        }

        protected override void FlowEnded() {
            // The end signal goes out before the base class finishes the flow.
            AttackDiceFlowEndedSignal.Dispatch(ParamServerResponseThrowDice.DiceResults);
            base.FlowEnded();
        }

        void ReportTravelAnalytics() {
            // Counts nothing outside travel; during travel every roll counts once, and jail rolls
            // are counted a second time as jail rolls.
            if (!BKAnalyticsManager.IsInTravel) {
                return;
            }

            BKAnalyticsManager.TravelStatistics.IncrementRolls();
            if (PlayerModel.IsInJail) {
                BKAnalyticsManager.TravelStatistics.IncrementJailRolls();
            }
        }
    }
}
