/*
 * Base for instant queue actions. ExecuteOnce runs on whichever of OnExecute or ApplyFinalState is
 * called first, and later calls do nothing. IsExecuting stays false.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public abstract class BasicImmediateQueueAction : BaseQueueAction
    {
        private bool _processed;

        protected BasicImmediateQueueAction(IQueuedActionService queuedActionService) : base(queuedActionService)
        {
        }

        #region IQueueAction

        public sealed override void OnExecute(RemotePlayerView remotePlayerView)
        {
            InternalProcessOnce(remotePlayerView);
        }

        public sealed override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            InternalProcessOnce(remotePlayerView);
        }

        #endregion

        protected abstract void ExecuteOnce(RemotePlayerView remotePlayerView);


        private void InternalProcessOnce(RemotePlayerView remotePlayerView)
        {
            if (_processed)
                return;

            ExecuteOnce(remotePlayerView);
            // Set after ExecuteOnce, so if ExecuteOnce throws, a later call runs it again.
            _processed = true;
        }
    }
}
