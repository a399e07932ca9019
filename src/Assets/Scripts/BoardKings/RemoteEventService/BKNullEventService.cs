/*
 * Stands in for the remote event service with no behaviour: it satisfies IBKRemoteEventService but
 * never dispatches, connects or raises anything. The constructor creates every signal so callers
 * can add listeners without null checks, though none will fire. Connection, registration and Reset
 * are empty, oplog metadata is always null, and the timestamp and sequence properties only hold
 * what callers set.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Messages.Players;
using strange.extensions.signal.impl;

namespace BoardKings.RemoteEventService
{
    public class BKNullEventService : IBKRemoteEventService
    {
        public event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;
        public event Action MessageDispatchFailedDueToMissingSequenceNumbers;

        public long LastMessageUnixTimestamp { get; set; }

        public int LastMessageSeq { get; set; }

        public Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; private set; }

        public Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; private set; }

        public Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; private set; }

        public Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; private set; }

        public Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; private set; }

        public Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; private set; }

        /// <summary>
        /// Unlike the mock, the signals exist from construction, so listeners may be added straight
        /// away.
        /// </summary>
        public BKNullEventService()
        {
            RemotePlayerMoved = new Signal<RemotePlayerMoveMessage>();
            BoardOwnerBuiltBuilding = new Signal<OwnerBuiltBuildingMessage>();
            RemotePlayerLeftJail = new Signal<RemotePlayerLeaveJailMessage>();
            RemotePlayerStoleFromPiggyBank = new Signal<RemotePlayerStealPiggyBankMessage>();
            RemotePlayerPaidJailFine = new Signal<RemotePlayerPayJailFineMessage>();
            RemotePlayerStoleCarrotKing = new Signal<RemotePlayerStealCarrotKingMessage>();
        }
      
        public void RegisterToBoardEvents(string publicPlayerId, string privatePlayerId, string boardId)
        {
        }

        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Always null; callers must handle missing metadata.
        /// </summary>
        public RemotePlayerOplogMetadata LastRemotePlayerOplogMetadata => null;
    }
}
