/*
 * Keeps the board's new-layout quest, the tiles that hold its collectibles, and a saved flag
 * telling whether the quest intro cutscene has been played. Dice-throw signals and quest-model
 * changes feed SetLayoutQuest, SetQuestItems and HandleDiceThrow, which update that state and
 * dispatch the shuffle, started and changed signals. The quest counts as enabled only once the
 * cutscene flag is set. The first time an enabled quest arrives with a cutscene allowed, the
 * cutscene plays, deferred while the player is engaged, and then the quest is applied and the
 * progression map unlocked. RequestLayoutTransition applies a layout-transition server response to
 * analytics, progression, score, energy, quests and shop, then runs the transition sequence, and
 * clears the cutscene flag at the end so the next layout plays it again.
 */
using System.Collections.Generic;
using System.Linq;
using MideRel.Extensions;
using MideRel.SaveManger;
using BoardKings.Analytics;
using BoardKings.Analytics.Events.Layouts;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Building;
using BoardKings.Cutscenes.Action;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Progression;
using BoardKings.ProgressionMap;
using BoardKings.QuestBunnies;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.TrainSystem;
using BoardKings.Types;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Layouts
{
    /// <summary>
    /// One object serves all four interfaces, so every caller sees the same quest, tile list and
    /// cutscene flag.
    /// </summary>
    public class LayoutQuestService : ILayoutQuestService, ILayoutQuestServiceUpdater, IDisplayBorrower, ICollectibleTileService
    {
        #region Constants

        /// <summary>
        /// Save key for the cutscene flag; it is read as an int where only 1 means seen, and
        /// written through SaveBool.
        /// </summary>
        private const string WAS_CUTSCENE_SEEN = "LayoutQuestCutsceneWasSeen";
        /// <summary>
        /// Suffix for the fallback layout name when the board has no layout id, e.g. 24 tiles give
        /// "24TilesSquare".
        /// </summary>
        private const string DEFAULT_LAYOUT_NAME = "TilesSquare";

        /// <summary>
        /// Added to a look-at point to place the camera above and to the side of it during the
        /// cutscene.
        /// </summary>
        private readonly Vector3 ZOOM_CAMERA_OFFSET = new Vector3(-10f, 10f, 5f);

        #endregion

        #region Variables

        /// <summary>
        /// Where the new mayor lands relative to the mayor anchor; the mayor camera shot is framed
        /// on the same point.
        /// </summary>
        private readonly Vector3 NEW_MAYOR_OFFSET = new Vector3( -0.75f, 0f, 0f );
        /// <summary>
        /// Shared by the jump and the camera follow so both take the same time.
        /// </summary>
        private readonly float NEW_MAYOR_JUMP_DURATION = 0.6f;
        /// <summary>
        /// Pause held after the camera shot of the first collectible tile, before the camera is
        /// reset.
        /// </summary>
        private readonly float SHOW_BRICK_DELAY = 1f;

        /// <summary>
        /// The applied quest; CachedLayoutQuest can differ from it because SetLayoutQuest caches
        /// its argument before deciding whether to apply it.
        /// </summary>
        private BaseQuestData _layoutQuest;
        private List<int> _layoutQuestTiles;
        
        private bool _wasCutsceneSeen;
        /// <summary>
        /// Remembers that collectible tiles arrived while the shuffle could not be shown, so the
        /// cutscene start can dispatch it.
        /// </summary>
        private bool _questItemsAwaiting;
        /// <summary>
        /// Set on the first map unlock and never cleared here.
        /// </summary>
        private bool _firstTimeMapUnlock;

        /// <summary>
        /// Quest held back while the player is engaged; replaced by each newer deferred call.
        /// </summary>
        private PendingLayoutQuestData _pendingQuest;
        
        private Signal _layoutQuestStartedSignal = new Signal();
        private Signal _layoutQuestItemsShuffleSignal = new Signal();
        private Signal _layoutQuestChangedSignal = new Signal();

        #endregion

        #region Properties

        public BaseQuestData CachedLayoutQuest { get; private set; }

        public BaseQuestData LayoutQuest { get { return _layoutQuest; } }

        /// <summary>
        /// Needs a quest, its own Enabled flag and the cutscene flag, so a quest received before
        /// the cutscene stays disabled.
        /// </summary>
        public bool LayoutQuestEnabled { get { return LayoutQuest != null && LayoutQuest.Enabled && _wasCutsceneSeen; } }

        public Signal ShuffleItemsSignal { get { return _layoutQuestItemsShuffleSignal; } }

        public Signal ServiceStartedSignal { get { return _layoutQuestStartedSignal; } }

        public Signal LayoutQuestChangedSignal { get { return _layoutQuestChangedSignal; } }

        public bool MapUnlockedFirstTime { get { return _firstTimeMapUnlock; } }

        public bool ObservedQuestInLogin { get; set; }

        public List<int> QuestCollectibleTiles
        {
            get
            {
                // Created on demand, so readers never get null even after the setter stored null.
                if ( _layoutQuestTiles == null )
                {
                    _layoutQuestTiles = new List<int>();
                }

                return _layoutQuestTiles;
            }

            private set
            {
                // Null is ignored when the list is already missing or empty; against a non-empty
                // list it clears it, and the getter then hands out a fresh empty list.
                if ( value == null && ( _layoutQuestTiles == null || _layoutQuestTiles.Count == 0 ) )
                {
                    return;
                }

                _layoutQuestTiles = value;
            }
        }

        #endregion

        #region Inject

        [Inject]
        public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }
        
        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public CleanQuestsSignal CleanQuestsSignal { get; private set; }

        [Inject]
        public UnlockProgressionMapSignal UnlockProgressionMapSignal { get; private set; }

        [Inject]
        public LayoutLevelUpSignal LayoutLevelUpSignal { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }
        
        [Inject]
        public IQuestModel QuestModel { get; private set; }
        
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        
        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }
        
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public ITransitionSequenceService TransitionSequenceService { get; private set; }
        
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        
        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IMultiplierService MultiplierService { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }
        
        [Inject]
        public ICutsceneSystem CutsceneSystem { get; private set; }
        
        [Inject]
        public IProgressionService ProgressionService { get; private set; }

        [Inject]
        public IPlayerEngagementService EngagementService { get; private set; }

        [Inject]
        public IEnergyModel EnergyModel { get; private set; }
        
        [Inject]
        public IBKEventService BKEventService { get; private set; }
        
        [Inject]
        public IShopModel ShopModel { get; private set; }

        #endregion

        #region Setup

        [PostConstruct]
        public void PostConstruct()
        {
            // Remote throws may carry a full own-board state, local throws only balances and
            // tiles; each has its own handler.
            AttackMovePlayerFinishedSignal.AddListener( UpdateLayoutItemsOnRemoteDiceThrow );
            MovePlayerFinishedSignal.AddListener( UpdateLayoutItemsOnLocalDiceThrow );
            QuestModel.ActiveProgressionQuestChanged.AddListener( OnActiveQuestProgressionUpdate );

            // A missing key loads as 0, so a first run starts with the cutscene unseen.
            _wasCutsceneSeen = JellySaveManager.Load( WAS_CUTSCENE_SEEN, 0 ) == 1;
        }

        private void OnActiveQuestProgressionUpdate()
        {
            // Only the first NewLayout quest is used; when there is none the current quest is kept
            // as is.
            BaseQuestData progressionQuest = QuestModel.GetFirstQuestByType( QuestType.NewLayout );

            if ( progressionQuest != null )
            {
                UpdateLayoutQuest( progressionQuest, false );
            }
        }

        #endregion

        #region Methods

        private void OnPlayerNoLongerEngaged()
        {
            // Nothing is waiting any more, so the handler unsubscribes itself.
            if ( _pendingQuest == null )
            {
                EngagementService.PlayerNoLongerEngagedSignal.RemoveListener( OnPlayerNoLongerEngaged );
                return;
            }

            // Stays subscribed until the player is free on their own board; a visit elsewhere only
            // postpones the cutscene.
            if ( BoardModel.IsOwnBoard && !EngagementService.IsPlayerEngaged )
            {
                // The pending data is cleared only after the cutscene has been started from it.
                StartCutsceneSequence( _pendingQuest.LayoutQuest, _pendingQuest.IsSilent );
                _pendingQuest = null;

                EngagementService.PlayerNoLongerEngagedSignal.RemoveListener( OnPlayerNoLongerEngaged );
            }
        }

        #endregion

        #region Service mehods

        public void SetQuestItems( List<int> questTiles, bool silent )
        {
            QuestCollectibleTiles = questTiles;

            // The shuffle is shown at once only for a non-silent update of an enabled quest; any
            // other call records whether tiles are waiting instead.
            if ( !silent && LayoutQuestEnabled )
            {
                _layoutQuestItemsShuffleSignal.Dispatch();
            }
            else
            {
                // Recomputed on each such call, so a later empty or null tile list clears an
                // earlier waiting flag.
                _questItemsAwaiting = !questTiles.IsNullOrEmpty();
            }
        }

        public void SetLayoutQuest( BaseQuestData layoutQuest, bool silent, bool shouldPlayCutscene )
        {
            // Cached before any early return, so it holds the last quest offered even when it is
            // not applied.
            CachedLayoutQuest = layoutQuest;

            // A missing or disabled quest when a cutscene is allowed clears the flag so the next
            // enabled quest plays the cutscene; the applied quest is left unchanged.
            if ( shouldPlayCutscene && ( layoutQuest == null || !layoutQuest.Enabled ) )
            {
                SetCutsceneSeen( false );
                return;
            }

            // Once the cutscene has been seen, quests are applied directly without replaying it.
            if ( _wasCutsceneSeen )
            {
                UpdateLayoutQuest( layoutQuest, silent );
                return;
            }

            // Without permission for a cutscene, or in a silent update, an unseen quest is not
            // applied at all and waits for a later call.
            if ( !shouldPlayCutscene || silent )
            {
                return;
            }

            if ( EngagementService.IsPlayerEngaged )
            {
                _pendingQuest = new PendingLayoutQuestData() { IsSilent = silent, LayoutQuest = layoutQuest };
                // Removing before adding keeps repeated deferrals from stacking duplicate
                // listeners.
                EngagementService.PlayerNoLongerEngagedSignal.RemoveListener( OnPlayerNoLongerEngaged );
                EngagementService.PlayerNoLongerEngagedSignal.AddListener( OnPlayerNoLongerEngaged );
            }
            else
            {
                StartCutsceneSequence( layoutQuest, silent );
            }
        }

        private void StartCutsceneSequence( BaseQuestData layoutQuest, bool silent )
        {
            // Tiles delivered before the quest was enabled get their shuffle now, ahead of the
            // cutscene.
            if ( _questItemsAwaiting )
            {
                _layoutQuestItemsShuffleSignal.Dispatch();
            }

            // The flag is set and saved before the cutscene so that UpdateLayoutQuest in the
            // callback sees the quest as enabled and fires the started signal.
            SetCutsceneSeen( true );

            // Finally runs whether the cutscene resolves or rejects, so the quest is applied
            // either way.
            PlayQuestCutscene().Finally( () =>
            {
                BKEventService.PublishEvent(BKEventType.NewLayoutQuestCutsceneEnded);
                UpdateLayoutQuest(layoutQuest, silent);
                UnlockProgressionMap();
            } );
        }

        private void UnlockProgressionMap()
        {
            // The unlock and its signal happen once; later cutscenes return here.
            if ( LayoutProvider.LayoutMap.HasUnlockedMap )
            {
                return;
            }

            LayoutProvider.LayoutMap.HasUnlockedMap = true;
            _firstTimeMapUnlock = true;

            UnlockProgressionMapSignal.Dispatch();
        }

        public IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems()
        {
            // The quest's premium price is sent; on success the server's resources and item
            // balance replace local values, and the caller gets the same response through the
            // returned promise.
            return GameServerMediatorService.RequestBuyQuestItems(LayoutQuest.Price.PremiumCurrency).Then(( response ) =>
            {
                ResourcesModel.SetPlayerResources(response.CurrentResources);
                LayoutQuest.QuestItemsBalance = response.NewQuestItemBalance;
                LayoutQuestChangedSignal.Dispatch();
            } );
        }

        public IPromise<ServerResponseLayoutTransition> RequestLayoutTransition( BKAnalyticsEventLayoutMoved.LayoutMovedSourceType sourceType )
        {
            // The promise resolves with the server response once this callback returns; the
            // transition chain started inside it runs on its own.
            return GameServerMediatorService.RequestLayoutTransition().Then( ( ( serverResponse ) =>
            {
                //    Analytics
                var layoutMovedEvent = new BKAnalyticsEventLayoutMoved(sourceType);

                // Flags the event when the new level is exactly the next multiplier unlock level.
                if ( MultiplierService.NextMultiplierUnlockLevel == serverResponse.PLevel )
                {
                    layoutMovedEvent.MultiplierAdded = true;
                }

                layoutMovedEvent.TransferToLayout = GetNextLayoutID(serverResponse.BoardExpansionState);
                // Summed from the start layout's prizes using the dice results as step counts; see
                // GetTransitionEarnedResources.
                layoutMovedEvent.ResourcesCollectedFromTransition = GetTransitionEarnedResources(serverResponse.StartLayoutAvailablePrizes, serverResponse.ThrowDiceResults);

                AnalyticsManager.SendSessionEvent(layoutMovedEvent);

                //    Back end server data
                ProgressionService.NextLayoutAtLevel = serverResponse.NextLayoutAtLevel;
                ProgressionService.NextLevelPackStyle = serverResponse.LevelUpRewardPackStyleId;

                // The level is set before the score, and the score indicator is placed at the town
                // hall of the current board.
                BoardModel.SetProgressionLevel( serverResponse.PLevel );
                SetPlayerScore( serverResponse );

                // Transition manager data and action plan data

                var preTransitionLevelUpData = new PreTransitionLevelUpData();
                // Captured before the settings are replaced, so the level-up handler can compare
                // old and new energy.
                preTransitionLevelUpData.PrevEnergySettings = EnergyModel.EnergySettings;

                // Energy settings are left alone during the tutorial or when the response has
                // none.
                if ( !PlayerModel.IsOnTutorial && serverResponse.CurrentEnergySettings != null )
                {
                    int prevMaxEnergy = PlayerModel.BaseMaxEnergy;
                    EnergyModel.UpdatedEnergySettings(serverResponse.CurrentEnergySettings);
                    PlayerModel.BaseMaxEnergy = serverResponse.CurrentEnergySettings.FullEnergyBase;

                    // The player-data signal fires only when the base maximum energy actually
                    // changed.
                    if ( prevMaxEnergy != PlayerModel.BaseMaxEnergy )
                    {
                        PlayerDataChangedSignal.Dispatch();
                    }
                }
                
                // Old quests are cleared before the new layout quest is applied.
                CleanQuestsSignal.Dispatch();

                if ( !serverResponse.NewQuests.IsNullOrEmpty() )
                {
                    // When no NewLayout quest is in the list this is null, which leaves the quest
                    // disabled; silent, so no signals fire.
                    BuildingUpgradeData layoutQuest = serverResponse.NewQuests.FirstOrDefault( quest => quest.QuestType == QuestType.NewLayout );
                    UpdateLayoutQuest( layoutQuest, silent: true );
                }

                TryUpdateShop( serverResponse );

                // Order of the chain: prepare the transition, let level-up listeners run until
                // they resolve the promise, play the sequence, then apply post-transition state.
                TransitionSequenceService.PrepareTransition( serverResponse.BoardExpansionState,
                                                             serverResponse.StartLayoutAvailablePrizes,
                                                             serverResponse.ThrowDiceResults,
                                                             serverResponse.NewPlayerTilePosition )
                                         .Then( () =>
                                         {
                                             // Handed to the level-up listeners; the chain does
                                             // not reach PlaySequence until one of them resolves
                                             // it.
                                             Promise promise = new Promise();

                                             LayoutLevelUpSignal.Dispatch( new TransitionLevelUpSignalContext()
                                             {
                                                 serverResponseLayoutTransition = serverResponse,
                                                 PreTransitionLevelUpData = preTransitionLevelUpData,
                                                 CallbackPromise = promise
                                             } );

                                             return promise;
                                         } )
                                         .Then( TransitionSequenceService.PlaySequence )
                                         .Then( () =>
                                         {
                                             HandlePostTransition( serverResponse );
                                         } );
            } ) );
        }

        private void TryUpdateShop(ServerResponseLayoutTransition response)
        {
            // The shop is updated only when the response carries a premium shop.
            if(response.CurrentPremiumShop != null)
            {
                ShopModel.UpdatePremiumShop(response.CurrentPremiumShop);
            }
        }

        #endregion

        #region Private Methods

        private IPromise PlayQuestCutscene()
        {
			Vector3 trainWarpPosition;
			Quaternion trainWarpRotation;
			// The train warp anchor is preferred; without it the first airport building gives the
			// train and new mayor spawn point.
			if (BoardModel.DefinitionLayout.Anchors.TrainWarp != null)
			{
				Transform trainWarpTransform = BoardModel.DefinitionLayout.Anchors.TrainWarp;
				trainWarpPosition = trainWarpTransform.position;
				trainWarpRotation = trainWarpTransform.rotation;
			}
			else
			{
                BuildingTileData airportTileData = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
				Transform airportTransform = airportTileData.BuildingDefinition.transform;

				trainWarpPosition = airportTransform.position;
				trainWarpRotation = airportTransform.rotation;
			}

			Vector3 mayorPosition;
			Quaternion mayorRotation;
			// Without a mayor anchor the new mayor lands at the world origin plus its offset.
			if (BoardModel.DefinitionLayout.Anchors.Mayor != null)
			{
				Transform mayorTransform = BoardModel.DefinitionLayout.Anchors.Mayor;
				mayorPosition = mayorTransform.position;
				mayorRotation = mayorTransform.rotation;
			}
			else
			{
				mayorPosition = Vector3.zero;
				mayorRotation = Quaternion.identity;
			}

			Vector3 mayorTargetPosition;
			Quaternion mayorTargetRotation;
			// Without town hall door anchors the old mayor walks to the first town hall building.
			if (BoardModel.DefinitionLayout.Anchors.TownhallDoors != null)
			{
				Transform mayorTargetTransform = BoardModel.DefinitionLayout.Anchors.TownhallDoors;
				mayorTargetPosition = mayorTargetTransform.position;
				mayorTargetRotation = mayorTargetTransform.rotation;
			}
			else
			{
				BuildingTileData townhallTileData = BoardModel.GetFirstBuildingByType(BuildingType.TownHall);
				Transform townhallTransform = townhallTileData.BuildingDefinition.transform;

				mayorTargetPosition = townhallTransform.position;
				mayorTargetRotation = townhallTransform.rotation;
			}


            MoveCameraData mayorCameraData = new MoveCameraData()
            {
                LookAt = mayorPosition + NEW_MAYOR_OFFSET,
                WorldPosition = mayorPosition + NEW_MAYOR_OFFSET + ZOOM_CAMERA_OFFSET
            };

            // With no collectible tiles this is 0 and tile 0 is looked up; its camera shot is then
            // dropped from the plan.
            int firstCollectibleTile = QuestCollectibleTiles.FirstOrDefault();

            // The tile index is narrowed to a byte for the path lookup.
            PathTileViewData pathTile = BoardModel.GetPathTile((byte)firstCollectibleTile);
            MoveCameraData brickCameraData = new MoveCameraData()
            {
                LookAt = pathTile.Position,
                WorldPosition = pathTile.Position + ZOOM_CAMERA_OFFSET
            };

            // Order of the steps: pan to the warp, freeze the mayor, train arrives, new mayor
            // spawns, jumps beside the mayor with the camera following, zoom, train leaves, the
            // mayor walks over and the new mayor talks, the camera visits the first collectible
            // tile, then resets while the mayor heads to the town hall.
            List<CutsceneActionBase> actionPlan = new List<CutsceneActionBase>()
            {   
                new PanCameraCutsceneAction( trainWarpPosition ),

                new StopBunnyMovementCutsceneAction( QuestBunnyType.Mayor ),

                new TrainCutsceneAction( TrainCutsceneActionType.ArriveLocal, true, TrainDirectionType.Front, TrainSpeedType.Slow ),

                new SpawnBunnyCutsceneAction( QuestBunnyType.NewMayor, trainWarpPosition, trainWarpRotation ),

                new HideShowBunnyCutsceneAction( QuestBunnyType.NewMayor, true ),

                new CameraFollowCutsceneAction( QuestBunnyType.NewMayor, NEW_MAYOR_JUMP_DURATION, false ),

                new MoveBunnyToLocationCutsceneAction(   QuestBunnyType.NewMayor,
                                                         mayorPosition + NEW_MAYOR_OFFSET,
                                                         mayorRotation,
                                                         jumpDuration: NEW_MAYOR_JUMP_DURATION ),

                new MoveCameraCutsceneAction(    mayorCameraData, shouldWait: true ),

                new TrainCutsceneAction( TrainCutsceneActionType.DepartLocal, false, TrainDirectionType.Front, TrainSpeedType.Slow ),

                new MoveBunnyToBunnyCutsceneAction( QuestBunnyType.Mayor, QuestBunnyType.NewMayor ),

                new AnimateBunnyCutsceneAction( QuestBunnyType.NewMayor, BunnyAnimationType.Talk ),
                
                new BunnyTalkCutsceneAction( QuestBunnyType.NewMayor, DependencyBunnies.MayorChatType.CurrentLayout, shouldWait: true ),

                QuestCollectibleTiles.IsNullOrEmpty() ? null : new MoveCameraCutsceneAction( brickCameraData, shouldWait: true ),

                new DelayCutsceneAction(SHOW_BRICK_DELAY),

                new ResetCameraCutsceneAction( shouldWait: true ),

                new AnimateBunnyCutsceneAction( QuestBunnyType.NewMayor, BunnyAnimationType.Idle ),

                new MoveBunnyToLocationCutsceneAction(   QuestBunnyType.Mayor,
                                                         mayorTargetPosition,
                                                             mayorTargetRotation ),
            };

            // The cutscene system returns the promise that StartCutsceneSequence waits on.
            return CutsceneSystem.PlayCutscene( actionPlan );
        }

        private void HandlePostTransition(ServerResponseLayoutTransition response)
        {
            // New quests are stored only when the response lists them.
            if ( response.NewQuests != null )
            {
                QuestModel.SetBuildingUpgradeData( response.NewQuests.ToArray() );
            }

            // Clearing the flag disables the quest until the next layout's cutscene has played.
            SetCutsceneSeen( false );
            BKEventService.PublishEvent(BKEventType.NewBoardReadyToPlay);
        }

        private void SetPlayerScore(ServerResponseLayoutTransition response)
        {
            // The change is computed before the score is overwritten, e.g. old 120 and new 150
            // show +30 at the town hall.
            BuildingTileData townHallTile = BoardModel.GetFirstBuildingByType( BuildingType.TownHall );
            Vector3 townHallPosition = townHallTile.Position;

            ResourceIndicationContext context = new ResourceIndicationContext()
            {
                ResourceType = ResourceType.Population,
                ResourceAmount = response.Score - PlayerModel.Score,
                WorldPosition = townHallPosition
            };

            PlayerModel.Score = response.Score;
            PlayerDataChangedSignal.Dispatch();

            ResourcesIndicationService.IndicateResources( context );
        }

        private void SetCutsceneSeen( bool seenCutscene )
        {
            // Skipping unchanged values avoids a needless save write.
            if ( _wasCutsceneSeen == seenCutscene )
            {
                return;
            }

            _wasCutsceneSeen = seenCutscene;
            JellySaveManager.SaveBool( WAS_CUTSCENE_SEEN, seenCutscene, true );
        }

        private void UpdateLayoutQuest( BaseQuestData layoutQuest, bool silent )
        {
            // Captured before the new quest is stored, so the started signal fires only on a
            // change from disabled to enabled, e.g. no quest then an enabled one with the cutscene
            // seen.
            bool showQuest = !LayoutQuestEnabled;

            _layoutQuest = layoutQuest;

            if ( LayoutQuestEnabled && showQuest && !silent )
            {
                _layoutQuestStartedSignal.Dispatch();
                AnalyticsManager.SendSessionEvent( new BKAnalyticsEventLayoutQuestAppear() );
            }

            // Every non-silent update reports a change, even when the quest was already shown.
            if ( !silent )
            {
                LayoutQuestChangedSignal.Dispatch();
            }
        }

        private void UpdateLayoutItemsOnRemoteDiceThrow( ServerResponseAttackThrowDice param )
        {
            // A response with own-board state reapplies the quest with a cutscene allowed and
            // stores the local tiles silently, so their shuffle waits.
            if ( param.OwnedBoardState != null )
            {
                // When the list has no NewLayout quest this passes null, which clears the cutscene
                // flag.
                BuildingUpgradeData layoutQuest = param.QuestList.FirstOrDefault( quest => quest.QuestType == QuestType.NewLayout );

                SetLayoutQuest( layoutQuest, false, true );

                SetQuestItems( param.LocalQuestItemTiles, true );
            }
            else if ( LayoutQuestEnabled )
            {
                // Otherwise, when the quest is enabled, balance, price and the mingle tiles are
                // updated and the shuffle is shown.
                HandleDiceThrow( param.NewQuestItemBalance, param.EndLayoutQuestPrice );

                SetQuestItems( param.MingleQuestItemTiles, false );
            }
        }

        private void UpdateLayoutItemsOnLocalDiceThrow( ServerResponseDiceThrow param )
        {
            // Local throws are ignored until the quest is enabled.
            if ( !LayoutQuestEnabled )
            {
                return;
            }

            HandleDiceThrow( param.NewQuestItemBalance, param.EndLayoutQuestPrice );

            SetQuestItems( param.LocalQuestItemTiles, false );
        }

        private void HandleDiceThrow( int? newQuestItemBalance, BKResource? newLayoutQuestPrice )
        {
            bool dispatchSignal = false;

            // Analytics get the signed change, e.g. balance 3 and new value 5 report 2 items
            // collected.
            if ( newQuestItemBalance != null && newQuestItemBalance.Value != LayoutQuest.QuestItemsBalance )
            {
                dispatchSignal = true;
                int diffrence = newQuestItemBalance.Value - LayoutQuest.QuestItemsBalance;

                AnalyticsManager.SendSessionEvent( new BKAnalyticsEventLayoutItemCollected( BoardModel.IsOwnBoard, diffrence ) );
                AnalyticsManager.SessionStatistics.AddLayoutItems( diffrence );

                LayoutQuest.QuestItemsBalance = newQuestItemBalance.Value;

                // Completion is reported only when the balance lands exactly on the required
                // count.
                if ( LayoutQuest.QuestItemsBalance == LayoutQuest.QuestItemsRequired )
                {
                    AnalyticsManager.SendSessionEvent( new BKAnalyticsEventLayoutQuestCompleted( false ) );
                }
            }

            // Any price in the response counts as a change, even one equal to the current price.
            if ( newLayoutQuestPrice != null )
            {
                dispatchSignal = true;
                LayoutQuest.Price = newLayoutQuestPrice.Value;
            }

            // At most one changed signal per throw, covering both balance and price.
            if ( dispatchSignal )
            {
                LayoutQuestChangedSignal.Dispatch();
            }
        }

        private string GetNextLayoutID( BoardData boardData )
        {
            // With no layout id the name is built from the tile count and the default suffix.
            return boardData.LayoutId ?? ( boardData.Tiles.Count + DEFAULT_LAYOUT_NAME );
        }

        /// <summary>
        /// Treats each dice result as a step count along the prize list and sums the prizes landed
        /// on, plus the last prize when the walk did not end on it.
        /// </summary>
        private Dictionary<string, long> GetTransitionEarnedResources( IList<BKResource> resourceList, IList<byte> indexes )
        {
            // Empty or missing dice results yield no data.
            if ( indexes.IsNullOrEmpty() )
            {
                return null;
            }

            // Starts one before the first prize, so a first throw of 2 lands on prize 1.
            int resourcesIndex = -1;
            BKResource earnedResource = new BKResource();

            foreach ( byte index in indexes )
            {
                // E.g. five prizes and throws 1 and 1 land on prizes 0 and 1; the last prize 4 is
                // then added below.
                resourcesIndex += index;

                // Positions past the end of the list add nothing.
                if ( resourceList.Count > resourcesIndex )
                {
                    earnedResource += resourceList[resourcesIndex];
                }
            }

            // E.g. five prizes and throws 2 and 3 end on prize 4, so it is not added a second
            // time.
            if ( resourceList.Count - 1 != resourcesIndex )
            {
                earnedResource += resourceList[resourceList.Count - 1];
            }

            // The keys, premium currency and energy totals are reported under fixed names.
            return ( new Dictionary<string, long>(){
                { "Coins", earnedResource.Keys },
                { "Gems" , earnedResource.PremiumCurrency },
                { "Rolls", earnedResource.Energy }});
        }

        #endregion

        /// <summary>
        /// Quest and silent flag kept for a cutscene deferred until the player is no longer
        /// engaged.
        /// </summary>
        private class PendingLayoutQuestData
        {
            #region Constructor

            public PendingLayoutQuestData()
            {
            }

            #endregion

            public bool IsSilent { get; set; }
            public BaseQuestData LayoutQuest { get; set; }
        }
    }
}
