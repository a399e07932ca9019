/*
 * Keeps the board's path tile views in step with board, building, quest, police, king-steal,
 * vending-machine and theme state by listening to signals and re-running tile setup on the
 * affected tiles. Tiles register themselves by id into a shared dictionary that every handler
 * reads, and InitializeTiles must run after registration to fill them and record which buildings
 * are Crm or Card for later refreshes. Dice signals build a path of tiles with pass-by counts,
 * light it once the dice animation is far enough along, and PlayerSteppedSignal unlights each tile
 * as it is stepped on. Coroutines for staggered reveals run on JBMonoHelper's helper object and
 * report completion through promises.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.Signals;
using BoardKings.Layouts;
using BoardKings.Layouts.InGame;
using BoardKings.LoginSettings;
using BoardKings.MissonQuest;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Player.Helpers;
using BoardKings.Police.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.StickerSystem.Services;
using BoardKings.Steal;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.Utils.GUI;
using MideRel.Logs;
using RSG;

using BoardKings.PlayerTrial.Signals;
using UnityEngine;
using BoardKings.Player.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Logs;
using BoardKings.PlayerTrial;
using MideRel.Extensions;
using MideRel.Utils;
using Debug = UnityEngine.Debug;

namespace BoardKings.Board
{
	public class PathTileController : IPathTileController, ITilesDisplayer, IDisplayer
	{
		/// <summary>
		/// Fraction of the dice animation's reported progress that must be passed before the
		/// upcoming path lights up.
		/// </summary>
		private const float DICE_ANIMATION_PROGRESS_THRESHOLD = 0.7f;
		private const string LOGGER_PREFIX = "PathTileController";
		/// <summary>
		/// Highlight levels run from 0 (unlit) upward; path and reveal tiles use 0.7, while
		/// landmark highlights use a full 1.
		/// </summary>
		private const float LIT_TILE_VALUE = 0.7f;
		private const float UNLIT_TILE_VALUE = 0;
		private const float LIT_TILE_TWEEN_DURATION = 0.2f;
		private const float UNLIT_TILE_TWEEN_DURATION = LIT_TILE_TWEEN_DURATION;
		/// <summary>
		/// Extra delay per entry when lighting a path, so tiles light in sequence rather than all
		/// at once.
		/// </summary>
		private const float LIT_TILE_INTER_DELAY = 0.028f;
		private const float TILE_SHOW_INTERVAL = 0.03f;

		private IJellyLogger _logger;

		/// <summary>
		/// Tile views keyed by tile id; handlers treat the id as the path tile index, so lookups by
		/// PathTileIndex land on the matching view.
		/// </summary>
		private readonly Dictionary<int, IPathTile> _tileDictionary = new Dictionary<int, IPathTile>();

		private IPromise<IBoardSkinData> _currentThemePromise;
		/// <summary>
		/// The two visibility flags are remembered so tiles registered later start in the current
		/// state.
		/// </summary>
		private bool _visualVisibility = true;
		private bool _indicatorVisibility = true;
		/// <summary>
		/// Used both as the highlight tween duration and as the wait between tiles in the reveal
		/// coroutine.
		/// </summary>
		private float _onBoardVisualsRevealTime = 0.003f;
		private float _onBoardVisualsFadeoutDelay = 1f;
		/// <summary>
		/// Tiles on the pending dice path, each with how many times the move passes it; a long move
		/// can cross the same tile more than once.
		/// </summary>
		private readonly Dictionary<IPathTile, PlayerPathTile> _litPathTiles = new Dictionary<IPathTile, PlayerPathTile>();
		private InGameTilesController _visualTilesController;
		private PathCollectibleTileWrapper _layoutQuestWrapper;
		private PathCollectibleTileWrapper _missionQuestWrapper;
		private PathCollectibleTileWrapper _stickerPacksWrapper;
		private List<Color> _partyColors;
		/// <summary>
		/// Linked building indexes of Crm and Card buildings, gathered in InitializeTiles so reset
		/// handlers can refresh just those buildings.
		/// </summary>
		private List<int> _crmBuildingIndexes = new List<int>();
		private List<int> _cardBuildingIndexes = new List<int>();
		private CrmTileType _crmTileType;

		[Inject]
		public IBKLoggingService LoggingService { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IKingStealModel KingStealModel { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public ILayoutQuestService LayoutQuestService { get; private set; }

		[Inject]
		public IPlatformersService PlatformersService { get; private set; }

		[Inject]
		public IStickerBookService StickerBookService { get; private set; }

		[Inject]
		public IVendingMachineModel VendingMachineModel { get; private set; }

		[Inject]
		public IAdminModel AdminModel { get; private set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		[Inject]
		public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }

		[Inject]
		public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

		[Inject]
		public BuildingTakenOverDuringAttackSignal BuildingTakenOverDuringAttackSignal { get; set; }

		[Inject]
		public BuildingTakenBackSignal BuildingTakenBackSignal { get; set; }

		[Inject]
		public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }

		[Inject]
		public LandmarkLocationHighlightSignal LandmarkLocationHighlightSignal { get; private set; }

		[Inject]
		public QuestDataChangedSignal QuestDataChangedSignal { get; private set; }

		[Inject]
		public BuildingFixedSignal BuildingFixedSignal { get; private set; }

		[Inject]
		public PoliceArrivedToTileSignal PoliceArrivedToTileSignal { get; private set; }

		[Inject]
		public RefreshPoliceCarsSignal RefreshPoliceCarsSignal { get; private set; }

		[Inject]
		public LandmarkLandedSignal LandmarkLandedSignal { get; private set; }

		[Inject]
		public PlayerSteppedSignal PlayerSteppedSignal { get; private set; }

		[Inject]
		public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

		[Inject]
		public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

		[Inject]
		public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

		[Inject]
		public UIPanelClosedSignal UiPanelClosedSignal { get; private set; }
		
		[Inject]
		public GatchaFullyShownSignal GatchaFullyShownSignal {get; private set; }
		
		[Inject]
		public VendingMachineEnterAnimationStartedSignal VendingMachineEnterAnimationStartedSignal {get; private set; }
		
		[Inject]
		public HideGatchaSignal HideGatchaSignal { get; private set; }

		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		
		[Inject]
		public ResetCRMTileSignal ResetCRMTileSignal { get; private set; }
		
		[Inject]
		public IPerksTimersService PerksTimersService { get; private set; }

		/// <summary>
		/// Exposes the live dictionary, not a copy, so outside changes affect every handler here.
		/// </summary>
		public Dictionary<int, IPathTile> TileDictionary
		{
			get
			{
				return _tileDictionary;
			}
		}

		/// <summary>
		/// Wires every handler to its signal, builds the three collectible wrappers with callbacks
		/// that toggle items on matching tiles, and registers this instance as the tiles displayer.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			_logger = LoggingService.GetLogger(LOGGER_PREFIX);
			
			BoardCreationFinishedSignal.AddListener(InitializeTiles);
			BuildingDataChangedSignal.AddListener(OnTileDataChanged);
			BuildingTakenOverDuringAttackSignal.AddListener(OnTileTakenOver);
			BuildingTakenBackSignal.AddListener(OnTileTakenBack);
			BuildingFixedSignal.AddListener(OnTileDataChanged);
			PoliceArrivedToTileSignal.AddListener(OnPoliceArrivedToTile);
			RefreshPoliceCarsSignal.AddListener(OnRefreshPolice);
			LandmarkLandedSignal.AddListener(OnTileDataChanged);
			LandmarkActionPerformedSignal.AddListener(OnLandmarkActionPerformed);
			LandmarkLocationHighlightSignal.AddListener(OnLandmarkLocationHighlight);
			QuestDataChangedSignal.AddListener(OnQuestDataChanged);
			ApplyNewThemeSignal.AddListener(OnBoardSkinChanged);
			StartDiceFlowSignal.AddListener(OnStartDiceFlowSignal);
			StartAttackDiceFlowSignal.AddListener(OnStartAttackDiceFlowSignal);
			PlayerSteppedSignal.AddListener(UnlightTile);
			KingStealModel.RollsToUnlockUpdated.AddListener(OnKingStealRollsUpdated);
			KingStealModel.KingUpdated.AddListener(OnKingUpdated);
			UiPanelClosedSignal.AddListener(OnUiPanelClosed);
			GatchaFullyShownSignal.AddListener(OnGatchaShown);
			VendingMachineEnterAnimationStartedSignal.AddListener(OnGatchaStartShowing);
			HideGatchaSignal.AddListener(OnGatchaHidden);
			PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
			ResetCRMTileSignal.AddListener(OnCRMTileReset);
			PerksTimersService.TimerStarted.AddListener(OnPerksTimersStarted);
			PerksTimersService.TimerEnded.AddListener(OnPerksTimersEnded);
			
			_layoutQuestWrapper = new PathCollectibleTileWrapper(LayoutQuestService, ShowHideLayoutQuestItems);
			_missionQuestWrapper = new PathCollectibleTileWrapper(PlatformersService, ShowHideMissionQuestItems);
			_stickerPacksWrapper = new PathCollectibleTileWrapper(StickerBookService, ShowHideStickerPacksItems);
			
			DisplayManager.RegisterDisplayer<ITilesDisplayer>(this);
		}
		
		/// <summary>
		/// Only the cards income multiplier perk matters here, and only on the player's own board;
		/// any other timer set is ignored.
		/// </summary>
		private void OnPerksTimersStarted(HashSet<PerkTimerType> timersStarted)
		{
			if (!timersStarted.Contains(PerkTimerType.CardsIncomeMultiplier) || !BoardModel.IsOwnBoard)
			{
				return;
			}
			
			OnCardTileReset();
		}

		private void OnPerksTimersEnded(HashSet<PerkTimerType> timersEnded)
		{
			if (!timersEnded.Contains(PerkTimerType.CardsIncomeMultiplier) || !BoardModel.IsOwnBoard)
			{
				return;
			}
			
			OnCardTileReset();
		}
		
		/// <summary>
		/// Re-reads the Crm tile type first because setup of each tile and CanShowCarrotKing depend
		/// on it, then refreshes every Crm building's tiles.
		/// </summary>
		private void OnCRMTileReset()
		{
			_crmTileType = BoardModel.GetCrmTileType();
			
			for (int i = 0; i < _crmBuildingIndexes.Count; i++)
			{
				OnTileDataChanged(_crmBuildingIndexes[i]);
			}
		}
		
		/// <summary>
		/// Same refresh as the Crm reset but over Card buildings, so perk changes redraw card tiles
		/// with the current Crm tile type.
		/// </summary>
		private void OnCardTileReset()
		{
			_crmTileType = BoardModel.GetCrmTileType();
			
			for (int i = 0; i < _cardBuildingIndexes.Count; i++)
			{
				OnTileDataChanged(_cardBuildingIndexes[i]);
			}
		}

		/// <summary>
		/// Party colors may arrive before or after this call; whichever comes second pushes them to
		/// the visual controller.
		/// </summary>
		public void Initialize(InGameTilesController visualTilesController)
		{
			_visualTilesController = visualTilesController;

			if (_partyColors.IsNullOrEmpty())
			{
				return;
			}
			
			_visualTilesController.InitPartyColors(_partyColors);
		}

		/// <summary>
		/// A duplicate id is logged and the new tile is dropped, leaving the first registration in
		/// place.
		/// </summary>
		public void RegisterTile(IPathTile tile)
		{
			if(_tileDictionary.ContainsKey(tile.Id))
			{
				_logger.Log(
					$"Tile Id {tile.Id} is already registered in the BoardService",
					LogLevelType.Error);
				return;
			}

			_tileDictionary.Add(tile.Id, tile);

			// If a theme has already been requested, the tile receives it when that promise
			// resolves, or immediately if it already has.
			if(_currentThemePromise != null)
			{
				_currentThemePromise.Then(tile.ApplyTheme);
			}

			tile.ChangeOnTopVisualsVisibility(_visualVisibility);
			tile.ChangeUpgradeIndicatorsVisibility(_indicatorVisibility);
		}

		/// <summary>
		/// Disposes every tile view and clears all per-board lists so a new board can register from
		/// scratch.
		/// </summary>
		public void Reset()
		{
			foreach(var tile in _tileDictionary.Values)
			{
				tile.Dispose();
			}
			
			_crmBuildingIndexes.Clear();
			_cardBuildingIndexes.Clear();
			_tileDictionary.Clear();

			_missionQuestWrapper.ResetData();
			_layoutQuestWrapper.ResetData();
			_stickerPacksWrapper.ResetData();
		}

		public void HideAllTiles()
		{
			foreach(var tile in _tileDictionary.Values)
			{
				tile.SetVisibility(false);
			}
		}

		/// <summary>
		/// Returns a promise that resolves only after the last tile is shown and its interval has
		/// elapsed.
		/// </summary>
		public IPromise ShowAllTiles()
		{
			var showPromise = new Promise();
			JBMonoHelper.HelperGameObject.StartCoroutine(ShowAllTilesRoutine(showPromise));

			return showPromise;
		}
		
		public void SetPartyColors(List<Color> colors)
		{
			_partyColors = colors;

			if (_visualTilesController == null || colors.IsNullOrEmpty())
			{
				return;
			}
			
			_visualTilesController.InitPartyColors(_partyColors);
		}

		public void TogglePartyMode(bool on)
		{
			foreach(var pathTile in _tileDictionary.Values)
			{
				pathTile.TogglePartyMode(on);
			}
		}

		/// <summary>
		/// Shows one tile every 0.03 seconds; with 40 tiles the promise resolves after about 1.2
		/// seconds, and with none it resolves at once.
		/// </summary>
		private IEnumerator ShowAllTilesRoutine(Promise showPromise)
		{
			foreach(var tile in _tileDictionary.Values)
			{
				tile.SetVisibility(true);

				yield return new WaitForSeconds(TILE_SHOW_INTERVAL);
			}

			showPromise.Resolve();
		}
		
		/// <summary>
		/// Only path indexes that have a registered view are set up; others are skipped silently.
		/// </summary>
		private void InitializeTiles()
		{
			//just in case we recreate the board - we want to clean up to avoid duplicate values.
			_crmBuildingIndexes.Clear();
			_cardBuildingIndexes.Clear();
			
			_crmTileType = BoardModel.GetCrmTileType();
			
			var pathTiles = BoardModel.PathTiles;

			for(int i = 0; i < pathTiles.Count; i++)
			{
				IPathTile tileView;
				if(!_tileDictionary.TryGetValue(i, out tileView))
				{
					continue;
				}

				var buildingData = BoardModel.GetAttachedBuilding(i).BuildingData;
				tileView.SetupTile(pathTiles[i], buildingData, _crmTileType);
				
				TileSpecialSetup(tileView, buildingData);
				
				// Stores the linked building index rather than the path index, because
				// OnTileDataChanged takes a building id.
				if (buildingData.Type == BoardKings.Building.BuildingType.Crm)
				{
					_crmBuildingIndexes.Add(pathTiles[i].PathTile.LinkedBuildingIndex);
				}
				else if (buildingData.Type == BoardKings.Building.BuildingType.Card)
				{
					_cardBuildingIndexes.Add(pathTiles[i].PathTile.LinkedBuildingIndex);
				}
			}
			
			// Collectible markers are refreshed after all tiles are set up so they land on
			// configured tiles.
			_layoutQuestWrapper.UpdateCollectibleTiles();
			_missionQuestWrapper.UpdateCollectibleTiles();
			_stickerPacksWrapper.UpdateCollectibleTiles();
		}
		
		/// <summary>
		/// Nothing to update once the gatcha is unlocked or while the player is in transition;
		/// otherwise it is shown locked while the score is below the unlock amount.
		/// </summary>
		private void OnPlayerDataChanged()
		{
			if (VendingMachineModel.IsGatchaUnlocked || PlayerModel.IsInTransition)
				return;

			var isGatchaLocked = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
			var buildingTile = BoardModel.GetFirstBuildingByType(BuildingType.Gatcha);
			
			// Boards without a gatcha building end the handler here.
			if (buildingTile == null)
				return;
			
			var tileId = BoardModel.GetTileIndexByBuildingId(buildingTile.BuildingIndex);

			if (_tileDictionary.TryGetValue(tileId, out var tile))
			{ 
				tile.SetGatchaState(isGatchaLocked && !VendingMachineModel.IsGatchaUnlocked, VendingMachineModel.BunniesToUnlockAmount);
			}
		}

		/// <summary>
		/// A building can span several path tiles, so every tile linked to it is set up again, then
		/// given king or gatcha extras.
		/// </summary>
		private void OnTileDataChanged(int buildingId)
		{
			var pathTiles = BoardModel.GetAllPathTilesByBuildingId(buildingId);

			if(pathTiles == null)
			{
				return;
			}

			for(int i = 0; i < pathTiles.Length; i++)
			{
				IPathTile tileView;
				if(!_tileDictionary.TryGetValue(pathTiles[i].PathTileIndex, out tileView))
				{
					continue;
				}

				var buildingData = BoardModel.GetBuildingById(buildingId);
				tileView.SetupTile(pathTiles[i], buildingData, _crmTileType);
				
				TileSpecialSetup(tileView, buildingData);
			}
		}

		/// <summary>
		/// King visuals take priority: a tile that can show the king on the own board with a
		/// current king gets king data and never the gatcha branch.
		/// </summary>
		private void TileSpecialSetup(IPathTile tile, BuildingData buildingData)
		{
			if (CanShowCarrotKing(buildingData) && KingStealModel.CurrentKing != null && BoardModel.IsOwnBoard)
			{
				tile.OnKingUpdated(KingStealModel.CurrentKing);
				tile.UpdateKingRolls(KingStealModel.RollsToUnlock);
			} 
			else if (buildingData.Type == BuildingType.Gatcha)
			{
				// The gatcha is locked when the score is below the unlock amount and the unlock
				// flag is not set; for example score 40 against 50 with the flag off gives locked.
				var isLocked = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
				tile.SetGatchaState(isLocked && !VendingMachineModel.IsGatchaUnlocked, VendingMachineModel.BunniesToUnlockAmount);
			}
		}

		/// <summary>
		/// Here the locked state depends only on the unlock flag, not on the score.
		/// </summary>
		private void OnGatchaShown()
		{
			var buildingTile = BoardModel.GetFirstBuildingByType(BuildingType.Gatcha);
			var tileId = BoardModel.GetTileIndexByBuildingId(buildingTile.BuildingIndex);

			if (_tileDictionary.TryGetValue(tileId, out var tile))
			{
				tile.SetGatchaState(!VendingMachineModel.IsGatchaUnlocked, VendingMachineModel.BunniesToUnlockAmount);
			}
		}
		
		/// <summary>
		/// Layout quest items are hidden while the vending machine animates in and shown again when
		/// the gatcha hides.
		/// </summary>
		private void OnGatchaStartShowing()
		{
			_layoutQuestWrapper.ShowHideTiles(false);
		}
		
		private void OnGatchaHidden()
		{
			_layoutQuestWrapper.ShowHideTiles(true);
		}

		private void OnTileTakenOver(int buildingId, bool interactive)
		{
			OnTileDataChanged(buildingId);
		}

		private void OnTileTakenBack(int buildingId, BasePlayer occupier)
		{
			OnTileDataChanged(buildingId);
		}

		/// <summary>
		/// Police are only placed on the player's own board and never during the tutorial.
		/// </summary>
		private void OnPoliceArrivedToTile(int tileId)
		{
			if(!BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial)
			{
				return;
			}

			if (_tileDictionary.TryGetValue(tileId, out var tileView))
			{
				tileView.PutPoliceOnTile(BoardModel.PathTiles[tileId]);
			}
		}

		/// <summary>
		/// Re-places police on every registered tile using the board model's path tile at the same
		/// index.
		/// </summary>
		private void OnRefreshPolice()
		{
			if(!BoardModel.IsOwnBoard || PlayerModel.IsOnTutorial)
			{
				return;
			}

			foreach (var tileView in _tileDictionary.Values)
			{
				tileView.PutPoliceOnTile(BoardModel.PathTiles[tileView.Id]);
			}
		}

		/// <summary>
		/// Only king-capable tiles get the new roll count, and only when a king exists.
		/// </summary>
		private void OnKingStealRollsUpdated()
		{
			if(!BoardModel.IsOwnBoard)
			{
				return;
			}

			foreach (var kvp in _tileDictionary)
			{
				var buildingData = BoardModel.GetAttachedBuilding(kvp.Key).BuildingData;
				if (CanShowCarrotKing(buildingData) && KingStealModel.CurrentKing != null)
				{
					kvp.Value.UpdateKingRolls(KingStealModel.RollsToUnlock);
				}
			}
		}

		private void OnKingUpdated()
		{
			if(!BoardModel.IsOwnBoard)
			{
				return;
			}

			foreach (var kvp in _tileDictionary)
			{
				var buildingData = BoardModel.GetAttachedBuilding(kvp.Key).BuildingData;
				if (CanShowCarrotKing(buildingData) && KingStealModel.CurrentKing != null)
				{
					kvp.Value.OnKingUpdated(KingStealModel.CurrentKing);
				}
			}
		}

		/// <summary>
		/// True for CarrotKing buildings, and for Crm buildings only while the Crm tile type is
		/// Steal.
		/// </summary>
		private bool CanShowCarrotKing(BuildingData buildingData)
		{
			return buildingData.Type == BuildingType.CarrotKing || (buildingData.Type == BuildingType.Crm && _crmTileType == CrmTileType.Steal);
		}

		private void OnQuestDataChanged()
		{
			foreach (var tile in _tileDictionary.Values)
			{
				var buildingTile = BoardModel.GetAttachedBuilding(tile.Id);
				tile.SyncQuestIndicator(buildingTile.BuildingData, BoardModel.GetPathTile(tile.Id));
			}
		}

		/// <summary>
		/// Applies the theme to all current tiles when it resolves, and stores the promise so tiles
		/// registered later get the same theme in RegisterTile.
		/// </summary>
		private void OnBoardSkinChanged(IPromise<IBoardSkinData> skinDataPromise)
		{
			skinDataPromise.Then(skinData =>
			{
				var tileContexts = _tileDictionary.Values.Select(tile => tile.TileContext).ToList();
				
				_visualTilesController.SetTheme(tileContexts, skinData.ThemeLayoutData.Tile);
			});
			
			_currentThemePromise = skinDataPromise;
		}

		/// <summary>
		/// Only a revert re-runs tile setup; other landmark actions change nothing here, and king
		/// or gatcha extras are not reapplied.
		/// </summary>
		private void OnLandmarkActionPerformed(LandmarkActionPerformedSignalContext signalContext)
		{
			if(signalContext.ActionType == LandmarkActionType.Revert)
			{
				var pathTiles = BoardModel.GetAllPathTilesByBuildingId(signalContext.BuildingId);

				for(int i = 0; i < pathTiles.Length; i++)
				{
					IPathTile tileView;
					if(!_tileDictionary.TryGetValue(pathTiles[i].PathTileIndex, out tileView))
					{
						continue;
					}

					tileView.SetupTile(pathTiles[i], BoardModel.GetBuildingById(signalContext.BuildingId), _crmTileType);
				}
			}
		}

		/// <summary>
		/// All highlights are cleared instantly first, so hiding just returns; showing then tweens
		/// the building's tiles to full highlight over 0.2 seconds.
		/// </summary>
		private void OnLandmarkLocationHighlight(bool showHighlight, BuildingTileData buildingTile)
		{
			FadeOutAllTiles(true);
			
			if(!showHighlight)
			{
				return;
			}

			var pathTiles = BoardModel.GetAllPathTilesByBuildingId(buildingTile.BuildingIndex);
			for(int i = 0; i < pathTiles.Length; i++)
			{
				IPathTile tileView;
				if(!_tileDictionary.TryGetValue(pathTiles[i].PathTileIndex, out tileView))
				{
					continue;
				}

				tileView.TweenHighlight(showHighlight ? 1f : UNLIT_TILE_VALUE, LIT_TILE_TWEEN_DURATION,
					0);
			}
		}

		/// <summary>
		/// Any previous path is cleared before the new move is turned into steps from the player's
		/// current index.
		/// </summary>
		private void OnStartDiceFlowSignal(ServerResponseDiceThrow serverResponseDice)
		{
			CleanUpAnyLitPathTiles();
			var playerMoveData =
				PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, PlayerModel.CurrentOnBoardIndex,
					new ThrowResultsData(serverResponseDice));
				
			CreatePath(playerMoveData.Steps);

			// A diceless move lights the path immediately; a rolled move waits for the dice
			// animation to pass the threshold.
			if (serverResponseDice.PlayerMoveType == PlayerMoveType.Diceless)
			{
				LightUpPath();
			}
			else
			{
				System.Action tryLightPath = () => { LightUpPath(); };

				PostponeAfterDiceAnimation(tryLightPath);	
			}
		}

		/// <summary>
		/// Without a landed tile type there is no destination, so no path is drawn.
		/// </summary>
		private void OnStartAttackDiceFlowSignal(ServerResponseAttackThrowDice serverResponseAttackThrowDice)
		{
			if (!serverResponseAttackThrowDice.LandedTileType.HasValue)
			{
				return;
			}

			// Attack moves draw a single-tile path to the landing tile.
			CleanUpAnyLitPathTiles();
			
			PlayerStepMoveData playerStepMoveData;
			if (serverResponseAttackThrowDice.LandedTileType.Value == MingleTileType.TrainStation)
			{
				// Artificially replace airport for train station tile.
				var airport = BoardModel.GetFirstBuildingByType(BuildingType.Airport);
				var pathTile = BoardModel.GetPathTileByBuildingId(airport.BuildingIndex);
				playerStepMoveData =
					PlayerMovementHelper.GenerateStepData(BoardModel, (byte) pathTile.PathTileIndex, true);
			}
			else
			{
				playerStepMoveData =
					PlayerMovementHelper.GenerateStepData(BoardModel, serverResponseAttackThrowDice.NewPosition, true);
			}
			
			var steps = new List<PlayerStepMoveData> {playerStepMoveData};

			CreatePath(steps);

			System.Action lightUpTile = () => { LightUpPath(); };

			PostponeAfterDiceAnimation(lightUpTile);
		}
		
		/// <summary>
		/// Subscribes once to the next dice animation; progress reports arrive many times, so
		/// wasExecuted makes the callback run only on the first report above 0.7.
		/// </summary>
		private void PostponeAfterDiceAnimation(System.Action callback)
		{
			DiceAnimationStartedSignal.AddOnce(
				diceAnimationPromise =>
					{
						var wasExecuted = false;
						diceAnimationPromise.Progress(progress =>
						{
							if (progress > DICE_ANIMATION_PROGRESS_THRESHOLD &&
								!wasExecuted)
							{
								callback.SafeInvoke();
								wasExecuted = true;
							}
						});
					}
			);
		}

		/// <summary>
		/// Highlights are cut instantly rather than tweened, and the counts are cleared so the new
		/// path starts from zero.
		/// </summary>
		private void CleanUpAnyLitPathTiles()
		{
			foreach (var kvp in _litPathTiles)
			{
				kvp.Key.SetHighlight(0);
			}

			_litPathTiles.Clear();
		}
		
		/// <summary>
		/// Steps whose tile has no registered view add nothing to the path.
		/// </summary>
		private void CreatePath(List<PlayerStepMoveData> playerMoveSteps)
		{
			for (int i = 0; i < playerMoveSteps.Count; i++)
			{
				var step = playerMoveSteps[i];

				if (_tileDictionary.TryGetValue(step.PathTileIndex, out var tileView))
				{
					AddToPath(tileView);
				}
			}
		}

		/// <summary>
		/// Tiles not yet lit are tweened to 0.7 with a delay growing by position in the
		/// enumeration; the third entry waits 2 × 0.028 = 0.056 seconds. The position counter also
		/// advances for tiles already lit, keeping the spacing stable.
		/// </summary>
		private void LightUpPath()
		{
			var index = 0;
			foreach (var kvp in _litPathTiles)
			{
				var pathTile = kvp.Key;
				var litPathTile = kvp.Value;

				if (!litPathTile.WasLit && litPathTile.Passbys > 0)
				{
					litPathTile.WasLit = true;
					pathTile.TweenHighlight(LIT_TILE_VALUE, LIT_TILE_TWEEN_DURATION, index * LIT_TILE_INTER_DELAY);
				}

				index++;
			}
		}

		/// <summary>
		/// First visit creates an entry with one pass-by; each later visit adds one.
		/// </summary>
		private void AddToPath(IPathTile pathTileView)
		{
			if (_litPathTiles.ContainsKey(pathTileView))
			{
				_litPathTiles[pathTileView].Passbys++;
			}
			else
			{
				_litPathTiles[pathTileView] = new PlayerPathTile {Passbys = 1};
			}
		}

		/// <summary>
		/// Decrements the pass-by count and drops the entry when it reaches zero; tiles not on the
		/// path are ignored.
		/// </summary>
		private void RemoveFromLitPath(IPathTile pathTileView)
		{
			if (!_litPathTiles.ContainsKey(pathTileView))
			{
				return;
			}

			_litPathTiles[pathTileView].Passbys--;

			if (_litPathTiles[pathTileView].Passbys == 0)
			{
				_litPathTiles.Remove(pathTileView);
			}
		}
		
		/// <summary>
		/// A tile passed twice keeps its glow on the first step and only loses one count; the last
		/// pass fades it out over 0.2 seconds and removes it.
		/// </summary>
		private void UnlightTile(PlayerStepMoveData playerStepMoveData)
		{
			if (_tileDictionary.TryGetValue(playerStepMoveData.PathTileIndex, out var pathTileView))
			{
				if (_litPathTiles.ContainsKey(pathTileView) && _litPathTiles[pathTileView].Passbys > 1)
				{
					RemoveFromLitPath(pathTileView);
					return; // Until all steps are taken we don't fade out the unused present tiles
				}
				
				pathTileView.TweenHighlight(UNLIT_TILE_VALUE, UNLIT_TILE_TWEEN_DURATION, 0);
				RemoveFromLitPath(pathTileView);
			}
		}
		
		public void ChangePathTilesVisualsVisibility(bool isVisible)
		{
			_visualVisibility = isVisible;

			foreach(var tileView in _tileDictionary.Values)
			{
				tileView.ChangeOnTopVisualsVisibility(_visualVisibility);
			}
		}

		/// <summary>
		/// Starts the reveal coroutine and returns a promise resolved after the sweep, the fade-out
		/// delay and the fade start.
		/// </summary>
		public IPromise AnimatePathTilesVisualsVisibility(bool isVisible, int fromTileIndex, List<BKResource> tileResources = null)
		{
			var promise = new Promise();
			JBMonoHelper.HelperGameObject.StartCoroutine(AnimatePathTilesVisualsVisibility(promise, isVisible, fromTileIndex, tileResources));

			return promise;
		}

		/// <summary>
		/// Sweeps once around the whole ring: forward when showing, backward when hiding, wrapping
		/// with modulo. For 20 tiles, hiding from 3 visits 3, 2, 1, 0, 19, down to 4, then stops on
		/// returning to 3. Ids must run 0 to Count-1, or the indexer throws KeyNotFoundException.
		/// </summary>
		private IEnumerator AnimatePathTilesVisualsVisibility(Promise endPromise, bool isVisible, int startTileIndex, List<BKResource> tileResources)
		{
			int tileIndex = startTileIndex;
			int direction = isVisible ? 1 : -1;
			int endIndex = startTileIndex;

			do
			{
				// Adding Count before the modulo keeps the index non-negative when stepping back
				// from 0.
				var pathTile = _tileDictionary[tileIndex];

				// Resource text is updated only when the list is long enough to hold an entry for
				// this tile index.
				if(tileResources != null && tileResources.Count > tileIndex)
				{
					pathTile.UpdateResourceText(tileResources[tileIndex]);
				}

				pathTile.ChangeOnTopVisualsVisibility(isVisible);
					
				pathTile.TweenHighlight(isVisible ? LIT_TILE_VALUE : UNLIT_TILE_VALUE, _onBoardVisualsRevealTime, 0);
					
				tileIndex = (tileIndex + direction + _tileDictionary.Count) % _tileDictionary.Count;

				yield return new WaitForSeconds(_onBoardVisualsRevealTime);
			}
			while(tileIndex != endIndex);

			// Lit tiles stay up for one second before fading out over one second.
			yield return new WaitForSeconds(_onBoardVisualsFadeoutDelay);

			FadeOutAllTiles();

			endPromise.Resolve();
		}

		/// <summary>
		/// Instant mode sets the level directly; otherwise each tile tweens to unlit over one
		/// second.
		/// </summary>
		private void FadeOutAllTiles(bool instantly = false)
		{
			foreach(var tileView in _tileDictionary.Values)
			{
				if (instantly)
				{
					tileView.SetHighlight(UNLIT_TILE_VALUE);
				}
				else
				{
					tileView.TweenHighlight(UNLIT_TILE_VALUE, 1f, 0);
				}	
			}
		}

		public void ChangeProgressionIndicatorsVisibility(bool isVisible)
		{
			_indicatorVisibility = isVisible;

			foreach(var tileView in _tileDictionary.Values)
			{
				tileView.ChangeUpgradeIndicatorsVisibility(_indicatorVisibility);
			}
		}

		/// <summary>
		/// Each index arrives as an object and is unboxed to int; indexes without a registered tile
		/// are skipped.
		/// </summary>
		private void ShowHideLayoutQuestItems(IEnumerable tiles, bool state)
		{
			foreach (var idx in tiles)
			{
				if (_tileDictionary.TryGetValue((int) idx, out var tile))
				{
					tile.ShowHideLayoutQuestItem(state, false);
				}
			}
		}
		
		private void ShowHideMissionQuestItems(IEnumerable tiles, bool state)
		{
			foreach (var idx in tiles)
			{
				if (_tileDictionary.TryGetValue((int) idx, out var tile))
				{
					tile.ShowHideMissionQuestItem(state);
				}
			}
		}
		
		private void ShowHideStickerPacksItems(IEnumerable tiles, bool state)
		{
			foreach (var idx in tiles)
			{
				if (_tileDictionary.TryGetValue((int) idx, out var tile))
				{
					tile.ShowHideStickerPackItem(state);
				}
			}
		}

		/// <summary>
		/// Closing the landmark bar fades out whatever highlight it left.
		/// </summary>
		private void OnUiPanelClosed(UIPanelType panelType)
		{
			if(panelType == UIPanelType.LandmarkBar)
			{
				FadeOutAllTiles();
			}
		}

		/// <summary>
		/// Converts a target tile into dice values for the next admin throw. The distance wraps
		/// around the board: with 20 tiles and the player on 15, choosing 5 gives 20 - 15 + 5 = 10,
		/// stored as dice 6 and 4; choosing the current tile gives a full lap of 20, stored as 6,
		/// 6, 6, 2.
		/// </summary>
		public void SelectTileForNextDiceResult(int selectedTileNumber)
		{
			int totalPathTiles = _tileDictionary.Count;
			int amountToMove = 0;

			if (selectedTileNumber <= PlayerModel.CurrentOnBoardIndex)
			{
				amountToMove = totalPathTiles - PlayerModel.CurrentOnBoardIndex + selectedTileNumber;
			}
			else
			{
				amountToMove = selectedTileNumber - PlayerModel.CurrentOnBoardIndex;
			}
			
			Debug.Log($"************ Amount to move: {amountToMove}");
			List<byte> arrayOfDiceToMove = new List<byte>();

			// At most five dice are filled, each capped at 6, so only the first 30 steps of a
			// distance are encoded.
			for (int i = 0; i < 5; i++)
			{
				if (amountToMove >= 6)
				{
					arrayOfDiceToMove.Add(6);
					amountToMove -= 6;
				}
				else if(amountToMove > 0)
				{
					arrayOfDiceToMove.Add((byte)amountToMove);
					amountToMove = 0;
				}
			}

			AdminModel.NextThrowDiceResult = arrayOfDiceToMove.ToArray();
		}

		/// <summary>
		/// Per-tile path state: how many pending steps still pass the tile, and whether its
		/// light-up tween has already started.
		/// </summary>
		private class PlayerPathTile
		{
			public int Passbys;
			public bool WasLit;
		}
	}
}
