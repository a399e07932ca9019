/*
 * Connects the board screen's main panel view to game signals and services: it keeps the panel's
 * resources, energy timer and inventory icon in step with the player model, and routes the panel's
 * buttons to the shop, inventory, quest and admin signals. It picks the engage button state (local
 * board with energy, or mingle board) when a board loads, when the player is jailed and when the
 * bottom UI is shown or hidden, dispatching the previous and the next state together each time. A
 * press of the engage button runs ThrowDice, which holds a player engagement token while a roll
 * request is in flight and settles the press promise from a status reply, a finished move or a
 * timeout. During a dice flow it waits for the dice animation and shows the result summary once
 * the animation passes a progress threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Avatars;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.EngageButton;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.InventoryPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Shop.Communication;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.GUI.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Inventory.Signals;
using BoardKings.LoginSettings;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Services;
using BoardKings.Steal.Signals;
using BoardKings.Utils.StrangeIoc;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Also registered with the display manager as the IMainPanelDisplayer, so other code drives
    /// the panel through the public show, hide and query methods.
    /// </summary>
    public class MainPanelMediator : Mediator, IMainPanelDisplayer, IDisplayer
    {
        /// <summary>
        /// Seconds a roll press may wait for an answer before its promise is failed.
        /// </summary>
        private const float ROLL_PROMISE_TIMEOUT_DURATION = 10f;
        /// <summary>
        /// Short delay, in seconds, before a press promise resolves after a no-rolls reply or a
        /// finished move.
        /// </summary>
        private const float ROLL_PRESS_SPACING_DURATION = 0.1f;
        /// <summary>
        /// Fraction of dice animation progress at which the result summary starts.
        /// </summary>
        private const float ANIMATION_THRESHOLD_THROW_TO_SUMMARY = 0.75f;
        /// <summary>
        /// Last state sent to the engage button; every state change passes it as the outgoing
        /// state, then replaces it.
        /// </summary>
        private IEngageButtonState _currentEngageButtonState;
        /// <summary>
        /// Set by OnStartDiceFlow and read later by the animation progress callback, so it must be
        /// assigned before that animation starts.
        /// </summary>
        private IDiceResultsServerResponse _latestDiceResults;       
        /// <summary>
        /// Null until the first icon is set, so the first UpdateInventoryIcon call always loads a
        /// sprite.
        /// </summary>
        private int? _currentAvatarId;
        private bool _inventoryButtonDisabled;
        /// <summary>
        /// Remembered bottom UI visibility; a visibility request with no value keeps this one.
        /// </summary>
        private bool _engageButtonVisible = true;

        [Inject]
        public IPlayerModel PlayerModel { get; set; }
        [Inject]
        public IAvatarsResourceProvider AvatarsResourceProvider { get; private set; }
        [Inject]
        public IBoardModel BoardModel { get; private set; }
        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }
        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }
        [Inject]
        public IPlayerEngagementService PlayerEngagementService { get; private set; }
        [Inject]
        public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }
        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }
        [Inject]
        public AttackMovePlayerFinishedSignal AttackMovePlayerFinishedSignal { get; set; }
        [Inject]
        public RequestThrowDiceSignal RequestThrowDiceSignal { get; set; }
        [Inject]
        public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }
        [Inject]
        public ToggleAdminPanelSignal ToggleAdminPanelSignal { get; private set; }
        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }
        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }
        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }
        [Inject]
        public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; set; }
        [Inject]
        public RequestAttackDiceThrowSignal RequestAttackDiceThrowSignal { get; private set; }
        [Inject]
        public JailPlayerSignal JailPlayerSignal { get; set; }
        [Inject]
        public UnJailPlayerSignal UnJailPlayerSignal { get; set; }
        [Inject]
        public OpenShopSignal OpenShopSignal { get; set; }
        [Inject]
        public OpenInventoryPanelSignal OpenInventoryPanelSignal { get; private set; }
        [Inject]
        public OpenQuestMenuPanelSignal OpenQuestMenuPanelSignal { get; private set; }
        [Inject]
        public ShowGatchaSignal ShowGatchaSignal { get; private set; }
        [Inject]
        public GatchaHiddenSignal GatchaHiddenSignal { get; private set; }
        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }
        [Inject]
        public StartStealFlowSignal StartStealFlowSignal { get; private set; }
        [Inject]
        public StealFlowEndedSignal StealFlowEndedSignal { get; private set; }
        [Inject]
        public MainPanelView MediatedMainPanelView { get; set; }
        [Inject]
        public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }
        [Inject]
        public DiceSummaryAnimationStartedSignal DiceSummaryAnimationStartedSignal { get; set; }
        [Inject]
        public ThrowDiceStatusSignal ThrowDiceStatusSignal { get; private set; }
        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }

        /// <summary>
        /// Registers with the display manager and hides cash at once when the no-cash flag is set,
        /// before any signal arrives.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IMainPanelDisplayer>(this);
            ApplyNoCashMode();
        }

        public override void OnRegister()
        {
            base.OnRegister();
            EngageButtonService.EngageButtonReadySignal.AddListener(OnEngageButtonReady);
            PlayerDataChangedSignal.AddListener(SyncPanel);
            ShowGatchaSignal.AddListener(OnShowGatchaMachine);
            StartStealFlowSignal.AddListener(OnStealStarted);
            SetMainUIVisibilitySignal.AddListener(SetUIVisibility);
            InventoryDataChangedSignal.AddListener(UpdateInventoryIcon);

            MediatedMainPanelView.SecretButtonClicked.AddListener(ToggleAdminPanel);
            MediatedMainPanelView.OpenShopButtonClicked.AddListener(OpenShop);
            MediatedMainPanelView.OpenInventoryButtonClicked.AddListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.AddListener(OpenQuestMenuPanel);

            // The secret button only opens the admin panel when admin is not switched off;
            // ToggleAdminPanel checks the same flag again.
            MediatedMainPanelView.AdminOpenable = !FeatureFlagsModel.NoAdmin;

            // Normal and attack dice flows share one start and one end handler.
            StartDiceFlowSignal.AddListener(OnStartDiceFlow);
            StartAttackDiceFlowSignal.AddListener(OnStartDiceFlow);
            DiceFlowEndedSignal.AddListener(FinishRoll);
            AttackDiceFlowEndedSignal.AddListener(FinishRoll);

            JailPlayerSignal.AddListener(OnJailPlayer);
            UnJailPlayerSignal.AddListener(OnJailPlayerRelease);
        }

        public void ShowAll()
        {
            ShowHideAll(true);
        }

        public void HideAll()
        {
            ShowHideAll(false);
        }

        public void SetTimerActive(bool isActive)
        {
            MediatedMainPanelView.ShowHideTimer(isActive);
        }

        /// <summary>
        /// Skips reloading the sprite when the avatar has not changed since the last call.
        /// </summary>
        public void UpdateInventoryIcon()
        {
            if ((_currentAvatarId != null) && (_currentAvatarId.Value == PlayerModel.AvatarId))
                return;

            var flatAvatarSprite = AvatarsResourceProvider.GetFlatAvatarSprite(PlayerModel.AvatarId);
            MediatedMainPanelView.SetInventoryIcon(flatAvatarSprite);
            _currentAvatarId = PlayerModel.AvatarId;
        }

        private void SetQuestButtonVisibility(bool isVisible)
        {
            MediatedMainPanelView.ShowHideQuestButton(isVisible);
        }

        /// <summary>
        /// With ShowBottomUI null the remembered value is reused, e.g. a null request after an
        /// earlier false keeps the UI hidden.
        /// </summary>
        private void SetUIVisibility(SetMainUIVisibilitySignalContext visibilityContext)
        {
            bool isVisible = visibilityContext.ShowBottomUI ?? _engageButtonVisible;
            _engageButtonVisible = isVisible;

            // Showing passes affectState false and then reapplies the engage button state as a
            // fresh (non-reload) load; it does nothing further when the button is hidden.
            if (_engageButtonVisible)
            {
                ShowHideAll(true, false);
                HandleEngageButtonSate(false);
            }
            else
            {
                // Hiding swaps the engage button to an invisible state first, so the stored
                // current state stays accurate for the next change.
                var invisibleState = new InvisibleEngageButtonState();
                EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, invisibleState);
                _currentEngageButtonState = invisibleState;

                ShowHideAll(false, false);
            }
        }

        /// <summary>
        /// A hide that must not affect state saves the view's state before the buttons go away.
        /// </summary>
        private void ShowHideAll(bool show, bool affectState = true)
        {
            if (!show && !affectState)
            {
                MediatedMainPanelView.SaveState();
            }

            ShowHideBottomButtons(show);
            // The timer only shows on the player's own board.
            MediatedMainPanelView.ShowHideTimer(show && BoardModel.IsOwnBoard);
            
            // Reapplied after every show so the cash display stays hidden in no-cash mode.
            ApplyNoCashMode();
        }

        public void ShowHideBottomButtons(bool show)
        {
            // While on the tutorial a request to show is ignored, but a request to hide still goes
            // through.
            if (PlayerModel.IsOnTutorial && show)
            {
                return;
            }
            
            MediatedMainPanelView.ShowHideBottomButtons(show, false, false);
        }

        public void ShowHideMenuButton(bool show)
        {
            MediatedMainPanelView.ShowHideMenuButton(show);
        }

        public void ShowHideStoreButton(bool show)
        {
            MediatedMainPanelView.ShowHideStoreButton(show);
        }

        public void ShowHideCurrencyDisplay(CurrencyDisplayType currencyDisplay, bool show)
        {
            MediatedMainPanelView.ShowHideCurrency(currencyDisplay, show);
        }
        
        /// <summary>
        /// Maps the inventory icon to a world point at the given distance from the camera.
        /// </summary>
        public Vector3 GetInventoryWorldPosition(float distnaceFromCamera)
        {
            return MainUICanvas.GetCanvasWorldPosition(MediatedMainPanelView.InventoryIcon, distnaceFromCamera);
        }

        public Vector3 GetInventoryCanvasPosition()
        {
            var inventoryIcon = MediatedMainPanelView.InventoryIcon;
            // Converts the icon's rect center from local space to world space, so the result is a
            // world position despite the method's name.
            var centerPositionWorld = inventoryIcon.TransformPoint(inventoryIcon.rect.center);

            return centerPositionWorld;
        }

        /// <summary>
        /// Only sets a flag read by ShowInventoryPanel; the button's look is not changed here.
        /// </summary>
        public void DisableEnableInventoryButton(bool enable)
        {
            _inventoryButtonDisabled = !enable;
        }

        // this main panel shows no friends badge (its bottom buttons have no friends button): there is none to hide
        public RSG.IPromise PlayHideFriendsBadge()
        {
            MediatedMainPanelView.ShowHideFriendsButton(false);
            return RSG.Promise.Resolved();
        }

        public void PlayInventoryButtonIndication()
        {
            MediatedMainPanelView.PlayInventoryIndication(MainPanelView.InventoryIconAnimationType.Unlock);
        }

        /// <summary>
        /// Holds the player engaged for the whole steal flow; AddOnce makes the token release
        /// happen a single time when the flow ends.
        /// </summary>
        private void OnStealStarted(byte[] unused)
        {
            var busyToken = PlayerEngagementService.RetainEngagement();

            StealFlowEndedSignal.AddOnce((() => PlayerEngagementService.ReleaseEngagement(busyToken)));
        }

        /// <summary>
        /// Hides the quest button, timer and menu button while the gatcha machine shows, and keeps
        /// the player engaged until the machine is hidden, when both are undone.
        /// </summary>
        private void OnShowGatchaMachine(OpenVendingMachineSourceType openVendingMachineSourceType)
        {
            ApplyGatchaMachineState(false);

            string busyToken = PlayerEngagementService.RetainEngagement();
            GatchaHiddenSignal.AddOnce(() =>
            {
                PlayerEngagementService.ReleaseEngagement(busyToken);
                ApplyGatchaMachineState(true);
            });
        }

        private void ApplyGatchaMachineState(bool show)
        {
            SetQuestButtonVisibility(show);
            SetTimerActive(show);
            ShowHideMenuButton(show);
        }
        
        /// <summary>
        /// The board-loaded handler is attached only once the engage button is ready, so boards
        /// loaded earlier set no engage state.
        /// </summary>
        private void OnEngageButtonReady()
        {
            BoardDataLoadedSignal.AddListener(OnBoardLoaded);
        }

        /// <summary>
        /// Jail always switches to the local board state with the energy timer, even on another
        /// player's board.
        /// </summary>
        private void OnJailPlayer()
        {
            SetTimerActive(true);

            // Lambdas let the state read energy and max energy live rather than the values at this
            // moment.
            Func<int>  getEnergyFunc = () => PlayerModel.Energy;
            Func<int>  getMaxEnergyFunc = () => PlayerModel.MaxEnergy;

            var localBoardEngageButtonState = new LocalBoardEngageButtonState(ThrowDice, getEnergyFunc, PlayerModel.EnergyTimer, getMaxEnergyFunc, LocalPlayerService);

            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, localBoardEngageButtonState);
            _currentEngageButtonState = localBoardEngageButtonState;
        }

        /// <summary>
        /// Release only hides the timer; the engage state is left as it is.
        /// </summary>
        private void OnJailPlayerRelease(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
        {
            SetTimerActive(false);
        }

        private void OnBoardLoaded(BoardData boardData, bool isReload, BoardInitializationType reason)
        {
            HandleEngageButtonSate(isReload);
        }

        /// <summary>
        /// Reload events and a hidden bottom UI leave the engage button state untouched.
        /// </summary>
        private void HandleEngageButtonSate(bool isReload)
        {
            if (!_engageButtonVisible)
            {
                return;
            }

            //No need to update state after reload
            if (isReload)
            {
                return;
            }

            // Being in jail counts as the own board for the engage button, but bottom buttons and
            // timer below still follow IsOwnBoard alone.
            var isOwnBoard = BoardModel.IsOwnBoard || PlayerModel.IsInJail;
            BaseBoardEngageButtonState nextState;
            if (isOwnBoard)
            {
                nextState = new LocalBoardEngageButtonState(ThrowDice, () => PlayerModel.Energy, PlayerModel.EnergyTimer, () => PlayerModel.MaxEnergy, LocalPlayerService);
            }
            else
            {
                nextState = new MingleBoardEngageButtonState(ThrowDice, LocalPlayerService);
            }

            ShowHideBottomButtons(BoardModel.IsOwnBoard);
            // The timer is also kept hidden during the tutorial.
            MediatedMainPanelView.ShowHideTimer(BoardModel.IsOwnBoard && !PlayerModel.IsOnTutorial);
            // The dispatch needs the old state, so the field is updated only after it.
            EngageButtonService.EngageButtonChangeStateSignal.Dispatch(_currentEngageButtonState, nextState);
            _currentEngageButtonState = nextState;
        }

        /// <summary>
        /// Stores the server result, then waits for the next dice animation start to show it.
        /// </summary>
        private void OnStartDiceFlow(IDiceResultsServerResponse diceResult)
        {
            _latestDiceResults = diceResult;

            DiceAnimationStartedSignal.AddListener(OnDiceAnimationStarted);
        }

        private void OnDiceAnimationStarted(IPromise<DiceLandData> diceAnimationPromise)
        {
            // Detached at once so one flow handles one animation; FinishRoll detaches it too when
            // the flow ends without an animation.
            DiceAnimationStartedSignal.RemoveListener(OnDiceAnimationStarted);

            var summaryStarted = false;
            // Progress can report many times past the threshold; summaryStarted makes the summary
            // start only once per animation.
            diceAnimationPromise.Progress(progress =>
            {
                if (progress < ANIMATION_THRESHOLD_THROW_TO_SUMMARY || summaryStarted)
                {
                    return;
                }
                
                // For example results 4 and 4 count as a double, while 4, 4, 4 do not because the
                // count must be two.
                var isDouble = IsDouble(_latestDiceResults.DiceResults);
                var diceResultPromise = MediatedMainPanelView.ShowDiceResult(_latestDiceResults.DiceResults, isDouble);

                DiceSummaryAnimationStartedSignal.Dispatch(diceResultPromise, isDouble);

                summaryStarted = true;

                // The summary is hidden when one of these signals fires, a normal move, an attack
                // move or a jail release, through SignalUtils.OnFirstOnce.
                SignalUtils.OnFirstOnce(new BaseSignal[] { MovePlayerFinishedSignal, AttackMovePlayerFinishedSignal, UnJailPlayerSignal}, () =>
                {
                    MediatedMainPanelView.HideDiceResult();
                });

            });
        }

        private void ToggleAdminPanel()
        {
            if (FeatureFlagsModel.NoAdmin)
            {
                return;
            }

            ToggleAdminPanelSignal.Dispatch();
        }

        /// <summary>
        /// Returns the promise for this press; it resolves at once if the player is already
        /// engaged, so a busy player cannot start a second roll.
        /// </summary>
        private IPromise ThrowDice()
        {
            var pressPromise = new Promise();

            if (PlayerEngagementService.IsPlayerEngaged)
            {
                pressPromise.Dispatch();
                return pressPromise;
            }

            // The token is held until the press promise settles, released in the Finally below.
            var busyToken = PlayerEngagementService.RetainEngagement();

            // The status listener is added before the request is sent, so a reply sent during the
            // dispatch is not missed.
            ThrowDiceStatusSignal.AddOnce(
                RequestThrowDiceStatus(pressPromise, BoardModel.IsOwnBoard)
            );

            // Own board sends a normal roll request, any other board an attack roll; both arm the
            // same failing timeout.
            if (BoardModel.IsOwnBoard)
            {
                RequestThrowDiceSignal.Dispatch();
                AutoResolvePromise(pressPromise, ROLL_PROMISE_TIMEOUT_DURATION, true);
            }
            else
            {
                RequestAttackDiceThrowSignal.Dispatch();
                AutoResolvePromise(pressPromise, ROLL_PROMISE_TIMEOUT_DURATION, true);
            }

            pressPromise.Finally(() =>
            {
                PlayerEngagementService.ReleaseEngagement(busyToken);
            });

            return pressPromise;
        }

        private Action<ThrowDiceStatusType> RequestThrowDiceStatus(IPromise pressPromise, bool isOwnBoard)
        {
            return status =>
            {
                ResolveThrowDiceStatusPromise(status, pressPromise, isOwnBoard);
            };
        }

        /// <summary>
        /// NoRolls resolves after the short delay; PlayerMoving waits for the matching
        /// move-finished signal first, chosen by whether the press was on the own board. Any other
        /// status adds nothing here, so within this class only the timeout settles that press.
        /// </summary>
        private void ResolveThrowDiceStatusPromise(ThrowDiceStatusType status, IPromise pressPromise, bool isOwnBoard)
        {
            switch (status)
            {
                case ThrowDiceStatusType.NoRolls:
                    AutoResolvePromise(pressPromise, ROLL_PRESS_SPACING_DURATION, false);
                    break;

                case ThrowDiceStatusType.PlayerMoving:
                    if (isOwnBoard)
                    {
                        MovePlayerFinishedSignal.AddOnce(s => AutoResolvePromise(pressPromise, ROLL_PRESS_SPACING_DURATION, false));
                    }
                    else
                    {
                        AttackMovePlayerFinishedSignal.AddOnce(s => AutoResolvePromise(pressPromise, ROLL_PRESS_SPACING_DURATION, false));
                    }

                    break;
            }
        }


        private void AutoResolvePromise(IPromise promise, float timeout, bool failure)
        {
            StartCoroutine(AutoResolvePromiseCoroutine(promise, timeout, failure));
        }

        /// <summary>
        /// Waits frame by frame until timeout seconds pass, e.g. start 5.0 with timeout 10 loops
        /// until Time.time reaches 15.
        /// </summary>
        private IEnumerator AutoResolvePromiseCoroutine(IPromise promise, float timeout, bool failure)
        {
            var startTime = Time.time;
            while (Time.time - timeout < startTime)
            {
                yield return null;

                // Leaves without acting once anything else has resolved or failed the promise.
                if (promise.State != BasePromise.PromiseState.Pending)
                {
                    yield break;
                }
            }

            // Failure reports a timeout error, which still runs the press promise's Finally and
            // releases the engagement token.
            if (failure)
            {
                promise.ReportFail(new Exception("Roll response timeout"));
            }
            else
            {
                promise.Dispatch();
            }
        }


        private bool IsDouble(List<byte> diceResults)
        {
            return diceResults.Count == 2 && diceResults[0] == diceResults[1];
        }

        /// <summary>
        /// Drops the pending animation listener when a dice flow ends, whatever the result.
        /// </summary>
        private void FinishRoll(List<byte> diceResults)
        {
            DiceAnimationStartedSignal.RemoveListener(OnDiceAnimationStarted);
        }

        public void OpenShop()
        {
            OpenShopSignal.Dispatch(OpenShopSourceType.TopBar, PurchaseItemType.Premium);
        }

        /// <summary>
        /// Ignored while DisableEnableInventoryButton has disabled the inventory.
        /// </summary>
        private void ShowInventoryPanel()
        {
            if (_inventoryButtonDisabled)
            {
                return;
            }

            OpenInventoryPanelSignal.Dispatch(OpenInventorySourceType.Board);
        }

        private void OpenQuestMenuPanel()
        {
            OpenQuestMenuPanelSignal.Dispatch();
        }

        /// <summary>
        /// Refreshes max energy, resources and the next-roll countdown from the player model and
        /// login settings on every player data change.
        /// </summary>
        private void SyncPanel()
        {
            MediatedMainPanelView.SetMaxEnergy(PlayerModel.MaxEnergy);
            MediatedMainPanelView.SyncPlayerData(PlayerModel.GetPlayerDataClone().Resources, PlayerModel.GetPlayerDataClone());
            MediatedMainPanelView.UpdateNextRollTime(PlayerModel.EnergyTimer, LoginSettingsModel.LoginSettings.EnergyRefillTickAmount, null);
        }
        
        /// <summary>
        /// Only ever hides cash; turning the flag off does not show it again here.
        /// </summary>
        private void ApplyNoCashMode()
        {
            if (!FeatureFlagsModel.NoCash)
            {
                return;
            }

            MediatedMainPanelView.ShowHideCurrency(CurrencyDisplayType.Cash, false);
        }

        /// <summary>
        /// Detaches the signal and view listeners added in OnRegister, plus the board-loaded
        /// listener added later by OnEngageButtonReady.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            SetMainUIVisibilitySignal.RemoveListener(SetUIVisibility);
            EngageButtonService.EngageButtonReadySignal.RemoveListener(OnEngageButtonReady);
            PlayerDataChangedSignal.RemoveListener(SyncPanel);
            ShowGatchaSignal.RemoveListener(OnShowGatchaMachine);
            StartStealFlowSignal.RemoveListener(OnStealStarted);
            InventoryDataChangedSignal.RemoveListener(UpdateInventoryIcon);

            MediatedMainPanelView.SecretButtonClicked.RemoveListener(ToggleAdminPanel);
            MediatedMainPanelView.OpenInventoryButtonClicked.RemoveListener(ShowInventoryPanel);
            MediatedMainPanelView.OpenQuestMenuButtonClicked.RemoveListener(OpenQuestMenuPanel);

            StartDiceFlowSignal.RemoveListener(OnStartDiceFlow);
            StartAttackDiceFlowSignal.RemoveListener(OnStartDiceFlow);
            DiceFlowEndedSignal.RemoveListener(FinishRoll);
            AttackDiceFlowEndedSignal.RemoveListener(FinishRoll);

            JailPlayerSignal.RemoveListener(OnJailPlayer);
            BoardDataLoadedSignal.RemoveListener(OnBoardLoaded);
            UnJailPlayerSignal.RemoveListener(OnJailPlayerRelease);
        }
    }
}
