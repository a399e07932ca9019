/*
 * Runs the scripted move of the local player from the current board to the next one across a
 * temporary path board, with predetermined dice rolls and tile rewards. The run starts either
 * fresh through PrepareTransition or resumed from saved progress through PrepareOngoingTransition.
 * PlaySequence then starts it and returns a promise that stays pending until the end. Each
 * RequestDiceThrow uses up the next stored roll, builds the step-by-step move and saves progress.
 * The move-finished signal then fades the background, swaps the main board once the player passes
 * a set share of the path, or ends the run with the layout box and the mayor cutscene. Progress is
 * stored in the save manager under two keys, so a player who leaves partway can resume at the last
 * tile reached.
 */
using System.Collections.Generic;
using BoardKings.Building.Damage;
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Board.Data;
using BoardKings.Cutscenes.Action;
using BoardKings.Dice;
using BoardKings.Dice.Signals;
using BoardKings.DependencyBunnies;
using BoardKings.EngageButton;
using BoardKings.Economy;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Shop;
using BoardKings.Inventory;
using BoardKings.Landmarks;
using BoardKings.Layouts.Definitions;
using BoardKings.LayoutTransition.Data;
using BoardKings.LayoutTransition.Signals;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Multipliers;
using BoardKings.Services;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Population;
using BoardKings.QuestBunnies;
using BoardKings.RemoteEventService;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using UnityEngine;
using BoardKings.Utils.DelayDispatch;
using RSG;
using BoardKings.Game.DisplayManager;
using System.Linq;
using BoardKings.GameCamera;
using MideRel.Extensions;
using MideRel.SaveManger;
using strange.extensions.mediation.impl;

namespace BoardKings.LayoutTransition
{
    public partial class TransitionSequenceMediator : Mediator, ITransitionManager, IDisplayBorrower
    {
        // ------------------- Injected -------------------
        [Inject] public TransitionSequenceView MediatedView { get; private set; }
        [Inject] public IDamageService DamageService { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; private set; }
        [Inject] public IBuildingTileController BuildingTileController { get; private set; }
        [Inject] public IPathTileController PathTileController { get; private set; }
        [Inject] public ITransitionSequenceService TransitionSequenceService { get; private set; }
        [Inject] public ILocalPlayerService LocalPlayerService { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public IGameCameraService GameCameraService { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject] public IRootCameraController RootCameraController { get; private set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; private set; }
        [Inject] public IBKRemoteEventService RemoteEventService { get; private set; }
        [Inject] public ILandmarkService LandmarkService { get; private set; }
        [Inject] public ICutsceneSystem CutsceneSystem { get; private set; }
        [Inject] public IEngageButtonService EngageButtonService { get; private set; }
        [Inject] public IMultiplierService MultiplierService { get; private set; }
        [Inject] public ResponseTransitionDiceThrowSignal DiceThrowResponseSignal { get; private set; }
        [Inject] public TransitionMovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        [Inject] public TransitionBoardHasMovedSignal TransitionBoardHasMovedSignal { get; private set; }
        [Inject] public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }
        [Inject] public TransitionHasEndedSignal TransitionHasEndedSignal { get; private set; }
        [Inject] public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
        [Inject] public TransitionPlayerSteppedSignal TransitionPlayerSteppedSignal { get; private set; }
        [Inject] public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

        // ----------------------------------------------

        public const string IS_PLAYER_IN_TRANSITION = "IsPlayerInTransition";
        /// <summary>
        /// The key under which _transitionData is saved as one object. It is written on preparation
        /// and again after every roll.
        /// </summary>
        public const string PLAYER_PREFS_TRANSITION_DATA = "TransitionData";

        /// <summary>
        /// Seconds between landmark removals, so three placed landmarks start at 0, 0.6 and 1.2
        /// seconds.
        /// </summary>
        private const float LANDMARK_DELAY = 0.6f;
        /// <summary>
        /// Divides the first roll to scale the camera move, so a roll of 3 gives 0.5 of the full
        /// duration.
        /// </summary>
        private const byte MAX_THROW_RESULT = 6;
        /// <summary>
        /// Share of the path, counting the extra start step, after which the main board is swapped.
        /// With 20 path tiles the threshold is 21 * 0.4 = 8.4, so the first landing on tile 9 or
        /// later triggers it.
        /// </summary>
        private const float BOARD_SWITCH_THRESHOLD = 0.4f;
        /// <summary>
        /// Camera move time in seconds for a first roll of six. Smaller rolls scale it down
        /// linearly.
        /// </summary>
        private const float POST_DICE_CAMERA_MOVE_DURATION = 3f;

        /// <summary>
        /// Lifts each step position a little above the tile's transform, both when steps are built
        /// and when the player jumps onto a tile.
        /// </summary>
        private readonly Vector3 TILE_HEIGHT = new Vector3(0, 0.1f, 0);
        private readonly Vector3 DICE_ANCHOR_OFFEST = new Vector3(2, 0, 1);
        private readonly Vector3 ZOOM_CAMERA_OFFSET = new Vector3(0, 15, 15);
        private readonly Vector3 ZOOM_OUT_CAMERA_POSITION = new Vector3(-25, 48, 25);

        /// <summary>
        /// Saved progress of the run. It is created by CreateTransitionData or loaded on resume,
        /// then updated and saved on every roll.
        /// </summary>
        private TransitionPersistentData _transitionData;
        
        /// <summary>
        /// True when the run resumes saved progress. In that case landmark removal is skipped, the
        /// first camera move is not animated and no bunny clip plays after the camera settles.
        /// </summary>
        private bool _isContinuingSavedTransition;

        /// <summary>
        /// Multiplier id the player had when PlaySequence began. FinishTransitionEnd restores it
        /// after the run forces the default.
        /// </summary>
        private int _usedPlayerMultiplier;

        /// <summary>
        /// Not null while a sequence runs, so repeated PlaySequence calls return the same promise.
        /// FinishTransitionEnd resolves it and clears it.
        /// </summary>
        private RSG.Promise _sequencePromise;
        private SO_LayoutConnections _transitionPathConfig;
        private BoardData _nextBoardData;
        private int? _newPlayerTilePosition;
        private BKResource[] _tileResources;
        /// <summary>
        /// The stored rolls in order. _nextDiceThrow is the index of the next one to use and also
        /// counts the rolls already used.
        /// </summary>
        private byte[] _diceThrows;
        private byte _nextDiceThrow;
        /// <summary>
        /// Index into _transitionBoardTiles, where 0 is the start step in front of the path. It
        /// moves forward by each roll and can go past the last index.
        /// </summary>
        private int _currentPlayerTile;
        private List<TransitionTileData> _transitionBoardTiles;
        /// <summary>
        /// The in-memory switch flag used by ShouldSwitchBoard. RequestDiceThrow sets the saved
        /// BoardSwitched flag as soon as the threshold is crossed, while this field only turns true
        /// when SwitchBoard or SetupTransitionState runs.
        /// </summary>
        private bool _boardSwitched;
        /// <summary>
        /// Index of the bunny clip last played, or -1 when none has played yet. Clip selection only
        /// searches after this index, so clips only move forward.
        /// </summary>
        private int _lastBunnyClip = -1;
        /// <summary>
        /// Layout returned by SwitchMainBoard. It is used to pick the landing tile and the dice
        /// setup when the run ends.
        /// </summary>
        private SO_LayoutConnections _newBoardLayout;
        /// <summary>
        /// Filled in asynchronously once the next skin loads. It stays null until then, and
        /// TransitionLimbo passes it to the background blend.
        /// </summary>
        private ScriptableBGData _bgData;

        /// <summary>
        /// Registers as the active transition manager and listens for the end of each player move,
        /// which moves the sequence forward.
        /// </summary>
        public override void OnRegister()
        {
            TransitionSequenceService.RegisterManager(this);
            MovePlayerFinishedSignal.AddListener(OnPlayerFinishedMoving);
        }

        public override void OnRemove()
        {
            TransitionSequenceService.UnregisterManager();
            MovePlayerFinishedSignal.RemoveListener(OnPlayerFinishedMoving);
        }

        /// <summary>
        /// True only when the saved flag is set, the saved data can be loaded, and that data
        /// belongs to the given player id.
        /// </summary>
        public bool DoesPlayerHaveOngoingTransition(string playerId)
        {
            int isTransition = JellySaveManager.Load(IS_PLAYER_IN_TRANSITION, 0);

            if (isTransition == 0)
            {
                return false;
            }

            TransitionPersistentData transitionData = LoadTransitionData();
            if (transitionData == null)
            {
                return false;
            }

            return transitionData.PlayerId == playerId;
        }

        public TransitionPersistentData GetTransitionData()
        {
            return _transitionData;
        }

        /// <summary>
        /// Starts a fresh run. It resets all progress, copies the rewards and rolls into arrays,
        /// and saves the in-transition flag and the initial data before any assets load, so a quit
        /// from here on resumes at tile 0.
        /// </summary>
        public IPromise PrepareTransition(BoardData nextBoardData, List<BKResource> tileResources, List<byte> diceThrows, int? newPlayerTilePosition = null)
{
    PlayerModel.ToggleIsInTransition(true);

    _isContinuingSavedTransition = false;

    _boardSwitched = false;
    _nextBoardData = nextBoardData;
    _tileResources = tileResources.ToArray();
    _diceThrows = diceThrows.ToArray();
    _newPlayerTilePosition = newPlayerTilePosition;
    _currentPlayerTile = 0;
    _nextDiceThrow = 0;
    _lastBunnyClip = -1;

    MediatedView.PrepareTransition();

    JellySaveManager.SaveBool(IS_PLAYER_IN_TRANSITION, true, false);

    CreateTransitionData(_diceThrows, _tileResources);
    SaveTransitionData();

    var themeChangeData = new ThemeChangeData(BoardModel.Skin, BoardModel.Skin, true);
    var preparationPromise = new Promise();

    // The returned promise resolves only after the current skin is loaded, the transition board is
    // built and InitializeBoardData has built the tile steps.
    ThemeAssetsLoader.GetBoardSkinDataPromise(themeChangeData)
        .Then((BoardKings.Themes.Data.IBoardSkinData skinData) =>
        {
            MediatedView.CreateTransitionBoard(skinData)
                .Then(InitializeBoardData)
                .Then(() => preparationPromise.Resolve());
        });

    return preparationPromise;
}
        /// <summary>
        /// Restores a saved run and rebuilds the board that was showing: the next board if the
        /// saved data says the switch already happened, otherwise the old board.
        /// </summary>
        public IPromise PrepareOngoingTransition(BoardData nextBoardData, int? playerPosition = null)
        {
            _transitionData = LoadTransitionData();

            // With no saved data it resolves at once and changes nothing, so the player is not
            // marked as in transition.
            if (_transitionData == null)
            {
                return Promise.Resolved();
            }

            DamageService.Initialize();
            PlayerModel.ToggleIsInTransition(true);

            _isContinuingSavedTransition = true;

            _nextBoardData = nextBoardData;
            _tileResources = _transitionData.TileResources;
            _currentPlayerTile = _transitionData.CurrentPlayerTile;
            _nextDiceThrow = _transitionData.NextThrowNumber;
            _newPlayerTilePosition = playerPosition;
            _lastBunnyClip = -1;

            _diceThrows = _transitionData.DiceThrows;
            // Puts back the resources the player had reached, meaning the starting amount plus the
            // reward of every landing so far.
            ResourcesModel.SetPlayerResources(_transitionData.CurrentPlayerResources);
            
            MediatedView.PrepareTransition();
            return SetupTransitionState(_transitionData.BoardSwitched);
        }

        /// <summary>
        /// Starts the run, or returns the running sequence promise. It forces the default
        /// multiplier, disables camera input and disconnects remote events; FinishTransitionEnd
        /// undoes all three when the run ends.
        /// </summary>
        public IPromise PlaySequence()
        {
            if (_sequencePromise != null)
            {
                return _sequencePromise;
            }

            _usedPlayerMultiplier = MultiplierService.CurrentMultiplierId;
            SetDefaultMultiplier();

            GameCameraService.SetUserInteractionEnabled.Dispatch(false);

            RemoteEventService.Disconnect();

            _sequencePromise = new Promise();

            MediatedView.SetupPickups(_transitionBoardTiles);
            MediatedView.HidePickup(_currentPlayerTile);
            // Landmarks are removed first, then one second passes, and only then is the shop
            // disabled, the begin signal sent and the camera moved onto the transition board.
            TransitionLandmarks().Then(() => DelayedDispatcher.DelayedPromise(1f)).Then(() => {
                EnableDisableShop(false);
                TransitionHasBegunSignal.Dispatch();
                
                InitializeCameraPosition();
            });
            

            return _sequencePromise;
        }

        /// <summary>
        /// Removes every placed landmark's building one after another while the camera is zoomed
        /// out. On resume, or when no landmark is placed, it resolves at once.
        /// </summary>
        private IPromise TransitionLandmarks()
        {
            var placedLandmarks = LandmarkService.Landmarks.Where(landmark => landmark.IsPlaced).ToList();

            if (placedLandmarks.Count == 0 || _isContinuingSavedTransition)
            {
                return Promise.Resolved();
            }

            var invisibleEngageButton = new InvisibleEngageButtonState();
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(invisibleEngageButton);

            List<IPromise> promises = new List<IPromise>();
            float delay = 0;
            // Landmarks with no building id are skipped without moving the delay forward, so the
            // remaining removals stay evenly spaced.
            foreach (var landmark in placedLandmarks)
            {
                var buildingIndex = BoardModel.GetLandmarkBuildingId(landmark.Data.Id);

                if (buildingIndex == null)
                {
                    continue;
                }

                promises.Add(DelayedDispatcher.DelayedPromise(delay)
                    .Then(() => BuildingTileController.RemoveBuildingInTransition(buildingIndex.Value)));

                delay += LANDMARK_DELAY;
            }

            // The delayed removals are started in the loop above. The sequence only waits first
            // for the zoom-out to finish and then for all the removals to complete.
            return Promise.Sequence(ZoomOutToShowLandmarks, () => Promise.All(promises));
        }

        protected IPromise ZoomOutToShowLandmarks()
        {
            Promise promise = new Promise();

            GameCameraService.MoveCameraToPosition.Dispatch(new MoveCameraData
            {
                LookAt = Vector3.zero,
                WorldPosition = ZOOM_OUT_CAMERA_POSITION
            });

            // Resolves on the next camera-move-finished event after the zoom-out request.
            GameCameraService.MoveCameraFinished.AddOnce(promise.Resolve);

            return promise;
        }

        private void EnableDisableShop(bool shouldAllowStore)
        {
            // The shop panel's active flag is set through the display manager, which is borrowed
            // with this mediator as the borrower.
            DisplayManager.UseDisplayer<IShopPanelDisplayer>(this, displayer => displayer.IsActive = shouldAllowStore);
        }

        /// <summary>
        /// Gives out the next stored roll and returns true. It returns false when all rolls are
        /// used, or when the player has crossed the switch threshold and SwitchBoard has not run
        /// yet, so no roll is handed out during the swap.
        /// </summary>
        public bool RequestDiceThrow()
        {
            if (_nextDiceThrow >= _diceThrows.Length || ShouldSwitchBoard())
            {
                return false;
            }

            byte diceResult = _diceThrows[_nextDiceThrow];
            ReanchorDiceByCurrentTile();

            var responseToDice = new TransitionThrowDiceResponse();
            responseToDice.DiceResults = new List<byte>{diceResult};
            responseToDice.MoveData = CreateMoveData(_currentPlayerTile, diceResult);

            _nextDiceThrow++;
            // Example: on tile 4 with a roll of 5, the move data covers steps 5 to 9 and the
            // player ends on tile 9.
            _currentPlayerTile += diceResult;

            // Only the first roll moves the camera to its wanted default. A roll of 4 takes 3 * 4
            // / 6 = 2 seconds, and the new position then becomes the camera default.
            if (_nextDiceThrow == 1)
            {
                float percentageOfFirstThrow = (float) diceResult / MAX_THROW_RESULT;
                MoveCameraToWantedDefault(true, GameCameraService.SetCurrentPositionAsDefault.Dispatch, POST_DICE_CAMERA_MOVE_DURATION * percentageOfFirstThrow);
            }

            _transitionData.CurrentPlayerTile = _currentPlayerTile;
            _transitionData.NextThrowNumber = _nextDiceThrow;

            // Only the landing step carries a reward, so the saved resources go up by that tile's
            // reward. A move with no steps adds nothing.
            if (responseToDice.MoveData.Steps.Count > 0)
            {
                var lastStep = responseToDice.MoveData.Steps.GetLast();
                lastStep.IsLastStep = true;
                _transitionData.CurrentPlayerResources += lastStep.ResourcesEarned;
            }

            // The switch flag is saved before the board is actually swapped, so a restart from now
            // on resumes on the next board.
            if (ShouldSwitchBoard())
            {
                _transitionData.BoardSwitched = true;
            }

            // Once the last roll is used, the in-transition flag is cleared, so after a restart
            // the run is not reported as ongoing.
            if (_nextDiceThrow >= _diceThrows.Length)
            {
                JellySaveManager.SaveBool(IS_PLAYER_IN_TRANSITION, false, false);
            }

            // Progress is saved before the response signal is sent, so the saved state already
            // includes this roll when the move begins.
            SaveTransitionData();
            PlayRelevantBunnyAnimation(true);
            DiceThrowResponseSignal.Dispatch(responseToDice);

            return true;
        }

        private void ReanchorDiceByCurrentTile()
        {
            var currentTile = GetCurrentTile();
            DisplayManager.UseDisplayer<IDiceDisplayer>(this, (displayer) => displayer.ReanchorDice(currentTile.StepPosition + MediatedView.TransitionBoardPosition + DICE_ANCHOR_OFFEST));
        }

        /// <summary>
        /// Once the player index passes the end of the path, the last step is returned, so the dice
        /// stay anchored at the end of the path.
        /// </summary>
        private TransitionTileData GetCurrentTile()
        {
            if (_transitionBoardTiles.Count <= _currentPlayerTile)
            {
                return _transitionBoardTiles.LastOrDefault();
            }

            var tile = _transitionBoardTiles[_currentPlayerTile];
            return tile;
        }

        /// <summary>
        /// Builds one step for each tile from fromTile + 1 up to fromTile + diceResult and stops at
        /// the end of the list. When fromTile is already past the end, the data has no steps and no
        /// start rotation.
        /// </summary>
        private PlayerWorldPositionMoveData CreateMoveData(int fromTile, byte diceResult)
        {
            PlayerWorldPositionMoveData response = new PlayerWorldPositionMoveData();

            if (_transitionBoardTiles.Count <= fromTile)
            {
                return response;
            }

            response.StartRotation = _transitionBoardTiles[fromTile].Direction;
            for (int i = 1; i < diceResult + 1; i++)
            {
                if (_transitionBoardTiles.Count <= fromTile + i)
                {
                    break;
                }

                var tileData = _transitionBoardTiles[fromTile + i];

                var stepMoveData = new PlayerWorldPositionStepMoveData();
                stepMoveData.StepPosition = tileData.StepPosition;
                stepMoveData.Direction = tileData.Direction;
                stepMoveData.DistanceToMove = tileData.DistanceToMove;
                stepMoveData.PositionOffset = MediatedView.TransitionBoardPosition;

                // Only the step where the roll lands gets the tile reward. If the roll is cut
                // short at the end of the path, no step gets a reward.
                if (i == diceResult && tileData.TileResources.HasValue)
                {
                    stepMoveData.ResourcesEarned = tileData.TileResources.Value;
                }
                response.Steps.Add(stepMoveData);
            }

            return response;
        }

        /// <summary>
        /// Places the player on the current tile without animation. Index 0 is the start position,
        /// and any other index maps to layout tile index minus one, because of the start step added
        /// in front.
        /// </summary>
        private void JumpToCurrentTransitionTile()
        {
            Vector3 position;
            Vector3 forward;

            if (_currentPlayerTile == 0)
            {
                position = MediatedView.GetPlayerStartingPosition(false);
                forward = MediatedView.StartBorderDirection;
            }
            else
            {
                DefinitionTile tile = _transitionPathConfig.Layout.Tiles[_currentPlayerTile - 1];
                position = tile.transform.position + TILE_HEIGHT + MediatedView.TransitionBoardPosition;
                forward = tile.Forward;
            }
            
            var data = new PlayerJumpToPositionData
            {
                ToPosition = position,
                TargetScale = Vector3.one,
                Forward = forward
            };
            
            LocalPlayerService.JumpToWorldPositionSignal.Dispatch(data);
        }

        private void JumpToNewBoard()
        {
            if (_newBoardLayout == null)
            {
                return;
            }
            
            // An index that is null or out of range falls back to the last tile. Example: with 24
            // tiles and a saved position of 30, the player jumps to tile 23.
            int tileToJumpTo = _newPlayerTilePosition == null || _newPlayerTilePosition >= _newBoardLayout.Layout.Tiles.Length ? _newBoardLayout.Layout.Tiles.Length - 1 : _newPlayerTilePosition.Value;
            DefinitionTile tile = _newBoardLayout.Layout.Tiles[tileToJumpTo];
            
            var data = new PlayerJumpToPositionData
            {
                ToPosition = tile.transform.position,
                TargetScale = Vector3.one,
                Forward = tile.Forward
            };
            
            LocalPlayerService.JumpToWorldPositionSignal.Dispatch(data);
        }

        /// <summary>
        /// Builds the step list from the path layout and starts loading the next board's skin for
        /// the background fade. It resolves before that skin load finishes, so _bgData may still be
        /// null at first.
        /// </summary>
        private IPromise InitializeBoardData(SO_LayoutConnections transitionPathLayoutConfig)
        {
            _transitionPathConfig = transitionPathLayoutConfig;
            InitializeTileSteps(_transitionPathConfig.Layout.Tiles);

            DisplayManager.UseDisplayer<IBoardDisplayer>(this, (IBoardDisplayer board) => {
                ThemeChangeData themeChangeData = new ThemeChangeData(BoardModel.Skin, _nextBoardData.Skin, true);
                ThemeAssetsLoader.GetBoardSkinDataPromise(themeChangeData).Then((IBoardSkinData boardSkin) => {
                    board.BGEffect.SetTransitionAssets(boardSkin.BGData);
                    _bgData = boardSkin.BGData;
                });
            });

            return Promise.Resolved();
        }

        /// <summary>
        /// Rebuilds the board model and the main board for the saved state, then the transition
        /// board. After that it moves the bunnies to the clip matching the current tile, and when
        /// already switched it moves the transition board next to the new board and repeats the
        /// post-switch box setup.
        /// </summary>
        private IPromise SetupTransitionState(bool boardSwitched)
        {
            var boardDataToUse = boardSwitched ? _nextBoardData : _transitionData.OldBoardData;
            _boardSwitched = boardSwitched;
            InitializeBoardModel(boardDataToUse);
            var layoutId = GetLayoutId(boardDataToUse);
            var setupPromise = new Promise();

            var themeChangeData = new ThemeChangeData(BoardModel.Skin, BoardModel.Skin, true);
            ThemeAssetsLoader.GetBoardSkinDataPromise(themeChangeData)
                .Then((IBoardSkinData skinData) => 
                {
                    MediatedView.SwitchMainBoard(layoutId).Then((SO_LayoutConnections boardLayout) =>
                    {
                        // On resume this holds the layout of whichever board is showing.
                        // SwitchBoard replaces it if the swap still has to happen.
                        _newBoardLayout = boardLayout;
                        return MediatedView.CreateTransitionBoard(skinData)
                            .Then(InitializeBoardData);
                    }).Then(() => setupPromise.Resolve());
                });

            setupPromise.Then(SetUpBunnies);

            if (boardSwitched)
            {
                setupPromise.Then(MediatedView.MoveTransitionBoardNearNextBoard);
                setupPromise.Then(() => OnBoardSwitch(_newBoardLayout));
            }

            return setupPromise;
        }

        private void SetUpBunnies()
        {
            PlayRelevantBunnyAnimation(false, true);
        }

        /// <summary>
        /// Makes one step per layout tile, in layout order. The distance for each step is measured
        /// from the tile before it, and for tile 0 from the last tile, because end starts at the
        /// last index and then wraps to i - 1.
        /// </summary>
        private void InitializeTileSteps(DefinitionTile[] tiles)
        {
            _transitionBoardTiles = new List<TransitionTileData>();
            const int steps = 1;

            const int start = 0;
            int end = tiles.Length - 1;

            for (int i = start; i < tiles.Length; i += steps)
            {
                var transitionTileData = new TransitionTileData();
                transitionTileData.StepPosition = tiles[i].transform.position + TILE_HEIGHT;
                transitionTileData.Direction = tiles[i].Direction;
                // Example: with 10 tiles, i = 0 measures from tile 9 and i = 3 measures from tile
                // 2. AddPrePathStep later replaces the distance of tile 0.
                transitionTileData.DistanceToMove = CalculateDistanceFromPreviousPosition(tiles[i].transform.position, tiles[end].transform.position);

                BKResource? tileResources = null;
                // Rewards line up with tiles by index. Tiles past the end of the reward array get
                // none.
                if (_tileResources != null && _tileResources.Length > i)
                {
                    tileResources = _tileResources[i];
                }

                transitionTileData.TileResources = tileResources;

                _transitionBoardTiles.Add(transitionTileData);

                end = (end + steps) % tiles.Length;
            }

            AddPrePathStep();
        }

        /// <summary>
        /// Puts the start position in front of the path at index 0, so the first path tile is at
        /// index 1. The first path tile's distance is then measured from this start instead of from
        /// the last tile.
        /// </summary>
        private void AddPrePathStep()
        {
            var firstTile = _transitionBoardTiles.FirstOrDefault();
            var lastTile = _transitionBoardTiles.LastOrDefault();

            if (firstTile == null || lastTile == null)
            {
                return;
            }

            Vector3 position = MediatedView.GetPlayerStartingPosition(true);

            _transitionBoardTiles.Insert(0, new TransitionTileData{StepPosition = position, Direction = Quaternion.LookRotation(MediatedView.StartBorderDirection), DistanceToMove = CalculateDistanceFromPreviousPosition(position, lastTile.StepPosition)});
            firstTile.DistanceToMove = CalculateDistanceFromPreviousPosition(firstTile.StepPosition, position);
        }

        /// <summary>
        /// Example: a delta of (3, 0.25, 4) gives a flat length of 5 plus sqrt(0.25) = 0.5, which
        /// is 5.5. Small height changes therefore weigh more than their straight-line share.
        /// </summary>
        private float CalculateDistanceFromPreviousPosition(Vector3 position, Vector3 previousPosition)
        {
            // solves issues with elevation changes
            var delta = position - previousPosition;
            float elevationChange = Mathf.Sqrt(Mathf.Abs(delta.y));
            delta.y = 0;
            
            return delta.magnitude + elevationChange;
        }

        /// <summary>
        /// Runs after each move. It hides the pickup on the landing tile, fades the background
        /// toward the next board until the swap, then swaps the board if the threshold is crossed,
        /// or ends the run if no rolls are left.
        /// </summary>
        private void OnPlayerFinishedMoving()
        {
            MediatedView.HidePickup(_currentPlayerTile);

            if (!_transitionData.BoardSwitched)
            {
                // The fade value is the tile index divided by the switch threshold. With 20 path
                // tiles, tile 4 gives 4 / 8.4 ≈ 0.48, and the value reaches 1 at the threshold.
                TransitionLimbo((float) _currentPlayerTile / ((MediatedView.NumberOfTransitionPathTiles + 1) * BOARD_SWITCH_THRESHOLD));
            }
            if (ShouldSwitchBoard())
            {
                InventoryModel.ChangeAppearenceNoServer(new ChangeAppearanceData{BoardThemeId = _nextBoardData.Skin}, ChangeAppearanceSourceType.LayoutMove);
                InventoryModel.InventoryData.UnlockTheme(_nextBoardData.Skin);
                // The board is swapped only after the camera has stopped following the player.
                GameCameraService.CameraFollowingStopped.AddOnce(SwitchBoard);
                GameCameraService.StopCameraFollow.Dispatch();
            }
            else if (_nextDiceThrow >= _diceThrows.Length)
            {
                FinishTransitionStart();
            }
        }

        private void TransitionLimbo(float value)
        {
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, board => {
                board.BGEffect.SetTransitionValue(_bgData, value);
            });
        }

        /// <summary>
        /// Hides part of the main UI, then opens the layout box, reports the end of the box flow,
        /// plays the mayor cutscene and finishes the run. Finally shows the UI again whether the
        /// chain succeeds or fails.
        /// </summary>
        private void FinishTransitionStart()
        {
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, board => {
                var uiContext = new SetMainUIVisibilitySignalContext(false, true, false);
                SetMainUIVisibilitySignal.Dispatch(uiContext);
                board.OpenLayoutBox().Then(() => {
                    TransitionSequenceService.OpenBoxFlowEndedSignal.Dispatch();
                    return PlayMayorChatCutscene();
                })
                .Then(() => FinishTransitionEnd())
                .Finally(() => 
                {
                    uiContext = new SetMainUIVisibilitySignalContext(true, true, true);
                    SetMainUIVisibilitySignal.Dispatch(uiContext);
                });
            });
        }

        /// <summary>
        /// Moves the new mayor to the layout's mayor anchor, or to the world origin with no
        /// rotation when there is no anchor. The camera is placed 15 up and 15 back from that spot,
        /// and is reset after the mayor talks.
        /// </summary>
        private IPromise PlayMayorChatCutscene()
        {
            var spot = BoardModel.DefinitionLayout.Anchors.Mayor;
            Vector3 spotPos = spot == null ? Vector3.zero : spot.position;
            Quaternion spotRot = spot == null ? Quaternion.identity : spot.rotation;

            var cutsceneActions = new List<CutsceneActionBase>
            {
                new MoveBunnyToLocationCutsceneAction(QuestBunnyType.NewMayor, spotPos, spotRot, true, false, true),
                new MoveCameraCutsceneAction(new MoveCameraData
                {
                    LookAt = spotPos,
                    WorldPosition = spotPos + ZOOM_CAMERA_OFFSET
                }, true),
                new BunnyTalkCutsceneAction(QuestBunnyType.NewMayor, MayorChatType.NextLayout, true),
                new ResetCameraCutsceneAction(moveBunnyToOriginalLocation:false, shouldWait:true)
            };

            return CutsceneSystem.PlayCutscene(cutsceneActions);
        }

        /// <summary>
        /// Reconnects remote events, loads the next board's data and resets the camera. It then
        /// jumps the player onto the new board, clears the transition mode, re-enables the shop and
        /// restores the multiplier before the end signal is sent.
        /// </summary>
        private void FinishTransitionEnd()
        {
            RemoteEventService.Connect();
            BoardDataLoadedSignal.Dispatch(_nextBoardData, false);
            
            RootCameraController.ResetCameraParent();
            GameCameraService.ResetCameraDefault.Dispatch();
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            GameCameraService.SetUserInteractionEnabled.Dispatch(true);
            MediatedView.FinishTransition();
            JumpToNewBoard();
            PlayerModel.ToggleIsInTransition(false);
            EnableDisableShop(true);
            RevertToPlayerUsedMultiplier();
            TransitionHasEndedSignal.Dispatch();

            DisplayManager.UseDisplayer<IDiceDisplayer>(this, displayer => displayer.SetDiceByLayout(_newBoardLayout));
            
            _sequencePromise.Resolve();
            // Clearing the promise lets a later PlaySequence start a new sequence instead of
            // returning this finished one.
            _sequencePromise = null;
            _boardSwitched = false;
        }

        /// <summary>
        /// True when the player index has reached (path tiles + 1) * 0.4 and the board has not been
        /// swapped yet.
        /// </summary>
        private bool ShouldSwitchBoard()
        {
            return _currentPlayerTile >= (MediatedView.NumberOfTransitionPathTiles + 1) * BOARD_SWITCH_THRESHOLD && !_boardSwitched;
        }

        /// <summary>
        /// Replaces the main board with the next one. It resets both tile controllers, loads the
        /// next board data into the model, sets the bunny count, swaps to the saved layout id and
        /// moves the transition board next to it. It then reports the player's world position on
        /// the moved board.
        /// </summary>
        private void SwitchBoard()
        {
            _boardSwitched = true;

            PathTileController.Reset();
            BuildingTileController.Reset();
            InitializeBoardModel(_nextBoardData);

            PopulationService.InitNumberOfBunnies(_nextBoardData.NumberOfBunnies);

            MediatedView.SwitchMainBoard(_transitionData.LayoutToTransitionTo).Then(OnBoardSwitch);
            MediatedView.MoveTransitionBoardNearNextBoard();

            TransitionTileData playerTile = _transitionBoardTiles[_currentPlayerTile];
            TransitionBoardHasMovedSignal.Dispatch(MediatedView.TransitionBoardPosition + playerTile.StepPosition);
        }

        /// <summary>
        /// Stores the new layout, re-anchors the dice at the current tile and prepares the layout
        /// box named after the layout. It then signals that the box flow has started, before
        /// FinishTransitionStart opens the box.
        /// </summary>
        private void OnBoardSwitch(SO_LayoutConnections newBoardLayout)
        {
            _newBoardLayout = newBoardLayout;

            ReanchorDiceByCurrentTile();

            DisplayManager.UseDisplayer<IBoardDisplayer>(this, board => board.InitializeLayoutBox(newBoardLayout.Name));
            
            TransitionSequenceService.OpenBoxFlowStartedSignal.Dispatch();
        }

        private void InitializeBoardModel(BoardData boardData)
        {
            BoardModel.Initialize(boardData);
            BoardModel.InitializePathTiles(boardData.Tiles);
            BoardModel.InitializeBuildingsTiles(boardData.Buildings, boardData.Tiles);
        }

        private string GetLayoutId(BoardData visibleBoardData)
        {
            // With no layout id, a name is built from the tile count, so 24 tiles give
            // "24TilesSquare".
            return visibleBoardData.LayoutId ?? (visibleBoardData.Tiles.Count + "TilesSquare");
        }

        private void SetDefaultMultiplier()
        {
            // The first configured multiplier is forced for the run. With no settings the current
            // one stays in place.
            if(MultiplierService.MultiplierSettings.IsNullOrEmpty()) return;
            var setting = MultiplierService.MultiplierSettings.First();
            MultiplierService.SetCurrentMultiplier(setting.MultiplierId, false);
        }

        private void RevertToPlayerUsedMultiplier()
        {
            MultiplierService.SetCurrentMultiplier(_usedPlayerMultiplier, false);
        }

        /// <summary>
        /// Plays the bunny clip for the current tile, unless there are no timings or the chosen
        /// clip is the one already playing.
        /// </summary>
        private void PlayRelevantBunnyAnimation(bool animate, bool findMaxFittingClip = false)
        {
            if (MediatedView.BunnyAnimationsTiming == null)
            {
                return;
            }

            int clipToPlay = GetRelevantBunnyClip(_currentPlayerTile, findMaxFittingClip);

            if (_lastBunnyClip == clipToPlay)
            {
                return;
            }

            MediatedView.PlayBunnyClip(clipToPlay, animate);
            _lastBunnyClip = clipToPlay;
        }

        /// <summary>
        /// Searches only the clips after the last one played. Example: with MinTile values [0, 5,
        /// 10], no clip played yet and tile 7, the search returns 1 when findMaxFittingClip is true
        /// and 0 otherwise, so normal play moves forward one clip per call.
        /// </summary>
        private int GetRelevantBunnyClip(int tile, bool findMaxFittingClip)
        {
            var timings = MediatedView.BunnyAnimationsTiming;

            if (timings.IsNullOrEmpty())
            {
                return -1;
            }

            // When the last clip has already played, the same index comes back, so the caller
            // plays nothing.
            if (_lastBunnyClip + 1 >= timings.Length)
            {
                return _lastBunnyClip;
            }

            int maxTimingIndex = _lastBunnyClip;

            for (int i = _lastBunnyClip + 1; i < timings.Length; i++)
            {
                int minTile = timings[i].MinTile;

                if (findMaxFittingClip)
                {
                    if (minTile > tile)
                    {
                        break;
                    }

                    maxTimingIndex = i;
                }
                else if (minTile <= tile)
                {
                    return i;
                }
            }

            return maxTimingIndex;
        }

        /// <summary>
        /// Records the starting resources, the old board, the player, the target layout id and the
        /// full rolls and rewards, with progress at tile 0 and no switch yet.
        /// </summary>
        private void CreateTransitionData(byte[] diceThrows, BKResource[] tileResources)
        {
            _transitionData = new TransitionPersistentData();

            _transitionData.StartingPlayerResources = ResourcesModel.GetRealPlayerResourcesClone();
            // The current resources start equal to the starting ones. RequestDiceThrow then adds
            // each landing reward to them.
            _transitionData.CurrentPlayerResources = _transitionData.StartingPlayerResources;

            _transitionData.OldBoardData = BoardModel.BoardData;
            _transitionData.PlayerId = PlayerModel.PublicPlayerId;
            _transitionData.LayoutToTransitionTo = GetLayoutId(_nextBoardData);
            _transitionData.CurrentPlayerTile = 0;
            _transitionData.NextThrowNumber = 0;
            _transitionData.DiceThrows = diceThrows;
            _transitionData.TileResources = tileResources;
            _transitionData.BoardSwitched = false;
        }

        private void SaveTransitionData()
        {
            JellySaveManager.SaveObject(PLAYER_PREFS_TRANSITION_DATA, _transitionData, false);
        }

        private TransitionPersistentData LoadTransitionData()
        {
            return JellySaveManager.Load<TransitionPersistentData>(PLAYER_PREFS_TRANSITION_DATA, null);
        }
       
        /// <summary>
        /// Parents the camera to the transition board and makes the board centre the camera default
        /// with no player control. The camera then moves to its wanted default, animated only on a
        /// fresh run, before OnCameraMoveFinished runs.
        /// </summary>
        private void InitializeCameraPosition()
        {
            RootCameraController.ReparentCamera(MediatedView.TransitionBoard);
            SetCameraToTransitionDefault();
            MoveCameraToWantedDefault(!_isContinuingSavedTransition, OnCameraMoveFinished);
        }

        /// <summary>
        /// Keeps the position the camera reached as its default, then places the player on the
        /// current tile. On a fresh run it also plays the first matching bunny clip.
        /// </summary>
        private void OnCameraMoveFinished()
        {
            GameCameraService.SetCurrentPositionAsDefault.Dispatch();

            JumpToCurrentTransitionTile();

            if (!_isContinuingSavedTransition)
            {
                PlayRelevantBunnyAnimation(true);
            }
        }

        private void SetCameraToTransitionDefault()
        {
            CameraDefaultData cameraDefaultData = new CameraDefaultData
            {
                BoardCenter = MediatedView.TransitionBoardPosition,
                FollowRatioFromCenter = Vector2.zero,
                AllowPlayerControl = false
            };
            
            GameCameraService.SetCameraDefault.Dispatch(cameraDefaultData);
        }
    }
}
