/*
 * Ends the tutorial. It shows an invisible overlay, re-enables popups and the quest panel, and
 * reports the end to analytics. It then rebinds the server communicator from server configuration,
 * resets the remote event service and starts an instant relogin. When the relogin completes it
 * applies the finished tutorial state, turns the main, shop and quest panels back on, removes its
 * listener, hides the overlay and releases. Skipping this step runs the whole sequence, so a
 * skipped tutorial still goes through the relogin.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Building;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.DisplayManager;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Signals;
using BoardKings.GUI.Overlay;
using BoardKings.GUI.Popup;
using BoardKings.Logs;
using BoardKings.Quests;
using BoardKings.RemoteEventService;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;

namespace BoardKings.Tutorial.Commands
{
    public class TutorialCompletedCommand : BaseTutorialCommand, IDisplayBorrower
    {
        /// <summary>
        /// Token returned by OverlayManager.Show, needed to hide that same overlay; cleared once
        /// the overlay is hidden.
        /// </summary>
        private string _overlayToken;

        [Inject]
        public IQuestModel QuestModel { get; private set; }
        [Inject]
        public IOverlayManager OverlayManager { get; private set; }
        [Inject]
        public IDisplayManager DisplayManager { get; private set; }
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }
        [Inject]
        public IBKRemoteEventService BkRemoteEventService { get; private set; }
        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }
        [Inject]
        public StartInstantLoginSignal StartInstantLoginSignal { get; private set; }
        [Inject]
        public InstantLoginCompletedSignal InstantLoginCompletedSignal { get; private set; }

        protected override void InternalExecute()
        {
            Retain();

            OverlayManager.Show(OverlayType.Invisible, out _overlayToken);
            EnableAllPopups();

            ReportToAnalytics(new BKAnalyticsEventTutorial(TutorialEventType.TutorialEnd));
            // The rebinding happens before Relogin dispatches the login signal, so anything
            // injected with IServerCommunicator from then on gets the new instance.
            WireRealCommunicator();

            BkRemoteEventService.Reset();

            Relogin();
        }

        private void Relogin()
        {
            // Quest building upgrade data is emptied with a zero-length array before the login
            // starts.
            QuestModel.SetBuildingUpgradeData(new BuildingUpgradeData[0]);
            // This is a plain listener rather than AddOnce, so OnReloginFinished removes it
            // itself.
            InstantLoginCompletedSignal.AddListener(OnReloginFinished);
            StartInstantLoginSignal.Dispatch(true);

            ChangeMainButtonVisibility(true);
        }

        private void OnReloginFinished()
        {
            TutorialModel.ApplyTutorialFinishedState();
            EnableAllInteractableUI();
            InstantLoginCompletedSignal.RemoveListener(OnReloginFinished);
            OverlayManager.Hide(_overlayToken);
            _overlayToken = null;
            Release();
        }

        private void WireRealCommunicator()
        {
            // The existing binding is removed first. The interface is then mapped as a singleton
            // to the instance that BKServerConfiguration builds with the logging service.
            injectionBinder.Unbind<IServerCommunicator>();
            BKServerConfiguration serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            IServerCommunicator serverCommunicator = serverConfiguration.Instatiate(BkLoggingService);
            injectionBinder.Bind<IServerCommunicator>().To(serverCommunicator).ToSingleton();
        }

        private void EnableAllInteractableUI()
        {
            ShowMainPanel();
            EnableShopPanel();
            EnableQuestsPanel();
        }

        private void EnableQuestsPanel()
        {
            DisplayManager.UseDisplayer<IQuestPanelDisplayer>(this, (IQuestPanelDisplayer displayer) => displayer.Show());
        }

        private void EnableShopPanel()
        {
            GUI.Shop.IShopPanelDisplayer shopDisplayer = DisplayManager.BorrowDisplayer<GUI.Shop.IShopPanelDisplayer>(this);
            shopDisplayer.IsActive = true;
            DisplayManager.ReturnDisplayer<GUI.Shop.IShopPanelDisplayer>(shopDisplayer, this);
        }

        private void EnableAllPopups()
        {
            IPopupManagerDisplayer popupManagerDisplayer = DisplayManager.BorrowDisplayer<IPopupManagerDisplayer>(this);
            popupManagerDisplayer.EnableAll();
            DisplayManager.ReturnDisplayer<IPopupManagerDisplayer>(popupManagerDisplayer, this);

            IQuestPanelDisplayer questsPanel = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
            // Quests are shown with auto-hover turned off; EnableQuestsPanel shows the panel again
            // after the relogin.
            questsPanel.AutoHoverQuests = false;
            questsPanel.Show();
            DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>(questsPanel, this);
        }

        private void ShowMainPanel()
        {
            GUI.MainPanel.IMainPanelDisplayer mainPanelDisplayer = DisplayManager.BorrowDisplayer<GUI.MainPanel.IMainPanelDisplayer>(this);
            mainPanelDisplayer.ShowAll();
            // Besides showing all elements, the timer, menu button and store button are turned on
            // explicitly.
            mainPanelDisplayer.SetTimerActive(true);
            mainPanelDisplayer.ShowHideMenuButton(true);
            mainPanelDisplayer.ShowHideStoreButton(true);
            DisplayManager.ReturnDisplayer<GUI.MainPanel.IMainPanelDisplayer>(mainPanelDisplayer, this);
        }

        protected override void SkipStep()
        {
            // Skipping reruns the full sequence, including Retain, so the command is released only
            // by OnReloginFinished.
            InternalExecute();
        }
    }
}
