/*
 * Turns game signals into reactions from the board's bunny crowd, which it drives through a
 * population facade read lazily from the view: dice rolls, attack landings, building and landmark
 * changes, shop and vending exits, jail, train travel, parties and remote players each become
 * crowd events or avoid targets. A board-creation signal resets the facade and initializes it with
 * the navigation mesh, mood, bunny count and visual settings, and most handlers do nothing until
 * that step has set the initialized flag. A coroutine started on registration fires idle events at
 * landmark tiles every 30 seconds, ends itself when a pass finds no landmarks, and is restarted by
 * a landmark action. A party swaps in party resources, extra bunnies and an overjoyed mood, and
 * its end puts the normal state back. Resource claims made in the crowd flow back to the
 * population service and the resource indicator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.Economy;
using BoardKings.Gatcha.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.Session;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Signals;
using BoardKings.Landmarks;
using BoardKings.Landmarks.Signals;
using BoardKings.LayoutTransition;
using BoardKings.LevelUp.Commands;
using BoardKings.LevelUp.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.PartyMode.Communication;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Player.Helpers;
using BoardKings.Player.Signals;
using BoardKings.Population.MaxScripts;
using BoardKings.PopulationMoral;
using BoardKings.RemoteEventService;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players;
using BoardKings.ResourcesIndication;
using BoardKings.Scripts.Utils;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using BoardKings.Themes.Signals;
using BoardKings.TrainSystem;
using BoardKings.TrainSystem.Signals;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using DataObjects.Player.Data.News;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Population
{
    /// <summary>
    /// Implements IDisplayBorrower so that it can pass itself to DisplayManager.UseDisplayer when
    /// it needs the player or board displayer.
    /// </summary>
    public class PopulationMediator : Mediator, IDisplayBorrower
    {
        /// <summary>
        /// Seconds between landmark idle passes; read once to build the cached wait object below.
        /// </summary>
        private const float WAIT_BEFORE_TAKING_LANDMARK_PICTURE = 30;

        /// <summary>
        /// The view supplies the population facade and the resource scale used during a party.
        /// </summary>
        [Inject] public PopulationView PopulationView { get; private set; }
        [Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }
        [Inject] public BackPanelWorldObjectClickedSignal BackPanelWorldObjectClickedSignal { get; private set; }
        [Inject] public LoadedGameVisibleSignal LoadedGameVisibleSignal { get; private set; }
        [Inject] public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }
        [Inject] public ResponseAttackDiceThrowSuccessSignal ResponseAttackDiceThrowSuccessSignal { get; private set; }
        [Inject] public UpgradePerkSelectedSignal UpgradePerkSelectedSignal { get; private set; }
        [Inject] public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }
        [Inject] public BoardExpandAnimationsFinishedSignal BoardExpandAnimationsFinishedSignal { get; private set; }
        [Inject] public UpgradeAnimationStartedSignal UpgradeAnimationStartedSignal { get; private set; }
        [Inject] public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; private set; }
        [Inject] public ApplyNewThemeSignal ApplyNewThemeSignal { get; private set; }
        [Inject] public ChangeAppearanceRequestSignal ChangeAppearanceRequestSignal { get; private set; }
        [Inject] public GatchaFullyHiddenSignal GatchaFullyHiddenSignal { get; private set; }
        [Inject] public ShopDidDisappearSignal ShopDidDisappearSignal { get; private set; }
        [Inject] public BuildingTakenBackSignal BuildingTakenBackSignal { get; private set; }
        [Inject] public LiveNewsWillShowSignal LiveNewsWillShowSignal { get; private set; }
        [Inject] public BuildingFixedSignal BuildingFixedSignal { get; private set; }
        [Inject] public MayorSpeechStartedSignal MayorSpeechStartedSignal { get; private set; }
        [Inject] public StartTravelBackToOwnBoardTrainSequenceSignal StartTravelBackToOwnBoardTrainSequenceSignal { get; private set; }
        [Inject] public StartTravelToRemoteBoardTrainSequenceSignal StartTravelToRemoteBoardTrainSequenceSignal { get; private set; }
        [Inject] public LandmarkActionPerformedSignal LandmarkActionPerformedSignal { get; private set; }
        [Inject] public JailPlayerSignal JailPlayerSignal { get; private set; }
        [Inject] public UnJailPlayerToHomeSignal UnJailPlayerToHomeSignal { get; private set; }
        [Inject] public UnJailPlayerAndStaySignal UnJailPlayerAndStaySignal { get; private set; }
        [Inject] public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject] public PartyStartedSignal PartyStartedSignal { get; private set; }
        [Inject] public PartyEndedSignal PartyEndedSignal { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBKRemoteEventService BKRemoteEventService { get; private set; }
        [Inject] public IPopulationMoralService PopulationMoralService { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public ITrainSystemService TrainSystemService { get; private set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public IThemeAssetsProvider ThemeAssetsProvider { get; private set; }
        [Inject] public IResourcesModel ResourcesModel { get; set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        [Inject] public ITransitionSequenceService TransitionSequenceService { get; private set; }
        [Inject] public ISessionModel SessionModel { get; private set; }
        [Inject] public IDelayedDispatcher DelayedDispatcher { get; private set; }

        /// <summary>
        /// Cache for the facade, filled on the first read of the PopulationFacade property.
        /// </summary>
        private PopulationFacade _populationFacade;
        /// <summary>
        /// Set true only by OnBoardCreationFinishedSignal, and only when the service already holds
        /// bunny visual settings; most handlers return early while it is false.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Set when an attack landing hits a damage, occupy or mingle card tile and cleared on
        /// board creation; OnJailPlayer uses it to choose between the two jailed events.
        /// </summary>
        private bool _wasMingleActionPreformed = false;
        /// <summary>
        /// The running landmark coroutine, or null when none runs; OnPlaceLandmark uses the null
        /// check so it never starts a second copy.
        /// </summary>
        private IEnumerator _landmarkIdleCoroutine;
        /// <summary>
        /// Checked by many handlers; while false they add no events or avoid targets. The dice
        /// handler still calls OnRoll before its check.
        /// </summary>
        private bool _allowEvents = true;
        /// <summary>
        /// A single WaitForSeconds reused on every loop of the landmark coroutine, so waiting does
        /// not create a new object each pass.
        /// </summary>
        private WaitForSeconds _waitBeforeTakingLandmarkPic = new WaitForSeconds(WAIT_BEFORE_TAKING_LANDMARK_PICTURE);
        /// <summary>
        /// Latest skin data delivered by a theme promise; SkinPopulation applies it, and while it
        /// is null nothing is applied.
        /// </summary>
        public IBoardSkinData _skinData;
        /// <summary>
        /// How many bunnies the party added above the normal count; OnPartyEnded removes exactly
        /// that many and sets it back to zero.
        /// </summary>
        private int _populationAddedForParty;

        /// <summary>
        /// Reads the facade from the view the first time and returns the cached reference after
        /// that.
        /// </summary>
        public PopulationFacade PopulationFacade
        {
            get
            {
                if (_populationFacade == null)
                {
                    _populationFacade = PopulationView.PopulationFacade;
                }
                return _populationFacade;
            }
        }

        /// <summary>
        /// Subscribes the handlers and starts the landmark coroutine right away, so its first
        /// landmark pass comes 30 seconds after registration.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            BKRemoteEventService.RemotePlayerCreated.AddListener(OnRemotePlayerCreated);
            BKRemoteEventService.RemotePlayerDisposed.AddListener(OnRemotePlayerDisposed);
            BoardCreationFinishedSignal.AddListener(OnBoardCreationFinishedSignal);
            BackPanelWorldObjectClickedSignal.AddListener(OnBackPanelWorldObjectClicked);
            LoadedGameVisibleSignal.AddListener(OnLoadedGameVisible);
            BKRemoteEventService.RemotePlayerMoved.AddListener(OnRemotePlayerMove);
            UpgradeAnimationStartedSignal.AddListener(OnUpgradeAnimationStarted);
            PopulationMoralService.OnMoralChangedSignal.AddListener(OnMoralChanged);
            PopulationService.BunniesAmountChanged.AddListener(BunniesAmountChanged);
            PopulationService.NewResourcesAdded.AddListener(AddResources);
            StartDiceFlowSignal.AddListener(OnStartDiceFlowSignal);
            ApplyNewThemeSignal.AddListener(OnNewTheme);
            PopulationService.EventStartedSignal.AddListener(OnEventStarted);
            PopulationService.AviodEventStartedSignal.AddListener(OnAviodEventStarted);
            PopulationService.AviodEventEndedSignal.AddListener(OnAviodEventEnded);
            ShopDidDisappearSignal.AddListener(OnShopDidDisappear);
            AttackMovePlayerFinishedSignal.AddListener(OnAttackMovePlayerFinished);
            ChangeAppearanceRequestSignal.AddListener(OnChangeAppearanceRequest);
            GatchaFullyHiddenSignal.AddListener(OnGatchaHidden);
            StartTravelBackToOwnBoardTrainSequenceSignal.AddListener(OnStartTravelBackToOwnBoardTrainSequence);
            StartTravelToRemoteBoardTrainSequenceSignal.AddListener(OnStartTravelToRemoteBoardTrainSequence);
            BuildingTakenBackSignal.AddListener(OnBuildingLiberated);
            BuildingFixedSignal.AddListener(OnBuildingFixed);
            LiveNewsWillShowSignal.AddListener(OnLiveNewsWillShow);
            JailPlayerSignal.AddListener(OnJailPlayer);
            UnJailPlayerAndStaySignal.AddListener(OnOutOfJail);
            UnJailPlayerToHomeSignal.AddListener(OnUnJailPlayerToHome);
            PlayerDataChangedSignal.AddListener(OnPlayerDataChanged);
            BoardExpandAnimationsFinishedSignal.AddListener(OnBoardExpandAnimationsFinished);
            MayorSpeechStartedSignal.AddListener(OnMayorSpeechStarted);
            TransitionSequenceService.OpenBoxFlowStartedSignal.AddListener(HideMe);
            TransitionSequenceService.OpenBoxFlowEndedSignal.AddListener(RevealMe);
            UpgradePerkSelectedSignal.AddListener(OnUpgradePerkSelected);
            PartyStartedSignal.AddListener(OnPartyStarted);
            PartyEndedSignal.AddListener(OnPartyEnded);
            // The enumerator is kept so that OnRemove can stop it and OnPlaceLandmark can see it
            // is still running.
            _landmarkIdleCoroutine = LandmarkIdleCoroutine();
            StartCoroutine(_landmarkIdleCoroutine);
            LandmarkActionPerformedSignal.AddListener(OnPlaceLandmark);
        }

        /// <summary>
        /// Removes the handlers and stops the landmark coroutine, clearing the field so no stale
        /// enumerator stays behind.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            BKRemoteEventService.RemotePlayerCreated.RemoveListener(OnRemotePlayerCreated);
            BKRemoteEventService.RemotePlayerDisposed.RemoveListener(OnRemotePlayerDisposed);
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreationFinishedSignal);
            BackPanelWorldObjectClickedSignal.RemoveListener(OnBackPanelWorldObjectClicked);
            LoadedGameVisibleSignal.RemoveListener(OnLoadedGameVisible);
            PopulationService.BunniesAmountChanged.RemoveListener(BunniesAmountChanged);
            PopulationService.NewResourcesAdded.RemoveListener(AddResources);
            BKRemoteEventService.RemotePlayerMoved.RemoveListener(OnRemotePlayerMove);
            UpgradeAnimationStartedSignal.RemoveListener(OnUpgradeAnimationStarted);
            PopulationMoralService.OnMoralChangedSignal.RemoveListener(OnMoralChanged);
            StartDiceFlowSignal.RemoveListener(OnStartDiceFlowSignal);
            ApplyNewThemeSignal.RemoveListener(OnNewTheme);
            PopulationService.EventStartedSignal.RemoveListener(OnEventStarted);
            PopulationService.AviodEventStartedSignal.RemoveListener(OnAviodEventStarted);
            PopulationService.AviodEventEndedSignal.RemoveListener(OnAviodEventEnded);
            ShopDidDisappearSignal.RemoveListener(OnShopDidDisappear);
            AttackMovePlayerFinishedSignal.RemoveListener(OnAttackMovePlayerFinished);
            ChangeAppearanceRequestSignal.RemoveListener(OnChangeAppearanceRequest);
            GatchaFullyHiddenSignal.RemoveListener(OnGatchaHidden);
            StartTravelBackToOwnBoardTrainSequenceSignal.RemoveListener(OnStartTravelBackToOwnBoardTrainSequence);
            StartTravelToRemoteBoardTrainSequenceSignal.RemoveListener(OnStartTravelToRemoteBoardTrainSequence);
            BuildingTakenBackSignal.RemoveListener(OnBuildingLiberated);
            BuildingFixedSignal.RemoveListener(OnBuildingFixed);
            LiveNewsWillShowSignal.RemoveListener(OnLiveNewsWillShow);
            JailPlayerSignal.RemoveListener(OnJailPlayer);
            UnJailPlayerAndStaySignal.RemoveListener(OnOutOfJail);
            UnJailPlayerToHomeSignal.RemoveListener(OnUnJailPlayerToHome);
            PlayerDataChangedSignal.RemoveListener(OnPlayerDataChanged);
            BoardExpandAnimationsFinishedSignal.RemoveListener(OnBoardExpandAnimationsFinished);
            MayorSpeechStartedSignal.RemoveListener(OnMayorSpeechStarted);
            TransitionSequenceService.OpenBoxFlowStartedSignal.RemoveListener(HideMe);
            TransitionSequenceService.OpenBoxFlowEndedSignal.RemoveListener(RevealMe);
            UpgradePerkSelectedSignal.RemoveListener(OnUpgradePerkSelected);
            PartyStartedSignal.RemoveListener(OnPartyStarted);
            PartyEndedSignal.RemoveListener(OnPartyEnded);
            if (_landmarkIdleCoroutine != null)
            {
                StopCoroutine(_landmarkIdleCoroutine);
                _landmarkIdleCoroutine = null;
            }
        }

        /// <summary>
        /// Runs when the open-box flow starts and hides every bunny; RevealMe shows them again when
        /// that flow ends.
        /// </summary>
        private void HideMe()
        {
            PopulationFacade.SetBunniesVisibility(false);
        }

        private void RevealMe()
        {
            PopulationFacade.SetBunniesVisibility(true);
        }

        /// <summary>
        /// Handles events raised by the population service; an event with no position is placed at
        /// the local player's position, such as an event raised with a null position that then
        /// appears wherever the player stands.
        /// </summary>
        private void OnEventStarted(PopulationEventType populationEventType, Vector3? worldPosition)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            if (!worldPosition.HasValue)
            {
                worldPosition = GetPlayerTransform().position;
            }
            PopulationFacade.AddEvent(populationEventType, worldPosition.Value);
        }

        /// <summary>
        /// Registers a transform the bunnies should steer around; OnAviodEventEnded removes it with
        /// the same type and transform.
        /// </summary>
        private void OnAviodEventStarted(PopulationAvoidType populationAvoidType, Transform transform)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            PopulationFacade.AddAvoidTarget(populationAvoidType, transform);
        }

        /// <summary>
        /// Adds an OutOfRolls event at the board position each time player data changes while on
        /// the own board with zero energy, so repeated changes at zero energy add repeated events;
        /// there is no initialization check here.
        /// </summary>
        private void OnPlayerDataChanged()
        {
            if (BoardModel.IsOwnBoard &&
                ResourcesModel.Energy == 0)
            {
                PopulationFacade.AddEvent(PopulationEventType.OutOfRolls, BoardModel.BoardWorldPosition);
            }
        }

        /// <summary>
        /// Every 30 seconds, adds an IdleLandmark event at the path tile of each building tile that
        /// carries a landmark id; a board with two landmarks gets two events per pass. While the
        /// board has no building tiles it just keeps waiting.
        /// </summary>
        public IEnumerator LandmarkIdleCoroutine()
        {
            while (true)
            {
                yield return _waitBeforeTakingLandmarkPic;
                if (BoardModel.BuildingTiles == null)
                {
                    continue;
                }
                var hasLandmarks = false;
                if (BoardModel.BuildingTiles != null)
                {
                    foreach (var buildingTile in BoardModel.BuildingTiles)
                    {
                        if (buildingTile.BuildingData.LandmarkId.HasValue)
                        {
                            var position = BoardModel.GetPathTileByBuildingId(buildingTile.BuildingIndex).Position;
                            PopulationFacade.AddEvent(PopulationEventType.IdleLandmark, position);
                            hasLandmarks = true;
                        }
                    }
                }
                // A pass with no landmarks clears the field before ending, so that OnPlaceLandmark
                // can start a new loop later.
                if (!hasLandmarks)
                {
                    _landmarkIdleCoroutine = null;
                    yield break;
                }
            }
        }

        /// <summary>
        /// Restarts the idle loop after a landmark action only when none is running; the new loop
        /// waits a full 30 seconds before its first pass.
        /// </summary>
        private void OnPlaceLandmark(LandmarkActionPerformedSignalContext signalContext)
        {
            if (_landmarkIdleCoroutine != null)
            {
                return;
            }
            _landmarkIdleCoroutine = LandmarkIdleCoroutine();
            StartCoroutine(_landmarkIdleCoroutine);
        }

        /// <summary>
        /// Only a carrot-king steal news item reacts, with a StoleFromMe event at the player; every
        /// other news item is ignored.
        /// </summary>
        private void OnLiveNewsWillShow(BaseNewsItem baseNewsItem)
        {
            var carrotKingStealNewsItem = baseNewsItem as CarrotKingStealNewsItem;
            if (carrotKingStealNewsItem != null)
            {
                PopulationFacade.AddEvent(PopulationEventType.StoleFromMe, GetPlayerTransform().position);
            }
        }

        /// <summary>
        /// The building id is mapped to its path tile, and the event is placed at that tile's
        /// position.
        /// </summary>
        private void OnBuildingFixed(int buildingId)
        {
            var position = BoardModel.GetPathTileByBuildingId(buildingId).Position;
            PopulationFacade.AddEvent(PopulationEventType.FixedBuilding, position);
        }

        /// <summary>
        /// Same lookup as OnBuildingFixed; the occupier is not used, and the event marks the
        /// occupation being released.
        /// </summary>
        private void OnBuildingLiberated(int buildingId, BasePlayer occupier)
        {
            var position = BoardModel.GetPathTileByBuildingId(buildingId).Position;
            PopulationFacade.AddEvent(PopulationEventType.ReleaseOccupy, position);
        }

        /// <summary>
        /// The event is deferred with AddOnce until the train loop ends, and the player's board
        /// index is read at that moment, so the event lands at the arrival tile and not the
        /// departure tile.
        /// </summary>
        private void OnStartTravelToRemoteBoardTrainSequence(TravelToRemoteBoardData obj)
        {
            TrainSystemService.EndTrainLoopSignal.AddOnce(() =>
            {
                var position = GetPositionFromTileIndex(PlayerModel.CurrentOnBoardIndex);
                PopulationFacade.AddEvent(PopulationEventType.EnterMingleBoard, position);
            });
        }

        /// <summary>
        /// Same deferral as the trip to a remote board, adding EnterOwnBoard once the train loop
        /// ends.
        /// </summary>
        private void OnStartTravelBackToOwnBoardTrainSequence(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDataList)
        {
            TrainSystemService.EndTrainLoopSignal.AddOnce(() =>
            {
                var position = GetPositionFromTileIndex(PlayerModel.CurrentOnBoardIndex);
                PopulationFacade.AddEvent(PopulationEventType.EnterOwnBoard, position);
            });
        }

        /// <summary>
        /// Exactly one of the two vending exit events fires, chosen by whether a purchase was made.
        /// </summary>
        private void OnGatchaHidden(bool wasPurchaseMade)
        {
            if (wasPurchaseMade)
            {
                PopulationFacade.AddEvent(PopulationEventType.VendingExitAfterPurchase, GetPlayerTransform().position);
                return;
            }
            PopulationFacade.AddEvent(PopulationEventType.VendingExit, GetPlayerTransform().position);
        }

        /// <summary>
        /// Each part of the request is checked on its own, so one request can add a dice, an idol
        /// and a theme event together. The theme event needs the theme logo, which is loaded at
        /// once if the theme is available and otherwise after the theme's ready promise resolves.
        /// </summary>
        private void OnChangeAppearanceRequest(ChangeAppearanceRequestData changeAppearanceRequestData)
        {
            if (changeAppearanceRequestData.CurrentDiceId.HasValue)
            {
                PopulationFacade.AddEvent(PopulationEventType.ChangeDice, BoardModel.BoardWorldPosition);
            }
            if (changeAppearanceRequestData.CurrentAvatar != null)
            {
                PopulationFacade.AddEvent(PopulationEventTransformType.ChangeIdol, GetPlayerTransform());
            }
            if (changeAppearanceRequestData.CurrentSkinId.HasValue)
            {
                // The skin id is copied into a local so the deferred callback loads the logo for
                // this request's skin.
                var skinId = changeAppearanceRequestData.CurrentSkinId.Value;
                if (ThemeAssetsProvider.IsThemeAvailable(changeAppearanceRequestData.CurrentSkinId.Value))
                {
                    AddPopulationFacadeEvent(ThemeAssetsLoader.LoadThemeLogo(skinId));
                }
                else
                {
                    ThemeAssetsProvider.GetThemeReadyPromise(changeAppearanceRequestData.CurrentSkinId.Value).Then(() =>
                    {
                        AddPopulationFacadeEvent(ThemeAssetsLoader.LoadThemeLogo(skinId));
                    });
                }
            }
        }

        /// <summary>
        /// Adds the ChangeTheme event at the board position, carrying the theme logo sprite.
        /// </summary>
        private void AddPopulationFacadeEvent(Sprite sprite)
        {
            PopulationFacade.AddEvent(PopulationEventType.ChangeTheme, BoardModel.BoardWorldPosition, sprite);
        }

        /// <summary>
        /// Uses JailedAfterAction if a mingle action has happened since the last board creation,
        /// and JailedDefault otherwise; both are placed at the player's position.
        /// </summary>
        private void OnJailPlayer(int pathTileIndex)
        {
            var position = GetPlayerTransform().position;
            if (_wasMingleActionPreformed)
            {
                PopulationFacade.AddEvent(PopulationEventType.JailedAfterAction, position);
            }
            else
            {
                PopulationFacade.AddEvent(PopulationEventType.JailedDefault, position);
            }
        }

        /// <summary>
        /// Sending the player home from jail gets the same OutOfJail reaction as staying; the board
        /// data is not used.
        /// </summary>
        private void OnUnJailPlayerToHome(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDataList)
        {
            OnOutOfJail();
        }

        private void OnOutOfJail()
        {
            PopulationFacade.AddEvent(PopulationEventType.OutOfJail, GetPlayerTransform().position);
        }

        /// <summary>
        /// The target tile position is computed first. A damage tile sets the mingle flag and adds
        /// Damage only when BuildingDamage is Damage, and adds Destroy otherwise, including when
        /// BuildingDamage is null. An occupy tile adds Occupy, a mingle card tile only sets the
        /// flag, and any other or missing tile type does nothing.
        /// </summary>
        private void OnAttackMovePlayerFinished(ServerResponseAttackThrowDice serverResponseAttackThrowDice)
        {
            var movePosition = GetPositionFromTileIndex(serverResponseAttackThrowDice.NewPosition);
            if (serverResponseAttackThrowDice.LandedTileType.HasValue)
            {
                if (serverResponseAttackThrowDice.LandedTileType.Value == MingleTileType.Damage)
                {
                    _wasMingleActionPreformed = true;
                    if (serverResponseAttackThrowDice.BuildingDamage.HasValue &&
                        serverResponseAttackThrowDice.BuildingDamage.Value == BuildingDamageType.Damage)
                    {
                        PopulationFacade.AddEvent(PopulationEventType.Damage, movePosition);
                    }
                    else
                    {
                        PopulationFacade.AddEvent(PopulationEventType.Destroy, movePosition);
                    }
                }
                else if (serverResponseAttackThrowDice.LandedTileType.Value == MingleTileType.Occupy)
                {
                    _wasMingleActionPreformed = true;
                    PopulationFacade.AddEvent(PopulationEventType.Occupy, movePosition);
                }
                else if (serverResponseAttackThrowDice.LandedTileType.Value == MingleTileType.MingleCard)
                {
                    _wasMingleActionPreformed = true;
                }
            }
        }

        /// <summary>
        /// Only a shop close with a purchase adds an event; closing without a purchase leaves the
        /// crowd alone.
        /// </summary>
        private void OnShopDidDisappear(bool wasPurchaseMade)
        {
            if (wasPurchaseMade)
            {
                PopulationFacade.AddEvent(PopulationEventType.BuyFromPremiumShop, BoardModel.BoardWorldPosition);
            }
        }

        /// <summary>
        /// Counterpart of OnAviodEventStarted, removing the avoid target under the same guards.
        /// </summary>
        public void OnAviodEventEnded(PopulationAvoidType populationAvoidType, Transform transform)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            PopulationFacade.RemoveAvoidTarget(populationAvoidType, transform);
        }

        /// <summary>
        /// The displayer callback writes into a captured local, so this returns null unless
        /// UseDisplayer runs the callback before it returns.
        /// </summary>
        private Transform GetPlayerTransform()
        {
            Transform playerTransform = null;
            DisplayManager.UseDisplayer<IMainPlayerDisplayer>(this, displayer =>
            {
                playerTransform = displayer.GetPlayerTransform();
            });
            return playerTransform;
        }

        /// <summary>
        /// Reacts only on the own board. OnRoll runs before the _allowEvents check, so the crowd
        /// sees every roll even when events are blocked. The event checks are independent, so a
        /// double that lands on a card tile adds both ThrowDouble and LandOnCard at the new
        /// position.
        /// </summary>
        private void OnStartDiceFlowSignal(ServerResponseDiceThrow serverResponseDice)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!BoardModel.IsOwnBoard)
            {
                return;
            }
            PopulationFacade.OnRoll();
            if (!_allowEvents)
            {
                return;
            }
            var movePosition = GetPositionFromTileIndex(serverResponseDice.NewPosition);
            if (serverResponseDice.IsDouble())
            {
                PopulationFacade.AddEvent(PopulationEventType.ThrowDouble, movePosition);
            }
            if (serverResponseDice.LandedBuilding == BuildingType.Card)
            {
                PopulationFacade.AddEvent(PopulationEventType.LandOnCard, movePosition);
            }
            if (serverResponseDice.LandedBuilding == BuildingType.Airport)
            {
                PopulationFacade.AddEvent(PopulationEventType.LandOnTrain, movePosition);
            }
            if (serverResponseDice.LandedBuilding == BuildingType.Gatcha)
            {
                PopulationFacade.AddEvent(PopulationEventType.VendingEnter, movePosition);
            }
            // New visual settings go to the facade for the current board and are stored on the
            // service, where board creation and party end read them later.
            if (serverResponseDice.BunniesVisualSettings != null)
            {
                PopulationFacade.SetResourcesRanges(serverResponseDice.BunniesVisualSettings);
                PopulationService.BunniesVisualSettings = serverResponseDice.BunniesVisualSettings;
            }
        }

        /// <summary>
        /// Perk selection can also carry new visual settings and applies them the same way as a
        /// dice roll; it runs without the initialization check.
        /// </summary>
        private void OnUpgradePerkSelected(SelectUpgradePerkContext serverResponse)
        {
            if (serverResponse.ParamServerResponseSelectPerk != null && serverResponse.ParamServerResponseSelectPerk.BunniesVisualSettings != null)
            {
                PopulationFacade.SetResourcesRanges(serverResponse.ParamServerResponseSelectPerk.BunniesVisualSettings);
                PopulationService.BunniesVisualSettings = serverResponse.ParamServerResponseSelectPerk.BunniesVisualSettings;
            }

        }

        /// <summary>
        /// Converts a path tile index into that tile's world position.
        /// </summary>
        private Vector3 GetPositionFromTileIndex(int Index)
        {
            var path = BoardModel.GetPathTile(Index);
            return path.Position;
        }

        /// <summary>
        /// Keeps the crowd's mood in step with the moral service once the board is initialized.
        /// </summary>
        private void OnMoralChanged()
        {
            if (!_isInitialized)
            {
                return;
            }
            PopulationFacade.PopulationSetMood(PopulationMoralService.PopulationMoral);
        }

        /// <summary>
        /// Maps the upgrade animation to a crowd event at the building: Upgrade, Creation and
        /// LandmarkUpdate give BuildingUpgrade, LandmarkCreation and UpgradeToLandmark give
        /// LandmarkPlace, and both landmark reverts give none. An unknown building id returns
        /// without an event.
        /// </summary>
        private void OnUpgradeAnimationStarted(UpgradeAnimationType upgradeAnimationType, byte buildingIndex)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            var buildingTile = BoardModel.GetBuildingTileByBuildingId(buildingIndex);
            if (buildingTile == null)
            {
                return;
            }
            var buildingPosition = buildingTile.Position;
            switch (upgradeAnimationType)
            {
                case UpgradeAnimationType.Upgrade:
                    PopulationFacade.AddEvent(PopulationEventType.BuildingUpgrade, buildingPosition);
                    break;
                case UpgradeAnimationType.Creation:
                    PopulationFacade.AddEvent(PopulationEventType.BuildingUpgrade, buildingPosition);
                    break;
                case UpgradeAnimationType.DependencyUpgrade:
                    PopulationFacade.AddEvent(PopulationEventType.DependencyUpgrade, buildingPosition);
                    break;
                case UpgradeAnimationType.LandmarkCreation:
                    PopulationFacade.AddEvent(PopulationEventType.LandmarkPlace, buildingPosition);
                    break;
                case UpgradeAnimationType.LandmarkRevertToEmpty:
                case UpgradeAnimationType.LandmarkRevertToBuilding:
                    break;
                case UpgradeAnimationType.LandmarkUpdate:
                    PopulationFacade.AddEvent(PopulationEventType.BuildingUpgrade, buildingPosition);
                    break;
                case UpgradeAnimationType.UpgradeToLandmark:
                    PopulationFacade.AddEvent(PopulationEventType.LandmarkPlace, buildingPosition);
                    break;
            }
        }

        /// <summary>
        /// Applies a remote player's move: first adjusts the bunny count, then reacts at the tile
        /// where the move ends.
        /// </summary>
        void OnRemotePlayerMove(RemotePlayerMoveMessage message)
        {
            if (!_isInitialized)
            {
                return;
            }
            // The sum is cast back to byte, so outside 0..255 it wraps in an unchecked context; 3
            // bunnies minus 5 lost gives 254.
            if (message.NumberOfLostBunnies > 0)
            {
                PopulationService.NumberOfBunnies = (byte)(PopulationService.NumberOfBunnies - message.NumberOfLostBunnies);
            }
            if (message.NumberOfNewBunnies > 0)
            {
                PopulationService.NumberOfBunnies = (byte)(PopulationService.NumberOfBunnies + message.NumberOfNewBunnies);
            }
            var start = message.StartTile;
            var steps = message.StepCount;
            var moveData = PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, start, steps);
            // The landing tile is the last step of the generated path; with no steps it is the
            // start tile. For example, a move from tile 4 with three steps ends on the path tile
            // index of the third step.
            var buildingOnPathTileIndex = moveData.Steps == null || !moveData.Steps.Any() ? message.StartTile : moveData.Steps.Last().PathTileIndex;
            Vector3 movePosition = GetPositionFromTileIndex(buildingOnPathTileIndex);
            if (message.ActionType == RealTimeLandingActionType.Damage)
            {
                PopulationFacade.AddEvent(PopulationEventType.Damage, movePosition);
            }
            if (message.ActionType == RealTimeLandingActionType.Occupy)
            {
                PopulationFacade.AddEvent(PopulationEventType.Occupy, movePosition);
            }
            if (message.ActionType == RealTimeLandingActionType.Destroy)
            {
                PopulationFacade.AddEvent(PopulationEventType.Destroy, movePosition);
            }
        }

        /// <summary>
        /// On the own board the login reaction follows the player transform; on another board the
        /// player becomes an avoid target only after the first successful attack dice throw.
        /// </summary>
        private void OnLoadedGameVisible()
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            if (BoardModel.IsOwnBoard)
            {
                PopulationFacade.AddEvent(PopulationEventTransformType.PlayerLogIn, GetPlayerTransform());
            }
            else
            {
                // Otherwise, when we travel between boards, the player idol starts out with steering bunnies around.
                ResponseAttackDiceThrowSuccessSignal.AddOnce(response =>
                {
                    PopulationFacade.AddAvoidTarget(PopulationAvoidType.MinglePlayer, GetPlayerTransform());
                });
            }
        }

        /// <summary>
        /// Forwards a world click to the ClickReceiver on the hit object, if it has one; hits
        /// without that component are ignored.
        /// </summary>
        private void OnBackPanelWorldObjectClicked(RaycastHit raycastHit)
        {
            if (!_isInitialized)
            {
                return;
            }
            var clickReceiver = raycastHit.transform.gameObject.GetComponent<ClickReceiver>();
            if (clickReceiver != null)
            {
                clickReceiver.OnClick();
            }
        }

        /// <summary>
        /// Ignores the local player. On the own board every other remote player becomes an avoid
        /// target; on another board the board owner gets a PlayerLogIn event and everyone else
        /// becomes an avoid target.
        /// </summary>
        private void OnRemotePlayerCreated(string playerId, Transform playerTransform)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            if (playerId == PlayerModel.PublicPlayerId)
            {
                return;
            }
            if (BoardModel.IsOwnBoard)
            {
                PopulationFacade.AddAvoidTarget(PopulationAvoidType.MinglePlayer, playerTransform);
                return;
            }
            bool isBoardOwner = BoardModel.BoardOwner.PublicPlayerId == playerId;
            if (isBoardOwner)
            {
                PopulationFacade.AddEvent(PopulationEventTransformType.PlayerLogIn, playerTransform);
                return;
            }

            PopulationFacade.AddAvoidTarget(PopulationAvoidType.MinglePlayer, playerTransform);
        }

        /// <summary>
        /// Mirrors OnRemotePlayerCreated: the board owner on a remote board was added as an event
        /// and not as an avoid target, so there is nothing to remove for them.
        /// </summary>
        private void OnRemotePlayerDisposed(string playerId, Transform playerTransform)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_allowEvents)
            {
                return;
            }
            if (playerId == PlayerModel.PublicPlayerId)
            {
                return;
            }
            if (BoardModel.IsOwnBoard)
            {
                PopulationFacade.RemoveAvoidTarget(PopulationAvoidType.MinglePlayer, playerTransform);
                return;
            }
            bool isBoardOwner = BoardModel.BoardOwner.PublicPlayerId == playerId;
            if (!isBoardOwner)
            {
                PopulationFacade.RemoveAvoidTarget(PopulationAvoidType.MinglePlayer, playerTransform);
            }
        }

        /// <summary>
        /// Once the board expansion animations finish, an event is placed at the board's world
        /// position.
        /// </summary>
        private void OnBoardExpandAnimationsFinished()
        {
            PopulationFacade.AddEvent(PopulationEventType.BoardExpanded, BoardModel.BoardWorldPosition);
        }

        /// <summary>
        /// Rebuilds the crowd for a new board. Both flags are cleared first, so with no visual
        /// settings on the service the mediator stays uninitialized and its guarded handlers do
        /// nothing until the next board creation.
        /// </summary>
        void OnBoardCreationFinishedSignal()
        {
            PopulationFacade.Reset();
            _isInitialized = false;
            _wasMingleActionPreformed = false;
            if (PopulationService.BunniesVisualSettings == null)
            {
                return;
            }
            // Only the own board uses the real morale; any other board starts Apathetic.
            var populationMoodType = PopulationMoralType.Apathetic;
            if (BoardModel.IsOwnBoard)
            {
                populationMoodType = PopulationMoralService.PopulationMoral;
            }
            // The flag is set before Init is requested through the displayer, so guarded handlers
            // already run from this point.
            _isInitialized = true;
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, boardDisplayer =>
            {
                PopulationFacade.Init(OnResourcesClaim, BoardModel.IsOwnBoard, boardDisplayer.CurrentNavigationMesh, populationMoodType, PopulationService.NumberOfBunnies, PopulationService.BunniesVisualSettings, ResourcesAppeared);
            });
            // Reapplies the last stored skin to the newly built crowd.
            SkinPopulation();
            if (BoardModel.IsOwnBoard)
            {
                // On the own board, old resources are cleared before the server-synced pool is
                // added, so no resources are counted twice.
                PopulationFacade.ClearPopulationResources();
                PopulationFacade.SetResourcesRanges(PopulationService.BunniesVisualSettings);
                PopulationFacade.PopulationAddResources(PopulationService.ServerSyncedCollectiblePool);
            }
            else
            {
                // Otherwise, when we travel, the player idol starts out with stirring bunnies around.
                ResponseAttackDiceThrowSuccessSignal.AddOnce(response =>
                {
                    PopulationFacade.AddAvoidTarget(PopulationAvoidType.MinglePlayer, GetPlayerTransform());
                });
            }
        }

        /// <summary>
        /// Places a MayorSpeech event at the position the speech signal reports.
        /// </summary>
        private void OnMayorSpeechStarted(Vector3 mayorPosition)
        {
            PopulationFacade.AddEvent(PopulationEventType.MayorSpeech, mayorPosition);
        }

        /// <summary>
        /// Adds service-reported resources to the crowd, only after initialization.
        /// </summary>
        public void AddResources(BKResource amountToAdd)
        {
            if (!_isInitialized)
            {
                return;
            }
            PopulationView.PopulationFacade.PopulationAddResources(amountToAdd);
        }

        /// <summary>
        /// Stores the skin once the promise resolves and applies it at once; the stored skin is
        /// applied again on later board creation and bunny additions.
        /// </summary>
        public void OnNewTheme(IPromise<IBoardSkinData> skinDataPromise)
        {
            skinDataPromise.Then(skinData =>
            {
                _skinData = skinData;
                SkinPopulation();

            });
        }
        /// <summary>
        /// Applies the stored skin to this object's hierarchy and does nothing until a skin has
        /// arrived.
        /// </summary>
        public void SkinPopulation()
        {
            if (_skinData != null)
            {
                ThemeUtils.ChangeBoardSkin(gameObject, _skinData);
            }
        }

        /// <summary>
        /// A positive delta adds bunnies and reskins them so new ones match the theme; any other
        /// delta removes its negation, so -3 removes 3 and 0 removes none.
        /// </summary>
        public void BunniesAmountChanged(int delta)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (delta > 0)
            {
                PopulationView.PopulationFacade.PopulationAdd(delta);
                SkinPopulation();
            }
            else
            {
                PopulationView.PopulationFacade.PopulationRemove(-delta);
            }
        }

        /// <summary>
        /// Passed to Init as the callback for resources appearing, and plays the sign-appear sound.
        /// </summary>
        void ResourcesAppeared(BKResource claimCallBack)
        {
            SFXManager.Play("UpgradeSignAppear");
        }

        /// <summary>
        /// Passed to Init as the claim callback: reports the claim to the service, shows the
        /// indicator at the claim's world position with the icon hidden, animates it to the UI only
        /// when the claim holds zero keys, and plays the claim sound.
        /// </summary>
        void OnResourcesClaim(BKResource claimCallBack, Vector3 position)
        {
            if (!_isInitialized)
            {
                return;
            }
            PopulationService.OnResourcesClaimed(claimCallBack);
            ResourcesIndicationService.IndicateResources(claimCallBack, new ResourceIndicationContext
            {
                WorldPosition = position,
                HideResourceIcon = true,
                AnimateToUI = claimCallBack.Keys == 0
            });
            SFXManager.Play("BunnyClaim");
        }

        /// <summary>
        /// Party start, ignored without a response or visual settings: swaps in the party resources
        /// and range, tops the crowd up to the party bunny count, sets an overjoyed mood and larger
        /// resources, and adds a Party event at the world origin.
        /// </summary>
        void OnPartyStarted(ServerResponseStartParty response)
        {
            if (response == null || response.BunniesVisualSettings == null)
            {
                return;
            }
            PopulationFacade.ClearPopulationResources();
            PopulationFacade.SetResourcesRanges(response.BunniesVisualSettings);
            PopulationFacade.PopulationAddResources(response.CollectiblePartyResources);
            var partySettings = SessionModel.LastLoginResponse.CurrentSettings.PartySettings;
            // Only the shortfall is added and remembered; with 20 party bunnies and 12 present, 8
            // are added and 8 are stored for removal at party end.
            if (partySettings != null && partySettings.NumberOfBunnies > PopulationService.NumberOfBunnies)
            {
                _populationAddedForParty = partySettings.NumberOfBunnies - PopulationService.NumberOfBunnies;
                PopulationFacade.PopulationAdd(_populationAddedForParty);
            }
            PopulationFacade.PopulationSetMood(PopulationMoralType.Overjoyed);
            PopulationFacade.SetResourcesScale(Vector3.one * PopulationView.PartyResourcesScale);
            PopulationFacade.AddEvent(PopulationEventType.Party, Vector3.zero);
        }

        /// <summary>
        /// Clears party resources, restores the morale-based mood, adds a DoNothing event, removes
        /// the bunnies the party added, and restores the stored ranges and server pool when visual
        /// settings exist.
        /// </summary>
        void OnPartyEnded()
        {
            PopulationFacade.ClearPopulationResources();
            PopulationFacade.PopulationSetMood(PopulationMoralService.PopulationMoral);
            PopulationFacade.AddEvent(PopulationEventType.DoNothing, Vector3.zero);
            if (_populationAddedForParty > 0)
            {
                PopulationFacade.PopulationRemove(_populationAddedForParty);
                _populationAddedForParty = 0;
            }
            if (PopulationService.BunniesVisualSettings != null)
            {
                PopulationFacade.SetResourcesRanges(PopulationService.BunniesVisualSettings);
                PopulationFacade.PopulationAddResources(PopulationService.ServerSyncedCollectiblePool);
            }
        }

    }
}
