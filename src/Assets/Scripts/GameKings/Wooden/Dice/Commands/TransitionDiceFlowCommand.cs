/*
 * Fills in the overridable steps of BaseDiceFlowCommand for a transition throw. These steps show
 * the thrown dice, pass the response and the inherited move promise to the move signal, apply the
 * resources earned on the final step, and announce that the flow has ended. Every step reads the
 * same injected TransitionThrowDiceResponse.
 */
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.LayoutTransition.Data;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Types;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;

namespace BoardKings.Dice.Commands
{
    public class TransitionDiceFlowCommand : BaseDiceFlowCommand
    {
        /// <summary>
        /// Seconds to hold back a resource change whose Keys value is above zero.
        /// </summary>
        private const float COINS_DELAY = 2.5f;
        #region Dependencies

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }
        
        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; private set; }
        
        [Inject]
        public TransitionMovePlayerSignal MovePlayerSignal { get; private set; }

        [Inject]
        public TransitionMovePlayerFinishedSignal TransitionMovePlayerFinishedSignal { get; private set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }

        [Inject]
        public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IBKEventService BKEventService { get; private set; }
        #endregion


        #region BaseDiceFlow

        protected override void ShowDice()
        {
            ShowDiceThrowSignal.Dispatch(ParamThrowDiceResponse.DiceResults);
        }

        protected override void MovePlayer() 
        {
            MovePlayerSignal.Dispatch(ParamThrowDiceResponse, _movePlayerPromise);
        }

        protected override void OnPlayerFinishedMove()
        {
            TransitionMovePlayerFinishedSignal.Dispatch();

            // A missing MoveData or an empty step list means there are no resources to apply. The
            // finished signal has already gone out by this point.
            if(ParamThrowDiceResponse.MoveData == null || ParamThrowDiceResponse.MoveData.Steps.IsNullOrEmpty())
            {
                return;
            }
            var lastStep = ParamThrowDiceResponse.MoveData.Steps.GetLast();
            // Only the last step's ResourcesEarned is applied. When its Keys value is above zero,
            // the change is deferred by COINS_DELAY (2.5 s) through the delayed dispatcher.
            // Otherwise it is applied immediately.
            if(lastStep.ResourcesEarned.Keys > 0)
            {
                DelayedDispatcher.Dispatch(() => ResourcesModel.ModifyResources(lastStep.ResourcesEarned), COINS_DELAY);
            }
            else
            {
                ResourcesModel.ModifyResources(lastStep.ResourcesEarned);
            }
        }

        protected override void FlowEnded()
        {
            DiceFlowEndedSignal.Dispatch(ParamThrowDiceResponse.DiceResults);
            BKEventService.PublishEvent(BKEventType.Landed);
            // The ended signal and the Landed event go out before the base class's own end
            // handling runs.
            base.FlowEnded();
        }

        #endregion
    }
}
