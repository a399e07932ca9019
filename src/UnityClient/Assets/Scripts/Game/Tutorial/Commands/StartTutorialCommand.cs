/*
 * Runs the opening tutorial step. It keeps the command alive with Retain, applies saved settings
 * and reports the tutorial start. It then borrows the tutorial displayer and hides or disables the
 * main panel, quests, the main player, the board population, the shop, the engage button and most
 * popups. It places the camera at the tutorial start, shows the opening message, returns the
 * camera to default after a delay, and finally returns the displayer and releases the command.
 * When the step is skipped, the same hiding runs without the camera or the message.
 */
using System;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.MainPanel;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.TutorialPanel;
using BoardKings.Game.FeatureFlags;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Player;
using BoardKings.Quests;
using BoardKings.Tutorial.Effects;
using BoardKings.Utils.DelayDispatch;
using UnityEngine;
using BoardKings.GameSettings;

namespace BoardKings.Tutorial.Commands
{
    public class StartTutorialCommand : BaseTutorialCommand, IDisplayBorrower
    {
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }

        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public IGameSettingsModel GameSettingsModel { get; set; }

        /// <summary>
        /// These popups are re-enabled after all others are disabled, so they can still appear
        /// during the tutorial.
        /// </summary>
        private static readonly PopupType[] AllowedPopups = {
            PopupType.NoConnection, PopupType.BreakingChanges, PopupType.SomethingWrong, PopupType.EnterName,
            PopupType.Exit
        };

        private const string START_TUTORIAL_MESSAGE = "THIS IS YOUR BOARD";
        private const float START_TUTORIAL_MESSAGE_APPEAR_TIME = 3.5f;
        private const float DELAY_BEFORE_RETURNING_CAMERA = 3f;

        /// <summary>
        /// Stays borrowed from StartStep until EndStep, unlike the other displayers, which are
        /// borrowed and returned within a single method.
        /// </summary>
        private ITutorialDisplayer _tutorialDisplayer;

        protected override void InternalExecute()
        {
            // Retain keeps the command alive through the delayed camera sequence. PostCameraZoom
            // releases it.
            Retain();
             GameSettingsModel.LoadAndApply();
            ReportToAnalytics(new BKAnalyticsEventTutorial(TutorialEventType.TutorialStart));
            StartTutorial();
        }

        private void StartTutorial()
        {
            StartStep();
            PlaceCameraToStart();
            // The message is shown with START_TUTORIAL_MESSAGE_APPEAR_TIME (3.5) as its time
            // argument.
            _tutorialDisplayer.ShowMessage(START_TUTORIAL_MESSAGE, TextAnchor.LowerCenter,
                START_TUTORIAL_MESSAGE_APPEAR_TIME);
            // The camera goes to the start pose immediately. After DELAY_BEFORE_RETURNING_CAMERA
            // (3 s), it is sent back to default, and only then does the step end.
            StartCameraZoom(StartCameraZoomImmediate);
        }

        private void StartCameraZoomImmediate()
        {
            MoveCameraToDefault(PostCameraZoom);
        }

        private void PostCameraZoom()
        {
            EndStep();
            Release();
        }

        private void StartStep()
        {
            _tutorialDisplayer = DisplayManager.BorrowDisplayer<ITutorialDisplayer>(this);

            HideMainPanel();
            HideQuestPanel();
            HideMainPlayer();
            // Path tile visuals are hidden only when the NoCash flag is set.
            if (FeatureFlagsModel.NoCash)
            {
                HideOnBoardVisuals();
            }

            HideBoardPopulation();
            DisableShopPanel();
            ChangeMainButtonVisibility(false);
            DisablePopups();
        }
        
        private void HideBoardPopulation()
        {
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, (displayer) =>
            {
                displayer.ChangePopulationVisibility(false);
            }
            );
        }
        
        private void HideOnBoardVisuals()
        {
            DisplayManager.UseDisplayer<IBoardDisplayer>(this, (displayer) =>
            {
                displayer.ChangePathTilesVisualsVisibility(false);
            }
            );
        }
        
        private void PlaceCameraToStart()
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                StartMoveCamera(displayer.StartTutorialCameraDirectionData, true);
            });
        }

        private void StartCameraZoom(Action onEnd)
        {
            DisplayManager.UseDisplayer<ITutorialEffectsManagerDisplayer>(this, displayer =>
            {
                // The delay is scheduled inside the displayer callback, so timing starts only once
                // the effects displayer is available.
                DelayedDispatcher.Dispatch(onEnd, DELAY_BEFORE_RETURNING_CAMERA);
            });
        }
        
        private void DisableShopPanel()
        {
            var shopPanel = DisplayManager.BorrowDisplayer<IShopPanelDisplayer>(this);
            shopPanel.IsActive = false;
            DisplayManager.ReturnDisplayer(shopPanel, this);
        }

        private void HideMainPlayer()
        {
            var mainPlayer = DisplayManager.BorrowDisplayer<IMainPlayerDisplayer>(this);
            mainPlayer.Hide();
            DisplayManager.ReturnDisplayer(mainPlayer, this);
        }

        private void HideQuestPanel()
        {
            var questPanel = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
            questPanel.AutoHoverQuests = true;
            questPanel.BigQuests = true;
            questPanel.Hide();
            DisplayManager.ReturnDisplayer(questPanel, this);
        }
        
        private void HideMainPanel()
        {
            var mainPanel = DisplayManager.BorrowDisplayer<IMainPanelDisplayer>(this);
            // Every currency display type is hidden, whatever values the enum holds.
            foreach (CurrencyDisplayType type in Enum.GetValues(typeof(CurrencyDisplayType))) {
                mainPanel.ShowHideCurrencyDisplay(type, false);
            }
            mainPanel.HideAll();
            mainPanel.ShowHideMenuButton(false);
            mainPanel.ShowHideStoreButton(false);
            mainPanel.SetTimerActive(false);
            DisplayManager.ReturnDisplayer(mainPanel, this);
        }

        private void DisablePopups()
        {
            var popupManager = DisplayManager.BorrowDisplayer<IPopupManagerDisplayer>(this);
            popupManager.DisableAll();
            foreach (PopupType type in AllowedPopups)
            {
                popupManager.EnablePopup(type);
            }

            DisplayManager.ReturnDisplayer(popupManager, this);
        }

        private void EndStep()
        {
            DisplayManager.ReturnDisplayer(_tutorialDisplayer, this);
            _tutorialDisplayer = null;
        }

        private void MoveCameraToDefault(Action onEnd)
        {
            // If the camera is already at default, onEnd runs synchronously. Once StartMoveCamera
            // has run, the flag is false, so the reset path is taken here.
            if (IsCameraOnDefault)
            {
                onEnd();
                return;
            }
            ReturnCameraToDefault(onEnd);
        }

        protected override void SkipStep()
        {
            // Skipping still applies all the UI hiding, so later steps find the same state. The
            // displayer is returned at once because no message is shown.
            StartStep();
            EndStep();
        }
    }
}
