/*
 * Turns real-time events about other players on the current board into avatar views, queued
 * animation steps and board or quest updates. Once the view is registered, a board load clears all
 * remote avatars and re-subscribes to that board's events, except on a reload that keeps the tile
 * count, and finishing board creation spawns the avatars listed in the board data. Every incoming
 * message first passes ValidateAndPreProcessMessage, which also caches the sender's player data in
 * _basePlayerByPublicId; OnPlayerViewCreated later reads that cache to attach the sender's info
 * panel. Moves of the locking action types request a lock on the sender's queue and queue its
 * release among the post-movement actions. When the view reports that all locks are cleared, the
 * request hasher is told to send the board hash with the next request.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Inventory;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Path;
using BoardKings.Player.AvatarInfoPanel;
using BoardKings.Player.Base;
using BoardKings.Player.Helpers;
using BoardKings.Player.Miscousy;
using BoardKings.Player.Profile;
using BoardKings.Player.Remote.ActionQueue;
using BoardKings.Player.Remote.Signals;
using BoardKings.Player.Signals;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.Session;
using MideRel.Logs;
using BoardKings.RemoteEventService;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.RemoteEventService.Messages.Players.Common;
using BoardKings.RemoteEventService.Signals;
using BoardKings.Steal;
using BoardKings.Themes;
using strange.extensions.mediation.impl;

namespace BoardKings.Player.Remote
{
    /// <summary>
    /// Passes itself as the IQueuedActionService to the unjail, jail and owner resource and score
    /// queue actions, and to the view's QueueMoveRemotePlayer.
    /// </summary>
    public class RemotePlayerCollectionMediator : Mediator, IQueuedActionService
    {
        // similar messages should be logged with a prefix
        private const string LOGGING_PREFIX = "RemotePlayerCollection";

        // 3rd party manipulating actions are blocked until client allows them to continue
        private static readonly HashSet<RealTimeLandingActionType> _lockingActionTypes = new HashSet<RealTimeLandingActionType>
        {
            RealTimeLandingActionType.Damage,
            RealTimeLandingActionType.Destroy,
            RealTimeLandingActionType.EnterJail,
            RealTimeLandingActionType.Occupy,
            RealTimeLandingActionType.IssueCop
        };

        // models
        [Inject]
        public ISessionModel SessionModel { get; private set; }

        /// <summary>
        /// Told by OnAllLocksCleared to verify the board hash on the next request.
        /// </summary>
        [Inject]
        public IMockRequestHasher RequestHasher { get; private set; }
        // signals

        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }

        [Inject]
        public IPathTileStackManager PathTileStackManager { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IQuestModel QuestModel { get; private set; }

        [Inject]
        public IKingStealModel StealModel { get; private set; }

        [Inject]
        public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

        [Inject]
        public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

        [Inject]
        public DispatchPoliceToTileSignal DispatchPoliceToTileSignal { get; private set; }

        [Inject]
        public SetRemoteObjectVisibilitySignal SetRemoteObjectVisibilitySignal { get; private set; }

        [Inject]
        public PiggyBankAttackedSignal PiggyBankAttackedSignal { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBKRemoteEventService BKRemoteEventService { get; private set; }

        [Inject]
        public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }

        [Inject]
        public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; private set; }

        [Inject]
        public DestroyBuildingSignal DestroyBuildingSignal { get; private set; }

        [Inject]
        public RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }

        [Inject]
        public BuildingTakenBackSignal BuildingTakenBackSignal { get; private set; }

        [Inject]
        public PlayBuildingDestroyMiniGameSignal BuildingDestroyedSignal { get; set; }

        [Inject]
        public BuildingDamagedSignal BuildingDamagedSignal { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerResourcesSignal ModifyCurrentBoardOwnerResourcesSignal { get; private set; }

        [Inject]
        public ModifyCurrentBoardOwnerScoreSignal ModifyCurrentBoardOwnerScoreSignal { get; private set; }

        [Inject]
        public IAvatarInfoPanelManager AvatarInfoPanelManager { get; private set; }

        [Inject]
        public IOverlayManager LoadingOverlayManager { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }

        [Inject]
        public IMiscousyController MiscousyController { get; private set; }


        [Inject]
        public RemotePlayerCollectionView MediatedRemotePlayerCollectionView { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }


        /// <summary>
        /// Filled through the out parameter of LoadingOverlayManager.Show in OnAvatarPanelClick and
        /// set back to null by RevertAvatarFocus; it holds one token, so a second click before
        /// reverting overwrites the first.
        /// </summary>
        private string _overlayHideToken;


        /// <summary>
        /// Created in OnRegister and set to null in OnRemove. Filled by PopulatePlayersOnNewBoard
        /// and by every accepted message, emptied entry by entry as views are disposed and cleared
        /// as a whole by CleanUp. OnPlayerViewCreated reads it with the indexer, which throws
        /// KeyNotFoundException for an id that was never entered.
        /// </summary>
        private Dictionary<string, BasePlayer> _basePlayerByPublicId;
        /// <summary>
        /// Last board data seen by OnBoardDataLoaded; only its tile count is compared with the next
        /// load.
        /// </summary>
        private BoardData _previousBoardData;

        /// <summary>
        /// StrangeIoC runs this after injection, so the view gets a logger tagged with
        /// LOGGING_PREFIX.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedRemotePlayerCollectionView.Initialize(BKLoggingService.GetLogger(LOGGING_PREFIX));
        }

        public override void OnRegister()
        {
            base.OnRegister();

            // Re-created on every registration so each board session starts with an empty cache.
            _basePlayerByPublicId = new Dictionary<string, BasePlayer>();

            //same board moements
            BKRemoteEventService.RemotePlayerMoved.AddListener(OnRemotePlayerMove);

            //boards
            BKRemoteEventService.BoardOwnerBuiltBuilding.AddListener(OnRemoteOwnerBuiltBuilding);
            BKRemoteEventService.RemotePlayerLeftJail.AddListener(OnRemotePlayerLeaveJail);
            BKRemoteEventService.RemotePlayerPaidJailFine.AddListener(OnRemotePlayerPaidJailFine);
            BKRemoteEventService.RemotePlayerStoleFromPiggyBank.AddListener(OnRemotePlayerStoleFromPiggyBank);
            BKRemoteEventService.RemotePlayerStoleCarrotKing.AddListener(OnRemotePlayerStoleCarrotKing);

            // A board load resets the avatars and the event registration, and the end of board
            // creation then spawns the avatars from the board data.
            BoardDataLoadedSignal.AddListener(OnBoardDataLoaded);
            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinished);
            MediatedRemotePlayerCollectionView.PlayerViewCreated += OnPlayerViewCreated;
            MediatedRemotePlayerCollectionView.DisposingPlayerView += OnPlayerViewDisposed;
            AvatarInfoPanelManager.AvatarPanelClicked += OnAvatarPanelClick;
            SetRemoteObjectVisibilitySignal.AddListener(OnSetRemoteObjectVisibility);
            // Raised by the view once no player queue holds a lock any more.
            MediatedRemotePlayerCollectionView.AllLocksCleared += OnAllLocksCleared;
            // Moving the camera repositions every avatar info panel.
            GameCameraService.CameraPositionUpdated.AddListener(AvatarInfoPanelManager.UpdateAllPositions);
            MediatedRemotePlayerCollectionView.SteppedOnAnotherAvatar += OnPlayerSteppedOnAnotherPlayer;
        }

        public override void OnRemove()
        {
            base.OnRemove();
            GameCameraService.CameraPositionUpdated.RemoveListener(AvatarInfoPanelManager.UpdateAllPositions);
            MediatedRemotePlayerCollectionView.PlayerViewCreated -= OnPlayerViewCreated;
            MediatedRemotePlayerCollectionView.DisposingPlayerView -= OnPlayerViewDisposed;
            MediatedRemotePlayerCollectionView.SteppedOnAnotherAvatar -= OnPlayerSteppedOnAnotherPlayer;
            MediatedRemotePlayerCollectionView.AllLocksCleared -= OnAllLocksCleared;
            SetRemoteObjectVisibilitySignal.RemoveListener(OnSetRemoteObjectVisibility);

            //same board moements
            BKRemoteEventService.RemotePlayerMoved.RemoveListener(OnRemotePlayerMove);

                //boards
            BKRemoteEventService.BoardOwnerBuiltBuilding.RemoveListener(OnRemoteOwnerBuiltBuilding);
            BKRemoteEventService.RemotePlayerLeftJail.RemoveListener(OnRemotePlayerLeaveJail);
            BKRemoteEventService.RemotePlayerPaidJailFine.RemoveListener(OnRemotePlayerPaidJailFine);
            BKRemoteEventService.RemotePlayerStoleFromPiggyBank.RemoveListener(OnRemotePlayerStoleFromPiggyBank);
            BKRemoteEventService.RemotePlayerStoleCarrotKing.RemoveListener(OnRemotePlayerStoleCarrotKing);

            BoardDataLoadedSignal.RemoveListener(OnBoardDataLoaded);
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinished);

            // Removes the info panels of all views at once, whatever avatars remain.
            AvatarInfoPanelManager.DetachAll();

            _basePlayerByPublicId = null;
        }

        private void OnPlayerSteppedOnAnotherPlayer(BasePlayerView basePlayerView)
        {
            // Runs when the view reports that one avatar stepped onto another.
            MiscousyController.SayMiscousy(basePlayerView);
        }

        private void OnAllLocksCleared()
        {
            BKLoggingService.Log("All locks were cleared, will send board hash to server on next request.", LogLevelType.Log);
            // The hash is requested only after every queued lock has been released, because locked
            // actions (damage, destroy, jail, occupy, police) change the local board only when
            // their queue entries run.
            RequestHasher.VerifyBoardHashOnNextRequest();
        }

        private void OnSetRemoteObjectVisibility(bool isVisible)
        {
            // Panels and avatars are toggled together so a panel is never shown without its avatar
            // or the other way round.
            AvatarInfoPanelManager.SetVisibilityToAll(isVisible);
            MediatedRemotePlayerCollectionView.SetRemotePlayerVisibility(isVisible);
        }

        private void OnAvatarPanelClick(IAvatarInfoPanelHolder holder)
        {
            // Focuses the clicked avatar, then shows an invisible overlay with RevertAvatarFocus
            // as its callback; the returned token is kept so the overlay can be hidden again.
            AvatarInfoPanelManager.FocusAvatarOfHodler(holder);
            LoadingOverlayManager.Show(OverlayType.Invisible, out _overlayHideToken, RevertAvatarFocus, true);
        }

        private void RevertAvatarFocus()
        {
            // Undoes OnAvatarPanelClick: unfocuses all avatars, hides the overlay with the stored
            // token and forgets the token.
            AvatarInfoPanelManager.UnfocusAllAvatars();
            LoadingOverlayManager.Hide(_overlayHideToken);
            _overlayHideToken = null;
        }

        private void OnPlayerViewCreated(string publicId, RemotePlayerView playerView)
        {
            // The id is expected to be cached already, either by ValidateAndPreProcessMessage or
            // by PopulatePlayersOnNewBoard, because both write the cache before asking the view to
            // register the player.
            BasePlayer basePlayer = _basePlayerByPublicId[publicId];
            AvatarInfoPanelManager.Attach(playerView, MainUICanvas, basePlayer, ProfilePictureProvider);
            playerView.SetAvatarPanelPivot(AvatarPanelAnchorType.Top);

            // OnPlayerViewDisposed unsubscribes by asking for the callback again, so the removal
            // works only if GetPositionUpdateCallback returns an equal delegate for the same view.
            playerView.PlayerViewAnimated += AvatarInfoPanelManager.GetPositionUpdateCallback(playerView);
        }

        private void OnPlayerViewDisposed(string publicId, RemotePlayerView playerView)
        {
            // Drops the focus and the overlay first, so no overlay token is left behind for an
            // avatar that no longer exists.
            if(AvatarInfoPanelManager.IsFocusedAvatar(playerView))
            {
                RevertAvatarFocus();
            }

            // The cached player data goes with its view; a later message from the same sender
            // caches it again.
            _basePlayerByPublicId.Remove(publicId);

            playerView.PlayerViewAnimated -= AvatarInfoPanelManager.GetPositionUpdateCallback(playerView);
            AvatarInfoPanelManager.Detach(playerView);
        }

        /// <summary>
        /// Checks run in a fixed order: wrong board (which also disposes the sender's avatar), then
        /// the local player's own echo, then a null player, which throws. Only a message that
        /// passes all three has its player data cached and returns true.
        /// </summary>
        private bool ValidateAndPreProcessMessage(BaseRemotePlayerMessage message)
        {
            if(!VerifyMessageValidForCurrentBoard(message))
            {
                BKLoggingService.Log("Discarding event message due to wrong board id. Current board: "
                    + BoardModel.PublicBoardId + " message for board: " + message.TargetPublicBoardId, LogLevelType.Warn);
                return false;
            }

            // Events sent by the local player are ignored; its own actions are not replayed as a
            // remote avatar.
            if(message.SenderPublicPlayerId == PlayerModel.PublicPlayerId)
            {
                BKLoggingService.Log("Ignoring remote message with local player's public Id", LogLevelType.Warn);
                return false;
            }

            if(message.Player == null)
            {
                // The exception is not caught here, so it leaves the event handler that called
                // this method.
                throw new System.NotSupportedException("Got message with null player: " + message.SenderPublicPlayerId);
            }

            // Overwrites any earlier entry, so the newest data for a sender is the one used when
            // its view is created.
            _basePlayerByPublicId[message.SenderPublicPlayerId] = message.Player;
            return true;
        }

        private void RegisterToBoardEvents(BoardData data)
        {
            // Subscribes with the local player id, the session player key and the board's public
            // id.
            BKRemoteEventService.RegisterToBoardEvents(PlayerModel.PublicPlayerId, SessionModel.PlayerKey, data.PublicBoardId);
        }

        /// <summary>
        /// Example: on the first load _previousBoardData is null, so the avatars are cleaned up and
        /// the board events registered. A reload from 40 to 40 tiles keeps both, while a reload
        /// from 40 to 48 tiles, or any load that is not a reload, resets them. This class itself
        /// dispatches reloads for building upgrades and mingle tile regeneration.
        /// </summary>
        private void OnBoardDataLoaded(BoardData data, bool isReload, BoardInitializationType reason)
        {
            bool tilesHaveSameConfiguration = false;
            if(_previousBoardData != null)
            {
                tilesHaveSameConfiguration = _previousBoardData.Tiles.Count == data.Tiles.Count;
            }

            if(!isReload || !tilesHaveSameConfiguration)
            {
                CleanUp();
                RegisterToBoardEvents(data);
            }

            // Stored in every case, so the next comparison is made against the latest load.
            _previousBoardData = data;
        }

        private void OnBoardCreationFinished()
        {
            // Reads the board data from the model rather than from the signal, which carries no
            // arguments.
            PopulatePlayersOnNewBoard(BoardModel.BoardData);
        }

        private void PopulatePlayersOnNewBoard(BoardData data)
        {
            // Nothing to spawn when the list is null.
            if(data.Players == null)
            {
                // null board player list is possible, e.g. when visiting an empty board
                return;
            }

            foreach(RemotePlayerData remotePlayerData in data.Players)
            {
                // Entries without an id are skipped with a warning, because the id is the key for
                // both the cache and the view.
                if(remotePlayerData.PublicPlayerId == null)
                {
                    BKLoggingService.Log("Remote player id is null, skipping", LogLevelType.Warn);
                    continue;
                }

                // The local player is listed among the board's players but has no remote avatar.
                if(remotePlayerData.PublicPlayerId == PlayerModel.PublicPlayerId)
                {
                    continue;
                }

                // Places the avatar on its current tile without any movement.
                var pathTile = PlayerMovementHelper.GeneratePlayerPositionData(BoardModel, remotePlayerData.CurrentTile);
                // Cached before RegisterRemotePlayer, so the data is present if the view raises
                // PlayerViewCreated during registration.
                _basePlayerByPublicId[remotePlayerData.PublicPlayerId] = remotePlayerData;
                MediatedRemotePlayerCollectionView.RegisterRemotePlayer(remotePlayerData.PublicPlayerId, pathTile, AvatarsResourceProvider,
                    remotePlayerData.Avatar, remotePlayerData.AvatarType, remotePlayerData.AvatarSize, PathTileStackManager, ThemeAssetsProvider, InventoryModel.InventoryData);
                // A player who is already in jail is put into the jailed state straight away,
                // outside the action queue.
                if(remotePlayerData.IsInJail)
                {
                    MediatedRemotePlayerCollectionView.SetPlayerJailedImmediate(remotePlayerData.PublicPlayerId);
                }
            }
        }

        /// <summary>
        /// Should be triggered before board swapping logic, because message count must remain intact during swap for all clients
        /// </summary>
        private void CleanUp()
        {
            // Unfocuses before disposing so no disposed avatar stays focused.
            AvatarInfoPanelManager.UnfocusAllAvatars();
            MediatedRemotePlayerCollectionView.DisposeAll();
            // Cleared even after DisposeAll, so entries cached for players that never got a view
            // are dropped as well.
            _basePlayerByPublicId.Clear();
        }

        private void OnRemoteOwnerBuiltBuilding(OwnerBuiltBuildingMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            // A message carrying a full new board state triggers a reload; otherwise only the one
            // building is patched.
            bool isExplicitBoardUpdateGiven = !(message.NewBoardState == null);

            if(message.RemoteBoardTileData != null)
            {
                // The tile distribution is updated before the reload dispatch below, so the reload
                // sees the new distribution.
                BoardModel.CurrenMingleTileTypeDistribution = message.RemoteBoardTileData;
            }

            if(isExplicitBoardUpdateGiven)
            {
                // Goes through OnBoardDataLoaded as a reload, so remote avatars stay unless the
                // tile count changed.
                BoardDataLoadedSignal.Dispatch(message.NewBoardState, true, BoardInitializationType.BuildingUpgrade);
            }
            else
            {
                // Only Level and IsDamaged are copied into the cached building, and no reload is
                // dispatched.
                BuildingData buildingData = BoardModel.GetBuildingById(message.BuildingIndex);
                buildingData.Level = message.NewBuildingData.Level;
                buildingData.IsDamaged = message.NewBuildingData.IsDamaged;
            }

            // The score and building changes apply at once instead of being queued, unlike the
            // steal and jail handlers.
            ModifyCurrentBoardOwnerScoreSignal.Dispatch(message.BoardOwnerScoreDelta);
            BuildingDataChangedSignal.Dispatch();
        }

        private bool VerifyMessageValidForCurrentBoard(BaseRemotePlayerMessage message)
        {
            // A target of "MockBoardId" passes whatever the current board is.
            if(message.TargetPublicBoardId != BoardModel.PublicBoardId && message.TargetPublicBoardId != "MockBoardId")
            {
                // A sender whose message targets a different board has its avatar removed right
                // away, without waiting for its queue.
                MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId);
                return false;
            }

            return true;
        }

        private void OnRemotePlayerStoleFromPiggyBank(RemotePlayerStealPiggyBankMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            string playerId = message.SenderPublicPlayerId;
            BKResource resourcesToAdd = message.TargetPlayerResourcesDelta;

            // Queued on the sender's queue in this order (attack animation, owner resource change,
            // score change), so they play after anything that player already has queued, such as
            // its move.
            QueueAttackPiggyAction(playerId);
            QueueOwnerResourceChangeAction(message);
            QueueBoardOwnerScoreChange(message);
        }

        private void QueueAttackPiggyAction(string playerId)
        {
            AttackPiggyQueueAction attackFromOtherPlayerAction = new AttackPiggyQueueAction(BoardModel, PiggyBankAttackedSignal);
            MediatedRemotePlayerCollectionView.QueueAction(playerId, attackFromOtherPlayerAction);
        }

        private void QueueOwnerResourceChangeAction(BaseResourcesTransferMessage message)
        {
            BoardOwnerResourceChangeQueueAction boardOwnerResourcesAdded = new BoardOwnerResourceChangeQueueAction(this, message.TargetPlayerResourcesDelta);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, boardOwnerResourcesAdded);
        }

        private void QueueBoardOwnerScoreChange(BaseRemotePlayerMessage message)
        {
            // A zero delta queues nothing, so no empty score step is played.
            if(message.BoardOwnerScoreDelta == 0)
            {
                return;
            }

            BoardOwnerScoreChangeQueueAction boardOwnerScoreAdded = new BoardOwnerScoreChangeQueueAction(this, message.BoardOwnerScoreDelta);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, boardOwnerScoreAdded);
        }

        private void OnRemotePlayerStoleCarrotKing(RemotePlayerStealCarrotKingMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            // Applied at once, with no queued action and no check of the sender's queue.
            ModifyCurrentBoardOwnerResourcesSignal.Dispatch(message.TargetPlayerResourcesDelta);
        }

        private void OnRemotePlayerLeaveJail(RemotePlayerLeaveJailMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            // Leaving jail and paying the fine queue the same unjail action, followed by any score
            // change.
            UnjailRemotePlayerQueueAction unjailRemotePlayerAction = new UnjailRemotePlayerQueueAction(this);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, unjailRemotePlayerAction);

            QueueBoardOwnerScoreChange(message);
        }

        private void OnRemotePlayerPaidJailFine(RemotePlayerPayJailFineMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            UnjailRemotePlayerQueueAction unjailRemotePlayerAction = new UnjailRemotePlayerQueueAction(this);
            MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, unjailRemotePlayerAction);

            QueueBoardOwnerScoreChange(message);
        }

        private void ApplyMingleTileRegeneration(List<RemotePathTileData> newMingleTileData)
        {
            // Regeneration is applied only on a board the local player is visiting; on the own
            // board the data is ignored.
            bool isVisitedBoard = !BoardModel.IsOwnBoard;
            if(!isVisitedBoard)
            {
                return;
            }

            BoardModel.CurrenMingleTileTypeDistribution = newMingleTileData;
            // Reloads the board data already in the model; OnBoardDataLoaded keeps the avatars
            // because the tile count is the same.
            BoardDataLoadedSignal.Dispatch(BoardModel.BoardData, true, BoardInitializationType.MingleTileRegeneration);
        }

        private void OnRemotePlayerMove(RemotePlayerMoveMessage message)
        {
            if(!ValidateAndPreProcessMessage(message))
            {
                return;
            }

            // The lock is decided from the action type alone: damage, destroy, jail, occupy and
            // police.
            bool didLock = _lockingActionTypes.Contains(message.ActionType);
            if(message.RemoteBoardTileData != null)
            {
                // Regeneration is applied at once, before any movement is queued for the sender.
                ApplyMingleTileRegeneration(message.RemoteBoardTileData);
            }
            
            if(didLock)
            {
                // The lock is requested before the move is queued; its release is the first action
                // that GetPostMovementActions queues after the move.
                MediatedRemotePlayerCollectionView.RequestQueueLock(message.SenderPublicPlayerId);
            }

            byte startTile = message.StartTile;
            byte stepCount = message.StepCount;

            PlayerPositionData startTileData = PlayerMovementHelper.GeneratePlayerPositionData(BoardModel, message.StartTile);
            PlayerMoveData playerMoveData = PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, startTile, stepCount);

            // A zero step count stands for either leaving through the airport or first appearing
            // on the board.
            bool isMovingAtAll = message.StepCount > 0;
            if(!isMovingAtAll && message.ActionType == RealTimeLandingActionType.DidLeaveThroughAirPort)
            {
                // Even with no movement, the removal is queued so it waits for the sender's
                // earlier actions.
                SimpleQueueAction airPortExitAction = new SimpleQueueAction(() =>
                    {
                         MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId);
                    }
                );
                MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, airPortExitAction);
                return;//do not add to avatar list because the insertion animation is played the next time they go to an airport
            }
            else if(!isMovingAtAll)//initial registration
            {
                // A newly seen player is placed on its start tile without animation, and no
                // post-movement actions or score change follow.
                MediatedRemotePlayerCollectionView.RegisterRemotePlayer(message.SenderPublicPlayerId, startTileData,
                    AvatarsResourceProvider, message.Player.Avatar, message.Player.AvatarType, message.Player.AvatarSize, PathTileStackManager, ThemeAssetsProvider, InventoryModel.InventoryData);
                return;
            }

            // Bundles the computed path and the models that the queued move needs.
            TileMovementContext tileMovementContext = new TileMovementContext()
            {
                PlayerMoveData = playerMoveData,
                BoardModel = BoardModel,
                PathTileStackManager = PathTileStackManager,
                StealModel = StealModel
            };

            // The start tile and avatar data are passed along as well, so the view has what it
            // needs to create the avatar if the sender has none yet.
            MediatedRemotePlayerCollectionView.QueueMoveRemotePlayer(this, message.SenderPublicPlayerId, tileMovementContext,
                startTileData, AvatarsResourceProvider, message.Player.Avatar, message.Player.AvatarType, message.Player.AvatarSize, PathTileStackManager, ThemeAssetsProvider, InventoryModel.InventoryData);

            // The post-movement actions are queued after the move in list order, so each landing
            // effect plays after the walk ends.
            List<BaseQueueAction> postMovementActions = GetPostMovementActions(didLock, message, playerMoveData);
            foreach(BaseQueueAction action in postMovementActions)
            {
                MediatedRemotePlayerCollectionView.QueueAction(message.SenderPublicPlayerId, action);
            }

            // The score change is queued last, after the landing effect.
            QueueBoardOwnerScoreChange(message);
        }

        private List<BaseQueueAction> GetPostMovementActions(bool didLock, RemotePlayerMoveMessage message, PlayerMoveData playerMoveData)
        {
            List<BaseQueueAction> actions = new List<BaseQueueAction>();
            // Called only with a step count above zero, so the landing step is the last step of
            // the computed path.
            PlayerStepMoveData landedTile = playerMoveData.Steps.Last();
            byte landedPathTileIndex = landedTile.PathTileIndex;

            // The release is added first, so it runs right after the move, ahead of the landing
            // effect.
            if(didLock)
            {
                SimpleQueueAction unlockQueueAction = new SimpleQueueAction(() =>
                    {
                        MediatedRemotePlayerCollectionView.RequestQueueRelease(message.SenderPublicPlayerId);
                    }
                );

                actions.Add(unlockQueueAction);
            }

            switch(message.ActionType)
            {
                case RealTimeLandingActionType.None:
                {
                    //only shaky text
                    break;
                }
                // Here the sender did move, so its avatar is removed only after the walk to the
                // airport has played.
                case RealTimeLandingActionType.DidLeaveThroughAirPort:
                {
                    //remove cow ONLY AFTER the animation plays
                    BaseQueueAction airPortExitAction = new SimpleQueueAction(() =>
                        {
                            MediatedRemotePlayerCollectionView.DisposeRemotePlayerImmediately(message.SenderPublicPlayerId);
                        }
                    );
                    actions.Add(airPortExitAction);
                    break;
                }
                case RealTimeLandingActionType.EnterJail:
                {
                    // Puts the player in jail on the tile where it landed.
                    BaseQueueAction enterJailAction = new JailRemotePlayerQueueAction(this, playerMoveData.Steps.Last());
                    actions.Add(enterJailAction);
                    break;
                }
                case RealTimeLandingActionType.Occupy:
                {
                    BaseQueueAction occupyAction = new SimpleQueueAction(() =>
                        {
                            // The player is read from the message when the action runs, not when
                            // it is queued.
                            Process3rdPartyOccupySequence(message.GetBasePublicPlayer(), landedPathTileIndex);
                        }
                    );
                    actions.Add(occupyAction);
                    break;
                }
                case RealTimeLandingActionType.Destroy:
                {
                    BaseQueueAction destroyAction = new SimpleQueueAction(() =>
                        {
                            Process3rdPartyDestroySequence(landedPathTileIndex);
                        }
                    );
                    actions.Add(destroyAction);
                    break;
                }
                case RealTimeLandingActionType.Damage:
                {
                    BaseQueueAction damageAction = new SimpleQueueAction(() =>
                        {
                            Process3rdPartyDamageSequence(landedPathTileIndex);
                        }
                    );
                    actions.Add(damageAction);
                    break;
                }
                case RealTimeLandingActionType.IssueCop:
                {
                    BaseQueueAction damageAction = new SimpleQueueAction(() =>
                        {
                            // Value throws InvalidOperationException when the action runs if the
                            // message carries no cop position.
                            DispatchPoliceToTile(message.NewCopPosition.Value);
                        }
                    );
                    actions.Add(damageAction);
                    break;
                }
                case RealTimeLandingActionType.ReleaseBuilding:
                {
                    BaseQueueAction takeBackAction = new SimpleQueueAction(() =>
                        {
                            Process3rdPartyTakeBackSequence(landedPathTileIndex);
                        }
                    );
                    actions.Add(takeBackAction);
                    break;
                }
                default:
                    // Unknown action types still get the move, the release and the quest update;
                    // only the landing effect is left out.
                    BKLoggingService.Log("Don't know how to handle remote move action: " + message.ActionType, LogLevelType.Warn);
                    break;
            }

            // Quest data is updated only on the local player's own board.
            bool shouldUpdateQuests = message.NewQuests != null && BoardModel.IsOwnBoard;
            if(shouldUpdateQuests)
            {
                SimpleQueueAction updateQuestsAction = new SimpleQueueAction(() =>
                    {
                        // Copies the quests into an array and passes false to
                        // SetBuildingUpgradeData before announcing the change.
                        QuestModel.SetBuildingUpgradeData(message.NewQuests.ToArray(), false);
                        QuestDataChangedSignal.Dispatch();
                    });

                actions.Add(updateQuestsAction);
            }

            return actions;
        }

        private void DispatchPoliceToTile(byte pathTileIndex)
        {
            DispatchPoliceToTileSignal.Dispatch(pathTileIndex);
        }

        private void Process3rdPartyOccupySequence(BasePublicPlayer player, byte eventPathTileIndex)
        {
            // Marks the building as occupied by the sender and announces the takeover; quest
            // listeners are notified only on the own board.
            System.Action<byte, BuildingData> startMiniGame = (byte buildingIndex, BuildingData buildingData) =>
            {
                buildingData.OccupiedBy = player;
                BuildingTakenOverDuringAttackSignal.Dispatch(buildingIndex, false);
                if(BoardModel.IsOwnBoard)
                {
                    QuestDataChangedSignal.Dispatch();
                }
            };

            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGame);
        }

        private void Process3rdPartyTakeBackSequence(byte eventPathTileIndex)
        {
            System.Action<byte, BuildingData> startMiniGame = (byte buildingIndex, BuildingData buildingData) =>
            {
                // Keeps the occupier before clearing it, so the signal can report who lost the
                // building.
                BasePublicPlayer originalOwner = buildingData.OccupiedBy;
                buildingData.OccupiedBy = null;
                BuildingTakenBackSignal.Dispatch(buildingIndex, originalOwner);
            };

            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGame);
        }

        private void Process3rdPartyDestroySequence(byte eventPathTileIndex)
        {
            System.Action<byte, BuildingData> startMiniGame = (byte buildingIndex, BuildingData buildingData) =>
            {
                // Looks the building up again from the tile, marks it damaged and resets it to
                // level 0, which is how a destroyed building is stored, then starts the destroy
                // mini game.
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(eventPathTileIndex);
                buildingTileData.BuildingData.IsDamaged = true;
                buildingTileData.BuildingData.Level = 0;
                BuildingDestroyedSignal.Dispatch(buildingIndex, false);
            };

            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGame);
        }

        private void Process3rdPartyDamageSequence(byte eventPathTileIndex)
        {
            System.Action<byte, BuildingData> startMiniGame = (byte buildingIndex, BuildingData buildingData) =>
            {
                // Marks the attached building damaged without changing its level, then announces
                // the damage.
                BuildingTileData buildingTileData = BoardModel.GetAttachedBuilding(eventPathTileIndex);
                buildingTileData.BuildingData.IsDamaged = true;
                BuildingDamagedSignal.Dispatch(buildingIndex);
            };

            Process3rdPartyBuildingMiniGameSequence(eventPathTileIndex, startMiniGame);
        }

        private void Process3rdPartyBuildingMiniGameSequence(byte eventPathTileIndex, System.Action<byte, BuildingData> startMiniGameAction)
        {
            // Resolves the tile to its attached building and runs the given step only for a house;
            // a missing or non-house building only logs a warning, so the landing effect is
            // skipped.
            byte attachedBuildingId = BoardModel.GetAttachedBuildingId(eventPathTileIndex);
            BuildingData buildingData = BoardModel.GetBuildingById(attachedBuildingId);
            bool isAnyHome = buildingData != null && BuildingUtils.IsHouse(buildingData.Type);
            if(isAnyHome)
            {
                startMiniGameAction(attachedBuildingId, buildingData);
            }
            else
            {
                BKLoggingService.Log("Cannot play mini game sequence on non-house building at tile: " + eventPathTileIndex, LogLevelType.Warn);
            }
        }
    }
}
