/*
 * Keeps one pooled RemotePlayerView per player id, creating it on registration or on a first
 * queued move and returning it to the pool on disposal. The views' action queues are coordinated
 * through a RealTimeLockManager: while a player holds the lock every other view is paused, and any
 * change to the lock or to the set of views recomputes pausing for all of them. Update
 * force-releases a lock held past the timeout. The snap methods fast-forward all queues to their
 * final state, optionally first stepping lock holders in lock order, then replace the lock manager
 * with a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Avatars;
using BoardKings.Inventory;
using BoardKings.Path;
using BoardKings.Player.Base;
using BoardKings.Player.Remote.ActionQueue;
using BoardKings.Themes;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Player.Remote
{
    public class RemotePlayerCollectionView : View
    {
        /// <summary>
        /// Lock duration above which Update force-releases the current lock.
        /// </summary>
        private const float QUEUE_LOCK_TIMEOUT_DURATION = 4f;
        /// <summary>
        /// Cap on lock-order snapping passes; since the check is "greater than" after incrementing,
        /// up to 21 passes run before breaking.
        /// </summary>
        private const float QUEUE_SNAPPING_MAX_ITERATIONS_TO_UNLOCK_BY_ORDER = 20f;

        #region Events

        public event Action<string, RemotePlayerView> PlayerViewCreated;

        public event Action<string, RemotePlayerView> DisposingPlayerView;

        /// <summary>
        /// Re-raised from the current lock manager; the handler is moved across whenever the
        /// manager is replaced.
        /// </summary>
        public event Action AllLocksCleared;

        public event Action<BasePlayerView> SteppedOnAnotherAvatar;

        #endregion

        #region Fields

        [SerializeField]
        private RemotePlayerView _remotePlayerViewPrefab;

        /// <summary>
        /// Live views keyed by player id; the same ids identify lock holders.
        /// </summary>
        private Dictionary<string, RemotePlayerView> _remotePlayerViewsById;
        private FastPool _remotePlayerViewPool;
        private RealTimeLockManager _realTimeLockManager;

        private MideRel.Logs.IJellyLogger _logger;

        /// <summary>
        /// Remembered so views created later start with the same visibility.
        /// </summary>
        private bool _showRemotePlayers = true;

        #endregion

        #region Public methods

        public void Initialize(MideRel.Logs.IJellyLogger logger)
        {
            _logger = logger;
        }

        public void RegisterRemotePlayer(string playerId,
                                         PlayerPositionData positionData,
                                         IAvatarsResourceProvider avatarResourceProvider,
                                         int avatarId,
                                         byte avatarType,
                                         byte avatarSize,
                                         IPathTileStackManager pathTileStackManager,
                                         IThemeAssetsProvider themeAssetsProvider,
                                         IInventoryData inventoryData)
        {
            // If the avatar's theme isn't available locally, the avatar is swapped for the first
            // common idol of the local fallback theme.
            int iconAvatarThemeId = inventoryData.GetAvatarTheme(avatarId).ThemeId;
            if (!themeAssetsProvider.IsThemeAvailable(iconAvatarThemeId))
            {
                avatarId = inventoryData.GetThemeData(themeAssetsProvider.GetLocalFallbackThemeId()).CommonIdolz.First().Id;
            }

            RemotePlayerView remotePlayerView;
            // An existing view is reused with only a warning; its position and avatar are then set
            // again.
            var remotePlayerViewAdded = GetOrCreateRemotePlayerView(playerId, out remotePlayerView);
            if (!remotePlayerViewAdded)
            {
                _logger.Log($"Warning: remote player joined board, but their view already existed. Player num: {playerId}", MideRel.Logs.LogLevelType.Warn);
            }

            remotePlayerView.SetupPositionOnTile(positionData.PathTileIndex, positionData.WorldPosition, positionData.FacingDirection, pathTileStackManager);
            remotePlayerView.ApplySelfPoolingAvatar(avatarResourceProvider, avatarId, avatarType, avatarSize);

            // Forwards the view's step-on-avatar events through SteppedOnAnotherAvatar;
            // DisposeRemotePlayerView removes this listener.
            remotePlayerView.SteppedOnAnotherAvatarSignal.AddListener(OnPlayerSteppedOnAnotherPlayer);
        }

        public void RequestQueueLock(string lockerPlayerId)
        {
            // Lock state changes first, then every view's pause flag is recomputed from it.
            _realTimeLockManager.RequestLock(lockerPlayerId);

            RefreshQueuePausingForAllViews();
        }

        public void RequestQueueRelease(string lockingPlayerId)
        {
            _realTimeLockManager.Unlock(lockingPlayerId);

            RefreshQueuePausingForAllViews();
        }

        /// <summary>
        /// Pauses everyone except the current lock holder; with no lock held nobody is paused.
        /// </summary>
        private bool ShouldLockQueueForPlayer(string playerId)
        {
            return _realTimeLockManager.IsLocked && !_realTimeLockManager.IsCurrentLocker(playerId);
        }

        private void RefreshQueuePausingForAllViews()
        {
            foreach (var kvp in _remotePlayerViewsById)
            {
                string playerId = kvp.Key;
                RemotePlayerView remotePlayerView = kvp.Value;

                if (ShouldLockQueueForPlayer(playerId))
                {
                    remotePlayerView.PauseActionQueue();
                }
                else
                {
                    remotePlayerView.ResumeActionQueue();
                }
            }
        }

        /// <summary>
        /// Unknown ids log a warning and return instead of throwing.
        /// </summary>
        public void DisposeRemotePlayerImmediately(string playerId)
        {
            if (!_remotePlayerViewsById.ContainsKey(playerId))
            {
                _logger.Log("Warning: Request to dispose non existant remote player", MideRel.Logs.LogLevelType.Warn);
                return;
            }

            DisposeRemotePlayerView(playerId);
        }

        public void QueueMoveRemotePlayer(IQueuedActionService queuedActionService,
                                          string playerId,
                                          TileMovementContext tileMovementContext,
                                          PlayerPositionData positionData,
                                          IAvatarsResourceProvider avatarResourceProvider,
                                          int avatarId,
                                          byte avatarType,
                                          byte avatarSize,
                                          IPathTileStackManager pathTileStackManager,
                                          IThemeAssetsProvider themeAssetsProvider,
                                          IInventoryData inventoryData)
        {
            // An unknown player is registered on the fly so the move has a view to queue on.
            if (!IsRegistered(playerId))
            {
                RegisterRemotePlayer(playerId,
                                     positionData,
                                     avatarResourceProvider,
                                     avatarId,
                                     avatarType,
                                     avatarSize,
                                     pathTileStackManager,
                                     themeAssetsProvider,
                                     inventoryData);
            }

            RemotePlayerView remotePlayerView = GetRemotePlayerView(playerId);
            // Wraps the movement context in a MoveQueueAction that the view's queue will execute.
            var queueAction = new MoveQueueAction(queuedActionService, tileMovementContext);
            remotePlayerView.QueueAction(queueAction);

            if (tileMovementContext == null)
            {
                throw new InvalidOperationException("Got null move data when moving remote player");
            }
        }

        public void DisposeAll()
        {
            // Keys are copied because DisposeRemotePlayerView removes entries while the loop runs.
            var remotePlayerIds = new List<string>(_remotePlayerViewsById.Keys);
            foreach (var remotePlayerId in remotePlayerIds)
            {
                DisposeRemotePlayerView(remotePlayerId);
            }

            // Replacing the manager drops every lock; the AllLocksCleared handler moves to the new
            // instance so it stays subscribed once.
            _realTimeLockManager.AllLocksCleared -= OnAllLocksCleared;
            _realTimeLockManager = new RealTimeLockManager();
            _realTimeLockManager.AllLocksCleared += OnAllLocksCleared;
        }

        public void QueueAction(string playerId, IQueueAction queueAction)
        {
            // Unlike QueueMoveRemotePlayer, unknown players are not registered; the action is
            // dropped with a warning.
            if (!RemotePlayerViewExists(playerId))
            {
                _logger.Log("Queuing actions for non-existant players is not supported", MideRel.Logs.LogLevelType.Warn);
                return;
            }

            RemotePlayerView remotePlayerView = GetRemotePlayerView(playerId);
            remotePlayerView.QueueAction(queueAction);
        }

        public void SnapAllPlayerViewsToFinalState()
        {
            // Values are copied so the loop does not enumerate the live dictionary while views are
            // snapped.
            var viewsToSnap = new List<RemotePlayerView>(_remotePlayerViewsById.Values);
            foreach (var remotePlayerView in viewsToSnap)
            {
                remotePlayerView.SnapStateToEndOfQueue();
            }

            // A fresh manager holds no lock, so the refresh below resumes every view's queue.
            _realTimeLockManager.AllLocksCleared -= OnAllLocksCleared;
            _realTimeLockManager = new RealTimeLockManager();
            _realTimeLockManager.AllLocksCleared += OnAllLocksCleared;
            RefreshQueuePausingForAllViews();
        }

        /// <summary>
        /// Each pass advances only the current lock holder by one step; the loop ends early only if
        /// snapping those actions changes the lock state, otherwise it stops at the cap.
        /// </summary>
        public void SnapAllPlayerViewsToFinalStateByLockOrder()
        {
            int iterationCounter = 0;
            var viewsToSnap = new List<RemotePlayerView>(_remotePlayerViewsById.Values);
            while (_realTimeLockManager.IsLocked)
            {
                foreach (var remotePlayerView in viewsToSnap)
                {
                    if (_realTimeLockManager.IsCurrentLocker(remotePlayerView.PublicId))
                    {
                        remotePlayerView.SnapNextQueueAction();
                    }
                }

                iterationCounter++;
                if (iterationCounter > QUEUE_SNAPPING_MAX_ITERATIONS_TO_UNLOCK_BY_ORDER)
                {
                    break;
                }
            }

            // Whatever remains, including other players' queues, is then applied directly and the
            // lock manager reset.
            SnapAllPlayerViewsToFinalState();
        }

        public void SetPlayerJailedImmediate(string remotePlayerId)
        {
            var remotePlayerView = GetRemotePlayerView(remotePlayerId);
            // The dictionary indexer throws KeyNotFoundException for an unregistered id.
            remotePlayerView.ShowJail(true, null);
        }

        protected override void Awake()
        {
            base.Awake();

            _remotePlayerViewsById = new Dictionary<string, RemotePlayerView>();
            // Pool built from the serialized prefab; every view comes from it and returns to it.
            _remotePlayerViewPool = new FastPool(_remotePlayerViewPrefab.gameObject);

            _realTimeLockManager = new RealTimeLockManager();
            _realTimeLockManager.AllLocksCleared += OnAllLocksCleared;
        }

        protected override void OnDestroy()
        {
            _realTimeLockManager.AllLocksCleared -= OnAllLocksCleared;
            base.OnDestroy();
        }

        private void OnAllLocksCleared()
        {
            AllLocksCleared.SafeInvoke();
        }

        #endregion

        public void SetRemotePlayerVisibility(bool isVisible)
        {
            _showRemotePlayers = isVisible;
            foreach (RemotePlayerView remotePlayer in _remotePlayerViewsById.Values)
            {
                remotePlayer.ShowHide(_showRemotePlayers);
            }
        }

        private bool RemotePlayerViewExists(string playerId)
        {
            return _remotePlayerViewsById.ContainsKey(playerId);
        }

        private RemotePlayerView GetRemotePlayerView(string playerId)
        {
            return _remotePlayerViewsById[playerId];
        }

        private bool IsRegistered(string playerId)
        {
            return _remotePlayerViewsById.ContainsKey(playerId);
        }

        private bool GetOrCreateRemotePlayerView(string playerId, out RemotePlayerView remotePlayerView)
        {
            bool viewCreated = false;
            // Only a newly created view is set up, pausing refreshed and PlayerViewCreated raised;
            // true is returned in that case alone.
            if (!_remotePlayerViewsById.TryGetValue(playerId, out remotePlayerView))
            {
                remotePlayerView = _remotePlayerViewPool.FastInstantiate<RemotePlayerView>(this.transform);
                // The view gets its id and owner before it is added to the map or announced.
                remotePlayerView.OnRegister(playerId, this);
                remotePlayerView.ShowHide(_showRemotePlayers);

                _remotePlayerViewsById.Add(playerId, remotePlayerView);
                viewCreated = true;

                // Refreshing here pauses the new view at once if another player holds the lock.
                RefreshQueuePausingForAllViews();
                PlayerViewCreated.SafeInvoke(playerId, remotePlayerView);
            }

            return viewCreated;
        }

        private void DisposeRemotePlayerView(string playerId)
        {
            if (!_remotePlayerViewsById.ContainsKey(playerId))
            {
                _logger.Log($"Request to dispose non-existant remote player number: {playerId}", MideRel.Logs.LogLevelType.Warn);
                return;
            }

            RemotePlayerView rpView = _remotePlayerViewsById[playerId];

            // Runs before the avatar is reverted and the instance is pooled, so it leaves with no
            // id, owner or pending actions.
            rpView.OnRemove();
            rpView.RevertSelfPoolingAvatar();
            rpView.ClearActionQueue();
            rpView.DetachFromBoard();
            rpView.SteppedOnAnotherAvatarSignal.RemoveListener(OnPlayerSteppedOnAnotherPlayer);

            _remotePlayerViewsById.Remove(playerId);
            // Raised after the entry is removed but before the instance goes back to the pool, so
            // handlers still receive the view.
            DisposingPlayerView.SafeInvoke(playerId, rpView);
            _remotePlayerViewPool.FastDestroy(rpView);
        }

        private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView)
        {
            SteppedOnAnotherAvatar.SafeInvoke(basePlayerView);
        }

        private void Update()
        {
            // Checked each frame; a holder that keeps the lock past the timeout loses it and all
            // queues are re-evaluated.
            bool lockIsAboutToTimeout = _realTimeLockManager.IsLocked && (_realTimeLockManager.CurrentLockDuration() > QUEUE_LOCK_TIMEOUT_DURATION);
            if (lockIsAboutToTimeout)
            {
                _realTimeLockManager.ForceCurrentLockRelease();
                RefreshQueuePausingForAllViews();
            }
        }
    }
}
