/*
 * Remote event service for a board. RegisterToBoardEvents takes public and private player ids and
 * a board id, Connect and Disconnect manage the link, and Reset is a separate call. Remote moves,
 * owner builds, jail exits, fine payments and thefts arrive as typed signals. Separate events
 * report oplog metadata changes and dispatch failures caused by missing sequence numbers.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.RemoteEventService.Messages.Players;
using strange.extensions.signal.impl;

namespace BoardKings.RemoteEventService
{
	public interface IBKRemoteEventService
	{
		event Action<RemotePlayerOplogMetadata> RemotePlayerOplogMetadataChanged;

		event Action MessageDispatchFailedDueToMissingSequenceNumbers;

		Signal<RemotePlayerMoveMessage> RemotePlayerMoved { get; }

		Signal<OwnerBuiltBuildingMessage> BoardOwnerBuiltBuilding { get; }

		Signal<RemotePlayerLeaveJailMessage> RemotePlayerLeftJail { get; }

		Signal<RemotePlayerPayJailFineMessage> RemotePlayerPaidJailFine { get; }

		Signal<RemotePlayerStealCarrotKingMessage> RemotePlayerStoleCarrotKing { get; }

		Signal<RemotePlayerStealPiggyBankMessage> RemotePlayerStoleFromPiggyBank { get; }

		void RegisterToBoardEvents( string playerPublicId, string playerPrivateId, string boardId );

		void Connect();

		void Disconnect();

		void Reset();

		RemotePlayerOplogMetadata LastRemotePlayerOplogMetadata { get; }
	}
}
