using BoardKings.RemoteEventService.Messages.Data;

namespace BoardKings.Player.Remote.ActionQueue
{
    /// <summary>
    /// Moves a remote player along a recorded path. A long queue (6 or more actions) snaps the
    /// player straight to the last step. A shorter queue animates the move and stays executing
    /// until the view calls back. ApplyFinalState snaps unconditionally, whether or not the
    /// animation started or finished.
    /// </summary>
    public class MoveQueueAction : BaseQueueAction
    {


        private const int SPEED_UP_MIN_QUEUE_SIZE_THRESHOLD = 10;
        private const int SNAP_MIN_QUEUE_SIZE_THRESHOLD = 6;
        
        private const float REGULAR_MOVE_SPEED = 1f;
        private const float SPEED_UP_MOVE_SPEED = 0.5f;

        private bool _isExecuting;
        private readonly RealTimeLandingActionType _landingActionType;
        private readonly TileMovementContext _movementContext;



        public MoveQueueAction(IQueuedActionService queuedActionService, TileMovementContext movementContext) : base(queuedActionService)
        {
            _movementContext = movementContext;
        }

        public override bool IsExecuting { get { return _isExecuting; } }

        #region IQueueAction

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
        }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            // For example, with a queue size of 7 the player snaps, and with 4 the move is
            // animated.
            bool snap = remotePlayerView.ActionQueueSize >= SNAP_MIN_QUEUE_SIZE_THRESHOLD;
            bool speedUp = !snap && remotePlayerView.ActionQueueSize >= SPEED_UP_MIN_QUEUE_SIZE_THRESHOLD;

            if (snap)
            {
                Snap(remotePlayerView);
            }
            else
            {
                MarkExecutionStarted();

                float moveSpeed = speedUp ? SPEED_UP_MOVE_SPEED : REGULAR_MOVE_SPEED;
                // MarkExecutionFinished is passed as the completion callback, so IsExecuting
                // clears when the view finishes moving.
                remotePlayerView.SimpleMovePlayerOnPositions(_movementContext, moveSpeed, MarkExecutionFinished);
            }

        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            Snap(remotePlayerView);
        }

        

        #endregion

        private void MarkExecutionStarted()
        {
            _isExecuting = true;
        }

        private void MarkExecutionFinished()
        {
            _isExecuting = false;
        }

        private void Snap(RemotePlayerView remotePlayerView)
        {
            PlayerMoveData playerMoveData = _movementContext.PlayerMoveData;
            // Requires at least one step. Uses the last step's tile, world position and the final
            // facing direction.
            PlayerStepMoveData stepData = playerMoveData.Steps[playerMoveData.Steps.Count - 1];

            remotePlayerView.SetupPositionOnTile(stepData.PathTileIndex, stepData.WorldPosition, playerMoveData.FinalFacingDirection, QueuedActionService.PathTileStackManager);
            MarkExecutionFinished();
        }
    }
}
