/*
 * Connects one board tile view to the path-tile logic and paints it from building and tile data.
 * When the view signals it has initialized, the tile registers itself with the path tile
 * controller, and clicks on it, unless the NoAdmin flag is set, pick this tile for the next dice
 * result. SetupTile first chooses the tile's paint. On the player's own board that depends on
 * mini-game, landmark, CRM override, building type and the card multiplier; on another board it
 * depends on the mingle type. It then applies damage, occupancy and risk, and finally the quest
 * progress bar. Most other IPathTile members forward straight to the view, and a few do nothing.
 */
using BoardKings.Landmarks.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Session;
using BoardKings.Landmarks;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Mingleboard.Data;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Scriptables;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Utils.StrangeIOC;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.Board
{
	public class LayoutTileMediator : BaseMediator<LayoutTileView>, IPathTile
	{
		private const string LOGGER_PREFIX = "LayoutTile";

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IPathTileController PathTileController { get; private set; }

		[Inject]
		public ILandmarkService LandmarkService { get; private set; }

		[Inject]
		public ISessionModel SessionModel { get; private set; }

		[Inject]
		public IBKLoggingService LoggingService { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IPerksTimersService PerksTimersService { get; private set; }

		private IJellyLogger _logger;
		private IBoardSkinData _skinData;

		[PostConstruct]
		public void PostConstruct()
		{
			// PostConstruct runs after injection, so LoggingService is already set here.
			_logger = LoggingService.GetLogger(LOGGER_PREFIX);
		}

		/// <summary>
		/// Id and TileContext are read from the view each time they are accessed, so they follow
		/// whatever the view currently holds.
		/// </summary>
		public int Id => MediatedView.Id;

		public Layouts.InGame.TileContext TileContext => MediatedView.TileContext;

		public override void OnRegister()
		{
			MediatedView.TileInitializedSignal.AddListener(Initialize);
			// With NoAdmin set, no click listener is added, and OnRemove checks the same flag so
			// it removes only what was added.
			if (FeatureFlagsModel.NoAdmin)
				return;

			MediatedView.TileClicked.AddListener(Clicked);
		}

		public override void OnRemove()
		{
			MediatedView.TileInitializedSignal.RemoveListener(Initialize);
			if (!FeatureFlagsModel.NoAdmin)
				MediatedView.TileClicked.RemoveListener(Clicked);

			base.OnRemove();
		}

		private void Initialize()
		{
			// Registration waits for the view's signal, which fires after base tile setup and a
			// risk reset.
			PathTileController.RegisterTile(this);
		}

		private void Clicked()
		{
			PathTileController.SelectTileForNextDiceResult(Id);
		}

		public void ApplyTheme(IBoardSkinData skinData)
		{
		}

		public void ChangeOnTopVisualsVisibility(bool isVisible)
		{
		}

		public void ChangeUpgradeIndicatorsVisibility(bool isVisible)
		{
		}

		public void Dispose()
		{
			// This destroys the whole game object the mediator is attached to, not just this
			// component.
			Destroy(gameObject);
		}

		public void OnKingUpdated(MinglePlayer currentKing)
		{
			MediatedView.OnKingUpdated(currentKing);
		}

		public void SetGatchaState(bool isLocked, int bunniesToUnlock)
		{
			MediatedView.SetGatchaState(isLocked, bunniesToUnlock);
		}

		public void PutPoliceOnTile(PathTileViewData tileData)
		{
			// Unlike ResolveTileState, this shows the tile's own risk even off the player's board
			// or during the tutorial.
			MediatedView.SetTileAtRisk(tileData.PathTile.RiskType, tileData.PathTile.HasCop, true);
		}

		public void SetHighlight(float targetValue)
		{
			MediatedView.SetHighlight(targetValue);
		}

		public void SetupTile(PathTileViewData tileData, BuildingData buildingData, CrmTileType crmTileType = CrmTileType.None)
		{
			// Paint comes before the quest indicator.
			ResolveTileState(tileData, buildingData, crmTileType);
			SyncQuestIndicator(buildingData, tileData);
		}

		public void SyncQuestIndicator(BuildingData buildingData, PathTileViewData tileData)
		{
			// The bar is hidden on other players' boards and on empty districts, and the method
			// returns before buildingData is read.
			bool isEmptyDistrict = !BoardModel.IsOwnBoard || tileData.PathTile.District == DistrictType.Empty;
			if (isEmptyDistrict)
			{
				MediatedView.HideProgressBar();
				return;
			}

			int buildingLevel = buildingData.LogicalLevel;
			int targetLevel = BoardModel.TargetBuildingLevel;
			bool isDamaged = buildingData.IsDamaged;
			// The fill compares the building's logical level with the board's target level, and
			// special and dependency buildings are flagged separately.
			float progressFill = TileUpgradeIndicatorState.CalculateFill(buildingLevel, targetLevel, BuildingUtils.IsSpecial(buildingData.Type) || BuildingUtils.IsDependency(buildingData.Type));
			// The bar colour comes from the district's building type, not from buildingData.Type.
			BuildingType buildingType = BuildingUtils.GetBuildingType(tileData.PathTile.District);
			bool isLit = TileUpgradeIndicatorState.CalculateHighlightedState(buildingData.Type, isDamaged, buildingLevel, targetLevel);
			Color lit = BKGraphicSettings.Settings.GetBuildingTypeColor(buildingType);
			Color unlit = BKGraphicSettings.Settings.GetBuildingTypeUnlitColor(buildingType);
			MediatedView.UpdateProgressBar(progressFill, isLit ? lit : unlit);
		}

		public void TweenHighlight(float targetValue, float tweenDuration, float tweenDelay)
		{
			MediatedView.TweenHighlight(targetValue, tweenDuration, tweenDelay);
		}

		public void UpdateKingRolls(int rollsToUnlock)
		{
			MediatedView.UpdateStealTile(rollsToUnlock);
		}

		public void UpdateResourceText(BKResource resourceEarned)
		{
		}

		public void ShowHideLayoutQuestItem(bool show, bool immediate)
		{
			MediatedView.ShowHideLayoutQuestItem(show, immediate);
		}

		public void ShowHideMissionQuestItem(bool show)
		{
			MediatedView.ShowHideMissionQuestItem(show);
		}

		public void ShowHideStickerPackItem(bool show)
		{
			MediatedView.ShowHideStickerPackItem(show);
		}

		public void SetVisibility(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public void TogglePartyMode(bool on)
		{
			MediatedView.TogglePartyMode(on);
		}

		private void ResolveTileState(PathTileViewData tileData, BuildingData buildingData, CrmTileType crmTileType)
		{
			// The tile type must be set before BreakPaint, because a destroyed building then
			// overwrites CurrentTileType with Empty.
			ResolveTileType(tileData, buildingData, crmTileType);

			MediatedView.BreakPaint(buildingData.IsDamaged, BuildingUtils.IsDestroyed(buildingData));

			// Occupancy is painted only on the own board; elsewhere the previous occupy state is
			// left unchanged.
			if (BoardModel.IsOwnBoard)
				MediatedView.OccupyPaint(buildingData.OccupiedBy != null);

			// Risk shows only on the own board outside the tutorial; otherwise it is forced to
			// None, which the view animates as closed.
			if (BoardModel.IsOwnBoard && !PlayerModel.IsOnTutorial)
				MediatedView.SetTileAtRisk(tileData.PathTile.RiskType, tileData.PathTile.HasCop, true);
			else
				MediatedView.SetTileAtRisk(RiskType.None, tileData.PathTile.HasCop, true);
		}

		private void ResolveTileType(PathTileViewData tileData, BuildingData buildingData, CrmTileType crmTileType)
		{
			if (BoardModel.IsOwnBoard)
				ResolveTileSingleState(tileData, buildingData, crmTileType);
			else
				ResolveTileMingleState(tileData, buildingData);
		}

		private void ResolveTileMingleState(PathTileViewData tileData, BuildingData buildingData)
		{
			// On another player's board, an anonymous landmark gets the Special landmark paint and
			// every other tile uses its mingle type.
			if (IsAnonymousLandmark(buildingData.LandmarkId))
				MediatedView.LandmarkPaint(LayoutTileView.LanmkarkPaintType.Special);
			else
				MediatedView.MinglePaint(tileData.MingleTileType);
		}

		private void ResolveTileSingleState(PathTileViewData tileData, BuildingData buildingData, CrmTileType crmTileType)
		{
			// The checks run in priority order: mini-game first, then landmark, then CRM override,
			// then building type.
			if (tileData.PathTile.HasMiniGame)
			{
				MediatedView.LayoutGamePaint();
				return;
			}

			if (buildingData.LandmarkId.HasValue)
			{
				ResolveTileLandmarkState(buildingData);
				return;
			}

			BuildingType buildingType;
			// The CRM override applies only when the building is Crm and a non-None crmTileType
			// was passed. A Crm building without an override falls through to the regular check,
			// so at level 0 it paints as Regular.
			bool isCrmTile = buildingData.Type == BuildingType.Crm && crmTileType != CrmTileType.None;
			if (isCrmTile)
			{
				buildingType = GetCrmBuildingType(crmTileType);
			}
			else
			{
				bool isRegular = IsRegularResourceTile(buildingData);
				buildingType = isRegular ? BuildingType.Regular : buildingData.Type;
			}

			// If a card-multiplier timer exists, its active state decides. Otherwise the login
			// response's multiplier must exceed 1; for example, 3 with no timer gives true and the
			// view paints Card3x.
			bool hasCardMultiplier = PerksTimersService.IsTimerExistsForType(PerkTimerType.CardsIncomeMultiplier)
				? PerksTimersService.IsTimerOfTypeActive(PerkTimerType.CardsIncomeMultiplier)
				: SessionModel.LastLoginResponse.CardsIncomeMultiplier > 1;
			MediatedView.SinglePaint(buildingType, hasCardMultiplier);
		}

		private BuildingType GetCrmBuildingType(CrmTileType crmTileType)
		{
			// Any other value, None included, returns Empty, which SinglePaint shows as Regular.
			switch (crmTileType)
			{
				case CrmTileType.Card:
					return BuildingType.Card;

				case CrmTileType.Steal:
					return BuildingType.CarrotKing;

				case CrmTileType.TrainStation:
					return BuildingType.Airport;
			}

			return BuildingType.Empty;
		}

		private bool IsRegularResourceTile(BuildingData buildingData)
		{
			bool isRegular = buildingData.Type == BuildingType.Regular;
			bool isEmptyLevel = buildingData.Level == 0;
			bool isPiggyBank = buildingData.Type == BuildingType.PiggyBank;
			// The && binds before ||. Regular at any level gives true, level 0 of any type except
			// PiggyBank gives true, and PiggyBank at level 0 gives false.
			return isRegular || isEmptyLevel && !isPiggyBank;
		}

		private void ResolveTileLandmarkState(BuildingData buildingData)
		{
			// The method returns quietly for null data or when there is no landmark id.
			if (buildingData == null || !buildingData.LandmarkId.HasValue)
				return;

			// The landmark is looked up here and again inside IsAnonymousLandmark, and this result
			// is used only after the anonymous case returns.
			Landmark landmark = LandmarkService.GetLandmarkData(buildingData.LandmarkId.Value);
			if (IsAnonymousLandmark(buildingData.LandmarkId))
			{
				MediatedView.LandmarkPaint(LayoutTileView.LanmkarkPaintType.Special);
				return;
			}

			// Landmarks with a Card bonus get Card paint, and all other bonus types get Regular.
			LayoutTileView.LanmkarkPaintType paintType = landmark.Data.BonusType == LandmarkBonusType.Card
				? LayoutTileView.LanmkarkPaintType.Card
				: LayoutTileView.LanmkarkPaintType.Regular;
			MediatedView.LandmarkPaint(paintType);
		}

		private bool IsAnonymousLandmark(int? landmarkId)
		{
			if (!landmarkId.HasValue)
				return false;

			// A landmark counts as anonymous when the service returns no landmark or a landmark
			// without Data; a missing id counts as not anonymous.
			Landmark landmark = LandmarkService.GetLandmarkData(landmarkId.Value);
			return landmark == null || landmark.Data == null;
		}
	}
}
