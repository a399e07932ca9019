/*
 * Simulates a remote-event feed for local play: a Unity component that fires one random fake
 * message about every half second, once both the time since startup and its own schedule allow.
 * Update drives ReceiveRandomMessage, which picks one of fifty fake player ids. A jailed player
 * may only try to leave jail; any other player gets a message kind rolled from a chance table
 * filled in Awake. The message builders share per-player state, the path tile each fake player
 * stands on and whether it is jailed, which the move, leave-jail and fine messages read and
 * update. Connection, registration and oplog members do nothing beyond a log line or a null.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.RemoteEventService
{
    /// <summary>
    /// Works only as an awoken MonoBehaviour: Awake builds the signals and per-player tables, and
    /// Update drives the feed.
    /// </summary>
    public class BKMockRemoteEventService : MonoBehaviour, IBKRemoteEventService
    {
        /// <summary>
        /// Declared for IBKRemoteEventService; no code in this class raises either event.
        /// </summary>
        public event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;
        public event Action MessageDispatchFailedDueToMissingSequenceNumbers;

        private const string LOGGER_PREFIX = "MockRemoteEventService";

        /// <summary>
        /// Every fake message carries this as TargetPublicBoardId, whatever id was passed to
        /// RegisterToBoardEvents.
        /// </summary>
        public const string WILDCARD_BOARD_ID = "MockBoardId";

        /// <summary>
        /// Time.time at or after which Update may fire the next message; moved 0.5 s ahead each
        /// time one fires.
        /// </summary>
        private float _nextCommandTime;

        /// <summary>
        /// Board state kept by the mock; replaced when a build message changes the board, and that
        /// new board is sent as NewBoardState.
        /// </summary>
        private BoardData _boardData = TempServerMockBoardData.GenerateBoardData(20);

        private HashSet<string> _currentPlayerNumsOnBoard;

        /// <summary>
        /// Last path tile for each fake player id; a missing entry means the player starts at tile
        /// 0 on its next move.
        /// </summary>
        private Dictionary<string, byte> _pathTileByPlayerId;

        /// <summary>
        /// Jail flag for each fake player id; a missing key counts as not jailed (see
        /// IsPlayerJailed).
        /// </summary>
        private Dictionary<string, bool> _isInJail;
    
        /// <summary>
        /// Landing action attached to each fake move, drawn with Roll; the ints are the values
        /// ChanceTable receives for each action. EnterJail and DidLeaveThroughAirPort also change
        /// the mover's stored state in ReceiveMockMoveMessage.
        /// </summary>
        private readonly ChanceTable<RealTimeLandingActionType> _moveActionChances = new ChanceTable<RealTimeLandingActionType>(new Dictionary<RealTimeLandingActionType, int>
            {
                { RealTimeLandingActionType.Damage, 3 },
                { RealTimeLandingActionType.Destroy, 5 },
                { RealTimeLandingActionType.DidLeaveThroughAirPort, 1 },
                { RealTimeLandingActionType.EnterJail, 5 },
                { RealTimeLandingActionType.IssueCop, 2 },
                { RealTimeLandingActionType.Occupy, 4 },
                { RealTimeLandingActionType.ReleaseBuilding, 2 },
                { RealTimeLandingActionType.None, 5 }
            });
        
        /// <summary>
        /// Equal values for true and false; used only to decide whether a picked jailed player
        /// leaves jail this tick.
        /// </summary>
        private readonly ChanceTable<bool> _coinToss = new ChanceTable<bool>(new Dictionary<bool, int>
            {
                { true, 1 },
                { false, 1 },
            });

        /// <summary>
        /// Message builders taking the sender id, filled in Awake: moves get 20 against 2, 3 and 2
        /// for build, piggy-bank and carrot-king messages.
        /// </summary>
        private readonly ChanceTable<Action<string>> _messageActionChances = new ChanceTable<Action<string>>();

        // the board the game shows, whose tiles the mock's players walk (their messages are for any board: WILDCARD_BOARD_ID)
        [Inject]
        public IBoardModel BoardModel { get; set; }

        public Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; private set; }

        public Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; private set; }

        public Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; private set; }

        public Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; private set; }

        public Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; private set; }

        public Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; private set; }

        /// <summary>
        /// Signals are created here, not at construction, so they are null until Unity calls Awake
        /// and listeners must be added after that.
        /// </summary>
        protected void Awake()
        {
            // the first events 20 s after the service starts (a new game in the same process, after a logout or a sign-in, starts it again)
            _nextCommandTime = Time.time + 20;
            _messageActionChances.RegisterChance(ReceiveMockBuildMessage, 2);
            _messageActionChances.RegisterChance(ReceiveMockStealPiggyBankMessage, 3);
            _messageActionChances.RegisterChance(ReceiveRemotePlayerStoleCarrotKingMessage, 2);
            _messageActionChances.RegisterChance(ReceiveMockMoveMessage, 20);
        
            RemotePlayerMoved = new Signal<RemotePlayerMoveMessage>();
            BoardOwnerBuiltBuilding = new Signal<OwnerBuiltBuildingMessage>();
            RemotePlayerLeftJail = new Signal<RemotePlayerLeaveJailMessage>();
            RemotePlayerStoleFromPiggyBank = new Signal<RemotePlayerStealPiggyBankMessage>();
            RemotePlayerPaidJailFine = new Signal<RemotePlayerPayJailFineMessage>();
            RemotePlayerStoleCarrotKing = new Signal<RemotePlayerStealCarrotKingMessage>();
        
            _currentPlayerNumsOnBoard = new HashSet<string>();
            _pathTileByPlayerId = new Dictionary<string, byte>();
            _isInJail = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Only logs; the ids are ignored, and messages keep targeting WILDCARD_BOARD_ID.
        /// </summary>
        public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
        {
            JellyLogger.Log("MOCK registered to board " + boardId);
        }

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so ids run from RPID-0 to RPID-49.
        /// Repeats are expected, and they are what let per-player tile and jail state build up.
        /// </summary>
        private string RandomizePlayerId()
        {
            return "RPID-" + UnityEngine.Random.Range(0,50);
        }

        private bool IsPlayerOnBoard(string playerId)
        {
            return _currentPlayerNumsOnBoard.Contains(playerId);
        }

        /// <summary>
        /// Sends at most one message per call. A jailed player never gets a move or another action:
        /// when the coin toss comes up true it leaves jail, otherwise nothing is sent this tick.
        /// </summary>
        private void ReceiveRandomMessage()
        {
            var playerId = RandomizePlayerId();
        
            if (IsPlayerJailed(playerId))
            {
                if (_coinToss.Roll())
                {
                    ReceiveMockLeaveJailMessage(playerId);
                }
                return;
            }

            var action = _messageActionChances.Roll();
            action(playerId);
        }

        /// <summary>
        /// Drawn independently on each call, so one player id can show a different name in every
        /// message it sends.
        /// </summary>
        private string GenerateRandomName()
        {
            var index = UnityEngine.Random.Range(0, 3);
            switch (index)
            {
                case 0: 
                    return "Dana K";
                case 1:
                    return "Eli R";
                case 2:
                    return "Maya L";
                default:
                    return "Omar P";
            }
        }

        /// <summary>
        /// Does nothing: tile and jail state and the message schedule survive a reset.
        /// </summary>
        public void Reset(){}

        /// <summary>
        /// Always null, as the mock tracks no oplog metadata.
        /// </summary>
        public RemotePlayerOplogMetadata LastRemotePlayerOplogMetadata => null;

        /// <summary>
        /// A missing key reads as not jailed, so ids never seen before are free to act.
        /// </summary>
        private bool IsPlayerJailed(string playerId)
        {
            return _isInJail.ContainsKey(playerId) && _isInJail[playerId];
        }
    
        /// <summary>
        /// Sends a theft with zero score change and resource deltas that have no fields set.
        /// </summary>
        private void ReceiveMockStealPiggyBankMessage(string playerId)
        {
            var boardOwnerScoreDelta = 0;
            BKResource senderPlayerResourceDelta = new BKResource
            {
            };

            BKResource targetPlayerResourcesDelta = new BKResource
            {
            };
        
            var message = new RemotePlayerStealPiggyBankMessage
            {
                Player = new BasePlayer
                {
                    Name = GenerateRandomName(), Avatar = (byte)UnityEngine.Random.Range(0, 3)
                },
                SenderPublicPlayerId = playerId,
                BoardOwnerScoreDelta = boardOwnerScoreDelta,
                SenderPlayerResourceDelta = senderPlayerResourceDelta,
                TargetPublicBoardId = WILDCARD_BOARD_ID,
                TargetPlayerResourcesDelta = targetPlayerResourcesDelta
            };
            LogSentMessage(message);
            RemotePlayerStoleFromPiggyBank.Dispatch(message);
        }

        /// <summary>
        /// Clears the jail flag and puts the player back on tile 0, so its next move starts from
        /// the beginning of the path.
        /// </summary>
        private void ReceiveMockLeaveJailMessage(string playerId)
        {
            var boardOwnerScoreDelta = 0;

            var message = new RemotePlayerLeaveJailMessage
            {
                Player = new BasePlayer
                {
                    Name = GenerateRandomName(), Avatar = (byte)UnityEngine.Random.Range(0, 3)
                },
                SenderPublicPlayerId = playerId,
                BoardOwnerScoreDelta = boardOwnerScoreDelta,
                TargetPublicBoardId = WILDCARD_BOARD_ID
            };

            
            _isInJail[playerId] = false;
            _pathTileByPlayerId[playerId] = 0;

            LogSentMessage(message);
            RemotePlayerLeftJail.Dispatch(message);
        }

        /// <summary>
        /// The only builder that sets a resource amount: the target's delta holds 50 keys, and no
        /// score delta is set.
        /// </summary>
        private void ReceiveRemotePlayerStoleCarrotKingMessage(string playerId)
        {
            BKResource targetPlayerResourcesDelta = new BKResource
            {
                Keys = 50
            };

            var basePlayer = new BasePlayer
            {
                Name = GenerateRandomName(), Avatar = (byte)UnityEngine.Random.Range(0, 3)
            };
            
            var message = new RemotePlayerStealCarrotKingMessage()
            {
                SenderPublicPlayerId = playerId,
                Player = basePlayer,
                TargetPlayerResourcesDelta = targetPlayerResourcesDelta,
                TargetPublicBoardId = WILDCARD_BOARD_ID
            };
            
            LogSentMessage(message);
            RemotePlayerStoleCarrotKing.Dispatch(message);
        }

        /// <summary>
        /// Clears the jail flag like the leave-jail builder, but leaves the stored path tile
        /// unchanged.
        /// </summary>
        private void ReceiveMockPayJailFineMessage(string playerId)
        {
            var boardOwnerScoreDelta = 0;

            _isInJail[playerId] = false;

            var message = new RemotePlayerPayJailFineMessage
            {
                Player = new BasePlayer
                {
                    Name = GenerateRandomName(), Avatar = (byte)UnityEngine.Random.Range(0, 3)
                },
                SenderPublicPlayerId = playerId,
                BoardOwnerScoreDelta = boardOwnerScoreDelta,
                TargetPublicBoardId = WILDCARD_BOARD_ID
            };

            LogSentMessage(message);
            RemotePlayerPaidJailFine.Dispatch(message);
        }

        private void ReceiveMockBuildMessage(string playerId)
        {
            // Range(0, 4) yields 0 to 3, so the values 0 and 1, half the draws, also send a
            // changed board.
            var updateBoardData = UnityEngine.Random.Range(0, 4) < 2;

            BoardData newBoardData = null;
            if (updateBoardData)
            {
                // Starts from the board the game currently shows, not from _boardData, and keeps
                // the result as the mock's board.
                _boardData = TempServerMockBoardData.RandomizeSingleBuilding(BoardModel.BoardData);
                newBoardData = _boardData;
            }

            var boardOwnerScoreDelta = UnityEngine.Random.Range(5, 20);
            BKResource senderPlayerResourceDelta = new BKResource
            {
            };

            // The building fields are drawn independently of any board change: level 1 to 3, index
            // 0 to 9, and a score delta of 5 to 19. NewBoardState stays null when no board was
            // changed.
            var attackMessage = new OwnerBuiltBuildingMessage
            {
                NewBuildingData = new BuildingData
                {
                    Level = (byte)UnityEngine.Random.Range(1, 4), OccupiedBy = null, IsDamaged = false, SkinVariation = 1, Type = BuildingType.Regular
                },
                BuildingIndex = (short)UnityEngine.Random.Range(0, 10),
                Player = new BasePlayer
                {
                    Name = GenerateRandomName(), Avatar = (byte)UnityEngine.Random.Range(0, 3)
                },
                TargetPublicBoardId = WILDCARD_BOARD_ID,
                SenderPublicPlayerId = playerId,
                BoardOwnerScoreDelta = boardOwnerScoreDelta,
                SenderPlayerResourceDelta = senderPlayerResourceDelta,
                NewBoardState = newBoardData
            };
        
            LogSentMessage(attackMessage);
            BoardOwnerBuiltBuilding.Dispatch(attackMessage);
        }
    
        /// <summary>
        /// The logged text comes from the message's ToString.
        /// </summary>
        private void LogSentMessage(BaseRemotePlayerMessage message)
        {
            JellyLogger.Log("Sending message: " + message);
        }

        private void ReceiveMockMoveMessage(string playerId)
        {
            // Step count runs from 1 to 9, as the integer upper bound is excluded.
            var stepCount = (byte)UnityEngine.Random.Range(1, 10);
            var actionType = _moveActionChances.Roll();
            var boardOwnerScoreDelta = 0;
            BKResource senderPlayerResourceDelta = new BKResource
            {
            };
        

            // A player seen for the first time, or one that left through the airport, starts at
            // tile 0.
            if (!_pathTileByPlayerId.ContainsKey(playerId)) {
                _pathTileByPlayerId[playerId] = 0;
            }
        
            var message = new RemotePlayerMoveMessage
            {
                Player = new BasePlayer
                {
                    Avatar = (byte)UnityEngine.Random.Range(0, 3), Name = GenerateRandomName(), AvatarSize = 1
                },
                StartTile = (byte)(_pathTileByPlayerId[playerId] % BoardModel.PathTileCount),
                SenderPublicPlayerId = playerId,
                StepCount = stepCount,
                ActionType = actionType,
                NewCopPosition = (byte)UnityEngine.Random.Range(0, 15),
                BoardOwnerScoreDelta = boardOwnerScoreDelta,
                SenderPlayerResourceDelta = senderPlayerResourceDelta,
                TargetPublicBoardId = WILDCARD_BOARD_ID,
            };

            LogSentMessage(message);
            RemotePlayerMoved.Dispatch(message);
        
            // Updated only after dispatch, from message.StartTile, wrapping around the path: with
            // 20 path tiles, start 17 and 5 steps give (17 + 5) % 20 = 2.
            _pathTileByPlayerId[playerId] = (byte)((message.StartTile + stepCount) % BoardModel.PathTileCount);

            if (actionType == RealTimeLandingActionType.DidLeaveThroughAirPort)
            {
                // Dropping the entry sends the player back to tile 0 on its next move.
                _pathTileByPlayerId.Remove(playerId);
            }
            
            if (actionType == RealTimeLandingActionType.EnterJail)
            {
                // From now on ReceiveRandomMessage only coin-tosses this player out of jail until
                // its flag is cleared.
                _isInJail[playerId] = true;
            }
        }

        private void Update()
        {
            // Requires both Time.time past 20 s and the per-message schedule; each firing
            // schedules the next one 0.5 s later, so at most one message fires per frame.
            if (Time.time > 20 && Time.time >= _nextCommandTime)
            {
                _nextCommandTime = Time.time + 0.5f;
                ReceiveRandomMessage();
            }
        }

        /// <summary>
        /// No-op: the mock sends messages from Update whether or not Connect or Disconnect is
        /// called.
        /// </summary>
        public void Connect()
        {
        }

        public void Disconnect()
        {
        }
    }
}
