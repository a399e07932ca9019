/*
 * Queued action that dispatches its resource delta once through the service's
 * ModifyCurrentBoardOwnerResourcesSignal, at execution or at final-state application, whichever
 * comes first.
 */
using BoardKings.Economy;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class BoardOwnerResourceChangeQueueAction : BasicImmediateQueueAction
    {
        private readonly BKResource _resourceDelta;

        public BoardOwnerResourceChangeQueueAction(IQueuedActionService queuedActionService, BKResource resourceDelta) : base(queuedActionService)
        {
            _resourceDelta = resourceDelta;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            QueuedActionService.ModifyCurrentBoardOwnerResourcesSignal.Dispatch(_resourceDelta);
        }
    }
}
