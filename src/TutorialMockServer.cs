/*
 * Answers tutorial-phase game requests with prebuilt baked responses, and falls back to the
 * ordinary mock server once that sequence is finished. Initialize must run before anything else.
 * It picks the cash or no-cash sequence by feature flag, snapshots player and board data, and
 * stores the start index and the real login response. MockLogin then builds or reloads the
 * tutorial player under a fixed save id and fast-forwards the sequence to the start index. Each
 * game-request override routes through PerformBakedOperation, which advances the shared sequence,
 * so the order of requests must match the baked order. Energy recalculation is held off until the
 * sequence reports done.
 */
using BoardKings.Commands.Interfaces;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Police.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Timing;
using MideRel.Utils;
using System;
using System.Collections.Generic;

using MiniGamesResponseGenerator = BoardKings.MiniGames.PiggyBank.Communication.ServerObjects.ServerResponsePiggyBankMiniGame;
using MiniGamesRequestGenerator = BoardKings.MiniGames.PiggyBank.Communication.ServerObjects.ServerRequestPiggyBankMiniGame;
using BoardKings.Game.Session;

namespace BoardKings.Tutorial.Server
{
	public class TutorialMockServer : MockServer
	{
		/// <summary>
		/// Save key returned by GetDefaultPlayerSaveId, so every load and save of the tutorial
		/// player goes through this one slot.
		/// </summary>
		private const string DEFAULT_PLAYER_ID = "tutorial_player";

		/// <summary>
		/// Null until Initialize; every override and RecalculatePlayerEnergy dereferences it.
		/// </summary>
		private BakedResponsesSequence _responsesSequence;

		/// <summary>
		/// Pack index handed to GetSequenceTo at login; a value of 0 or below pre-runs nothing.
		/// </summary>
		private int _targetStartPackIndex;

		/// <summary>
		/// Set by MockLogin and reloaded from storage by every PerformBakedOperation call.
		/// </summary>
		private MockServerPlayerData _playerInTutorial;

		/// <summary>
		/// Mutated in place by GenerateTutorialPlayer and then becomes the tutorial player's
		/// PlayerData.
		/// </summary>
		private PlayerData _externalPlayerData;

		/// <summary>
		/// Only building 15's skin variation is read from this board.
		/// </summary>
		private BoardData _extenalBoardData;

		private TutorialServerContext _tutorialServerContext;

		/// <summary>
		/// Source of the vending machine settings and tutorial idolz in the mock login; it must be
		/// non-null by the time MockLogin runs.
		/// </summary>
		private ServerResponseLogin _realLoginResponse;

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public ITutorialModel TutorialModel { get; private set; }

		[Inject]
		public BoardKings.Game.FeatureFlags.IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		public int TargetStartPackIndex { get; set; }

		public void Initialize(int startSequenceId, BoardData loginBoardData, ServerResponseLogin realLoginResponse)
		{
			if (FeatureFlagsModel.NoCash)
			{
				_responsesSequence = TutorialResponsesGenerator.GenerateNoCashTutorialSequence();
			}
			else
			{
				_responsesSequence = TutorialResponsesGenerator.GenerateCashTutorialSequence();
			}
			_tutorialServerContext = new TutorialServerContext
			{
				TutorialModel = TutorialModel,
				FeatureFlagsModel = FeatureFlagsModel
			};
			_externalPlayerData = PlayerModel.GetPlayerDataClone();
			_extenalBoardData = loginBoardData.Clone();
			_targetStartPackIndex = startSequenceId;
			_realLoginResponse = realLoginResponse;
		}

		public override ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData)
		{
			// The saved tutorial player is cleared only on this instance's first login; later
			// logins reload the stored player. GenerateTutorialPlayer is still evaluated as an
			// argument on every call, so _externalPlayerData is reset each time.
			if (_playerInTutorial == null)
			{
				MockServerPlayerData.ClearPlayerData(GetDefaultPlayerSaveId());
			}
			_playerInTutorial = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId(), GenerateTutorialPlayer());
			// The Facebook id from the request is written before saving, so it persists with the
			// player.
			_playerInTutorial.PlayerData.FacebookId = requestLoginData.FBID;
			_playerInTutorial.SavePlayerData();
			// Runs after the save, so skipped steps act on the freshly stored player.
			PreRunSequenceToStart();
			LoginSettingsData loginSettingsData = GetLoginSettingsData();
			// Login settings come from the mock, but these two fields are copied from the real
			// server's login response.
			loginSettingsData.VendingMachineSettings = _realLoginResponse.CurrentSettings.VendingMachineSettings;
			loginSettingsData.TutorialAvailableIdolz = _realLoginResponse.CurrentSettings.TutorialAvailableIdolz;
			// Jail-related remote board fields are filled only when the player is jailed.
			// PlayersInTutorial and CurrentPremiumShop require SessionModel.LastLoginResponse to
			// be set.
			return new ServerResponseLogin
			{
				Result = ServerResponseStatusType.OK,
				Key = SessionModel.PlayerKey,
				Player = _playerInTutorial.PlayerData,
				MetaData = _playerInTutorial.PlayerMetaData,
				Board = _playerInTutorial.BoardData.Clone(),
				Quests = _playerInTutorial.CurrentQuests,
				ServerTimestamp = TimestampUtil.GetCurrentTimestampInTicks(),
				RemoteBoardOwner = (_playerInTutorial.PlayerData.IsInJail ? _playerInTutorial.PlayerData : null),
				RemoteBoardTileData = (_playerInTutorial.PlayerData.IsInJail ? _playerInTutorial.CurrentMingleTileDistribution : null),
				CarrotKingPlayer = _playerInTutorial.CarrotKingPlayer,
				RollsToUnlockKing = _playerInTutorial.RollsToUnlockSteal,
				CurrentSettings = loginSettingsData,
				SessionNumber = SessionModel.SessionNumber,
				TravelNumber = -1,
				PlayersInTutorial = SessionModel.LastLoginResponse.PlayersInTutorial,
				MostRecentOplogMetadata = new RemotePlayerOplogMetadata
				{
					SequenceNumber = 0L,
					UnixTime = DateTime.Now.Ticks
				},
				PassByBonuses = MockLoginSettings.GetProgressionPassByBonuses(),
				CurrentPremiumShop = SessionModel.LastLoginResponse.CurrentPremiumShop
			};
		}

		/// <summary>
		/// Replays the skip behaviour of every baked response up to the target pack. For example,
		/// with a target of 3, each item GetSequenceTo(3) returns gets SkipStep against the
		/// tutorial player.
		/// </summary>
		private void PreRunSequenceToStart()
		{
			if (_targetStartPackIndex <= 0)
			{
				return;
			}
			List<IBakedResponse> sequenceTo = _responsesSequence.GetSequenceTo(_targetStartPackIndex);
			foreach (IBakedResponse item in sequenceTo)
			{
				item.SkipStep(this, _playerInTutorial);
			}
		}

		public override ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice)
		{
			// The lambda reads the captured requestThrowDice, which is the same object
			// PerformBakedOperation passes through. Gains follow the baked flag, and the last
			// argument is the negation of PreProgressionChanges.
			return PerformBakedOperation(requestThrowDice, base.MockThrow, (ServerRequestThrowDice request, BakedThorwResponse bakedResponse) => InternalDiceThrow(requestThrowDice, bakedResponse.DiceResults, bakedResponse.Card, bakedResponse.WithGains, !FeatureFlagsModel.PreProgressionChanges));
		}

		public override ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice)
		{
			return PerformBakedOperation(serverRequestAttackThrowDice, base.MockAttackThrowDice, (ServerRequestAttackThrowDice request, BakedAttackThrowResponse bakedResponse) => InternalAttackDiceThrow(request, bakedResponse.DiceResults, bakedResponse.ReturnQuests));
		}

		public override ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData)
		{
			return PerformBakedOperation(buildingData, base.MockUpgrade, (ServerRequestBuildingUpgrade request, BakedUpgradeResponse bakedResponse) => InternalUpgrade(request, bakedResponse.NewQuests));
		}

		public override ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard)
		{
			return PerformBakedOperation(serverRequestGoToBoard, base.MockGoToBoard, delegate(ServerRequestGoToBoard request, BakedGoToBoardResponse bakedResponse)
			{
				// Travel number -2 and dice 10 override whatever InternalGoToBoard set. Dice 10
				// matches the only die the tutorial player is given.
				ServerResponseGoToBoard serverResponseGoToBoard = InternalGoToBoard(request, bakedResponse.TargetBoard, bakedResponse.MingleTilesDistribution, bakedResponse.TargetPlayer);
				serverResponseGoToBoard.TravelNumber = -2;
				serverResponseGoToBoard.CurrentDice = 10;
				return serverResponseGoToBoard;
			});
		}

		public override ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest)
		{
			return PerformBakedOperation(originRequest, base.MockCollectJailFine, (BaseServerRequest request, BakedCollectJailFineResponse bakedResponse) => InternalCollectJailFine(request, bakedResponse.JailFine));
		}

		public override ServerResponseSteal MockStealFromKing(ServerRequestSteal originRequest)
		{
			return PerformBakedOperation(originRequest, base.MockStealFromKing, (ServerRequestSteal request, BakedStealResponse bakedResponse) => InternalStealFromKing(request, bakedResponse.PreGeneragedOtherVictims, bakedResponse.StolenResources, bakedResponse.ShouldWin, bakedResponse.NextCarrotKing));
		}

		public override MiniGamesResponseGenerator MockPiggyBankMiniGame(MiniGamesRequestGenerator originRequest)
		{
			return PerformBakedOperation(originRequest, base.MockPiggyBankMiniGame, (MiniGamesRequestGenerator request, BakedPiggyBankMiniGameResponse bakedResponse) => InternalMockBankMiniGame(request, bakedResponse.GainedResources));
		}

		/// <summary>
		/// Builds the starting tutorial player by overwriting _externalPlayerData. It places the
		/// player on tile 12, restarts the energy clock, and sets tutorial resources, no jail and
		/// zero score. Metadata holds board skin 0, dice 10, and one avatar per id in the tutorial
		/// state, each collected once at size 1. A fresh 16-building board gets a new public id.
		/// There is a single first quest chosen by the NoCash flag, and the steal unlock count is
		/// taken from login settings.
		/// </summary>
		private MockServerPlayerData GenerateTutorialPlayer()
		{
			LoginSettingsData loginSettingsData = GetLoginSettingsData();
			_externalPlayerData.CurrentTile = 12;
			_externalPlayerData.LastReceivedEnergyTimestamp = TimestampUtil.GetCurrentTimestampInTicks();
			_externalPlayerData.Resources = TutorialConsts.InitialResources;
			_externalPlayerData.IsInJail = false;
			_externalPlayerData.Score = 0;
			PlayerMetaData playerMetaData = new PlayerMetaData
			{
				AvailableAvatars = new List<AvatarData>(),
				AvailableBoardSkins = new List<int>
				{
					0
				},
				AvailableDice = new List<int>
				{
					10
				},
				CurrentDice = 10,
				IsPushEnabled = true
			};
			foreach (int availableAvatarId in TutorialModel.TutorialState.AvailableAvatarIds)
			{
				playerMetaData.AvailableAvatars.Add(new AvatarData
				{
					AvatarId = availableAvatarId,
					TimesCollected = 1,
					AvatarSize = 1
				});
			}
			BoardData boardData = TempServerMockBoardData.GenerateBoardData(16);
			boardData.PublicBoardId = Guid.NewGuid().ToString();
			// Index 15 requires both the generated board and the login board to have at least 16
			// buildings.
			boardData.Buildings[15].SkinVariation = _extenalBoardData.Buildings[15].SkinVariation;
			MockServerPlayerData mockServerPlayerData = new MockServerPlayerData
			{
				PlayerData = _externalPlayerData,
				PlayerMetaData = playerMetaData
			};
			mockServerPlayerData.SetBoardData(boardData);
			mockServerPlayerData.CompletedQuests = 0;
			mockServerPlayerData.CurrentQuests = new List<BuildingUpgradeData>
			{
				TutorialConsts.FirstTutorialQuest(FeatureFlagsModel.NoCash)
			};
			mockServerPlayerData.CurrentGatchas = MockGatchaGenerator.GenerateGatchas(3, 3, 3, false);
			mockServerPlayerData.RollsToUnlockSteal = loginSettingsData.RollsToUnlockCarrotKingMinigame;
			mockServerPlayerData.CarrotKingPlayer = MockRandomPlayerGenerator.GenerateMinglePlayer();
			return mockServerPlayerData;
		}

		protected override void RecalculatePlayerEnergy(PlayerData targetPlayerData)
		{
			// Energy is left as the baked steps set it until the tutorial sequence is done.
			if (_responsesSequence.IsDone)
			{
				base.RecalculatePlayerEnergy(targetPlayerData);
			}
		}

		protected override LoginSettingsData GetLoginSettingsData()
		{
			// Under NoCash, both the tutorial player setup and the login response use the no-cash
			// settings.
			if (FeatureFlagsModel.NoCash)
			{
				return MockLoginSettings.GetNoCashLoginSettings();
			}
			return base.GetLoginSettingsData();
		}

		protected override string GetDefaultPlayerSaveId()
		{
			return DEFAULT_PLAYER_ID;
		}

		/// <summary>
		/// Shared pipeline for every baked request. It reloads the player, then asks the sequence
		/// for the next response of type TBakedResponse. Done delegates to the base mock operation,
		/// and Invalid returns an invalid response of TResponse. Otherwise PreProcess, the internal
		/// operation and PostProcess run in that order on the reloaded player.
		/// </summary>
		private TResponse PerformBakedOperation<TRequest, TBakedResponse, TResponse>(TRequest request, Func<TRequest, TResponse> baseOperation, Func<TRequest, TBakedResponse, TResponse> internalOperation) where TRequest : BaseServerRequest where TBakedResponse : class, IBakedResponse where TResponse : BaseServerResponse, new()
		{
			ArgumentValidator.AssertNotNull(request, "request");
			ArgumentValidator.AssertNotNull(baseOperation, "baseOperation");
			ArgumentValidator.AssertNotNull(internalOperation, "internalOperation");
			// The null default means this relies on MockLogin having already saved the player
			// under this key.
			_playerInTutorial = MockServerPlayerData.GetPlayerData(GetDefaultPlayerSaveId(), null);
			TBakedResponse tBakedResponse = null;
			SequenceProgressResultType sequenceProgressResultType = _responsesSequence.TryProgressTutorialSequence<TBakedResponse>(out tBakedResponse);
			if (sequenceProgressResultType == SequenceProgressResultType.Done)
			{
				return baseOperation(request);
			}
			if (sequenceProgressResultType == SequenceProgressResultType.Invalid)
			{
				return CreateInvalidResponse<TResponse>();
			}
			// tBakedResponse is non-null only on this path; the Done and Invalid branches return
			// before it is used.
			tBakedResponse.PreProcess(_playerInTutorial, _tutorialServerContext);
			TResponse result = internalOperation(request, tBakedResponse);
			tBakedResponse.PostProcess(_playerInTutorial, _tutorialServerContext, result);
			return result;
		}
	}
}
