/*
 * Provides the shared base for tutorial step commands. Execute stores and saves the current step
 * number, then either skips the step or runs it, depending on the step the tutorial resumes from,
 * and always advances the sequence counter. Subclasses get helpers for these tasks: pushing or
 * popping shared engage-button states on the context, moving and resetting the camera with
 * completion callbacks, and sending analytics. They also get token bookkeeping, which calls
 * FinishedTokenedActions once every asynchronous action started with a token has been finalized.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.Tokens;
using strange.extensions.command.impl;
using MideRel.Extensions;
namespace BoardKings.Tutorial.Commands
{
    public abstract class BaseTutorialCommand : Command
    {
        [Inject]
        public ITutorialModel TutorialModel { get; private set; }
        [Inject]
        public TutorialContext TutorialContext { get; private set; }
        [Inject]
        public IEngageButtonService EngageButtonService { get; private set; }
        [Inject]
        public IGameCameraService GameCameraService { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        /// <summary>
        /// Tracks only this command's own camera calls. It is set false when a move is started and
        /// true when a reset is requested, not when the reset finishes.
        /// </summary>
        protected bool IsCameraOnDefault { get; private set; }
        /// <summary>
        /// Each command instance has its own manager, so token counts are not shared between steps.
        /// </summary>
        private readonly ITokenManager _internalTokenManager = new TokenManager();
        
        protected TutorialPersistentData TutorialData { get { return TutorialModel.TutorialState; } }
        protected ITokenManager InternalTokenManager { get { return _internalTokenManager; } }
        
        protected abstract void InternalExecute();
        
        public override void Execute()
        {
            // The step is saved before it runs, so a restarted session knows which step it
            // reached.
            TutorialData.CurrentStepNumber = TutorialContext.CurrentSequenceId;
            SaveTutorialData();
            
            // Steps numbered below the resume point are skipped. For example, with a start id of
            // 3, steps 0 to 2 call SkipStep and step 3 runs normally.
            if (TutorialContext.CurrentSequenceId < TutorialContext.StartSequenceId)
            {
                SkipStep();
            }
            else
            {
                InternalExecute();
            }

            // The counter advances after both paths. Subclasses that check IsFirstStep inside
            // InternalExecute see the value from before this increment.
            TutorialContext.CurrentSequenceId++;
        }
        
        protected abstract void SkipStep();

        protected bool IsFirstStep()
        {
            return  TutorialContext.CurrentSequenceId == TutorialContext.StartSequenceId;
        }

        protected void ChangeMainButtonVisibility(bool isVisible)
        {
            if (TutorialContext.HideEngageButtonState == null)
            {
                // One state instance is created lazily and kept on the context, so a later command
                // can pop the same object that an earlier command pushed.
                TutorialContext.HideEngageButtonState = new InvisibleEngageButtonState();
            }
            // Hiding pushes the invisible state and showing pops it, so calls should come in
            // matching pairs.
            ChangeStateActivityOnMainButton(!isVisible, TutorialContext.HideEngageButtonState);
        }

        protected void ChangeMainButtonIntractability(bool isInteractive)
        {
            if (TutorialContext.DisableButtonState == null)
            {
                TutorialContext.DisableButtonState = new DisabledEngageButtonState();
            }
            ChangeStateActivityOnMainButton(!isInteractive, TutorialContext.DisableButtonState);
        }

        protected void ChangeStateActivityOnMainButton(bool isActive, IEngageButtonState state)
        {
            if (isActive)
            {
                EngageButtonService.EngageButtonPushStateSignal.Dispatch(state);
            }
            else
            {
                EngageButtonService.EngageButtonPopStateSignal.Dispatch(state);
            }
        }

        protected void SaveTutorialData()
        {
            TutorialModel.SaveTutorialState();
        }

        /// <param name="onFinishCallback">will be called once move finishes</param>
        protected void StartMoveCamera(CameraDirectionData directionData, bool immediate = false, Action onFinishCallback = null)
        {
            if (onFinishCallback != null)
            {
                // The one-shot listener is added before the move is dispatched, so an immediate
                // move cannot finish before the listener exists.
                GameCameraService.MoveCameraFinished.AddOnce(onFinishCallback);
            }
            var data = new MoveCameraData()
            {
                WorldPosition = directionData.PositionTransform.position,
                LookAt = directionData.LookAtTransform.position,
                Immediate = immediate
            };
            IsCameraOnDefault = false;
            GameCameraService.MoveCameraToPosition.Dispatch(data);
        }

        /// <param name="onCameraReturnedCallback">will be called once camera is completely placed in default pos</param>
        protected void ReturnCameraToDefault(Action onCameraReturnedCallback = null)
        {
            if (onCameraReturnedCallback != null)
            {
                GameCameraService.ResetCameraToDefaultFinished.AddOnce(onCameraReturnedCallback);
            }
            GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
            // The flag is set right after the reset is dispatched, before the reset has finished.
            IsCameraOnDefault = true;
        }

        protected void ReturnCameraToDefaultImmediate()
        {
            GameCameraService.ResetCameraToDefaultPositionImmediate.Dispatch();
            IsCameraOnDefault = true;
        }

        protected string StartTokenedAction(Action<string> targetAction)
        {
            string token = _internalTokenManager.GetToken();
            // The token is borrowed before the action runs, and the action must pass it to
            // FinalizeWithToken when it ends.
            targetAction.SafeInvoke(token);
            return token;
        }

        protected void FinalizeWithToken(string token)
        {
            _internalTokenManager.ReturnToken(token);
            // The hook runs only when the last borrowed token comes back. For example, after two
            // actions are started, the first return leaves a count of 1 and does nothing, and the
            // second return calls FinishedTokenedActions. If an action finalizes synchronously
            // before the next one is started, the count reaches zero at that point.
            if (_internalTokenManager.BorrowedTokenCount > 0) { return; }

            FinishedTokenedActions();
        }

        protected virtual void FinishedTokenedActions()
        {
           
        }

        protected void ReportToPeopleAnalytics(BKAnalyticsComplexPeopleUpdateEvent peopleAnalyticsEvent)
        {
            BKAnalyticsManager.SendPeopleUpdate(peopleAnalyticsEvent);
        }

        protected void ReportToAnalytics(BaseBKAnalyticsSessionEvent analyticsEvent)
        {
            // Session events are dropped when no analytics session is open.
            if (!BKAnalyticsManager.IsInSession)
            {
                return;
            }
            
            BKAnalyticsManager.SendSessionEvent(analyticsEvent);
        }
    }
}
