/*
 * Holds one mock-server player's whole state (profile, metadata, board, quests, gatcha offers,
 * attack and friends data) and stores it as JSON in PlayerPrefs under a key built from the save
 * id. GetPlayerData answers from a static in-memory cache, falls back to the stored JSON, and
 * otherwise builds a default tutorial player. SavePlayerData writes the cached object back, and
 * ClearPlayerData drops both the cached and the stored copy. Replacing the board through
 * SetBoardData keeps the train station and vending machine tile indices in step with it.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Gatcha;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Shop;
using BoardKings.Twitter;
using Newtonsoft.Json;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public class MockServerPlayerData
	{
		/// <summary>
		/// Maps in-app purchase transaction ids to the bundle each one granted. As a public field
		/// it is serialized with the rest of the player.
		/// </summary>
		public Dictionary<string, ItemsBundle> IapTransactionIdsToBundles = new Dictionary<string, ItemsBundle>();

		/// <summary>
		/// GetPlayerStorageKey fills the player id in here, so save id "3" is stored under
		/// "SavedPlayer3".
		/// </summary>
		private const string PLAYER_ID_FORMAT = "SavedPlayer{0}";

		public string PlayerSaveKey;

		public PlayerData PlayerData;

		public PlayerMetaData PlayerMetaData;

		public BoardData BoardData;

		public MinglePlayer AttackPlayerData;

		public BoardData AttackPlayerBoardData;

		public List<RemotePathTileData> CurrentMingleTileDistribution;

		public List<BuildingUpgradeData> CurrentQuests;

		public int CompletedQuests;

		public int MingleBoardDistributionSeed;

		/// <summary>
		/// Set by CalculateTrainsStationIndex. It stays 0 when no tile matches, which reads the
		/// same as a match on tile 0.
		/// </summary>
		public byte TrainStationIndex;

		public byte VendingMachineIndex;

		public byte CopsOnBoardAmount;

		public int JailEscaspeTrowCount;

		/// <summary>
		/// Static and private, so Json.NET does not save it with a player. It only seeds
		/// TwitterPopupMode for each default player that is built.
		/// </summary>
		private static TwitterPopupModeType _twitterPopupMode = TwitterPopupModeType.OnLogin;

		public List<GatchaData> CurrentGatchas;

		public bool JustLandedOnGatcha;

		public MinglePlayer CarrotKingPlayer;

		public int RollsToUnlockSteal;

		public int MaxEnergy;

		public List<int> LocalStickerPackTiles = new List<int>();

		public List<int> LocalMissionQuestTiles = new List<int>();

		public MockServerFriendsData FriendsData;

		// the town hall's level-up perks that wait for the player's choice (selectperk)
		public UpgradePerkPopupData PendingPerks;

		// the terms of use's version that the player agreed to (settermsofuse); the login asks again for any other
		public string AgreedTermsOfUseVersion;

		/// <summary>
		/// Process-wide cache keyed by save id, created on first GetPlayerData. Callers get the
		/// cached instance itself, so their changes show in later lookups even before anything is
		/// saved.
		/// </summary>
		private static Dictionary<string, MockServerPlayerData> _savedPlayers;

		/// <summary>
		/// Nothing reaches PlayerPrefs until this runs; it serializes the whole object under the
		/// key for PlayerSaveKey.
		/// </summary>
		public void SavePlayerData()
		{
			WritePlayerDataToDisk(this);
		}

		/// <summary>
		/// Recomputes both tile indices from the new board; assigning BoardData directly would
		/// leave them pointing at the old layout.
		/// </summary>
		public void SetBoardData(BoardData newBoard)
		{
			BoardData = newBoard;
			CalculateTrainsStationIndex();
			CalculateVendingMachineIndex();
		}

		/// <summary>
		/// Walks the tiles in order and keeps the index of the first whose linked building is an
		/// Airport. If tiles 0 and 1 link to other types and tile 2 to an Airport, the index is 2.
		/// A LinkedBuildingIndex outside Buildings throws.
		/// </summary>
		public void CalculateTrainsStationIndex()
		{
			TrainStationIndex = 0;
			foreach (PathTileData tile in BoardData.Tiles)
			{
				BuildingData buildingData = BoardData.Buildings[tile.LinkedBuildingIndex];
				if (buildingData.Type == BuildingType.Airport)
				{
					TrainStationIndex = (byte)BoardData.Tiles.IndexOf(tile);
					break;
				}
			}
		}

		/// <summary>
		/// Same scan as CalculateTrainsStationIndex, but it matches the Gatcha building type.
		/// </summary>
		public void CalculateVendingMachineIndex()
		{
			VendingMachineIndex = 0;
			foreach (PathTileData tile in BoardData.Tiles)
			{
				BuildingData buildingData = BoardData.Buildings[tile.LinkedBuildingIndex];
				if (buildingData.Type == BuildingType.Gatcha)
				{
					VendingMachineIndex = (byte)BoardData.Tiles.IndexOf(tile);
					break;
				}
			}
		}

		/// <summary>
		/// Looks in the cache first, then in stored JSON, then uses defaultData, and finally builds
		/// a fresh default. Whichever is found is cached under playerSaveId, but a default player
		/// is not written to PlayerPrefs until SavePlayerData runs.
		/// </summary>
		public static MockServerPlayerData GetPlayerData(string playerSaveId, MockServerPlayerData defaultData = null)
		{
			if (_savedPlayers == null)
			{
				_savedPlayers = new Dictionary<string, MockServerPlayerData>();
			}
			MockServerPlayerData value = null;
			if (!_savedPlayers.TryGetValue(playerSaveId, out value))
			{
				string text = PlayerPrefs.GetString(GetPlayerStorageKey(playerSaveId));
				if (!string.IsNullOrEmpty(text))
				{
					value = JsonConvert.DeserializeObject<MockServerPlayerData>(text);
				}
				else
				{
					if (defaultData == null)
					{
						defaultData = BuildDefaultPlayerData();
					}
					value = defaultData;
				}
				// Makes the save key match the id it was looked up under, whatever the stored JSON
				// held.
				value.PlayerSaveKey = playerSaveId;
				_savedPlayers[playerSaveId] = value;
			}
			return value;
		}

		/// <summary>
		/// Removes both copies, so the next GetPlayerData for this id produces a default player
		/// again.
		/// </summary>
		public static void ClearPlayerData(string playerId)
		{
			if (_savedPlayers != null)
			{
				_savedPlayers.Remove(playerId);
			}
			string playerStorageKey = GetPlayerStorageKey(playerId);
			PlayerPrefs.DeleteKey(playerStorageKey);
		}

		private static void WritePlayerDataToDisk(MockServerPlayerData playerToSave)
		{
			PlayerPrefs.SetString(GetPlayerStorageKey(playerToSave.PlayerSaveKey), JsonConvert.SerializeObject(playerToSave));
		}

		private static string GetPlayerStorageKey(string playerId)
		{
			return string.Format(PLAYER_ID_FORMAT, playerId);
		}

		/// <summary>
		/// Builds a fresh tutorial player with fixed resources, avatars and dice. It starts special
		/// and dependency buildings at level 1, then adds quests, gatcha offers, a steal-unlock
		/// countdown from the default login settings and a random opponent.
		/// </summary>
		private static MockServerPlayerData BuildDefaultPlayerData()
		{
			LoginSettingsData defaultLoginSettings = MockLoginSettings.GetDefaultLoginSettings();
			PlayerData playerData = new PlayerData
			{
				Avatar = 0,
				FacebookId = "ckajncsjkasjkcnajksnscjknas",
				Name = "Dana R",
				Resources = new Economy.BKResource
				{
					Cash = 0L,
					Energy = 50,
					Keys = 200L,
					PremiumCurrency = 2000
				},
				Score = 0,
				LastReceivedEnergyTimestamp = Timing.TimestampUtil.GetCurrentTimestampInTicks(),
				CurrentTile = 0,
				SessionToken = Guid.NewGuid().ToString(),
				IsInJail = false,
				PublicPlayerId = "default_mock_player",
				IsOnTutorial = true,
				MaxEnergy = 50,
				VideosLeft = 2,
				AvatarSize = (byte)AvatarSizeType.Small,
				LastReceivedVideoTimestamp = Timing.TimestampUtil.GetCurrentTimestampInTicks() - 10
			};
			PlayerMetaData playerMetaData = new PlayerMetaData
			{
				AvailableAvatars = new List<AvatarData>
				{
					new AvatarData
					{
						AvatarId = 0
					},
					new AvatarData
					{
						AvatarId = 1
					},
					new AvatarData
					{
						AvatarId = 4
					},
					new AvatarData
					{
						AvatarId = 12
					},
					new AvatarData
					{
						AvatarId = 13
					}
				},
				AvailableBoardSkins = new List<int> { 0 },
				AvailableDice = new List<int> { 10, 11 },
				CurrentDice = 11,
				IsPushEnabled = true,
				TwitterPopupMode = _twitterPopupMode
			};
			BoardData boardData = TempServerMockBoardData.GenerateBoardData();
			foreach (BuildingData building in boardData.Buildings)
			{
				if (building.Type.IsSpecial() || building.Type.IsDependency())
				{
					building.Level = 1;
				}
			}
			MockServerPlayerData mockServerPlayerData = new MockServerPlayerData
			{
				PlayerData = playerData,
				PlayerMetaData = playerMetaData
			};
			mockServerPlayerData.MaxEnergy = playerData.MaxEnergy;
			// Goes through SetBoardData so the tile indices are set before the quest generator
			// receives the player.
			mockServerPlayerData.SetBoardData(boardData);
			MockQuestGenerator.CreateMockQuestForMockPlayer(mockServerPlayerData);
			mockServerPlayerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas();
			mockServerPlayerData.RollsToUnlockSteal = defaultLoginSettings.RollsToUnlockCarrotKingMinigame;
			mockServerPlayerData.CarrotKingPlayer = MockRandomPlayerGenerator.GenerateMinglePlayer();
			return mockServerPlayerData;
		}
	}
}
