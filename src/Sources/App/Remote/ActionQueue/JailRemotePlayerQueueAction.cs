/*
 * Sends a remote player to jail on the tile of their last step. Entering the queue puts a police
 * car on that tile. Executing starts the jail view and stays in progress until the view calls
 * back. On the player's own board, executing also shows a cops indicator. ApplyFinalState removes
 * the car, calls ShowJail with true and no callback, and ends execution.
 */
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using UnityEngine;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class JailRemotePlayerQueueAction : BaseQueueAction
    {
        /// <summary>
        /// Scale handed to the resource change indicator. It is twice the value 1.
        /// </summary>
        private const float POLICE_LANDING_INDICATOR_SCALE = 2f;

        private bool _isExecuting;
        private readonly PlayerStepMoveData _lastStepData;


        public JailRemotePlayerQueueAction(IQueuedActionService queuedActionService, PlayerStepMoveData lastStepData) : base(queuedActionService)
        {
            _lastStepData = lastStepData;
        }

        #region IQueueAction

        public override bool IsExecuting { get { return _isExecuting; } }

        public override void OnEnterQueue(RemotePlayerView remotePlayerView)
        {
            base.OnEnterQueue(remotePlayerView);

            // Runs at enqueue time, so the car shows on the tile before the jail animation starts.
            EnsurePoliceCarOnTile(_lastStepData.PathTileIndex);
        }

        public override void OnExecute(RemotePlayerView remotePlayerView)
        {
            _isExecuting = true;

            // IsExecuting stays true until MarkExeutionComplete is called back. There is no
            // timeout here.
            remotePlayerView.ShowJail(false, MarkExeutionComplete);

            // Only on the player's own board: shows -1 cops at the jailed player's step position.
            if (QueuedActionService.BoardModel.IsOwnBoard)
            {
                var resourceChangeContext = new ResourceChangeIndicatorSignalContext
                                                {
                                                    ResourceType = ResourceChangeType.Cops,
                                                    ResourceAmount = -1,
                                                    WorldPosition = _lastStepData.WorldPosition,
                                                    Scale = POLICE_LANDING_INDICATOR_SCALE
                                                };
                QueuedActionService.ShowResourceChangeIndicatorSignal.Dispatch(resourceChangeContext);
            }
        }

        public override void ApplyFinalState(RemotePlayerView remotePlayerView)
        {
            // The car placed in OnEnterQueue is removed only here.
            RemovePoliceCarFromTile(_lastStepData.PathTileIndex);
            remotePlayerView.ShowJail(true, null);
            _isExecuting = false;
        }

        #endregion

        private void RemovePoliceCarFromTile(int tileIndex)
        {
            QueuedActionService.BoardModel.PathTiles[tileIndex].PathTile.HasCop = false;
            QueuedActionService.RefreshPoliceCarsSignal.Dispatch();
        }

        private void EnsurePoliceCarOnTile(int tileIndex)
        {
            QueuedActionService.BoardModel.PathTiles[tileIndex].PathTile.HasCop = true;
            QueuedActionService.RefreshPoliceCarsSignal.Dispatch();
        }

        private void MarkExeutionComplete()
        {
            _isExecuting = false;
        }
    }
}
