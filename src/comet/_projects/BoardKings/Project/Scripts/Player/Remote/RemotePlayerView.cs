/*
 * Drives one remote player's board view through a FIFO of queued actions, run one at a time from
 * Unity's Update. Each frame, if no action is executing, the previous one has its final state
 * applied and the next is dequeued and started unless the queue is paused; otherwise the running
 * action is ticked with its elapsed time. The owning RemotePlayerCollectionView sets the pause
 * flag and receives this view's lock and release requests by public id. OnRegister and OnRemove
 * bind and unbind a pooled instance to a player, and the avatar is borrowed from a provider and
 * handed back through PoolAvatar.
 */
using System.Collections.Generic;
using BoardKings.Avatars;
using BoardKings.Player.Base;
using BoardKings.Player.Remote.ActionQueue;
using BoardKings.Player.Remote.Signals;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Player.Remote
{
    public class RemotePlayerView : BasePlayerView
    {
        private const string INSPECTOR_OBJECT_NAME_TEMPLATE = "RemotePlayer({0})";

        #region Action queue fields

        /// <summary>
        /// Pending actions in arrival order; OnEnterQueue runs when an action is added, OnExecute
        /// only when it is dequeued.
        /// </summary>
        private Queue<IQueueAction> _actionQueue = new Queue<IQueueAction>();
        /// <summary>
        /// Last dequeued action; it stays set after it stops executing until
        /// FinalizeLastProcessedQueueAction applies its final state and clears it.
        /// </summary>
        private IQueueAction _currentQueueAction;
        /// <summary>
        /// Time.time when the current action started; Update passes Time.time minus this, e.g.
        /// started at 10.0 and now 10.5 gives 0.5.
        /// </summary>
        private float _lastQueueActionExecutionTime;

        #endregion

        public string PublicId { get; private set; }

        public RemotePlayerCollectionView ManagingRemotePlayerCollectionView { get; private set; }

        public void OnRegister(string publicId, RemotePlayerCollectionView managingView)
        {
            // Renaming the GameObject lets pooled instances be told apart by player in the
            // hierarchy.
            name = string.Format(INSPECTOR_OBJECT_NAME_TEMPLATE, publicId);

            PublicId = publicId;
            ManagingRemotePlayerCollectionView = managingView;
        }

        public void OnRemove()
        {
            // Resets identity so a pooled instance carries nothing from its previous player; jail
            // display and pending actions are cleared too.
            name = string.Format(INSPECTOR_OBJECT_NAME_TEMPLATE, "<UNASSIGNED>");

            PublicId = null;
            ManagingRemotePlayerCollectionView = null;
            HideJailInstant();
            ClearActionQueue();
        }

        public void Dispose()
        {
            // Needs a registered view: after OnRemove the owner reference is null, so this call
            // would throw.
            ManagingRemotePlayerCollectionView.DisposeRemotePlayerImmediately(PublicId);
        }

        public void ApplySelfPoolingAvatar(IAvatarsResourceProvider avatarResourceProvider, int avatarId, byte avatarType, byte avatarSize)
        {
            // Raw bytes are cast straight to the enums with no range check.
            AvatarType avatarTypeEnum = (AvatarType) avatarType;
            AvatarSizeType avatarSizeEnum = (AvatarSizeType) avatarSize;

            var prefab = avatarResourceProvider.GetAvatar(avatarId, avatarTypeEnum, avatarSizeEnum, false);
            // A missing prefab aborts before anything is applied or the return callback is
            // registered.
            if(prefab == null)
                throw new System.NotSupportedException($"Avatar { avatarId } returns a null object when GetAvatar is called");

            ApplyAvatar(prefab);

            // AddOnce registers the callback for a single dispatch, so RevertSelfPoolingAvatar
            // hands this avatar back to the provider under the same id.
            PoolAvatar.AddOnce(gameObject => avatarResourceProvider.ReturnAvatar(avatarId, gameObject));
        }

        public void RevertSelfPoolingAvatar()
        {
            // Dispatching with the current avatar model fires the return callback registered in
            // ApplySelfPoolingAvatar.
            PoolAvatar.Dispatch(AvatarModel);
        }

        /// <summary>
        /// Only stops new actions from being dequeued; an action already executing keeps getting
        /// Update calls.
        /// </summary>
        public bool IsActionQueuePaused { get; private set; }

        public void PauseActionQueue()
        {
            IsActionQueuePaused = true;
        }

        public void ResumeActionQueue()
        {
            IsActionQueuePaused = false;
        }

        public void QueueAction(IQueueAction toQueue)
        {
            _actionQueue.Enqueue(toQueue);
            toQueue.OnEnterQueue(this);
        }

        public void ClearActionQueue()
        {
            _actionQueue.Clear();
            _currentQueueAction = null;
        }

        /// <summary>
        /// Applies each pending action's final state in order without executing it; the current
        /// action, if any, is left untouched.
        /// </summary>
        public void SnapStateToEndOfQueue()
        {
            while (_actionQueue.Count > 0)
            {
                var action = _actionQueue.Dequeue();
                action.ApplyFinalState(this);
            }
        }

        /// <summary>
        /// Advances at most one step and ignores the pause flag: a current action is finalised;
        /// otherwise the next one is started and at once finalised, so OnExecute still runs before
        /// ApplyFinalState.
        /// </summary>
        public void SnapNextQueueAction()
        {
            if (_currentQueueAction != null)
            {
                FinalizeLastProcessedQueueAction();
            }
            else if (_actionQueue.Count > 0)
            {
                ProcessNextQueueAction();
                FinalizeLastProcessedQueueAction();
            }
        }

        public void RequestGlobalQueueLock()
        {
            ManagingRemotePlayerCollectionView.RequestQueueLock(PublicId);
        }

        public void RequestGlobalQueueRelease()
        {
            ManagingRemotePlayerCollectionView.RequestQueueRelease(PublicId);
        }

        public int ActionQueueSize
        {
            get { return _actionQueue.Count; }
        }

        #region Unity callbacks

        /// <summary>
        /// Once per frame: advances the queue when idle, otherwise ticks the running action.
        /// </summary>
        private void Update()
        {
            if (IsQueueActionExecuting == false)
            {
                AttemptAdvanceActionQueue();
            }
            else
            {
                _currentQueueAction.Update(this, Time.time - _lastQueueActionExecutionTime);
            }
        }

        #endregion

        #region Queue action state machine

        /// <summary>
        /// False both when nothing is dequeued and when the current action reports it has stopped,
        /// so Update finalises it on the next idle frame.
        /// </summary>
        private bool IsQueueActionExecuting { get { return _currentQueueAction != null && _currentQueueAction.IsExecuting; } }

        private void AttemptAdvanceActionQueue()
        {
            // Finalising comes first, even while paused, so a finished action's final state lands
            // before the next one starts.
            FinalizeLastProcessedQueueAction();

            if (_actionQueue.Count > 0 && IsActionQueuePaused == false)
            {
                ProcessNextQueueAction();
            }
        }

        private void FinalizeLastProcessedQueueAction()
        {
            if (_currentQueueAction != null)
            {
                _currentQueueAction.ApplyFinalState(this);
                _currentQueueAction = null;
            }
        }

        private void ProcessNextQueueAction()
        {
            // Queue.Dequeue throws on an empty queue; both callers check Count first.
            _currentQueueAction = _actionQueue.Dequeue();
            JellyLogger.Log(ToString() + ": Processing next queue action: " + _currentQueueAction.GetType(), LogLevelType.Log);

            // Timestamp is taken before OnExecute so the elapsed time starts at execution.
            _lastQueueActionExecutionTime = Time.time;
            _currentQueueAction.OnExecute(this);
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            return string.Format("[RemotePlayerView(PublicId={0})]", PublicId);
        }
        #endregion
    }
}
