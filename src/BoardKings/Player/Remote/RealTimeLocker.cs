/*
 * Keeps an ordered set of real-time locks taken by players. Each RequestLock borrows a fresh token
 * from QueueTokenManager and maps it to the requesting player, so the same player can hold several
 * locks. The current locker is the player whose token the manager reports as next to return, and
 * only that player can Unlock. The lock timer restarts whenever the lock passes to the next
 * holder, and AllLocksCleared fires when no borrowed tokens remain.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Player.Remote
{
    using BoardKings.Utils.Tokens;
    using RealTimeLockToken = String;
    using RealTimeLockPlayerId = String;

    public class RealTimeLockManager
    {
        private const string LOGGER_PREFIX = "RealTimeLockManager";

        private readonly QueueTokenManager _pauseActionQueueTokens = new QueueTokenManager();
        private readonly Dictionary<RealTimeLockToken, RealTimeLockPlayerId> _playerIdByLockToken = new Dictionary<RealTimeLockToken, RealTimeLockPlayerId>();

        /// <summary>
        /// Time.time at which the current holder got the lock. It is set by the first lock and
        /// reset on each hand-over in Unlock.
        /// </summary>
        private float _currentHolderLockTime;

        public event Action AllLocksCleared;

        public void RequestLock(string playerId)
        {
            // Only the first lock starts the timer. Later requests wait behind the current holder,
            // so the timer is not reset.
            if (!IsLocked)
            {
                _currentHolderLockTime = Time.time;
            }

            string lockToken = _pauseActionQueueTokens.GetToken();
            _playerIdByLockToken[lockToken] = playerId;

            JellyLogger.Log("RealTimeLocker: " + playerId + " locked" + " (" + lockToken + ")", LogLevelType.Log);


        }

        public bool IsCurrentLocker(string playerId)
        {
            return playerId == FindCurrentLocker();
        }

        public bool IsLocked
        {
            get
            {
                return _pauseActionQueueTokens.BorrowedTokenCount > 0;
            }
        }

        public float CurrentLockDuration()
        {
            if (!IsLocked)
                return Time.time;

            return Time.time - _currentHolderLockTime;
        }

        public void ForceCurrentLockRelease()
        {
            if (!IsLocked)
            {
                JellyLogger.Log("RealTimeLocker: Cannot force unlock when there are no current lock tokens", LogLevelType.Error);
                return;
            }

            string currentLocker = FindCurrentLocker();
            // Borrowed tokens with no mapped next-to-return token leave the state inconsistent, so
            // this throws instead of guessing a holder.
            if (String.IsNullOrEmpty(currentLocker))
                throw new InvalidOperationException("RealTimeLocker: Cannot locate current locker");

            JellyLogger.Log("RealTimeLocker: Forcing unlock: " + currentLocker, LogLevelType.Warn);
            Unlock(currentLocker);
        }

        public bool Unlock(string playerId)
        {
            if (String.IsNullOrEmpty(playerId))
                throw new NotSupportedException("RealTimeLocker: PlayerId cannot be null");

            if (!IsLocked)
                return false;

            if (!IsCurrentLocker(playerId))
            {
                JellyLogger.Log("RealTimeLocker: Player not allowed to unlock the queue: " + playerId, LogLevelType.Error);
                return false;
            }

            // Read before the token is returned, because the hand-over below resets the timer.
            float currentDuration = CurrentLockDuration();

            // A player holding several tokens matches only the one that is next to return.
            string currentLockToken = FindCurrentLockToken(playerId);

            if (String.IsNullOrEmpty(currentLockToken))
            {
                JellyLogger.Log("RealTimeLocker: Player not allowed to unlock the queue, token mismatch: " + playerId, LogLevelType.Error);
                return false;
            }

            _pauseActionQueueTokens.ReturnToken(currentLockToken);
            _playerIdByLockToken.Remove(currentLockToken);

            JellyLogger.Log("RealTimeLocker: " + playerId + " Unlocked after " + currentDuration + " seconds (" + currentLockToken + ")", LogLevelType.Log);
            
            // For example, A locks at t=10, B locks at 12, and A unlocks at 15. B's duration then
            // counts from 15, not 12.
            if (IsLocked)
            {
                _currentHolderLockTime = Time.time;
            }
            else
            {
                // Raised only when the last borrowed token is returned.
                AllLocksCleared.SafeInvoke();
            }

            return true;
        }




        /// <summary>
        /// Requires both the player id and next-to-return status to match. Scans the whole map.
        /// </summary>
        private RealTimeLockToken FindCurrentLockToken(string playerId)
        {
            foreach (KeyValuePair<RealTimeLockToken, RealTimeLockPlayerId> pair in _playerIdByLockToken)
            {
                var playerLockToken = pair.Key;

                if (pair.Value == playerId && _pauseActionQueueTokens.IsNextTokenToReturn(playerLockToken))
                    return playerLockToken;
            }

            return null;
        }

        /// <summary>
        /// Returns null when no mapped token is next to return, including when nothing is locked.
        /// </summary>
        private RealTimeLockPlayerId FindCurrentLocker()
        {
            foreach (var pair in _playerIdByLockToken)
            {
                var playerId = pair.Value;
                var playerLockKey = pair.Key;

                if (_pauseActionQueueTokens.IsNextTokenToReturn(playerLockKey))
                    return playerId;
            }

            return null;
        }
    }
}
