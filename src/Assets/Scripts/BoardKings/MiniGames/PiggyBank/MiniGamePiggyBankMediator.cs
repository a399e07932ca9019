/*
 * Connects the piggy bank view to the camera, engage button, sound, server and player resources. A
 * player tap freezes the aim and dispatches the chosen percent as a result request. The server
 * response flags a zero-carrot result, starts the hammer and is stored until the hammer hit. On
 * the hit, camera shake and sound play, and 1.4 seconds later the carrot gain is shown and added
 * to the player model. Setup completion pushes an invisible engage button state and moves the
 * camera, while post-cleanup resets the camera and pops that state.
 */
using System.Collections;
using System.Collections.Generic;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.MiniGames.EngageButton;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Logs;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using BoardKings.Audio.SFX;

namespace BoardKings.MiniGames.PiggyBank
{
    public class MiniGamePiggyBankMediator : Mediator
    {
        private const string LOGGER_PREFIX = "MiniGamePiggyBank";

        #region Setters and Getters - IoC

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public IPlayerModel PlayerModel { get; set; }

        [Inject]
        public IBoardModel BoardModel { get; set; }

        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }

        [Inject]
        public IGameCameraService GameCameraService { get; private set; }

        [Inject]
        public ResponsePiggyBankMiniGameResultSignal ResponsePiggyBankMiniGameResultSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; set; }
        
        [Inject]
        public RequestPiggyBankMiniGameResultSignal RequestPiggyBankMiniGameResultSignal { get; private set; }

        [Inject]
        public IMainUICanvas MainUICanvas { get; private set; }

        [Inject]
        public ShowResourceChangeIndicatorSignal ShowResourceChangeIndicatorSignal { get; set; }

        [Inject]
        public MiniGamePiggyBankView MediatedMiniGamePiggyBankView { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public GotBackToPlayerBoardSignal GotBackToPlayerBoardSignal { get; private set; }

        [Inject]
        public ResponseGoToBoardSuccessSignal ResponseGoToBoardSuccessSignal { get; private set; }

        #endregion


        /// <summary>
        /// [PostConstruct] runs after injection, so the logging service is available here. The
        /// engage button release request is also dispatched before any setup callback arrives.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedMiniGamePiggyBankView.Initialize(BKLoggingService.GetLogger(LOGGER_PREFIX));
            EngageButtonService.EngageButtonRequestReleaseSignal.Dispatch();
        }

        public override void OnRegister()
        {
            // A non-null canvas lets the view's setup coroutine go ahead. OnRemove passes null, so
            // a setup started after that waits and then times out.
            MediatedMiniGamePiggyBankView.SetupDependencies(MainUICanvas);
            MediatedMiniGamePiggyBankView.MiniGameSetupComplete.AddListener(OnMiniGameSetupComplete);
            // Post-cleanup goes to the mediator method named OnRecoilExit, which resets the camera
            // and pops the engage button state. The view's own OnRecoilExit signal, wired below,
            // only resets the camera.
            MediatedMiniGamePiggyBankView.MiniGamePostCleanup.AddListener(OnRecoilExit);

            MediatedMiniGamePiggyBankView.OnHammerHit.AddListener(OnHammerHit);
            MediatedMiniGamePiggyBankView.OnPlayerTap.AddListener(OnPlayerTap);
            MediatedMiniGamePiggyBankView.OnRecoilExit.AddListener(ResetCameraPositionIfInteractive);

            ResponsePiggyBankMiniGameResultSignal.AddListener(OnReceiveMiniGameServerResult);
            GotBackToPlayerBoardSignal.AddListener(OnGotBackToPlayerBoard);
            ResponseGoToBoardSuccessSignal.AddListener(OnGoToBoardSuccess);
        }


        public override void OnRemove()
        {
            MediatedMiniGamePiggyBankView.SetupDependencies(null);
            MediatedMiniGamePiggyBankView.MiniGameSetupComplete.RemoveListener(OnMiniGameSetupComplete);
            MediatedMiniGamePiggyBankView.MiniGamePostCleanup.RemoveListener(OnRecoilExit);

            MediatedMiniGamePiggyBankView.OnHammerHit.RemoveListener(OnHammerHit);
            MediatedMiniGamePiggyBankView.OnPlayerTap.RemoveListener(OnPlayerTap);
            MediatedMiniGamePiggyBankView.OnRecoilExit.RemoveListener(ResetCameraPositionIfInteractive);

            ResponsePiggyBankMiniGameResultSignal.RemoveListener(OnReceiveMiniGameServerResult);
            GotBackToPlayerBoardSignal.RemoveListener(OnGotBackToPlayerBoard);
            ResponseGoToBoardSuccessSignal.RemoveListener(OnGoToBoardSuccess);
        }

        #region View Callbacks

        private void OnHammerHit(CarrotAmountType carrotAmountType)
        {
            GameCameraService.ShakeCamera.Dispatch(MediatedMiniGamePiggyBankView.CameraShakeData);
            SFXManager.Play("PiggyBankBreak", false);

            // Started on this mediator, so the 1.4-second delay runs apart from the view's execute
            // coroutine.
            StartCoroutine(ShowIndicatorDelayed());
        }

        private const float INDICATOR_DELAY_SECONDS = 1.4f;
        private const float CARROT_INDICATOR_SCALE_FACTOR = 2f;
        
        /// <summary>
        /// Server response held from OnReceiveMiniGameServerResult until the delayed indicator uses
        /// it. It is cleared after use so the gain is applied only once.
        /// </summary>
        private ServerResponsePiggyBankMiniGame _lastResponse;
        /// <summary>
        /// The engage button state this game pushed. A non-null value means a push happened and a
        /// pop is still owed; the board-change handlers also use it to tell whether setup finished.
        /// </summary>
        private IEngageButtonState _currentEngageButtonState;
        
        private IEnumerator ShowIndicatorDelayed()
        {
            // If no response has been stored by the time the delay ends, the indicator is skipped
            // and no resources change.
            yield return new WaitForSeconds(INDICATOR_DELAY_SECONDS);
            if(_lastResponse != null)
            {
                var indicatorContext =
                    new ResourceChangeIndicatorSignalContext()
                    {
                        ResourceType = ResourceChangeType.Carrots,
                        ResourceAmount = _lastResponse.PiggyBankStealGainResources.Keys,
                        WorldPosition = MediatedMiniGamePiggyBankView.UIIndicatorPivot.transform.position,
                        Scale = CARROT_INDICATOR_SCALE_FACTOR
                    };
                ShowResourceChangeIndicatorSignal.Dispatch(indicatorContext);
                // The player model takes the gain right after the indicator is dispatched.
                // Clearing _lastResponse afterwards keeps a later hit from applying the same gain
                // again.
                PlayerModel.ModifyResources(_lastResponse.PiggyBankStealGainResources);
                _lastResponse = null;
            }
            yield return null;
        }

        private void OnPlayerTap()
        {
            // StopOnResult detaches the aim slider and freezes the UI's win percent; that percent
            // is what the request signal carries.
            var targetResult = MediatedMiniGamePiggyBankView.StopOnResult();
            RequestPiggyBankMiniGameResultSignal.Dispatch(targetResult);
        }

        private void OnReceiveMiniGameServerResult(ServerRequestPiggyBankMiniGame request, ServerResponsePiggyBankMiniGame response)
        {
            // A gain of zero Keys forces the view to use the None carrot type, overriding the
            // choice it would make from the percent.
            if (response.PiggyBankStealGainResources.Keys == 0)
            {
                MediatedMiniGamePiggyBankView.NoCarrotsResult = true;
            }
            // The view only reports the hit after waiting on the animator across frames, so
            // storing the response after Execute is still in time for the indicator.
            MediatedMiniGamePiggyBankView.Execute();
            SFXManager.Play("PiggyBankHammerSwing", false);
            _lastResponse = response;
        }

        #endregion

        #region SetupComplete / RecoilExit ViewCallbacks

        private void OnMiniGameSetupComplete()
        {
            // A fresh state is created for each game, and that same instance is popped at
            // post-cleanup.
            _currentEngageButtonState = new InvisibleEngageButtonState();
            EngageButtonService.EngageButtonPushStateSignal.Dispatch(_currentEngageButtonState); ;

            MoveCameraToPositionIfInteractive();
        }

        private void OnRecoilExit()
        {
            ResetCameraPositionIfInteractive();

            // a game cleaned up before its set-up ended (its tile pooled by a board rebuild) pushed no state
            if (_currentEngageButtonState != null) EngageButtonService.EngageButtonPopStateSignal.Dispatch(_currentEngageButtonState);
            _currentEngageButtonState = null;
        }

        // a live player's game on the board that the player leaves ends before the next board is loaded, whose engage button
        // state would otherwise be refused under this game's state
        private void OnGotBackToPlayerBoard(BoardData boardData, List<BuildingUpgradeData> quests)
        {
            if (_currentEngageButtonState != null) MediatedMiniGamePiggyBankView.ForceCleanup();
        }

        /// <summary>
        /// Moving to another board uses the same guard as returning to the player's board: only a
        /// game that pushed a state is forced to clean up.
        /// </summary>
        private void OnGoToBoardSuccess(RequestGoToBoardData request, ServerResponseGoToBoard response)
        {
            if (_currentEngageButtonState != null) MediatedMiniGamePiggyBankView.ForceCleanup();
        }

        private void MoveCameraToPositionIfInteractive()
        {
            // Non-interactive games leave the camera alone, both when moving it here and when
            // resetting it below.
            if (!MediatedMiniGamePiggyBankView.IsInteractive)
            {
                return;
            }

            var moveCameraData = new MoveCameraData()
            {
                WorldPosition = MediatedMiniGamePiggyBankView.CameraWorldPosition,
                LookAt = MediatedMiniGamePiggyBankView.CameraLookAtWorldPosition
            };

            GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
        }
        
        private void ResetCameraPositionIfInteractive()
        {
            if (!MediatedMiniGamePiggyBankView.IsInteractive)
            {
                return;
            }
            
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
        }
        #endregion
    }
}
