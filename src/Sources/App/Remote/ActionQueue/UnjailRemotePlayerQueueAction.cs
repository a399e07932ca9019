/*
 * Releases a remote player from jail. Executing plays the hide animation and stays in progress
 * until the animation calls back or more than 2 units of execution time have passed.
 * ApplyFinalState hides the jail instantly and disposes the remote player view.
 */
namespace BoardKings.Player.Remote.ActionQueue
{
    public class UnjailRemotePlayerQueueAction : BaseQueueAction
    {
        private const float ANIMATION_TIMEOUT = 2f;

        private bool _isExecuting;

        public UnjailRemotePlayerQueueAction(IQueuedActionService queuedActionService) : base(queuedActionService)
        {
        }

        #region IQueueAction

        public override bool IsExecuting { get { return _isExecuting; } }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            _isExecuting = true;
            remotePlayerView.HideJail(OnAnimationEnd);
        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            // Disposes the view after hiding the jail, so the view is not usable after the final
            // state.
            remotePlayerView.HideJailInstant();
            remotePlayerView.Dispose();
        }

        public override void Update(RemotePlayerView remotePlayerView, float elapsedExecutionTime)
        {
            base.Update(remotePlayerView, elapsedExecutionTime);

            // Clears IsExecuting even if the HideJail callback never arrives.
            if (elapsedExecutionTime > ANIMATION_TIMEOUT)
                OnAnimationEnd();
        }

        #endregion

        private void OnAnimationEnd()
        {
            _isExecuting = false;
        }
    }
}
