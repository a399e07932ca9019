/*
 * Runs the jail-fine step as two tokened actions started together. After 2 seconds a fine is
 * credited to the player and the step waits for it to be collected; after 2.5 seconds the camera
 * moves to the jail fine. Each action stores its token in a field and passes it back when its own
 * work ends. After the tokened work finishes the camera is returned to default, and the command
 * releases only once that return completes. Skipping only switches the quest panel to small
 * quests.
 */
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialCollectJailFineCommand : BaseWaitForBuildingQuestCommand, IDisplayBorrower
    {
        private const float DELAY_BEFORE_CAMERA_GO_TO_COLLECT_FINE = 2.5f;
        private const float DELAY_BEFORE_COLLECT_FINE_QUEST_APPEAR = 2f;

        /// <summary>
        /// Tokens handed out by StartTokenedAction, kept in fields so the delayed callbacks, which
        /// take no arguments, can finalize them later.
        /// </summary>
        private string _zoomToJailFineToken;
        private string _policeQuestPurchaseToken;

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        protected override void InternalExecute()
        {
            Retain();
            StartTokenedAction(DelayedDispatcherAddJailFine);
            StartTokenedAction(DelayedDispatcherZoomToJailFine);
        }

        private void DelayedDispatcherAddJailFine(string token)
        {
            _policeQuestPurchaseToken = token;
            DelayedDispatcher.Dispatch(AddJailFine, DELAY_BEFORE_COLLECT_FINE_QUEST_APPEAR);
        }

        private void DelayedDispatcherZoomToJailFine(string token)
        {
            _zoomToJailFineToken = token;
            DelayedDispatcher.Dispatch(ZoomToJailFine, DELAY_BEFORE_CAMERA_GO_TO_COLLECT_FINE);
        }

        private void ZoomToJailFine()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, (ITutorialEffectsManagerDisplayer displayer) =>
            {
                StartMoveCamera(displayer.JailFineCameraDirectionData, immediate: false, ZoomToJailFineDone);
            });
        }

        private void AddJailFine()
        {
            // The fine amount depends on the NoCash feature flag; dispatching
            // PlayerDataChangedSignal afterwards lets listeners pick up the new JailFinesReceived
            // value before the collect wait starts.
            BKResource jailFine = TutorialConsts.GetSecondVisitorJailFine(FeatureFlagsModel.NoCash);
            PlayerModel.JailFinesReceived = jailFine;
            PlayerDataChangedSignal.Dispatch();

            WaitForCollectJailFine(CollectJailFineDone);
        }

        private void ZoomToJailFineDone()
        {
            FinalizeWithToken(_zoomToJailFineToken);
        }

        private void CollectJailFineDone()
        {
            // The quest panel switches to small quests before the purchase token is passed back.
            SetSmallQuests();
            FinalizeWithToken(_policeQuestPurchaseToken);
        }

        protected override void FinishedTokenedActions()
        {
            base.FinishedTokenedActions();

            // Release is deferred to the camera-return callback, so the command stays retained
            // until the camera is back at its default.
            ReturnCameraToDefault(LateFinishUp);
        }

        private void LateFinishUp()
        {
            Release();
        }

        private void SetSmallQuests()
        {
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, (IQuestPanelDisplayer questPanelDisplayer) =>
            {
                questPanelDisplayer.BigQuests = false;
            });
        }

        protected override void SkipStep()
        {
            SetSmallQuests();
        }
    }
}
