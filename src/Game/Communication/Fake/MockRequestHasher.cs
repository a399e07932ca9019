/*
 * Builds hashes of the client's state and attaches them to outgoing mock server requests. On every
 * FillHashes call, resources, quests and, on a board that is not the player's own, remote tiles
 * are turned into delimited strings. Each string is then hashed with HashingUtils.HashString. The
 * player position is copied once the player model is initialized. The board hash is one-shot:
 * VerifyBoardHashOnNextRequest captures it, and the next FillHashes sends it and clears it.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Quests;
using MideRel.Logs;

namespace BoardKings.Game.Communication.Fake
{
	public class MockRequestHasher : IMockRequestHasher
	{
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IQuestModel QuestModel { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		private string _boardHashToVerify;

		public MockRequestHasher()
		{
		}

		public void VerifyBoardHashOnNextRequest()
		{
			// The hash is taken now rather than at send time, so it reflects the board as it was
			// at this call; null board data leaves nothing to send.
			_boardHashToVerify = GetBoardHash();
		}

		public void FillHashes(MockBaseServerRequest request)
		{
			if (request == null)
			{
				return;
			}

			if (_boardHashToVerify != null)
			{
				BKLoggingService.Log("Request Hasher: Sending board hash " + _boardHashToVerify);
				request.BoardHash = _boardHashToVerify;
				// Clearing limits the board hash to one request; later calls leave
				// request.BoardHash untouched until this is armed again.
				_boardHashToVerify = null;
			}

			request.ResourcesHash = GetResourcesHash();
			request.QuestsHash = GetQuestsHash();
			// On the player's own board, RemoteTilesHash is left as the request already had it.
			if (!BoardModel.IsOwnBoard)
			{
				request.RemoteTilesHash = GetRemoteTilesHash();
			}

			if (PlayerModel.IsInitialized)
			{
				request.PlayerPosition = PlayerModel.CurrentOnBoardIndex;
			}
		}
		
		private string GetBoardDataHash(BoardData boardData)
		{
			if (boardData == null)
			{
				return null;
			}

			string str = boardData.GetDataString();
			return HashingUtils.HashString(str);
		}

		private string GetRemoteTilesHash()
		{
			// A null list gives a null hash, but an empty list hashes the empty string, so the
			// server can tell the two apart.
			IList<RemotePathTileData> remoteTiles = BoardModel.CurrenMingleTileTypeDistribution;
			if (remoteTiles == null)
			{
				return null;
			}

			string dataString = string.Empty;
			// Entries are joined in list order, so the same tiles in a different order hash
			// differently; a tile of type T linked to building 2 adds "&T,2&".
			foreach (RemotePathTileData remoteTileData in remoteTiles)
			{
				dataString += GetRemoteTileString(remoteTileData);
			}

			return HashingUtils.HashString(dataString);
		}

		private string GetQuestsHash()
		{
			if (!QuestModel.HasQuestData)
			{
				return null;
			}

			string dataString = string.Empty;
			// The hash depends on the iteration order of the upgrade data.
			foreach (BuildingUpgradeData upgradeData in QuestModel.IterateBuildingUpgradeData())
			{
				dataString += GetQuestString(upgradeData);
			}

			return HashingUtils.HashString(dataString);
		}

		private string GetResourcesHash()
		{
			if (PlayerModel == null || !PlayerModel.IsInitialized)
			{
				return null;
			}

			BKResource resources = PlayerModel.GetPlayerResourcesClone();
			string dataString = GetBKResourcesString(resources);

			return HashingUtils.HashString(dataString);
		}

		private string GetBoardHash()
		{
			return GetBoardDataHash(BoardModel.BoardData);
		}

		private static string GetRemoteTileString(RemotePathTileData remoteTileData)
		{
			return string.Format("&{0},{1}&", remoteTileData.Type, remoteTileData.LinkedBuildingIndex);
		}

		private string GetBuildingDataString(BuildingData buildingData)
		{
			if (buildingData == null)
			{
				return null;
			}

			// string.Format renders a null OccupiedBy as nothing, so an unoccupied building gives
			// an empty field between two commas.
			return string.Format("#{0},{1},{2},{3},{4}#",
				buildingData.IsDamaged, buildingData.Level, GetBasePlayerString(buildingData.OccupiedBy),
				buildingData.SkinVariation, buildingData.Type);
		}

		private object GetBasePlayerString(BasePlayer player)
		{
			if (player == null)
			{
				return null;
			}

			return string.Format("[{0},{1},{2},{3}]", player.Name, player.Avatar, player.FacebookId, player.Score);
		}

		private string GetQuestString(BuildingUpgradeData quest)
		{
			if (quest == null)
			{
				return null;
			}

			return string.Format(
				"${0},{1},{2}$",
				quest.BuildingIndexToUpgrade,
				
				quest.BuildingIndexToUpgrade,
				GetBKResourcesString(quest.Price));
		}

		private string GetBKResourcesString(BKResource resource)
		{
			// Field order is fixed: cash 100, keys 2, energy 5 and premium 0 give "[100,2,5,0]".
			return string.Format("[{0},{1},{2},{3}]", resource.Cash, resource.Keys, resource.Energy, resource.PremiumCurrency);
		}
	}
}
