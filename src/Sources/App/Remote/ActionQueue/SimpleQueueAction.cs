/*
 * Wraps a delegate so it can be queued. The delegate runs once, at execution or at final-state
 * application. A null delegate is rejected at construction with NotSupportedException.
 */
using System;
using MideRel.Logs;

namespace BoardKings.Player.Remote.ActionQueue
{
    public class SimpleQueueAction : BasicImmediateQueueAction
    {
        private readonly Action _action;

        public SimpleQueueAction(Action toExecute) : base(null)
        {
            if (toExecute == null)
                throw new NotSupportedException("Cannot queue a null action.");

            _action = toExecute;
        }

        protected override void ExecuteOnce(RemotePlayerView remotePlayerView)
        {
            _action();
        }
    }
}
