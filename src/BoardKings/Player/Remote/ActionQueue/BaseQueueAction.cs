/*
 * Base for actions queued against a remote player view. Every hook is a no-op, and IsExecuting
 * reports false, so subclasses override only the steps they need.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public abstract class BaseQueueAction : IQueueAction
    {
        /// <summary>
        /// May be null: AttackPiggyQueueAction and SimpleQueueAction pass null.
        /// </summary>
        protected readonly IQueuedActionService QueuedActionService;

        protected BaseQueueAction(IQueuedActionService queuedActionService)
        {
            QueuedActionService = queuedActionService;
        }

        #region IQueueAction

        public virtual bool IsExecuting { get { return false; } }

        public virtual void OnEnterQueue(RemotePlayerView remotePlayerView) { }

        public virtual void OnExecute(RemotePlayerView remotePlayerView) { }

        public virtual void ApplyFinalState(RemotePlayerView remotePlayerView) { }

        public virtual void Update(RemotePlayerView remotePlayerView, float elapsedExecutionTime) { }

        #endregion
    }
}
