/*
 * Queued action that dispatches its score delta once through ModifyCurrentBoardOwnerScoreSignal,
 * at execution or at final-state application, whichever comes first.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public class BoardOwnerScoreChangeQueueAction : BasicImmediateQueueAction
    {
        private readonly int _scoreDelta;

        public BoardOwnerScoreChangeQueueAction(IQueuedActionService queuedActionService, int scoreDelta) : base(queuedActionService)
        {
            _scoreDelta = scoreDelta;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            QueuedActionService.ModifyCurrentBoardOwnerScoreSignal.Dispatch(_scoreDelta);
        }
    }
}
