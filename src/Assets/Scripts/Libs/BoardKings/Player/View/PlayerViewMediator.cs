/*
 * Links the local player's PlayerView to board, camera, audio, jail and gatcha signals, turning
 * game events into view calls and view events back into signals. OnRegister subscribes to every
 * signal and OnRemove unsubscribes the same set. A move runs in three stages: MovePlayerOnBoard
 * stores the caller's promise, the view reports each step through OnPlayerStepped, and
 * OnFinishedPlayerMove plays the landing sound and resolves that promise. _currentTileIndex
 * follows the tile the view stands on, and the cached avatar id, type and size keep the same
 * avatar from being applied twice.
 */
using MideRel.Extensions;
using BoardKings.Inventory;

namespace BoardKings.Player
{
	using System.Collections.Generic;
	using BoardKings.Analytics;
	using BoardKings.Analytics.Events;
	using BoardKings.Audio.SFX;
	using BoardKings.Avatars;
	using BoardKings.Board;
	using BoardKings.Board.Data;
	using BoardKings.Board.Signals;
	using BoardKings.Building;
	using BoardKings.Dice.Communication;
	using BoardKings.EngageButton;
	using BoardKings.Game.DisplayManager;
	using BoardKings.Game.FeatureFlags;
	using BoardKings.Game.StartupSequence.Context;
	using BoardKings.Game.StartupSequence.Signals;
	using BoardKings.GameCamera;
	using BoardKings.GameCamera.Data;
	using BoardKings.Gatcha.Signals;
	using BoardKings.GUI.ResourceChangeIndicator.Signals;
	using BoardKings.Mingleboard;
	using BoardKings.Mingleboard.Data;
	using BoardKings.Path;
	using BoardKings.Path.Data;
	using BoardKings.Player.Base;
	using BoardKings.Player.Helpers;
	using BoardKings.Player.Miscousy;
	using BoardKings.Player.Signals;
	using BoardKings.Steal;
	using BoardKings.Themes.Signals;
	using BoardKings.TrainSystem.Signals;
	using global::BoardKings.Logs;
	using MideRel.Logs;
	using strange.extensions.mediation.impl;
	using strange.extensions.promise.api;
	using UnityEngine;

	/// <summary>
	/// Mediator for PlayerView.
	/// </summary>
	public class PlayerViewMediator : Mediator, IDisplayer, IMainPlayerDisplayer
	{
		[Inject]
		public ILocalPlayerService LocalPlayerService { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; set; }

		[Inject]
		public IBoardModel BoardModel { get; set; }

		[Inject]
		public IKingStealModel StealModel { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

		[Inject]
		public IPathTileStackManager PathTileStackManager { get; set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }


		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public BoardInitializedSignal BoardInitializedSignal { get; set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerHardMovedSignal PlayerHardMovedSignal { get; private set; }

		[Inject]
		public ShowPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

		[Inject]
		public ShowBKResourceChangeIndicatorSignal ShowBKResourceChangeIndicatorSignal { get; private set; }

		[Inject]
		public JailPlayerInstantSignal JailPlayerInstantSignal { get; set; }

		[Inject]
		public JailPlayerSignal JailPlayerSignal { get; set; }

		[Inject]
		public UnJailPlayerSignal UnJailPlayerSignal { get; set; }

		[Inject]
		public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal { get; private set; }

		[Inject]
		public HideGatchaSignal HideGatchaSignal { get; private set; }

		[Inject]
		public GatchaHiddenSignal GatchaHiddenSignal { get; private set; }
		[Inject]
		public SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }

		[Inject]
		public PlayerSteppedSignal PlayerSteppedSignal { get; set; }

		[Inject]
		public PlayerView MediatedPlayerView { get; set; }

		[Inject]
		public StartupSequenceCompleteSignal StartupSequenceCompleteSignal { get; set; }

		[Inject]
		public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }

		[Inject]
		public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; set; }

		[Inject]
		public MovePlayerSignal MovePlayerSignal { get; set; }

		[Inject]
		public AttackMovePlayerSignal AttackMovePlayerSignal { get; set; }

		[Inject]
		public AvatarChangeAppearanceSignal ChangeAppearanceSignal { get; set; }

		[Inject]
		public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; set; }

		[Inject]
		public IMiscousyController MiscousyController { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		/// <summary>
		/// These four constants only shape the resource popup over a valid town hall tile in
		/// SendResourceIndicatorSignal.
		/// </summary>
		private const float GO_TILE_LAND_POPUP_OFFSET = 2.0f;
		private const float GO_TILE_PASSBY_POPUP_OFFSET = 2.7f;
		private const float GO_TILE_POPUP_DELAY = 0.25f;
		private const float GO_TILE_LAND_SCALE = 2.0f;

		/// <summary>
		/// Set by MovePlayerOnBoard and dispatched by OnFinishedPlayerMove; while it is null, a
		/// finished move is only logged as an error.
		/// </summary>
		private IPromise _finishMovePromise;
		/// <summary>
		/// Null until the board is initialized or the first step is seen; HardPlacePosition does
		/// nothing while it is null.
		/// </summary>
		private byte? _currentTileIndex;

		/// <summary>
		/// Together with the two fields below, this is the avatar last applied to the view. It is
		/// null until the first ReplaceAvatar, which forces that first load and blocks
		/// OnAvatarToPool.
		/// </summary>
		private int? _currentAvatar;
		private AvatarType _currentAvatarType;
		private AvatarSizeType _currentAvatarSize;

		[PostConstruct]
		public void Initialize()
		{
			// Runs at construction, before OnRegister, so the display manager can reach this
			// mediator's Hide, Show and GetPlayerTransform from the start.
			DisplayManager.RegisterDisplayer<IMainPlayerDisplayer>(this);
		}

		public override void OnRegister()
		{
			base.OnRegister();

			// Each listener added here has a matching removal in OnRemove; a new subscription
			// needs both, or the mediator stays subscribed after it is removed.
			LocalPlayerService.JumpToPathTile.AddListener(OnRequestJumpToPathTile);
			LocalPlayerService.JumpFromToWorldPositionSignal.AddListener(OnRequestJumpFromToWorldPosition);
			LocalPlayerService.JumpToWorldPositionSignal.AddListener(OnRequestJumpToWorldPosition);
			BoardInitializedSignal.AddListener(OnBoardInitialized);
			ShowPlayerMoveSignal.AddListener(MovePlayerOnBoard);
			PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
			ChangeAppearanceSignal.AddListener(ReplaceAvatar);
			PlayerHardMovedSignal.AddListener(OnPlayerHardMoved);
			StartupSequenceCompleteSignal.AddListener(OnStartupAnimation);
			MovePlayerSignal.AddListener(OnPlayerMoveStart);
			AttackMovePlayerSignal.AddListener(OnPlayerAttackMoveStart);
			MovePlayerFinishedSignal.AddListener(OnPlayerMoveFinished);
			AttackMovePlayerFinishedSignal.AddListener(OnPlayerAttackMoveFinished);
			SelfFocusPlayerSignal.AddListener(OnPlayerSelfFocusRequest);
			JailPlayerSignal.AddListener(OnShowJail);
			JailPlayerInstantSignal.AddListener(OnShowJailInstant);
			UnJailPlayerSignal.AddListener(HideJail);
			VendingMachineEnterAnimationStartedSignal.AddListener(OnGatchaEnterAnimationStarted);
			HideGatchaSignal.AddListener(OnGatchaHide);
			GatchaHiddenSignal.AddListener(OnGatchaHidden);

			MediatedPlayerView.FinishedMoveSignal.AddListener(OnFinishedPlayerMove);
			MediatedPlayerView.PlayerSteppedSignal.AddListener(OnPlayerStepped);
			MediatedPlayerView.PoolAvatar.AddListener(OnAvatarToPool);
			BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);

			// This one is a plain C# event rather than a signal, so it is detached with -= in
			// OnRemove.
			MediatedPlayerView.PlayerStepAnimationFinished += OnPlayerStepAnimationFinished;
			MediatedPlayerView.SteppedOnAnotherAvatarSignal.AddListener(OnPlayerSteppedOnAnotherPlayer);
		}

		public override void OnRemove()
		{
			base.OnRemove();

			LocalPlayerService.JumpToPathTile.RemoveListener(OnRequestJumpToPathTile);
			LocalPlayerService.JumpFromToWorldPositionSignal.RemoveListener(OnRequestJumpFromToWorldPosition);
			LocalPlayerService.JumpToWorldPositionSignal.RemoveListener(OnRequestJumpToWorldPosition);
			BoardInitializedSignal.RemoveListener(OnBoardInitialized);
			ShowPlayerMoveSignal.RemoveListener(MovePlayerOnBoard);
			PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
			ChangeAppearanceSignal.RemoveListener(ReplaceAvatar);
			PlayerHardMovedSignal.RemoveListener(OnPlayerHardMoved);
			StartupSequenceCompleteSignal.RemoveListener(OnStartupAnimation);
			MovePlayerSignal.RemoveListener(OnPlayerMoveStart);
			AttackMovePlayerSignal.RemoveListener(OnPlayerAttackMoveStart);
			MovePlayerFinishedSignal.RemoveListener(OnPlayerMoveFinished);
			AttackMovePlayerFinishedSignal.RemoveListener(OnPlayerAttackMoveFinished);
			SelfFocusPlayerSignal.RemoveListener(OnPlayerSelfFocusRequest);
			JailPlayerInstantSignal.RemoveListener(OnShowJailInstant);
			JailPlayerSignal.RemoveListener(OnShowJail);
			UnJailPlayerSignal.RemoveListener(HideJail);
			VendingMachineEnterAnimationStartedSignal.RemoveListener(OnGatchaEnterAnimationStarted);
			HideGatchaSignal.RemoveListener(OnGatchaHide);
			GatchaHiddenSignal.RemoveListener(OnGatchaHidden);

			MediatedPlayerView.FinishedMoveSignal.RemoveListener(OnFinishedPlayerMove);
			MediatedPlayerView.PlayerSteppedSignal.RemoveListener(OnPlayerStepped);
			MediatedPlayerView.PoolAvatar.RemoveListener(OnAvatarToPool);
			BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);

			MediatedPlayerView.PlayerStepAnimationFinished -= OnPlayerStepAnimationFinished;
			MediatedPlayerView.SteppedOnAnotherAvatarSignal.RemoveListener(OnPlayerSteppedOnAnotherPlayer);
		}

		private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView)
		{
			MiscousyController.SayMiscousy(basePlayerView);
		}

		private void OnRequestJumpFromToWorldPosition(PlayerJumpFromPositionToPositionData playerJumpToPositionData, System.Action onEnd)
		{
			// onEnd is chained onto the promise the view returns; OnRequestJumpToWorldPosition
			// passes null here.
			MediatedPlayerView.JumpPlayerToPosition(
				playerJumpToPositionData.FromPosition,
				playerJumpToPositionData.ToPosition,
				playerJumpToPositionData.TargetScale).Then(onEnd);
		}

		private void OnRequestJumpToWorldPosition(PlayerJumpToPositionData playerJumpToPositionData)
		{
			// The jump starts from wherever the view currently is in the world.
			PlayerJumpFromPositionToPositionData positionToPositionData = new PlayerJumpFromPositionToPositionData()
			{
				ToPosition = playerJumpToPositionData.ToPosition,
				FromPosition = MediatedPlayerView.transform.position,
				TargetScale = playerJumpToPositionData.TargetScale
			};

			OnRequestJumpFromToWorldPosition(positionToPositionData, null);
		}

		private void OnRequestJumpToPathTile(byte pathTileIndex, System.Action onEnd)
		{
			// The landing tile is the path tile of the board's first Airport building. Step data
			// for it is built as a last step, and the view jumps there from its current position
			// at unit scale.
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
			BuildingTileData airportData = BoardModel.GetFirstBuilding(BuildingType.Airport);
			PathTileViewData pathTileViewData = BoardModel.GetPathTileByBuildingId(airportData.BuildingIndex);
			byte airportTileIndex = (byte)pathTileViewData.PathTileIndex;
			PlayerStepMoveData playerStepMoveData = PlayerMovementHelper.GenerateStepData(BoardModel, airportTileIndex, last: true);
			MediatedPlayerView.JumpFromWorldToTile(MediatedPlayerView.transform.position, playerStepMoveData, PathTileStackManager, Vector3.one).Then(onEnd);
		}

		private void OnPlayerStepAnimationFinished(BasePlayerView.PlayerStepAnimationData stepAnimationData)
		{
			// The camera shakes on landing only when the step data asks for it.
			if (stepAnimationData.UseCameraShake)
			{
				GameCameraService.ShakeCamera.Dispatch(stepAnimationData.ShakeCameraOnLanding);
			}
		}

		private void OnPlayerMoveStart(ServerResponseDiceThrow serverResponseDiceThrow, string actionToken, IPromise promise)
		{
			// Movement freezes the avatar's pose; the matching Finished handler picks the pose for
			// the landing tile.
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
		}

		private void OnPlayerAttackMoveStart(ServerResponseAttackThrowDice serverResponseAttackThrowDice, IPromise promise)
		{
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
		}

		private void OnGatchaHidden()
		{
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
		}

		private void OnPlayerMoveFinished(ServerResponseDiceThrow serverResponseDiceThrow)
		{
			// Maps the landed building to a pose. Types not listed keep the current state, usually
			// Static from OnPlayerMoveStart, and movement completion is signalled either way.
			switch (serverResponseDiceThrow.LandedBuilding)
			{
				case BuildingType.Regular:
				case BuildingType.PiggyBank:
				case BuildingType.Police:
				case BuildingType.TownHall:
				case BuildingType.CarrotKing:
				case BuildingType.Empty:
					MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
					break;
				case BuildingType.Card:
					MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Card;
					break;
				case BuildingType.Airport:
				case BuildingType.Gatcha:
					MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
					break;
			}

			LocalPlayerService.PlayerMovementCompleteSignal.Dispatch();
		}

		private void OnPlayerAttackMoveFinished(ServerResponseAttackThrowDice serverResponseAttackThrowDice)
		{
			// A null landed tile type skips the switch and leaves the pose as it was, but
			// completion is still dispatched.
			MingleTileType? landedTileType = serverResponseAttackThrowDice.LandedTileType;
			if (landedTileType != null)
				switch ((MingleTileType)landedTileType)
				{
					case MingleTileType.PiggyBank:
					case MingleTileType.Cop:
					case MingleTileType.TrainStation:
						MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
						break;
					case MingleTileType.Occupy:
					case MingleTileType.Destroy:
					case MingleTileType.Damage:
					case MingleTileType.Empty:
					case MingleTileType.Key:
					case MingleTileType.Cash:
						MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
						break;
				}

			LocalPlayerService.PlayerMovementCompleteSignal.Dispatch();
		}

		private void OnGotBackToPlayerBoard(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDataList)
		{
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Idle;
		}

		private void OnBoardDataLoaded(BoardData boardData, bool isReload, BoardInitializationType reason)
		{
			// Tile stacks are cleared when board data loads; the player is placed again when
			// BoardInitializedSignal fires.
			PathTileStackManager.DeinitializeTileStacks();
		}

		private void OnPlayerSelfFocusRequest()
		{
			GameCameraService.StartCameraFollow.Dispatch(MediatedPlayerView.transform);
		}

		private void OnPlayerHardMoved()
		{
			HardPlacePosition();
		}

		private void OnGatchaHide()
		{
			Show();
		}

		private void OnGatchaEnterAnimationStarted()
		{
			Hide();
		}

		private void OnPlayerDataChanged()
		{
			// PlayerDataChanged and ChangeAppearance both go through ReplaceAvatar, whose check
			// below drops calls where nothing changed.
			ReplaceAvatar();
		}

		private void ReplaceAvatar()
		{
			// Example: if id 5, its type and its size all match the model, this returns early; if
			// any one differs, or no avatar was applied yet, a new model is fetched.
			bool hasSameAvatar = _currentAvatar != null && _currentAvatar.Value == PlayerModel.AvatarId && _currentAvatarType == PlayerModel.AvatarType && _currentAvatarSize == PlayerModel.AvatarSize;

			if (hasSameAvatar)
			{
				return;
			}

			// An avatar applied while login is still running, or during the tutorial, is not
			// reported.
			if (LoginContext.LoginSequenceFinished && !PlayerModel.IsOnTutorial)
				ReportAnalytics();

			GameObject avatar = AvatarsResourceProvider.GetAvatar(PlayerModel.AvatarId, PlayerModel.AvatarType, PlayerModel.AvatarSize);
			MediatedPlayerView.ApplyAvatar(avatar);

			_currentAvatar = PlayerModel.AvatarId;
			_currentAvatarType = PlayerModel.AvatarType;
			_currentAvatarSize = PlayerModel.AvatarSize;
		}

		/// <summary>
		/// Sends an anonymous avatar-change event, then registers the model's current avatar id
		/// with the inventory model.
		/// </summary>
		private void ReportAnalytics()
		{
			BKAnalyticsAvatarChangeEvent avatarChangeEvent = new BKAnalyticsAvatarChangeEvent();
			BKAnalyticsManager.SendAnonymousEvent(avatarChangeEvent);

			IInventoryData inventoryData = InventoryModel.InventoryData;
			var avatarData = inventoryData.GetAvatarById(PlayerModel.AvatarId);

			InventoryModel.RegisterAvatarDataToPeopleUpdate(PlayerModel.AvatarId);
		}

		private void OnAvatarToPool(GameObject avatarModel)
		{
			// Nothing is returned to the pool before an avatar was applied. ReplaceAvatar updates
			// _currentAvatar only after ApplyAvatar, so a model pooled during ApplyAvatar is
			// returned under the previous id.
			if (_currentAvatar == null || avatarModel == null)
			{
				return;
			}

			AvatarsResourceProvider.ReturnAvatar(_currentAvatar.Value, avatarModel);
		}

		private void HardPlacePosition()
		{
			if (_currentTileIndex == null)
			{
				return;
			}

			// The player is re-placed only when the model's index differs; for example, view on 7
			// and model on 12 moves it to 12, while equal values make no call.
			if (_currentTileIndex.Value != PlayerModel.CurrentOnBoardIndex)
			{
				_currentTileIndex = PlayerModel.CurrentOnBoardIndex;
				PlacePlayer(_currentTileIndex.Value);
			}
		}

		/// <summary>
		/// The popup defaults to the tile's position, no delay, scale 1 and a visible icon. On a
		/// valid town hall it waits 0.25s and hides the icon. Landing there scales it by 2 and
		/// raises it by 2.0 (tile y 0 gives 2.0); passing by raises it by 2.7 at scale 1.
		/// </summary>
		private void SendResourceIndicatorSignal(PlayerStepMoveData stepData)
		{
			Vector3 worldPosition = stepData.WorldPosition;
			float delay = 0.0f;
			bool hideResourceIcon = false;
			float scale = 1.0f;

			BuildingTileData attachedBuilding = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);
			if (IsValidTownHall(attachedBuilding.BuildingData))
			{
				delay = GO_TILE_POPUP_DELAY;
				hideResourceIcon = true;
				if (stepData.IsLastStep)
				{
					scale = GO_TILE_LAND_SCALE;
					worldPosition.y += GO_TILE_LAND_POPUP_OFFSET;
				}
				else
				{
					worldPosition.y += GO_TILE_PASSBY_POPUP_OFFSET;
				}
			}

			BKResourceChangeIndicatorSignalContext showBKResourceChangeIndicatorSignalContext = new BKResourceChangeIndicatorSignalContext()
			{
				Resource = stepData.ResourceEarned,
				WorldPosition = worldPosition,
				Delay = delay,
				HideResourceIcon = hideResourceIcon,
				Scale = scale
			};

			ShowBKResourceChangeIndicatorSignal.Dispatch(showBKResourceChangeIndicatorSignalContext);
		}

		private void OnPlayerStepped(PlayerStepMoveData stepData)
		{
			// Recorded first, so OnFinishedPlayerMove picks the landing sound from the last
			// stepped tile and HardPlacePosition compares against it.
			_currentTileIndex = stepData.PathTileIndex;

			SendResourceIndicatorSignal(stepData);

			BuildingTileData attachedBuilding = BoardModel.GetAttachedBuilding(stepData.PathTileIndex);
			// The "go" sound and round-complete event need a valid town hall on the player's own
			// board; any other tile, or a town hall on another board, plays the plain step sound.
			if (IsValidTownHall(attachedBuilding.BuildingData) && BoardModel.IsOwnBoard)
			{
				SFXManager.Play("StepOnGo");

				BKRoundCompleteEvent roundCompleteEvent = new BKRoundCompleteEvent();
				BKAnalyticsManager.SendAnonymousEvent(roundCompleteEvent);
			}
			else
			{
				SFXManager.Play("TileStep");
			}

			// Other listeners hear about the step only after the sound and popup are started here.
			PlayerSteppedSignal.Dispatch(stepData);
		}

		private void OnBoardInitialized(BoardInitializationType reason)
		{
			SetupPosition();
		}

		private void SetupPosition()
		{
			// Unlike HardPlacePosition, this always takes the model's index and places the player,
			// even when the index is unchanged.
			_currentTileIndex = PlayerModel.CurrentOnBoardIndex;
			PlacePlayer(_currentTileIndex.Value);
		}

		private void PlacePlayer(byte pathTileIndex)
		{
			PathTileViewData pathTile = BoardModel.GetPathTile(pathTileIndex);
			MediatedPlayerView.SetupPositionOnTile(
				(byte)pathTile.PathTileIndex,
				pathTile.GridCell.WorldPosition,
				pathTile.FacingDirection,
				PathTileStackManager);
		}

		private void MovePlayerOnBoard(PlayerMoveData playerMoveData, IPromise finishMovePromise)
		{
			// The view drives the steps using this context, then reports each one through
			// PlayerSteppedSignal and the end through FinishedMoveSignal, which resolves the
			// promise stored below.
			TileMovementContext tileMovementContext = new TileMovementContext()
			{
				PathTileStackManager = PathTileStackManager,
				BoardModel = BoardModel,
				PlayerMoveData = playerMoveData,
				StealModel = StealModel
			};

			_finishMovePromise = finishMovePromise;

			MediatedPlayerView.SimpleMovePlayerOnPositions(tileMovementContext, 1.0f, null);
		}

		/// <summary>
		/// Checks run in order: minigame tile types, then a Card building, then Cash, then Key. A
		/// Card building on a Cash tile gives "StepOnCard", and null means no sound.
		/// </summary>
		private string ChooseSFXForLastMoveTile(byte pathTileId)
		{
			PathTileViewData pathTile = BoardModel.GetPathTile(pathTileId);
			BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(pathTileId);

			if (pathTile.MingleTileType == MingleTileType.Occupy ||
				pathTile.MingleTileType == MingleTileType.Destroy ||
				pathTile.MingleTileType == MingleTileType.Damage)
			{
				return "StepOnMinigame";
			}

			if (buildingTileData.BuildingData.Type == BuildingType.Card)
			{
				return "StepOnCard";
			}

			if (pathTile.MingleTileType == MingleTileType.Cash)
			{
				return "StepOnCash";
			}

			if (pathTile.MingleTileType == MingleTileType.Key)
			{
				return "StepOnCarrots";
			}

			return null;
		}

		private void OnFinishedPlayerMove()
		{
			// A finish without a stored promise plays no sound and leaves camera follow running.
			if (_finishMovePromise == null)
			{
				BKLoggingService.Log("Cannot finish player move that was never initiated", LogLevelType.Error);
				return;
			}

			if (_currentTileIndex != null)
			{
				string sfxName = ChooseSFXForLastMoveTile(_currentTileIndex.Value);
				if (sfxName != null)
				{
					SFXManager.Play(sfxName);
				}
			}

			// Camera follow stops before the promise is dispatched, so whatever the promise
			// triggers runs with follow already stopped.
			GameCameraService.StopCameraFollow.Dispatch();
			_finishMovePromise.Dispatch();
		}

		private void OnStartupAnimation()
		{
			// do not show player view on game startup if player is on jail
			if (!PlayerModel.IsInJail)
			{
				MediatedPlayerView.OnStartupSequenceComplete();
			}
		}

		private void OnShowJail()
		{
			CameraZoomToJail(false);
		}

		private void OnShowJailInstant()
		{
			CameraZoomToJail(true);
		}

		/// <summary>
		/// The camera moves to the jail marker while looking at the player. The instant path shows
		/// the jail at once; otherwise ShowJail runs when MoveCameraFinished fires.
		/// </summary>
		private void CameraZoomToJail(bool skipAnimation)
		{
			Transform jailCameraMarkerTransform = MediatedPlayerView.GetJailCameraMarkerTransform();
			MoveCameraData moveCameraData = new MoveCameraData()
			{
				WorldPosition = jailCameraMarkerTransform.position,
				LookAt = MediatedPlayerView.transform.position
			};

			GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);

			if (skipAnimation)
			{
				ShowJail(true);
			}
			else
			{
				GameCameraService.MoveCameraFinished.AddListener(ShowJail);
			}
		}

		/// <summary>
		/// Parameterless overload used as the MoveCameraFinished listener; it always takes the
		/// animated path.
		/// </summary>
		private void ShowJail()
		{
			ShowJail(false);
		}

		private void ShowJail(bool skipAnimation)
		{
			// Removing the listener first makes the jail show once per camera move; on the instant
			// path, where it was never added, the removal does nothing.
			GameCameraService.MoveCameraFinished.RemoveListener(ShowJail);
			MediatedPlayerView.ShowJail(skipAnimation, null);

			if (skipAnimation)
			{
				// The instant path freezes the pose; the animated path shakes the camera with the
				// jail animation's shakes when that view exists.
				MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
			}

			if (!skipAnimation && MediatedPlayerView.JailAnimationView != null)
			{
				GameCameraService.ShakeCameraArray.Dispatch(MediatedPlayerView.JailAnimationView.ActionShakes);
			}

			SFXManager.Play("PlayerJailed");
		}

		private void HideJail(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
		{
			// The train trip back to the player's own board starts only from the view's hide-jail
			// callback, carrying the board data this signal delivered.
			System.Action onCompleteHideJail = () =>
			{
				StartTravelBackToOwnBoardTrainSequenceSignal.Dispatch(boardData, buildingUpgradeDatas);
			};
			MediatedPlayerView.HideJail(onCompleteHideJail);
		}

		private bool IsValidTownHall(BuildingData buildingData)
		{
			// Without the tutorial feature, any TownHall-type building counts; with it, only one
			// that IsBuiltTownHall accepts.
			if (!FeatureFlagsModel.TutorialFeature)
				return buildingData.Type == BuildingType.TownHall;

			return buildingData.IsBuiltTownHall();
		}

		public void Hide()
		{
			// Hide freezes the pose and then hides the view; Show makes the view visible before
			// setting IdleImmediate.
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.Static;
			MediatedPlayerView.ShowHide(false);
		}

		public void Show()
		{
			MediatedPlayerView.ShowHide(true);
			MediatedPlayerView.PlayerAnimationState = PlayerAnimationState.IdleImmediate;
		}

		public Transform GetPlayerTransform()
		{
			return MediatedPlayerView.transform;
		}
	}
}
