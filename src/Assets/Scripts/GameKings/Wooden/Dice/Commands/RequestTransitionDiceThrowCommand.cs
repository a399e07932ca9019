/*
 * Asks the transition sequence service for a dice throw and reports the outcome as a status. The
 * status is PlayerMoving when the service accepts the request and Cancelled when it refuses.
 */
using BoardKings.Dice.Signals;
using BoardKings.LayoutTransition;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class RequestTransitionDiceThrowCommand : Command
    {

        #region Setup
        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }

        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        
        #endregion

        #region Execute

        public override void Execute()
        {          
            // The service's boolean answer is the only thing checked before the status is chosen.
            if (TransitionSequenceService.RequestDiceThrow()) 
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.PlayerMoving);
            }
            else 
            {
                ThrowDiceStatusSignal.Dispatch(ThrowDiceStatusType.Cancelled);
            }
        }
        #endregion
    }
}
