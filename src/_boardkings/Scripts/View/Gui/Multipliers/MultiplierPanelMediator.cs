/*
 * Connects the multiplier panel view to the multiplier, progression and sticker book services.
 * When the multiplier service initializes or progression changes, buttons are built for every
 * setting unlocked at or below the player level. A pre-level-up pass appends only the settings
 * that unlock at exactly the new level and refreshes lock states. Sticker book setup loads pack
 * skins into the view and then refreshes the sticker indicators. Show and hide requests go through
 * one guarded method, which registers the back handler, sends open and close analytics, and shows
 * the intro popup on the first opening. `_currentLevel` remembers the level the buttons were built
 * for, and `_onOpenMultiplier` holds the multiplier that was current when the panel opened.
 */
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Board.Signals;
using BoardKings.EngageButton;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LevelUp.Signals;
using BoardKings.Player;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;

namespace BoardKings.Multipliers
{
    public class MultiplierPanelMediator: BaseBonusesPanelMediator<MultiplierPanelView>
    {
        public MultiplierPanelMediator()
        {
        }
        
        [Inject]
        public IMultiplierService MultiplierService { get; private set; }
        
        [Inject]
        public IProgressionService ProgressionService { get; private set; }
        
        [Inject]
        public Game.DisplayManager.IDisplayManager DisplayManager { get; private set; }
        
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        
        [Inject]
        public BoardInitializedSignal BoardInitializedSignal { get; private set; }
        
        [Inject]
        public PreLevelUpSignal PreLevelUpSignal { get; private set; }
        
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        
        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
        
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public Signals.ChangeMultiplierPanelVisibilitySignal ChangeMultiplierPanelVisibilitySignal { get; private set; }
        
        [Inject]
        public Signals.MultiplierPanelVisibilityChangingSignal MultiplierPanelVisibilityChangingSignal { get; private set; }

        private bool _levelInitialized;
        /// <summary>
        /// The level the buttons were last built or extended for, compared with the progression
        /// level to decide whether a level-up pass is still needed.
        /// </summary>
        private int _currentLevel;
        
        /// <summary>
        /// The multiplier value captured when the panel opens. On close it is compared with the
        /// current multiplier to tell whether the player picked a different one.
        /// </summary>
        private int _onOpenMultiplier;
       
        /// <summary>
        /// Every listener added here is removed in OnRemove; keep the two lists in step so a
        /// removed mediator receives no further callbacks.
        /// </summary>
        public override void OnRegister()
        {
            ChangeMultiplierPanelVisibilitySignal.AddListener(ShowHidePanel);
            MediatedView.OnMultiplierChosenSignal.AddListener(OnMultiplierChosen);
            MediatedView.OnInfoButtonPressedSignal.AddListener(OnInfoButtonPressed);
            ProgressionService.ProgressionChangedSignal.AddListener(OnLevelUpdated);
            MultiplierService.ServiceInitializedSignal.AddListener(OnMultipliersInitialized);
            
            StickerBookService.SetUpComplete.AddListener(OnStickerBookSetup);
            StickerBookService.OnStickerBookAvailabilityChanged.AddListener(OnStickerBookChanged);
            
            PreLevelUpSignal.AddListener(OnLevelUp);
            
            base.OnRegister();
        }
        
        public override void OnRemove()
        {
            ChangeMultiplierPanelVisibilitySignal.RemoveListener(ShowHidePanel);
            MediatedView.OnMultiplierChosenSignal.RemoveListener(OnMultiplierChosen);
            MediatedView.OnInfoButtonPressedSignal.RemoveListener(OnInfoButtonPressed);
            ProgressionService.ProgressionChangedSignal.RemoveListener(OnLevelUpdated);
            MultiplierService.ServiceInitializedSignal.RemoveListener(OnMultipliersInitialized);
            
            StickerBookService.SetUpComplete.RemoveListener(OnStickerBookSetup);
            StickerBookService.OnStickerBookAvailabilityChanged.RemoveListener(OnStickerBookChanged);
            
            PreLevelUpSignal.RemoveListener(OnLevelUp);
            base.OnRemove();
        }

        /// <summary>
        /// InitializeMultipiersButtons stores the level it read in `_currentLevel`. OnLevelUp
        /// therefore runs here only when the progression level, read again, differs from that
        /// stored value.
        /// </summary>
        private void OnMultipliersInitialized()
        {
            // With no settings there is nothing to build, so the view keeps whatever buttons it
            // already has.
            if (MultiplierService.MultiplierSettings.IsNullOrEmpty())
            {
                return;
            }

            InitializeMultipiersButtons();
            if (_currentLevel == ProgressionService.ProgressionLevel)
            {
                return;
            }
            
            OnLevelUp();
        }
        
        /// <summary>
        /// The bool from the progression signal is ignored; any progression change triggers the
        /// same rebuild check.
        /// </summary>
        private void OnLevelUpdated(bool unused)
        {
            OnMultipliersInitialized();
        }

        /// <summary>
        /// Hides the panel on the view directly, bypassing the guards in ShowHidePanel. Close
        /// analytics then compare the new multiplier against the one captured when the panel
        /// opened.
        /// </summary>
        private void OnMultiplierChosen(MultiplierSetting setting)
        {
            MultiplierService.SetCurrentMultiplier(setting.MultiplierId, false);
            MediatedView.ShowHidePanel(false);
            SendPanelAnalytic(false);
        }

        /// <summary>
        /// Only settings whose ShowLevel is at or below the player level are passed on. For
        /// example, at level 5 the settings with ShowLevel 3 and 5 get buttons and one with
        /// ShowLevel 8 does not. `_currentLevel` is updated even if the view defers the build.
        /// </summary>
        private void InitializeMultipiersButtons()
        {
            var playerLevel = ProgressionService.ProgressionLevel;
           
            MediatedView.InitializeButtons(
                MultiplierService
                    .MultiplierSettings
                        .Where(setting => setting.ShowLevel <= playerLevel)
                        .ToList(), 
                playerLevel,
                DelayedDispatcher,
                StickerBookService.IsInteractable);

            _currentLevel = playerLevel;
        }

        /// <summary>
        /// If the panel is not yet available, a full build runs instead. Otherwise only settings
        /// whose ShowLevel equals the new level are appended, so reaching level 6 adds the
        /// ShowLevel 6 settings without rebuilding the existing buttons. Locks are refreshed
        /// afterwards.
        /// </summary>
        private void OnLevelUp()
        {
            if (MultiplierService.MultiplierSettings.IsNullOrEmpty())
            {
                return;
            }

            if (!MediatedView.IsPanelAvailable)
            {
                InitializeMultipiersButtons();
                return;
            }
            
            var playerLevel = ProgressionService.ProgressionLevel;

            _currentLevel = playerLevel;

            var newSettings = MultiplierService
                .MultiplierSettings
                .Where(setting => setting.ShowLevel == playerLevel)
                .ToList();
                
            foreach (var newSetting in newSettings)
            {
                MediatedView.AddNewlyAvailableMultiplier(newSetting, playerLevel, StickerBookService.IsInteractable);
            }
            
            MediatedView.UpdateLocksState(playerLevel);
        }
        
        /// <summary>
        /// Pack skins are fetched only when the sticker book is active and not hidden. After the
        /// fetch, Finally refreshes the sticker indicators so the buttons can use the new sprites.
        /// </summary>
        private void OnStickerBookSetup()
        {
            var shouldFetchStyles = StickerBookService.IsStickerBookActive && !StickerBookService.IsStickerBookHidden;
            if (!shouldFetchStyles)
            {
                return;
            }
            
            StickerBookAssetProvider
                .GetAlbumPackAssets(StickerBookService.ActiveAlbumId)
                .Then(bundle =>
                {
                    MediatedView.SetStickerRewardSprites(bundle.PackSkins);
                })
                .Finally(OnStickerBookChanged);
        }
        
        private void OnStickerBookChanged()
        {
            MediatedView.UpdateStickersAvailable(StickerBookService.IsInteractable);
        }

        /// <summary>
        /// Routes the base class's close request, which is also the registered back handler,
        /// through ShowHidePanel so that its guards and analytics apply.
        /// </summary>
        protected override void ClosePanel()
        {
            ShowHidePanel(false);
        }

        /// <summary>
        /// The request is ignored when multipliers are unavailable, the panel has no buttons, or
        /// the panel is already in the requested state; this keeps open and close analytics from
        /// firing twice. On the first show, while DidPassIntro is false, the help popup opens and
        /// the flag is set so it appears only once.
        /// </summary>
        private void ShowHidePanel(bool show)
        {
            if (!MultiplierService.MultipliersAvailable
                || !MediatedView.IsPanelAvailable
                || MediatedView.IsPanelVisible == show)
            {
                return;
            }

            MediatedView.ShowHidePanel(show);

            if (show)
            {
                // Only opening registers a back handler, and pressing back then calls ClosePanel.
                BackManager.RegisterBack(MediatedView, ClosePanel, true);
            }
            
            SendPanelAnalytic(show);

            if (show && !MultiplierService.DidPassIntro)
            {
                ShowInfoPopup();
                MultiplierService.DidPassIntro = true;
            }
        }

        private void OnInfoButtonPressed()
        {
            ShowInfoPopup();
        }

        private void ShowInfoPopup()
        {
            ShowPopupSignal.Dispatch(
                new ShowPopupData(PopupType.ChargeHelp, null, PopupPriorityType.Regular));
        }

        /// <summary>
        /// Rebroadcasts the base view's visibility change to listeners of
        /// MultiplierPanelVisibilityChangingSignal.
        /// </summary>
        protected override void OnVisibilityChanging(bool shown)
        {
            MultiplierPanelVisibilityChangingSignal.Dispatch(shown);
        }

        /// <summary>
        /// On open, the current multiplier is recorded. On close, the new value is reported only if
        /// it changed. Example: opened at 2 and closed at 5 sends a close event with 5 plus a
        /// changed event; closing while still at 2 sends a close event with null and no changed
        /// event.
        /// </summary>
        private void SendPanelAnalytic(bool isOpen)
        {
            if (isOpen)
            {
                BKAnalyticsManager.SendSessionEvent(
                    new BKAnalyticsEventMultiplierOpen(),
                    false);
                _onOpenMultiplier = MultiplierService.CurrentMultiplier.Multiplier;
            }
            else
            {
                var didUserTapNewMultiplier = _onOpenMultiplier != MultiplierService.CurrentMultiplier.Multiplier;
                var newMultiplier = didUserTapNewMultiplier
                    ? (int?)MultiplierService.CurrentMultiplier.Multiplier
                    : null;
                    
                BKAnalyticsManager.SendSessionEvent(
                    new BKAnalyticsEventMultiplierClose(
                        PlayerModel.CurrentOnBoardIndex,
                        newMultiplier),
                    false);
                
                if (didUserTapNewMultiplier)
                {
                    BKAnalyticsManager.SendSessionEvent(
                        new BKAnalyticsMultiplierChangedEvent(newMultiplier, false),
                        false);
                }
            }
        }
    }
}
