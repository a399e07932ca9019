/*
 * Publishes TrainToRemoteTransitionFinished through the injected event service when executed,
 * marking the end of the train-to-remote-board transition.
 */
using BoardKings.Services;
using BoardKings.Types;
using strange.extensions.command.impl;

namespace BoardKings.TrainSystem.Commands
{
    public class TrainSequenceFinallyArrivedRemoteBoardCommand : Command
    {
        [Inject]
        public IBKEventService BKEventService {get; private set;}

        public override void Execute()
        {
            BKEventService.PublishEvent(BKEventType.TrainToRemoteTransitionFinished);
        }
    }
}
