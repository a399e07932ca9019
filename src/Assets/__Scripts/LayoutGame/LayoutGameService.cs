/*
 * Runs the layout mini game on a board from load to reward. When board data loads, it tears down
 * any previous game, picks the matching mini game asset from the current layout, and either
 * initializes it through the layout game displayers or shows its not-available state. A finished
 * dice move that carries an operation starts a play. The game asks for results through the request
 * methods, and each server response is stored, copied into the shared MiniGameDataValues and
 * reported to analytics. The reward signals and HandleEndGame then read that stored response to
 * pay out the prize and decide whether the game stays or becomes not available.
 */
using UnityEngine;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.Logs;
using BoardKings.Player.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Utils.DelayDispatch;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using System;
using System.Text;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using RSG;
using MideRel.Extensions;
using MideRel.Logs;
using BoardKings.GUI.Popup;
using MiniGames;
using BoardKings.LayoutTransition.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Types;

namespace BoardKings.LayoutGame
{
    public class LayoutGameService : ILayoutGameService, IDisplayBorrower
    {
        /// <summary>
        /// The first placeholder receives the server's AggregatedId and the second the
        /// newline-separated list of supported games.
        /// </summary>
        private const string WRONG_ID_ERROR_FORMAT = "LayoutGame: Server Expects Game Id {0}, Current Layout Supports {1}";
        private const string MISSING_SERVER_RESPONSE = "LayoutGame: Missing Server Response";
        
        /// <summary>
        /// ProduceReward adds this extra delay once for each rewarded resource type (keys, premium
        /// currency, energy) before its second indication step.
        /// </summary>
        private const float A_TO_B_INTER_TIME = 0.5f;
        /// <summary>
        /// This is the wait after that second step before the prize is applied to the resource
        /// model.
        /// </summary>
        private const float A_TO_B_DELAY_TIME = 2.25f;

        /// <summary>
        /// This is the wait after the prize is applied before the camera returns to its default
        /// position and field of view.
        /// </summary>
        private const float DELAY_TILL_CAMERA_RESET = 0.5f;

        #region Injections

        [Inject]
        public BoardDataLoadedSignal BoardLoaded { get; private set; }
        
        [Inject]
        public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; private set; }
        
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ILayoutProvider LayoutProvider { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IBKAnalyticsManager AnalyticsManager { get; private set; }

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; set; }

        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public TransitionHasBegunSignal TransitionHasBegunSignal { get; private set; }

        #endregion //Injections

        #region Implementation
     
        /// <summary>
        /// True only after Initialize's displayer callbacks have completed and while the server
        /// data still marks the game active. HandleEndGame turns it off by setting IsActive to
        /// false when a completed game cannot be replayed.
        /// </summary>
        public bool IsActive
        {
            get { return _initialized && _gameData.IsActive; }
        }

        public LayoutGameOperation PendingOperation
        {
            get { return _pendingOperation; }
        }

        /// <summary>
        /// Set when an operation starts and cleared by HandleEndGame once the displayer's promise
        /// resolves.
        /// </summary>
        public bool IsInMiddleOfGame { get; private set; }

        #endregion //Implementation

        #region Private data
     
        private LayoutGameData _gameData;
        private bool _initialized;
        private bool _notAvailable;
        /// <summary>
        /// _producingReward is true while ProduceReward's delayed payout is pending. If the game
        /// ends inside that window, _shouldSetUpNotAvailableAfterReward defers the not-available
        /// setup until the payout runs.
        /// </summary>
        private bool _producingReward;
        private bool _shouldSetUpNotAvailableAfterReward;
        private MiniGameDataValues _layoutGameValues;
        private MiniGameExportData _layoutGameAsset;

        /// <summary>
        /// This is the latest server result. HandleGameOperationRequest writes it,
        /// PrepareForReward, ProduceReward and HandleEndGame read it, and HandleEndGame clears it
        /// after each play.
        /// </summary>
        private ServerResponseLayoutGameOperation _lastResponse;
        /// <summary>
        /// Holds the progression as it was before the current operation. It is taken from the board
        /// data in Initialize and replaced after each server response, but only after the end
        /// analytics have used the old value.
        /// </summary>
        private LayoutGameProgression _latestProgression;
        private DateTime _gameStartTime;
        private LayoutGameOperation _pendingOperation;

        #endregion //Private data

        #region Public methods

        /// <summary>
        /// A layout transition disposes the current game the same way a new board load does.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            BoardLoaded.AddListener(OnBoardLoaded);
            TransitionHasBegunSignal.AddListener(AssureGameDisposed);
            MovePlayerFinishedSignal.AddListener(OnMovePlayerFinished);
        }

        #endregion //Public methods

        #region Private methods

        /// <summary>
        /// The previous game is always disposed first, so a reload, or a board without layout game
        /// data, leaves no stale view or listeners. The asset lookup waits for the layout promise.
        /// If no asset is found, the error lists each supported game as name_variation, one per
        /// line, and nothing is shown.
        /// </summary>
        private void OnBoardLoaded(BoardData boardData, bool isReload, BoardInitializationType initializationType)
        {
            AssureGameDisposed();
            
            if (boardData.LayoutGameData == null)
            {
                return;
            }

            LayoutProvider.GetCurrentBoardLayout().Then((layout) =>
            {
                MiniGameExportData layoutGameAsset = TryGetLayoutGameFromLayout(layout, boardData.LayoutGameData);
                
                if (layoutGameAsset.IsNull())
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (var supportedLayoutGame in layout.SupportedLayoutGames)
                    {
                        if (!supportedLayoutGame.IsNull())
                        {
                            stringBuilder.Append(supportedLayoutGame.name);
                            stringBuilder.Append("_");
                            stringBuilder.Append(supportedLayoutGame.Variation);
                            stringBuilder.AppendLine();    
                        }
                    }

                    BKLoggingService.Log(WRONG_ID_ERROR_FORMAT, LogLevelType.Error, boardData.LayoutGameData.AggregatedId, stringBuilder.ToString());
                    return;
                }

                if (boardData.LayoutGameData.IsActive)
                {
                    Initialize(boardData.LayoutGameData, layoutGameAsset);
                }
                else if (!boardData.LayoutGameData.IsActive)
                {
                    SetupNotAvailableState(layoutGameAsset);
                }
            });
        }

        /// <summary>
        /// An empty or null supported list falls back to layout.LayoutGame. Otherwise the first
        /// non-null export wins if its name equals the server AggregatedId, or if its name equals
        /// Id and its Variation matches. With no match it again returns layout.LayoutGame, which
        /// may itself be null and then triggers the error log in OnBoardLoaded.
        /// </summary>
        private MiniGameExportData TryGetLayoutGameFromLayout(SO_LayoutConnections layout, LayoutGameData serverData)
        {
            if(layout.SupportedLayoutGames.IsNullOrEmpty())
            {
                return layout.LayoutGame;
            }

            for (int i = 0; i < layout.SupportedLayoutGames.Count; i++)
            {
                var currentExport = layout.SupportedLayoutGames[i];

                if (currentExport.IsNull())
                {
                    continue;
                }

                if (currentExport.name == serverData.AggregatedId ||
                    (currentExport.name == serverData.Id && currentExport.Variation == serverData.Variation))
                {
                    return currentExport;
                }
            }

            return layout.LayoutGame;
        }

        /// <summary>
        /// Both displayers must be available before setup. _initialized becomes true only inside
        /// the inner callback, so IsActive stays false until then. The reward listeners attached
        /// here are removed in AssureGameDisposed.
        /// </summary>
        public void Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset)
        {
            _latestProgression = data.LayoutGameProgression;
            _gameData = data;
            _layoutGameAsset = layoutGameAsset;

            DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (ILayoutGameUIDispalyer uiDisplayer) =>
            {
                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (ILayoutGameDisplayer gameDisplayer) =>
                {
                    gameDisplayer.OnGameFinishedReward.AddListener(ProduceReward);
                    gameDisplayer.OnPrepareForReward.AddListener(PrepareForReward);
                   
                    uiDisplayer.FirstTime = data.FirstExperience;
                    // The server's progression and timer are written into the asset's Values
                    // before the displayer instantiates it. Later operations write into the values
                    // the displayer returns, which are kept in _layoutGameValues.
                    ServerDataToLayoutDataConversion(data, layoutGameAsset.Values);
                    _layoutGameValues = gameDisplayer.Initialize(data, layoutGameAsset, uiDisplayer, BoardModel.IsOwnBoard);

                    _initialized = true;
                });
            });
        }

        /// <summary>
        /// Does nothing when the asset or its NotAvailableState is missing. In that case
        /// _notAvailable stays false, so AssureGameDisposed will not dispose the view for it.
        /// </summary>
        public void SetupNotAvailableState(MiniGameExportData layoutGameAsset)
        {
            if (layoutGameAsset.IsNull() ||
                layoutGameAsset.NotAvailableState.IsNull())
            {
                return;
            }
            DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (ILayoutGameDisplayer gameDisplayer) =>
            {
                gameDisplayer.SetUpNotAvailableState(layoutGameAsset);
                _notAvailable = true;
            });
        }

        /// <summary>
        /// Ignored unless IsActive. The operation's hit position and speed are written into the
        /// shared values before the displayer starts playing, and HandleEndGame is chained on the
        /// displayer's promise. The start time recorded here is what the end analytics measure game
        /// duration from.
        /// </summary>
        public void StartLayoutGameOperation(LayoutGameOperation operation, int numberOfGamesCompleted)
        {
            if(!IsActive)
            {
                return;
            }

            IsInMiddleOfGame = true;
            _pendingOperation = operation;
            BKEventService.PublishEvent(BKEventType.MiniGameInitiated);

            ServerOperationToLayoutDataConversion(operation, _layoutGameValues);
            DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (ILayoutGameDisplayer displayer) =>
            {
                displayer.StartGameOperation().Then(HandleEndGame);
            });

            _gameStartTime = DateTime.Now;
            ReportGameStartAnalytics(numberOfGamesCompleted);
        }

        public void RequestHitOrMissOperationResult(float hitPosition, Action<ServerResponseLayoutGameOperation> callback)
        {
            HandleGameOperationRequest(callback, LayoutGameType.HitOrMiss, null, hitPosition);
        }

        /// <summary>
        /// A present isHigh selects ChooseOne and a null isHigh selects Shuffle; both pass the
        /// selection index through.
        /// </summary>
        public void RequestChooseOneOperationResult(int? selectionIndex, bool? isHigh, Action<ServerResponseLayoutGameOperation> callback)
        {
            LayoutGameType gameType = isHigh.HasValue ? LayoutGameType.ChooseOne : LayoutGameType.Shuffle;
            HandleGameOperationRequest(callback, gameType, selectionIndex, null, isHigh);
        }
        
        /// <summary>
        /// The connectivity check only dispatches a critical popup and does not return, so the
        /// server request is sent either way. On a response, the pending operation is cleared, the
        /// response stored, and the game values and analytics updated. Only then is
        /// _latestProgression replaced, so the end analytics compare against the progression from
        /// before this operation.
        /// </summary>
        private void HandleGameOperationRequest(Action<ServerResponseLayoutGameOperation> callback, LayoutGameType gameType, int? selectedIndex, float? hitPosition, bool? isHigh = null)
        {
            if (!ConnectivityService.IsInternetReachable)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong, null, PopupPriorityType.Critical));
            }
            
            GameServerMediatorService.RequestLayoutGameOperation(gameType, selectedIndex, hitPosition, isHigh).Then((response) =>
            {
                _pendingOperation = null;
                _lastResponse = response;
                ServerOperationToLayoutGameDataConversion(response, _layoutGameValues);
                ReportGameEndAnalytics(response);

                _latestProgression = response.Progression;
                callback.SafeInvoke(response);
            });
        }

        /// <summary>
        /// Runs when the displayer's promise resolves. A completed, non-replayable game is marked
        /// inactive and disposed. Its not-available state is shown at once, unless a reward payout
        /// is still pending, in which case ProduceReward shows it after paying. _layoutGameAsset
        /// survives the dispose because only the not-available branch of AssureGameDisposed clears
        /// it.
        /// </summary>
        private void HandleEndGame()
        {
            IsInMiddleOfGame = false;
            BKEventService.PublishEvent(BKEventType.MiniGameExit);

            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            if (_lastResponse.LayoutGameCompleted && !_lastResponse.LayoutGameReplayable)
            {
                _gameData.IsActive = false;
                AssureGameDisposed();
                
                if(_producingReward)
                {
                    _shouldSetUpNotAvailableAfterReward = true;
                }
                else
                {
                    SetupNotAvailableState(_layoutGameAsset);
                }
            }

            _lastResponse = null;
        }

        private void OnMovePlayerFinished(ServerResponseDiceThrow diceThrow)
        {
            if (IsActive && diceThrow.LayoutGameOperation != null)
            {
                StartLayoutGameOperation(diceThrow.LayoutGameOperation, diceThrow.NumberOfCompletedMiniGames);
            }
        }

        /// <summary>
        /// Has two exclusive branches. An initialized game hides its UI, drops the reward
        /// listeners, disposes the view and clears its per-game state. Otherwise, a shown
        /// not-available state is disposed and its asset cleared. With neither flag set the call
        /// does nothing, so a repeated call has no effect.
        /// </summary>
        private void AssureGameDisposed()
        {
            if (_initialized)
            {
                DisplayManager.UseDisplayer<ILayoutGameUIDispalyer>(this, (uiDisplayer) =>
                {
                    uiDisplayer.Hide();
                });

                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
                {
                    gameDisplayer.OnGameFinishedReward.RemoveListener(ProduceReward);
                    gameDisplayer.OnPrepareForReward.RemoveListener(PrepareForReward);
                    gameDisplayer.Dispose();
                });

                _initialized = false;
                _lastResponse = null;
                _latestProgression = null;
                _layoutGameValues = null;
                _gameData = null;
            }
            else if (_notAvailable)
            {
                _notAvailable = false;
                _layoutGameAsset = null;
                DisplayManager.UseDisplayer<ILayoutGameDisplayer>(this, (gameDisplayer) =>
                {
                    gameDisplayer.Dispose();
                });
            }
        }

        /// <summary>
        /// Moves the camera to the anchor, looking along its forward direction over a 0.01
        /// duration. This happens only when the last response carries a non-zero prize and an
        /// anchor exists. The camera is not released here; ProduceReward resets it later.
        /// </summary>
        private void PrepareForReward(Transform anchor)
        {
            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            if (_lastResponse.Prize == null || _lastResponse.Prize.Prize == null || _lastResponse.Prize.Prize.Value.IsZero || anchor == null)
            {
                return;
            }

            GameCameraService.MoveCameraToPosition.Dispatch(new MoveCameraData()
            {
                WorldPosition = anchor.position,
                LookAt = anchor.position + anchor.forward,
                Immediate = false,
                ReleaseCameraOnFinish = false,
                Duration = 0.01f
            });
        }

        /// <summary>
        /// A missing anchor applies the prize straight to the resource model with no animation and
        /// without setting _producingReward. Otherwise, the prize is first indicated at the
        /// anchor's position without flying to the UI. After the per-type delay it is indicated
        /// again with ShowIndication off. After A_TO_B_DELAY_TIME more, the resources are applied
        /// and any deferred not-available setup runs, and after DELAY_TILL_CAMERA_RESET the camera
        /// resets.
        /// </summary>
        private void ProduceReward(Transform anchor)
        {
            if (_lastResponse == null)
            {
                BKLoggingService.Log(MISSING_SERVER_RESPONSE, LogLevelType.Error);
                return;
            }

            if (_lastResponse.Prize == null || _lastResponse.Prize.Prize == null || _lastResponse.Prize.Prize.Value.IsZero)
            {
                return;
            }

            if(anchor == null)
            {
                ResourcesModel.ModifyResources(_lastResponse.Prize.Prize.Value);
                return;
            }

            _producingReward = true;

            // The prize value and anchor position are captured in locals here, so the delayed
            // callbacks keep them even after HandleEndGame clears _lastResponse.
            var prize = _lastResponse.Prize.Prize.Value;
            var resourcesIndicationPosition = anchor.position;

            // Example: a prize with keys and energy but no premium currency gives 0.5 + 0.5 = 1.0.
            // The prize is then applied 1.0 + 2.25 = 3.25 after this call, and the camera resets
            // at 3.75.
            float postAnimationsDelay = 0;
            if (prize.Keys > 0)
            {
                postAnimationsDelay += A_TO_B_INTER_TIME;
            }
            if (prize.PremiumCurrency > 0)
            {
                postAnimationsDelay += A_TO_B_INTER_TIME;
            }
            if (prize.Energy > 0)
            {
                postAnimationsDelay += A_TO_B_INTER_TIME;
            }

            DelayedDispatcher.Dispatch(() =>
            {
                DelayedDispatcher.Dispatch(() =>
                {
                    _producingReward = false;
                    ResourcesModel.ModifyResources(prize);

                    if (_shouldSetUpNotAvailableAfterReward)
                    {
                        _shouldSetUpNotAvailableAfterReward = false;
                        SetupNotAvailableState(_layoutGameAsset);
                    }

                    DelayedDispatcher.Dispatch(() =>
                    {
                        GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
                    }, DELAY_TILL_CAMERA_RESET);
                }, A_TO_B_DELAY_TIME);

                ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext { WorldPosition = resourcesIndicationPosition, ShowIndication = false });

            }, postAnimationsDelay);

            ResourcesIndicationService.IndicateResources(prize, new ResourceIndicationContext { WorldPosition = resourcesIndicationPosition, AnimateToUI = false });
        }

        /// <summary>
        /// Copies a server result into the live game values. Reward becomes zero when either prize
        /// level is missing. PointsDelta goes to HighDamage or LowDamage depending on IsHigh. With
        /// a progression, CurrValue is CurrentPoints minus the delta, or plus it when IsReverse:
        /// CurrentPoints 40 with delta 10 gives 30, or 50 when reversed. With no delta the current
        /// points are used unchanged.
        /// </summary>
        private void ServerOperationToLayoutGameDataConversion(ServerResponseLayoutGameOperation serverOperation, MiniGameDataValues layougGameData)
        {
            if (serverOperation.Prize != null)
            {
                if (serverOperation.Prize.Prize != null)
                {
                    layougGameData.Reward = serverOperation.Prize.Prize.Value;
                }
                else
                {
                    layougGameData.Reward = BKResource.Zero;
                }
            }
            else
            {
                layougGameData.Reward = BKResource.Zero;
            }

            int currPoints = 0;
            if (serverOperation.PointsDelta.HasValue)
            {
                currPoints = serverOperation.PointsDelta.Value;

                if (serverOperation.IsHigh)
                {
                    layougGameData.TargetData.EnemyData.DamageData.HighDamage = currPoints;
                }
                else
                {
                    layougGameData.TargetData.EnemyData.DamageData.LowDamage = currPoints;
                }
            }

            if (serverOperation.Progression != null)
            {
                int curr = layougGameData.TargetData.EnemyData.ProgressionData.IsReverse ? serverOperation.Progression.CurrentPoints + currPoints : serverOperation.Progression.CurrentPoints - currPoints;
                layougGameData.TargetData.EnemyData.ProgressionData.CurrValue = curr;
                layougGameData.TargetData.EnemyData.ProgressionData.StartValue = serverOperation.Progression.StartPoints;
                layougGameData.TargetData.EnemyData.ProgressionData.TargetValue = serverOperation.Progression.EndPoints;

                ServerTimerToLayoutTimerConversion(serverOperation.Progression, layougGameData);
            }
        }

        /// <summary>
        /// A hit-or-miss state sets the indicator target and the speed. For Shuffle, Difficulty
        /// becomes the speed, with zero or negative values replaced by 1, so difficulty 0 gives
        /// speed 1 and 3 gives 3.
        /// </summary>
        private void ServerOperationToLayoutDataConversion(LayoutGameOperation serverData, MiniGameDataValues layoutGameData)
        {
            if (serverData.HitOrMissState != null)
            {
                layoutGameData.UiData.IndicatorData.TargetPointPosition = serverData.HitOrMissState.HitPosition;
                layoutGameData.UiData.DifficultyData.Speed = serverData.HitOrMissState.Speed;
            }

            if (serverData.LayoutGameType == LayoutGameType.Shuffle)
            {
                float speed = serverData.Difficulty <= 0 ? 1 : serverData.Difficulty;
                layoutGameData.UiData.DifficultyData.Speed = speed;
            }
        }

        /// <summary>
        /// Makes the first copy of the board's progression into the asset values; a null
        /// progression leaves both the values and the timer untouched.
        /// </summary>
        private void ServerDataToLayoutDataConversion(LayoutGameData serverData, MiniGameDataValues layoutData)
        {
            LayoutGameProgression progression = serverData.LayoutGameProgression;

            if (progression == null)
            {
                return;
            }

            layoutData.TargetData.EnemyData.ProgressionData.StartValue = progression.StartPoints;
            layoutData.TargetData.EnemyData.ProgressionData.TargetValue = progression.EndPoints;
            layoutData.TargetData.EnemyData.ProgressionData.CurrValue = progression.CurrentPoints;
            ServerTimerToLayoutTimerConversion(serverData.LayoutGameProgression, layoutData);
        }

        /// <summary>
        /// HaveTimer follows whether a refresh timestamp exists. SecondsTillRefresh is the span
        /// from server time to that timestamp, truncated to whole seconds. The total defaults to
        /// that same value, and the refresh points default to the distance between start and end,
        /// so start 100 and end 0 give 100.
        /// </summary>
        private void ServerTimerToLayoutTimerConversion(LayoutGameProgression progression, MiniGameDataValues layoutData)
        {
            UiTimerData converted = layoutData.TargetData.EnemyData.UiData.TimerData;

            converted.HaveTimer = progression.RefreshTimestamp.HasValue;

            if (!progression.RefreshTimestamp.HasValue)
            {
                return;
            }

            TimeSpan refreshTime = TimestampUtil.GetTimeSpanBetweenServerTimeAndParam(ServerTimeTranslator, progression.RefreshTimestamp.Value);

            converted.SecondsTillRefresh = (int)refreshTime.TotalSeconds;
            converted.SecondsRefreshTotal = progression.TotalRefreshTime == null ? converted.SecondsTillRefresh : progression.TotalRefreshTime.Value;
            converted.RefreshPoints = progression.PointsRefresh != null ? progression.PointsRefresh.Value : Mathf.Abs(progression.StartPoints - progression.EndPoints);
        }

        /// <summary>
        /// When start exceeds end the enemy counts down, so the event reports current and start
        /// points; otherwise it reports the remaining distance and the end. For example, start 0,
        /// end 100, current 30 gives 70 and 100, while start 100, end 0, current 30 gives 30 and
        /// 100. Without a progression both values are 0.
        /// </summary>
        private void ReportGameStartAnalytics(int numberOfGamesCompleted)
        {
            BKAnalyticsEventLayoutGameStart startEvent;

            if(_latestProgression != null)
            {
                bool isCompleteHighEnemy = _latestProgression.StartPoints > _latestProgression.EndPoints;

                startEvent = new BKAnalyticsEventLayoutGameStart(
                    isCompleteHighEnemy ? _latestProgression.CurrentPoints : _latestProgression.EndPoints - _latestProgression.CurrentPoints,
                    isCompleteHighEnemy ? _latestProgression.StartPoints : _latestProgression.EndPoints,
                    numberOfGamesCompleted,
                    _gameData.AggregatedId);
            }
            else
            {
                startEvent = new BKAnalyticsEventLayoutGameStart(0, 0, numberOfGamesCompleted, _gameData.AggregatedId);
            }

            AnalyticsManager.SendSessionEvent(startEvent, false);
        }

        /// <summary>
        /// Uses the same high/low reporting as the start event. The points change is the absolute
        /// difference between the response's current points and _latestProgression, which still
        /// holds the pre-operation value here. Game time is whole seconds since
        /// StartLayoutGameOperation. Prize totals go to session statistics only when a prize was
        /// sent.
        /// </summary>
        private void ReportGameEndAnalytics(ServerResponseLayoutGameOperation response)
        {
            LayoutGameProgression currentProgression = response.Progression;

            BKAnalyticsEventLayoutGameEnd endEvent;
            BKResource? prize = null;
            int gameTime = (int)(DateTime.Now - _gameStartTime).TotalSeconds;

            if (response.Prize != null)
            {
                prize = response.Prize.Prize;
            }

            if (currentProgression != null)
            {
                bool isCompleteHighEnemy = currentProgression.StartPoints > currentProgression.EndPoints;

                endEvent = new BKAnalyticsEventLayoutGameEnd(
                    prize,
                    gameTime,
                    isCompleteHighEnemy ? currentProgression.CurrentPoints : currentProgression.EndPoints - currentProgression.CurrentPoints,
                    isCompleteHighEnemy ? currentProgression.StartPoints : currentProgression.EndPoints,
                    response.NumberOfCompletedMiniGames,
                    _gameData.AggregatedId,
                    _latestProgression != null ? Math.Abs(currentProgression.CurrentPoints - _latestProgression.CurrentPoints) : 0,
                    BKAnalyticsEventLayoutGameEnd.LayoutGameTrigger.Rolls);
            }
            else
            {
                endEvent = new BKAnalyticsEventLayoutGameEnd(
                    prize,
                    gameTime,
                    0,
                    0,
                    response.NumberOfCompletedMiniGames,
                    _gameData.AggregatedId,
                    0,
                    BKAnalyticsEventLayoutGameEnd.LayoutGameTrigger.Rolls
                    );
            }

            AnalyticsManager.SendSessionEvent(endEvent, false);

            if (prize.HasValue)
            {
                AnalyticsManager.SessionStatistics.AddLayoutGameEarnedPrize(prize.Value.Keys, prize.Value.PremiumCurrency, prize.Value.Energy);
            }

            AnalyticsManager.SessionStatistics.AddToTotalLayoutGames(response.LayoutGameCompleted);
        }
        #endregion //Private methods
    }
}
