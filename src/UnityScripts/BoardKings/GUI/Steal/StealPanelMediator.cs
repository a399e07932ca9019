/*
 * Acts as the steal displayer, so callers get the steal panel through the display manager and work
 * with it by promises. StartSelection fills the view with the given themes and the current king
 * and resolves with the index the player taps; ShowResult resolves once the view has finished or
 * skipped its reveal. Hide just deactivates the panel.
 */
using BoardKings.Game.DisplayManager;
using BoardKings.Steal;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.LoginSettings;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using MideRel.Logs;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Logs;
using BoardKings.Themes;

namespace BoardKings.GUI.Steal
{
    public class StealPanelMediator : Mediator, IStealDisplayer
    {
        private const string LOGGER_PREFIX = "StealPanel";

        [Inject]
        public IDisplayManager DisplayManager { get; private set; }

        [Inject]
        public IKingStealModel KingStealModel { get; private set; }

        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public StealPanelView MediatedStealPanelView { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<IStealDisplayer>(this);
        }

        #region IStealDisplayer

        /// <summary>
        /// The listener is attached before the view is built and shown, so the tap can't fire
        /// before the promise is waiting; AddOnce lets each call resolve one promise at most.
        /// </summary>
        public IPromise<int> StartSelection(byte[] themeSelection)
        {
            var selectionPromise = new Promise<int>();
            MediatedStealPanelView.PlayerStealSelected.AddOnce((selectedIndex) => { selectionPromise.Dispatch(selectedIndex); });

            var kingPlayer = KingStealModel.CurrentKing;
            MediatedStealPanelView.Initialize(themeSelection, kingPlayer, ProfilePictureProvider, BKLoggingService.GetLogger(LOGGER_PREFIX), ThemeAssetsLoader);
            MediatedStealPanelView.ShowHidePanel(true);
            return selectionPromise;
        }

        /// <summary>
        /// Resolves when the view dispatches StealResultDisplayed, which it also does at once when
        /// the victims don't line up with the panels.
        /// </summary>
        public IPromise ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BoardKings.Economy.BKResource gainedResources)
        {
            var showPromise = new Promise();
            MediatedStealPanelView.StealResultDisplayed.AddOnce(() => { showPromise.Dispatch(); });
            MediatedStealPanelView.ShowResult(victims, selectedIndex, kingIndex, gainedResources);
            return showPromise;
        }

        public void Hide()
        {
            MediatedStealPanelView.ShowHidePanel(false);
        }
        #endregion IStealDisplayer
    }
}
