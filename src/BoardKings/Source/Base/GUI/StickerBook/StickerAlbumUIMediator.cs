/*
 * Runs the sticker album book screen. An open request loads the album's assets and builds the
 * index page, the footer banner and the set scroller, then opens the book. After that it handles
 * page flips, sticker taps, duplicate trades and the lucky-sticker mini-game, building each set
 * page only when it is turned to and calling the sticker services. The _interactionLocked flag,
 * broadcast through StickerBookInteractivityLockSignal, blocks most user handlers; each flow sets
 * it and a later callback clears it. In first-time-user mode a queue of three tutorial phases runs
 * one step at a time. Closing sends analytics, clears the book, then either leaves album selection
 * or reopens the sticker inventory panel.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.Building;
using BoardKings.Building.BuildingLoader;
using BoardKings.Economy;
using BoardKings.Effects;
using BoardKings.GameCamera;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.GUI.StickerBook.Data;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.GUI.StickerBook.Signals;
using BoardKings.Logs;
using BoardKings.Navigation;
using BoardKings.PlayerTrial.Data;
using BoardKings.Services;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Stickerbook.Signals;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.Extensions;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;
using StickerSystem.Data;
using StickerSystem.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.GUI.StickerBook
{
    /// <summary>
    /// Mediator for StickerAlbumUIView. The [Inject] properties below are set by the container.
    /// OnRegister has to run before any view event arrives, because it creates the sticker pool and
    /// the controllers that the handlers use.
    /// </summary>
    public class StickerAlbumUIMediator : BaseMediator<StickerAlbumUIView>
    {
        #region Constants

        /// <summary>
        /// Logged by SetupAlbumIndexPage when the index page is missing its selection view, header
        /// view or paper-0 navigation view.
        /// </summary>
        private const string ALBUM_INIT_ERROR = "sticker book isn't setup correctly";
        /// <summary>
        /// The {0} is not a DateTime format specifier, so ToString copies it through unchanged. The
        /// result is the month name, the day number, a literal "{0}" and the year.
        /// InitAlbumTimeDisplay then fills that slot with the day's ordinal suffix using
        /// string.Format.
        /// </summary>
        private const string ALBUM_TIMER_DATE_FORMAT = "MMMM d{0} yyyy";
        private const string ALBUM_TIMER_DATE_OPEN_TITLE_FORMAT = "COMPLETE THE ALBUM BY: {0}";
        private const string ALBUM_TIMER_DATE_CLOSED_TITLE_FORMAT = "ALBUM CLOSED AT: {0}";
        private const string ALBUM_TIMER_COUNTDOWN_TITLE_FORMAT = "TIME LEFT: {0}";
        /// <summary>
        /// Used for the sticker pagination text: one-based position, then the number of stickers in
        /// the set.
        /// </summary>
        private const string COUNTER_FORMAT = "{0}/{1}";
        /// <summary>
        /// Passed as the last size argument to FastPoolManager.CreatePool. That one pool supplies
        /// the sticker-in-set items for every set page.
        /// </summary>
        private const int STICKER_IN_SET_POOL_SIZE = 24;
        #endregion
        #region Fields
        private StickerAlbumViewModel _albumViewModel;

        /// <summary>
        /// Per-session analytics tallies. OnOpenRequested replaces them with a fresh instance, and
        /// SendCloseAlbumAnalyticsEvent reads them when the album closes.
        /// </summary>
        private StickerBookEventCounters _eventCounters = new StickerBookEventCounters();
        /// <summary>
        /// Index of the last paper whose flip completed. It is reset to 0 (the index page) on every
        /// open. Refresh and banner handling use it instead of the view's own previous index, so
        /// they always act on the page the user actually saw last.
        /// </summary>
        private int _workAroundPreviousIndex;

        /// <summary>
        /// True only after the footer banner sprite has loaded. SetupBanner resets it on every
        /// open. Code that shows the banner checks it first, so a banner that never loaded is never
        /// shown.
        /// </summary>
        private bool _bannerSetup;
        /// <summary>
        /// Set when the open animation finishes and cleared in CloseAlbum. Delayed banner and
        /// scroller callbacks check it so nothing reappears after the album has closed.
        /// </summary>
        private bool _bookIsOpen;
        /// <summary>
        /// Stops ShowScroller from starting a second show while one is waiting for the banner to
        /// hide. It is cleared when the scroller finishes hiding or the album closes.
        /// </summary>
        private bool _scrollShowing;

        /// <summary>
        /// Holds the last value dispatched by LockUnlockBookInteractivity. Most user-input handlers
        /// return at once while it is true.
        /// </summary>
        private bool _interactionLocked;

        /// <summary>
        /// Tracks whether the back handler is registered, so CloseAlbum unregisters only what was
        /// registered. In FTUE, registration waits until the last tutorial phase.
        /// </summary>
        private bool _backRegistered;

        private FastPool _stickerInSetPool;
        /// <summary>
        /// In FTUE mode, SetupAlbumIndexPage sets this to invoke the index set view's
        /// OnSetClickFTUEAction. The first tutorial phase passes it as the highlight callback.
        /// </summary>
        private Action FTUEAction;

        /// <summary>
        /// Tutorial steps, in order. Each InvokeFTUEPhase call dequeues and runs exactly one step.
        /// Once the queue is empty, further calls do nothing.
        /// </summary>
        private Queue<Action> _ftuePhases = new Queue<Action>();

        /// <summary>
        /// Object highlighted in the first tutorial phase. BuildAlbumSets returns it while the
        /// index page is being set up.
        /// </summary>
        private GameObject _phase1GameObject;
        /// <summary>
        /// Tutorial object taken from the view in SetupFTUEPhases. The second phase highlights it
        /// and makes it pulse.
        /// </summary>
        private GameObject _phase2GameObject;

        /// <summary>
        /// Sound playing for the current sticker preview. StopAmbient nulls it, so at most one
        /// preview sound is tracked at a time.
        /// </summary>
        private IAudioPlaybackToken _stickerPreviewAudioToken;

        #endregion
        #region Dependencies
        [Inject]
        public IBackManager BackManager { get; set; }
        [Inject]
        public IStickerBookModel StickerBookModel { get; private set; }
        [Inject]
        public IStickerBookDuplicatesModel StickerBookDuplicatesModel { get; private set; }
        [Inject]
        public IStickerBookService StickerBookService { get; private set; }
        [Inject]
        public IStickerBookUpdater StickerBookUpdater { get; private set; }
        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }
        [Inject]
        public IRootCameraController RootCameraController { get; private set; }
        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject]
        public IBKEventService BKEventService { get; private set; }
        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }
        [Inject]
        public IBKLoggingService BkLoggingService { get; private set; }
        [Inject]
        public IDelayedDispatcher DelayedDispatcher { get; private set; }
        [Inject]
        public INavigationService NavigationService { get; private set; }
        [Inject]
        public ILandmarkProvider LandmarkProvider { get; private set; }
        [Inject]
        public IImageProvider ImageProvider { get; private set; }
        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }
        [Inject]
        public StickerBookInteractivityLockSignal StickerBookInteractivityLockSignal { get; private set; }
        [Inject]
        public StickerBookStickersTradeResultSignal StickerBookStickersTradeResultSignal { get; private set; }
        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject]
        public StickerAlbumSelectionClosedSignal StickerAlbumSelectionClosed { get; private set; }
        [Inject]
        public HighlightBackgroundSignal HighlightBackgroundSignal { get; private set; }
        [Inject]
        public ISFXManager SFXManager { get; private set; }
        /// <summary>
        /// Same service type as BKEventService. OnGetReward publishes through this property and
        /// CloseAlbum through the other one.
        /// </summary>
        [Inject]
        public IBKEventService EventService { get; private set; }
        [Inject]
        public IResourcesModel ResourcesModel { get; private set; }
        #endregion

        #region Actions
        /// <summary>
        /// Wires service and view events, creates the sticker pool, and sets up the parallax,
        /// scratch, banner and trade-button controllers with cameras and screen size. The queue of
        /// tutorial phases is built here only if the service is in FTUE mode at registration time.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            // Template Events
            StickerBookService.AlbumTimerTicked += HandleAlbumTimeTick;
            StickerBookDuplicatesModel.AlbumDuplicatesUpdated.AddListener(HandleAlbumDuplicatesUpdated);

            // Book View Events
            MediatedView.OnBookPaperFlipCanceled += HandleOnPageFlipCanceled;
            MediatedView.OnBookStateChanged += HandleOnBookStateChange;
            MediatedView.OnBookPaperFlipped += HandleOnBookPaperFlipped;
            MediatedView.OnBookPaperFlipping += HandleOnBookPaperFlipping;

            MediatedView.OnOpenRequested += OnOpenRequested;
            MediatedView.OnCloseRequested += OnCloseRequested;
            MediatedView.OnExitAlbum += HandleCloseAlbum;

            MediatedView.OnTutorial += HandleShowTutorial;
            MediatedView.OnDuplicatesTutorial += HandleShowDuplicatesTutorial;
            MediatedView.OnDuplicates += HandleShowDuplicates;

            MediatedView.OnBackAPage += HandleBackOnePage;
            MediatedView.OnBookPaperStartDrag += HandleStartDrag;

            // The pool's notification type is set to OnDespawn right after creation, before any
            // set page spawns items from it.
            _stickerInSetPool = FastPoolManager.CreatePool(MediatedView.StickerInSetPrefab, true, 0, STICKER_IN_SET_POOL_SIZE);
            _stickerInSetPool.NotificationType = PoolItemNotificationType.OnDespawn;

            MediatedView.StickerParallaxController.Initialize(BackManager, RootCameraController.MainCamera);
            MediatedView.StickerParallaxController.AdjustUIToScreenSize(CanvasScreenManager);

            // OnMiniGameFinished claims the mini-game prize from the server. OnGetReward rebuilds
            // the current set page and releases the lock afterwards.
            MediatedView.StickerScratchController.Initialize(BackManager, RootCameraController.MainUICamera, RootCameraController.StickerScratchCamera, new Action<string, GiftingValuablesType>(OnMiniGameFinished), new Action(OnGetReward), SFXManager);
            MediatedView.StickerScratchController.AdjustUIToScreenSize(CanvasScreenManager);

            MediatedView.BannerController.Initialize(DelayedDispatcher, OnBannerClicked);
            MediatedView.TradeButtonView.Initialize(DelayedDispatcher, OnTradeButtonClicked);
            // Paging stays disabled until an album has opened. OnEnterAlbum or an FTUE phase turns
            // it on.
            MediatedView.EnablePagingInteraction(false);

            if (StickerBookService.IsFTUE)
            {
                SetupFTUEPhases();
            }
        }

        /// <summary>
        /// Reverses the subscriptions made in OnRegister. The scroller's selection and drag
        /// handlers are not removed here; CloseAlbum removes them each time an album closes.
        /// </summary>
        public override void OnRemove()
        {
            StickerBookService.AlbumTimerTicked -= HandleAlbumTimeTick;
            StickerBookDuplicatesModel.AlbumDuplicatesUpdated.RemoveListener(HandleAlbumDuplicatesUpdated);

            // Book View Events
            MediatedView.OnBookPaperFlipCanceled -= HandleOnPageFlipCanceled;
            MediatedView.OnBookStateChanged -= HandleOnBookStateChange;
            MediatedView.OnBookPaperFlipped -= HandleOnBookPaperFlipped;
            MediatedView.OnBookPaperFlipping -= HandleOnBookPaperFlipping;

            MediatedView.OnOpenRequested -= OnOpenRequested;
            MediatedView.OnCloseRequested -= OnCloseRequested;
            MediatedView.OnExitAlbum -= HandleCloseAlbum;

            MediatedView.OnTutorial -= HandleShowTutorial;
            MediatedView.OnDuplicatesTutorial -= HandleShowDuplicatesTutorial;
            MediatedView.OnDuplicates -= HandleShowDuplicates;

            MediatedView.OnBackAPage -= HandleBackOnePage;
            MediatedView.OnBookPaperStartDrag -= HandleStartDrag;

            base.OnRemove();
        }

        /// <summary>
        /// The trade button is allowed only while the duplicates model's current conversion result
        /// is valid.
        /// </summary>
        private void UpdateTradeButtonState()
        {
            EnableDisableTradeButton(!StickerBookDuplicatesModel.GetCurrentConversionResult().IsInvalidResult);
        }

        /// <summary>
        /// The trading lock always wins: even a valid selection leaves the button disabled while
        /// IsTradingLocked is set.
        /// </summary>
        private void EnableDisableTradeButton(bool doEnable)
        {
            MediatedView.TradeButtonView.EnableDisableButton(doEnable && !StickerBookService.IsTradingLocked);
        }

        /// <summary>
        /// Locking also disables the trade button. Unlocking does not re-enable it, so callers that
        /// need the button back, such as HandleTradeResult, call UpdateTradeButtonState after
        /// unlocking.
        /// </summary>
        private void LockUnlockBookInteractivity(bool doLock)
        {
            _interactionLocked = doLock;
            StickerBookInteractivityLockSignal.Dispatch(doLock);

            if (doLock)
            {
                EnableDisableTradeButton(false);
            }
        }

        /// <summary>
        /// Value shown on the duplicates tab. It is the star value of the highest conversion tier
        /// that MaxTradableStars can reach, so a best tier worth N stars shows N. It is 0 with no
        /// album, when trading is unavailable or locked, or when the tier is zero.
        /// </summary>
        private int GetCountForTradeIndicatorForThisAlbum
        {
            get
            {
                if (_albumViewModel == null)
                {
                    return 0;
                }

                bool hasTradableDuplicates = StickerBookDuplicatesModel.IsTradeAvailable(_albumViewModel.Definition.AlbumId) &&
                                             !StickerBookService.IsTradingLocked;

                if (!hasTradableDuplicates)
                {
                    return 0;
                }

                StickerStarsConversionTier conversionTier = StickerBookDuplicatesModel.StickerStarsConversionTable.GetMaxConversionTierForStars(StickerBookDuplicatesModel.MaxTradableStars);

                if (conversionTier.IsZero)
                {
                    return 0;
                }

                return conversionTier.Stars;
            }
        }

        /// <summary>
        /// Comes from the album definition's exchange flag. It controls whether the duplicates
        /// button and trade controls are shown.
        /// </summary>
        private bool IsTradeAvailableForThisAlbum
        {
            get
            {
                if (_albumViewModel == null)
                {
                    return false;
                }

                return _albumViewModel.Definition.IsExchangeEnabled;
            }
        }

        /// <summary>
        /// Help is offered only while the open album is active.
        /// </summary>
        private bool IsHelpAvailableForThisAlbum
        {
            get
            {
                if (_albumViewModel == null)
                {
                    return false;
                }
                return _albumViewModel.IsActive;
            }
        }

        #region ButtonActions
        /// <summary>
        /// Removes a special (duplicates or tutorial) page that was pushed on top of the book. The
        /// lock set here is not cleared in this method. It is released later by the flip handlers,
        /// for example HandleOnBookPaperFlipped outside FTUE or HandleOnPageFlipCanceled.
        /// </summary>
        private void HandleBackOnePage()
        {
            if (_interactionLocked)
            {
                return;
            }

            LockUnlockBookInteractivity(true);
            // Leaving the duplicates page refreshes the tab counter, because a trade may have
            // changed the tradable stars.
            if (MediatedView.IsOnDuplicatesPage)
            {
                MediatedView.RemoveLastSpecialPage();
                MediatedView.SetDuplicatesCounter(GetCountForTradeIndicatorForThisAlbum);
                MediatedView.LockUnLockAlbumDuplicatesPageButtons(true);
            }
            else if (MediatedView.IsOnTutorialPage)
            {
                MediatedView.RemoveLastSpecialPage();
            }
        }

        /// <summary>
        /// Pushes the duplicates page and locks the duplicates tab so the same page cannot be added
        /// twice while it is showing.
        /// </summary>
        private void HandleShowDuplicates()
        {
            if (_interactionLocked)
            {
                return;
            }

            MediatedView.AddAndShowDuplicatesPage();
            MediatedView.LockUnLockAlbumPageTabButtons(lockDuplicate: true);
            LockUnlockBookInteractivity(true);
        }

        /// <summary>
        /// Counts the tutorial open for close analytics. In FTUE mode it also advances the tutorial
        /// queue by one phase.
        /// </summary>
        private void HandleShowTutorial()
        {
            if (_interactionLocked)
            {
                return;
            }
            _eventCounters.Tutorial++;
            if (StickerBookService.IsFTUE)
            {
                InvokeFTUEPhase();
            }
            // Cleared here and set true by HandleShowDuplicatesTutorial. This is the only
            // difference between the two ways of opening the tutorial page.
            StickerBookService.TutorialStartsOnDuplicates = false;
            MediatedView.AddAndShowTutorialPage();
            MediatedView.LockUnLockAlbumPageTabButtons(lockDuplicate: true);
            LockUnlockBookInteractivity(true);
        }

        private void HandleShowDuplicatesTutorial()
        {
            if (_interactionLocked)
            {
                return;
            }

            StickerBookService.TutorialStartsOnDuplicates = true;
            MediatedView.AddAndShowTutorialPage();
            MediatedView.LockUnLockAlbumPageTabButtons(lockDuplicate: true);
            LockUnlockBookInteractivity(true);
        }

        /// <summary>
        /// Updates the index header once per album timer tick, but only for albums whose header is
        /// in CountDown mode. Remaining time is truncated to whole seconds: 1.9 s still shows a
        /// countdown, while 0.5 s becomes 0 and blanks the text.
        /// </summary>
        private void HandleAlbumTimeTick()
        {
            StickerAlbumHeaderView headerView = MediatedView.GetIndexPageHeaderView();
            if (_albumViewModel == null || headerView == null || _albumViewModel.Definition.HeaderTimeVisibilityType != HeaderTimeVisibilityType.CountDown)
            {
                return;
            }

            int timeToEndInSeconds = (int)StickerBookService.TimeToEndActiveAlbum.TotalSeconds;

            string timerString = timeToEndInSeconds > 0
                ? string.Format(ALBUM_TIMER_COUNTDOWN_TITLE_FORMAT, StringFormattingUtils.DaysFromSecondsToDisplayFormat(timeToEndInSeconds))
                : string.Empty;

            headerView.SetAlbumTimeText(timerString);
        }

        /// <summary>
        /// Fills the index header once, right after the page is built. CountDown shows the
        /// remaining time. Date shows an end date worded for an open or closed album. Hidden writes
        /// an empty string, which clears any text left from an earlier album.
        /// </summary>
        private void InitAlbumTimeDisplay()
        {
            StickerAlbumHeaderView headerView = MediatedView.GetIndexPageHeaderView();
            if (_albumViewModel == null || headerView == null)
            {
                return;
            }

            string timerString = string.Empty;
            switch (_albumViewModel.Definition.HeaderTimeVisibilityType)
            {
                case HeaderTimeVisibilityType.CountDown:
                    // Uses the same rule as HandleAlbumTimeTick, so the header is filled
                    // immediately instead of waiting for the first tick.
                    int timeToEndInSeconds = (int)StickerBookService.TimeToEndActiveAlbum.TotalSeconds;
                    timerString = timeToEndInSeconds > 0
                        ? string.Format(ALBUM_TIMER_COUNTDOWN_TITLE_FORMAT, StringFormattingUtils.DaysFromSecondsToDisplayFormat((int)StickerBookService.TimeToEndActiveAlbum.TotalSeconds))
                        : string.Empty;
                    break;
                case HeaderTimeVisibilityType.Date:
                    //localized, end does not  have TimeZone info
                    var endTime = DateTime.Now + StickerBookService.TimeToEndActiveAlbum;
                    var endDateString = endTime.ToString(ALBUM_TIMER_DATE_FORMAT);
                    string endTimeTitleFormat = _albumViewModel.Definition.State == StickerAlbumStateType.Closed ? ALBUM_TIMER_DATE_CLOSED_TITLE_FORMAT : ALBUM_TIMER_DATE_OPEN_TITLE_FORMAT;
                    var sweetDayDateElement = endTime.Day;
                    // Replaces the literal {0} left by ToString with the suffix for the end day
                    // number.
                    endDateString = string.Format(endDateString, sweetDayDateElement.OrdinalNumberSuffix());
                    timerString = string.Format(endTimeTitleFormat, endDateString);
                    break;
                case HeaderTimeVisibilityType.Hidden:
                    break;
            }

            headerView.SetAlbumTimeText(timerString);
        }

        /// <summary>
        /// The close button always leaves album selection altogether (forceCloseAll), even when
        /// several albums are visible.
        /// </summary>
        private void HandleCloseAlbum()
        {
            if (_interactionLocked)
            {
                return;
            }

            ReturnToAlbumSelection(StickerBookCloseAlbumTriggerType.CloseButton, true);
        }

        #endregion

        /// <summary>
        /// Despite the ForceClose trigger, forceCloseAll stays false. With more than one visible
        /// album this reopens the inventory panel.
        /// </summary>
        private void OnCloseRequested()
        {
            ReturnToAlbumSelection(StickerBookCloseAlbumTriggerType.ForceClose);
        }

        /// <summary>
        /// Ignores a missing context or an empty album id. Otherwise it sends the open event, marks
        /// the album as viewed, starts fresh counters, registers back (outside FTUE), and resolves
        /// the album model. It then loads the book assets.
        /// </summary>
        private void OnOpenRequested(StickerBookOpenAlbumContext openAlbumContext)
        {
            if (openAlbumContext == null || openAlbumContext.AlbumId.IsNullOrEmpty())
            {
                return;
            }
            SendOpenAlbumAnalyticsEvent(openAlbumContext);

            StickerBookUpdater.MarkCurrentlyViewedAlbum(openAlbumContext.AlbumId);
            _eventCounters = new StickerBookEventCounters();
            _eventCounters.AlbumSessionStartTime = DateTime.UtcNow;
            _eventCounters.OpenedAlbumId = openAlbumContext.AlbumId;
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

            if (!StickerBookService.IsFTUE)
            {
                // In FTUE mode the back button is not registered until the last tutorial phase, so
                // the tutorial cannot be left with back.
                BackManager.RegisterBack(MediatedView, () => OnBackButtonClicked());
                _backRegistered = true;
            }
            _albumViewModel = StickerBookModel.Map.GetAlbumById(openAlbumContext.AlbumId);

            StickerBookAssetProvider.GetAlbumBookAssets(openAlbumContext.AlbumId)
                .Then((asset) =>
                {
                    MediatedView.SetAlbumVisuals(asset);
                })
                .Finally(() =>
                {
                    gameObject.SafeSetActive(true);
                    MediatedView.SetDuplicatesCounter(GetCountForTradeIndicatorForThisAlbum);

                    SetupBanner();
                    SetupAlbumIndexPage();
                    // The book stays locked through the open animation. OnEnterAlbum or the first
                    // FTUE phase releases it.
                    LockUnlockBookInteractivity(true);
                    // A freshly opened album starts on the index page, paper 0.
                    _workAroundPreviousIndex = 0;

                    // FTUE case where the duplicate button is still locked but the
                    // mediated view has to know.
                    MediatedView.ShowHideDuplicateButton(IsTradeAvailableForThisAlbum);

                    // In case of the ftue, we do not want the control back to happen
                    // until the tutorial has finished.
                    if (StickerBookService.IsFTUE)
                    {
                        // In FTUE mode paging stays off after the book opens, and control goes to
                        // the first tutorial phase instead of OnEnterAlbum.
                        MediatedView.OpenAlbum().Then(() =>
                        {
                            _bookIsOpen = true;
                            MediatedView.EnablePagingInteraction(false);
                            InvokeFTUEPhase();
                        });
                    }
                    else
                    {
                        MediatedView.OpenAlbum()
                        .Then(OnEnterAlbum);
                    }
                    // The open sound is delayed by 0.75 seconds.
                    DelayedDispatcher.Dispatch(() => { SFXManager.Play("StickerBookOpenAlbum"); }, 0.75f);
                });
        }

        /// <summary>
        /// Uses the same test as the duplicates counter: trading is available for the album and not
        /// locked.
        /// </summary>
        private void SendOpenAlbumAnalyticsEvent(StickerBookOpenAlbumContext openAlbumContext)
        {
            var openAlbumEvent = new BKAnalyticsAlbumOpenEvent
            {
                TriggeredBy = openAlbumContext.TriggeredBy.ToString(),
                AlbumID = openAlbumContext.AlbumId,
                TradeModeActive = StickerBookDuplicatesModel.IsTradeAvailable(openAlbumContext.AlbumId) && !StickerBookService.IsTradingLocked,
            };
            BKAnalyticsManager.SendSessionEvent(openAlbumEvent);
        }

        /// <summary>
        /// Counts how many of the mini-game's gifts match the type of its first prize. For gifts
        /// [Coins, Gems, Coins] and a Coins prize the count is 2. Prizes must contain at least one
        /// entry. The prize amount is cast to int for the event.
        /// </summary>
        private void SendLuckyStickerAnalyticsEvent(string stickerId, StickerMiniGame miniGame)
        {
            var luckyStickerAmount = 0;
            var type = miniGame.Prizes[0].Type;
            foreach (var gift in miniGame.Gifts)
            {
                if (gift == miniGame.Prizes[0].Type)
                {
                    luckyStickerAmount++;
                }
            }
            var rewardGainedEvent = new BKAnalyticsLuckyStickerEvent(luckyStickerAmount, stickerId, type.ToString(), (int)miniGame.Prizes[0].Amount);
            BKAnalyticsManager.SendLuckyStickerEvent(rewardGainedEvent);
        }

        /// <summary>
        /// Hides any banner from the previous album and resets _bannerSetup, then starts loading
        /// the new sprite. No banner is set up when the footer button or its image URL is missing.
        /// </summary>
        private void SetupBanner()
        {
            MediatedView.BannerController.Hide(false);
            _bannerSetup = false;
            StickerBookBanner banner = _albumViewModel.Definition.FooterButton;
            if ((_albumViewModel == null) || (banner == null) || banner.ImageUrl.IsNullOrEmpty())
            {
                return;
            }

            ImageProvider.GetImageSprite(_albumViewModel.Definition.FooterButton.ImageUrl)
                .Then(InitializeBanner);
        }

        /// <summary>
        /// Runs when the sprite arrives. The banner is shown immediately only if the book is open
        /// on the index page. Otherwise _bannerSetup lets OnEnterAlbum or HandleBottomPanels show
        /// it later.
        /// </summary>
        private void InitializeBanner(Sprite bannerSprite)
        {
            MediatedView.BannerController.SetupBanner(bannerSprite,
                _albumViewModel.Definition.FooterButton.ButtonAction);
            _bannerSetup = true;
            if (MediatedView.CurrentPaperIndex == 0 && _bookIsOpen)
            {
                MediatedView.BannerController.Show();
            }
        }

        /// <summary>
        /// Closes everything, including album selection, before navigating to the banner's
        /// destination.
        /// </summary>
        private void OnBannerClicked(NavigationActionType navigationAction)
        {
            CloseAllImmediately(StickerBookCloseAlbumTriggerType.CrmBanner);
            NavigationService.Navigate(navigationAction, NavigationSourceType.CrmBanner);
        }

        /// <summary>
        /// Asks for confirmation when selected stars would go unused or stars would be lost. With
        /// 12 stars selected and 10 used, starsLeft is 2 and the popup opens. With all stars used
        /// and none lost, the trade runs immediately.
        /// </summary>
        private void OnTradeButtonClicked()
        {
            if (_interactionLocked)
            {
                return;
            }

            int starsLeft = StickerBookDuplicatesModel.TotalSelectedStars -
                StickerBookDuplicatesModel.GetCurrentConversionResult().TotalUsedStars;

            int stickersTradeLeft = StickerBookDuplicatesModel.GetCurrentConversionResult().LostStars;

            bool showConfirmPopup = starsLeft > 0 || stickersTradeLeft > 0;

            if (showConfirmPopup)
            {
                var stickerBookConfirmTradeContext = new ConfirmPopupContext();
                // ExchangeDuplicates runs only if the popup resolves the promise with true.
                // Declining leaves the selection unchanged.
                stickerBookConfirmTradeContext.ConfirmPromise.Then((bool didConfirm) =>
                {
                    if (didConfirm)
                    {
                        ExchangeDuplicates();
                    }
                });

                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.StickerBookConfirmTrade, stickerBookConfirmTradeContext, BoardKings.GUI.Popup.PopupPriorityType.Critical));
            }
            else
            {
                ExchangeDuplicates();
            }
        }

        /// <summary>
        /// Claims the prize from the server. On response it sends analytics, drops the first queued
        /// mini-game from the sticker, appends cop positions and adds gained resources. If the
        /// sticker can no longer be found, the response is ignored.
        /// </summary>
        private void OnMiniGameFinished(string stickerId, GiftingValuablesType giftType)
        {
            StickerBookService.StickerBookClaimMiniGamePrize(stickerId, giftType).Then((ServerResponseCollectiblesClaimPrize response) =>
            {
                StickerViewModel stickerModel = StickerBookModel.Map.GetStickerById(stickerId);

                if (stickerModel != null)
                {
                    // Sent before the first StickerMiniGames entry is removed.
                    SendLuckyStickerAnalyticsEvent(stickerModel.Definition.StickerId, stickerModel.Definition.LuckyStickerMinigame);

                    stickerModel.Definition.StickerMiniGames.RemoveAt(0);
                    if (StickerBookModel.CopsPositions == null)
                    {
                        // Created on first use so AddRange always has a list to append to.
                        StickerBookModel.CopsPositions = new List<byte>();
                    }
                    if (!response.CopsPositions.IsNullOrEmpty())
                    {
                        StickerBookModel.CopsPositions.AddRange(response.CopsPositions);
                    }
                    if (!response.GainedResources.IsZero)
                    {
                        // Visual updates are locked before the resource model changes, and the
                        // gain is also added to the album's GainedResource total.
                        this.ResourcesModel.LockVisualUpdate = true;
                        StickerBookModel.GainedResource += response.GainedResources;
                        this.ResourcesModel.UpdateResourceModel(response.GainedResources);
                    }
                }
            });
        }

        /// <summary>
        /// SetupStickerSetPage locks interaction and disables the scroller. The two calls at the
        /// end undo that synchronously. Meanwhile the set lists and the duplicates counter refresh
        /// once the mini-game assets load.
        /// </summary>
        private void OnGetReward()
        {
            EventService.PublishEvent(Types.BKEventType.StickerPackWhenClaimedPrizeForLuckyStickerMinigame);

            SetupStickerSetPage(MediatedView.CurrentPaperIndex);
            StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(_albumViewModel.Definition.AlbumId).Then(
                (LuckyStickerMiniGameAssets minigameAssets) =>
            {
                MediatedView.StickerSetSelectionScroller.RefreshSets(_albumViewModel, minigameAssets);
                StopAmbient();
                MediatedView.SetDuplicatesCounter(GetCountForTradeIndicatorForThisAlbum);
                return Promise.Resolved();
            });

            MediatedView.StickerSetSelectionScroller.EnableDisableScroller(true);
            LockUnlockBookInteractivity(false);
        }

        /// <summary>
        /// The tradable-sticker total and selected stars are captured before the exchange request,
        /// because the exchange changes them. Tradable counts 2, 0 and 3 give 5 stickers. On
        /// failure the result is reported as null with zero amounts, so the lock is still released
        /// and no trade is counted.
        /// </summary>
        private void ExchangeDuplicates()
        {
            LockUnlockBookInteractivity(true);
            EnableDisableTradeButton(false);

            var selectedStickersAmount = StickerBookModel.Map.GetStickersOfAlbumId(StickerBookDuplicatesModel.AlbumId).Where(sticker => sticker.TradableCount > 0).Sum(sticker => sticker.TradableCount);
            var selectedStarsAmount = StickerBookDuplicatesModel.TotalSelectedStars;
            StickerBookUpdater.ExchangeSelectedDuplicates()
                .Then((StickersTradeResult result) =>
                {
                    HandleTradeResult(result, selectedStarsAmount, selectedStickersAmount);
                })
                .Catch((Exception ex) =>
                {
                    HandleTradeResult(null, 0, 0);
                });
        }

        /// <summary>
        /// If the user has left the duplicates page, the book simply unlocks. Otherwise the result
        /// goes out with a promise. The book stays locked, and the trade button stays as it was,
        /// until a listener settles that promise.
        /// </summary>
        private void HandleTradeResult(StickersTradeResult result, int starsTraded, int stickersTraded)
        {
            if (!MediatedView.IsOnDuplicatesPage)
            {
                LockUnlockBookInteractivity(false);
                return;
            }

            var tradeAnimationFinished = new Promise();

            tradeAnimationFinished.Finally(() =>
            {
                LockUnlockBookInteractivity(false);
                UpdateTradeButtonState();
            });

            var tradeResultContext = new StickerBookTradeResultContext()
            {
                TradeAnimationPromise = tradeAnimationFinished,
                StickersTradeResult = result
            };
            UpdateEventCountersForTrade(result, starsTraded, stickersTraded);
            StickerBookStickersTradeResultSignal.Dispatch(tradeResultContext);
        }

        /// <summary>
        /// A null result (a failed exchange) records nothing. All three prize keys are created
        /// first so the += lines always find an entry. Energy is recorded as Rolls, PremiumCurrency
        /// as Gems and Keys as Coins.
        /// </summary>
        private void UpdateEventCountersForTrade(StickersTradeResult result, int starsTraded, int stickersTraded)
        {
            if (result != null)
            {
                _eventCounters.DidTrade = true;
                if (!_eventCounters.TradeTypeAmount.ContainsKey(StickerBookPrizesType.Rolls))
                {
                    _eventCounters.TradeTypeAmount[StickerBookPrizesType.Rolls] = 0;
                }
                if (!_eventCounters.TradeTypeAmount.ContainsKey(StickerBookPrizesType.Gems))
                {
                    _eventCounters.TradeTypeAmount[StickerBookPrizesType.Gems] = 0;
                }
                if (!_eventCounters.TradeTypeAmount.ContainsKey(StickerBookPrizesType.Coins))
                {
                    _eventCounters.TradeTypeAmount[StickerBookPrizesType.Coins] = 0;
                }
                _eventCounters.TradeTypeAmount[StickerBookPrizesType.Rolls] += result.Resource.Energy;
                _eventCounters.TradeTypeAmount[StickerBookPrizesType.Gems] += result.Resource.PremiumCurrency;
                _eventCounters.TradeTypeAmount[StickerBookPrizesType.Coins] += result.Resource.Keys;
                _eventCounters.StarsTraded += starsTraded;
                _eventCounters.StickersTraded += stickersTraded;
                BKAnalyticsManager.SessionStatistics.AddToTradeAmountOfSession(result.Resource);
            }
        }

        #endregion

        #region OnEnter, OnExit
        /// <summary>
        /// Paper 0 is the album index page. If any of its three views is missing, an error is
        /// logged and the page, header and scroller are left unset.
        /// </summary>
        private void SetupAlbumIndexPage()
        {
            StickerAlbumSetSelectionView indexSetSelectionView = MediatedView.GetIndexPageSetSelectionView();
            StickerAlbumHeaderView headerView = MediatedView.GetIndexPageHeaderView();
            var navigationView = MediatedView.GetStickerSetNavigationForPaper(0);

            if ((indexSetSelectionView == null) || (headerView == null) || (navigationView == null))
            {
                BkLoggingService.Log(ALBUM_INIT_ERROR, LogLevelType.Error);
                return;
            }

            indexSetSelectionView.Initialize((string setId) => HandleAlbumSetSelected(setId));
            // The returned object becomes the first FTUE highlight target. The callback clears the
            // highlight, hides the scroller, locks the book and paging, and moves to the next
            // tutorial phase after 1.2 seconds.
            _phase1GameObject = indexSetSelectionView.BuildAlbumSets(_albumViewModel, StickerBookAssetProvider, StickerBookService.IsFTUE, () =>
            {
                HighlightBackgroundSignal.Dispatch(null);
                MediatedView.StickerSetSelectionScroller.HideScroller(true);
                LockUnlockBookInteractivity(true);
                MediatedView.EnablePagingInteraction(false);
                new DelayedDispatcher().Dispatch(() => InvokeFTUEPhase(), 1.2F);
            });

            if (StickerBookService.IsFTUE)
            {
                FTUEAction = () =>
                {
                    indexSetSelectionView.OnSetClickFTUEAction.SafeInvoke();
                };
            }

            headerView.Initialize(_albumViewModel, StickerBookAssetProvider);

            InitAlbumTimeDisplay();

            // On the index page there is no back arrow, and forward appears only if the album has
            // at least one set.
            navigationView.ShowHideButtons(false, _albumViewModel.Sets.Count > 0);

            MediatedView.StickerSetSelectionScroller.Initialize(_albumViewModel, DelayedDispatcher, StickerBookAssetProvider);
            // Removing before adding keeps repeated opens from stacking duplicate handlers.
            // CloseAlbum removes them again.
            MediatedView.StickerSetSelectionScroller.OnSetSelected -= new Action<int>(HandleBookPaperSelection);
            MediatedView.StickerSetSelectionScroller.OnSetSelected += new Action<int>(HandleBookPaperSelection);
            MediatedView.StickerSetSelectionScroller.OnSetDragged -= new Action(HandleBookLowBarDragged);
            MediatedView.StickerSetSelectionScroller.OnSetDragged += new Action(HandleBookLowBarDragged);
        }

        private void HandleBookLowBarDragged()
        {
            SFXManager.Play("StickerBookLowBarSwipe");
        }

        /// <summary>
        /// Paper 0 is the index and paper n shows set n-1. Flipping right first adds any missing
        /// papers. From paper 2 to 5 with 4 papers, missingPages is 5-4+1 = 2, then the book flips
        /// right 3. From 3 to 1 it flips left 2. Paging is re-enabled when the flip completes.
        /// </summary>
        private void HandleBookPaperSelection(int paperIndex)
        {
            if (paperIndex < 0 || _interactionLocked)
            {
                return;
            }

            if (paperIndex > 0 && paperIndex - 1 < _albumViewModel.Sets.Count)
            {
                // Set opens are counted before the same-page check, so selecting the paper already
                // shown still counts.
                _eventCounters.SetOpen++;

                StickerSetViewModel setViewModel = _albumViewModel.Sets.GetElementAt(paperIndex - 1);
                if (setViewModel != null && setViewModel.HasNew)
                {
                    _eventCounters.SetOpenNew++;
                }
            }

            int currentIndex = MediatedView.CurrentPaperIndex;
            int diff = paperIndex - currentIndex;
            if (diff == 0)
            {
                return;
            }
            MediatedView.EnablePagingInteraction(false);
            if (diff > 0)
            {
                int missingPages = paperIndex - MediatedView.PapersCount + 1;

                HandleMissingPages(missingPages);

                MediatedView.BookFlipper.FlipRightPage(diff, delegate { MediatedView.EnablePagingInteraction(true); });
            }
            else
            {
                MediatedView.BookFlipper.FlipLeftPage(-diff, delegate { MediatedView.EnablePagingInteraction(true); });
            }
        }

        /// <summary>
        /// Back first removes a duplicates or tutorial page. Only on a normal page does it close
        /// the album, and without forcing full exit.
        /// </summary>
        private void OnBackButtonClicked()
        {
            if (_interactionLocked)
            {
                return;
            }

            if (MediatedView.IsOnDuplicatesPage || MediatedView.IsOnTutorialPage)
            {
                HandleBackOnePage();
                return;
            }

            ReturnToAlbumSelection(StickerBookCloseAlbumTriggerType.BackButton);
        }

        /// <summary>
        /// Runs after the open animation outside FTUE. It unlocks the book and shows the common and
        /// top buttons. Then it lights the current page's banner particles and shows the footer
        /// banner if it has loaded.
        /// </summary>
        private void OnEnterAlbum()
        {
            _bookIsOpen = true;
            MediatedView.EnablePagingInteraction(true);
            LockUnlockBookInteractivity(false);
            if (MediatedView.CurrentPaperIndex == 0 || !StickerBookService.IsFTUE)
            {
                MediatedView.ShowHideCommonButtons(showHideTrade: IsTradeAvailableForThisAlbum, showHideHelp: IsHelpAvailableForThisAlbum, shouldAnimate: true);
                MediatedView.ShowHideTopButtons(new AlbumButtonState(), new AlbumButtonState(), new AlbumButtonState(true));
            }
            HandleBanners(MediatedView.CurrentPaperIndex, MediatedView.CurrentPaperIndex);

            if (!_bannerSetup)
            {
                return;
            }
            MediatedView.BannerController.Show();
        }

        private void CloseAllImmediately(StickerBookCloseAlbumTriggerType closeTrigger)
        {
            ReturnToAlbumSelection(closeTrigger, true);
        }

        /// <summary>
        /// Marks the current set page as viewed before closing so its new badge clears. With only
        /// one visible album, or when forced, album selection closes and the sticker bundles are
        /// unloaded. Otherwise the inventory panel reopens.
        /// </summary>
        private void ReturnToAlbumSelection(StickerBookCloseAlbumTriggerType closeTrigger, bool forceCloseAll = false)
        {
            HandleRefreshNewState(MediatedView.CurrentPaperIndex);
            CloseAlbum(closeTrigger);
            if (StickerBookModel.Map.VisibleAlbumsCount == 1 || forceCloseAll)
            {
                StickerAlbumSelectionClosed.Dispatch(true);
                StickerBookAssetProvider.UnloadStickerBundles();
            }
            else
            {
                OpenUIPanelSignal.Dispatch(UIPanelType.StickerInventoryUI, null);
            }
            StopAmbient();
        }
        #endregion

        #region Actions

        /// <summary>
        /// Analytics are sent first, while the counters and album state are still intact. The rest
        /// tears down the book, scroller, banner and back handler, then deactivates the object and
        /// reports the panel closed.
        /// </summary>
        private void CloseAlbum(StickerBookCloseAlbumTriggerType closeTrigger)
        {
            SendCloseAlbumAnalyticsEvent(closeTrigger);
            _bookIsOpen = false;
            StickerBookUpdater.MarkCurrentlyViewedAlbum(null);
            MediatedView.EnablePagingInteraction(false);
            MediatedView.ClearBook();
            MediatedView.StickerSetSelectionScroller.OnSetSelected -= new Action<int>(HandleBookPaperSelection);
            MediatedView.StickerSetSelectionScroller.OnSetDragged -= new Action(HandleBookLowBarDragged);
            if (_backRegistered)
            {
                BackManager.UnregisterBack(MediatedView);
                _backRegistered = false;
            }
            _scrollShowing = false;
            MediatedView.StickerSetSelectionScroller.HideScroller();
            MediatedView.StickerSetSelectionScroller.CleanUp();
            MediatedView.BannerController.Hide();
            gameObject.SetActive(false);
            UIPanelClosedSignal.Dispatch(UIPanelType.StickerAlbumUI);
            BKEventService.PublishEvent(BoardKings.Types.BKEventType.StickerAlbumExit);
        }

        /// <summary>
        /// Session duration is the whole seconds since the open. Trade amounts are copied with
        /// string keys only when at least one trade was recorded.
        /// </summary>
        private void SendCloseAlbumAnalyticsEvent(StickerBookCloseAlbumTriggerType closeTrigger)
        {
            FillAnalyticsDataForCloseAlbum(_eventCounters.OpenedAlbumId);
            var closeAlbumEvent = new BKAnalyticsAlbumCloseEvent
            {
                Tutorial = _eventCounters.Tutorial,
                SetOpen = _eventCounters.SetOpen,
                SetOpenNew = _eventCounters.SetOpenNew,
                SetUniqueStickers = _eventCounters.SetUniqueStickers,
                StickersZoomin = _eventCounters.StickersZoomin,
                TradeModeActive = StickerBookDuplicatesModel.IsTradeAvailable(StickerBookService.ActiveAlbumId) && !StickerBookService.IsTradingLocked,
                DidTrade = _eventCounters.DidTrade,
                StarsDuplicateAvailable = _eventCounters.StarsDuplicateAvailable,
                StarsTraded = _eventCounters.StarsTraded,
                StickersTraded = _eventCounters.StickersTraded,
                AlbumSessionDuration = (int)(DateTime.UtcNow - _eventCounters.AlbumSessionStartTime).TotalSeconds,
                TriggeredBy = closeTrigger.ToString(),
                StickerIdAmount = _eventCounters.StickerIdAmount,
                AlbumID = _eventCounters.OpenedAlbumId,
            };
            if (_eventCounters.TradeTypeAmount != null && !_eventCounters.TradeTypeAmount.Keys.IsNullOrEmpty())
            {
                closeAlbumEvent.TradeTypeAmount = new Dictionary<string, long>();
                foreach (var prizeType in _eventCounters.TradeTypeAmount.Keys)
                {
                    closeAlbumEvent.TradeTypeAmount[prizeType.ToString()] = _eventCounters.TradeTypeAmount[prizeType];
                }
            }
            BKAnalyticsManager.SendSessionEvent(closeAlbumEvent);
        }

        /// <summary>
        /// For each set, counts owned stickers and records their amounts. Spare copies are weighted
        /// by rarity level: owned-1 without mini-games, otherwise owned minus the mini-game count.
        /// At level 3 with 4 owned that adds 9; with 2 mini-games it adds 6.
        /// </summary>
        private void FillAnalyticsDataForCloseAlbum(string albumId)
        {
            StickerAlbumViewModel albumModel = StickerBookModel.Map.GetAlbumById(albumId);

            foreach (StickerSetDefinition setDefinition in albumModel.Definition.Sets)
            {
                if (setDefinition == null || setDefinition.Stickers.IsNullOrEmpty())
                {
                    continue;
                }

                int uniqueStickers = 0;
                foreach (StickerDefinition definition in setDefinition.Stickers)
                {
                    if (definition == null || definition.AmountOwned == 0 || definition.StickerId.IsNullOrEmpty())
                    {
                        continue;
                    }

                    uniqueStickers++;
                    _eventCounters.StickerIdAmount[definition.StickerId] = definition.AmountOwned;
                    _eventCounters.StarsDuplicateAvailable += definition.Rarity.ToLevel() * (definition.StickerMiniGames.IsNullOrEmpty() ? definition.AmountOwned - 1 : definition.AmountOwned - definition.StickerMiniGames.Count);
                }

                _eventCounters.SetUniqueStickers[setDefinition.SetId] = uniqueStickers;
            }
        }

        /// <summary>
        /// Runs when a flip settles. Outside FTUE it unlocks the book. It updates the bottom
        /// panels, clears the new state of the paper just left, and moves banner particles from it
        /// to the new one before recording the new index.
        /// </summary>
        private void HandleOnBookPaperFlipped(int newPaperIndex, int previousPaperIndex)
        {
            if (!StickerBookService.IsFTUE)
            {
                LockUnlockBookInteractivity(false);
            }
            MediatedView.StickerSetSelectionScroller.EnableDisableScroller(true);
            HandleBottomPanels(newPaperIndex);
            HandleRefreshNewState(_workAroundPreviousIndex);
            HandleBanners(newPaperIndex, _workAroundPreviousIndex);
            _workAroundPreviousIndex = newPaperIndex;

            // We ignore page flips to left or missing pages
            if (newPaperIndex <= previousPaperIndex)
            {
                return;
            }

            // On the last paper, the book gets one more paper while sets remain; otherwise this
            // paper is marked last. With 3 sets, landing on paper 2 adds paper 3, and landing on
            // paper 3 marks it last.
            int actualSetSize = _albumViewModel.Sets.Count;

            if (MediatedView.IsOnLastPaper)
            {
                if (actualSetSize > newPaperIndex)
                {
                    MediatedView.AddPaper();
                }
                else
                {
                    MediatedView.SetLastBookPaper(newPaperIndex);
                }
            }

            // Paging stays off on the duplicates and tutorial pages.
            MediatedView.EnablePagingInteraction(!MediatedView.IsOnDuplicatesPage && !MediatedView.IsOnTutorialPage);
        }

        /// <summary>
        /// The page-turn sound plays at half volume for every flip.
        /// </summary>
        private void HandleOnBookPaperFlipping()
        {
            SFXManager.Play("StickerBookTurningPage", volumeScale: 0.5f);
        }

        /// <summary>
        /// Acts only on a set paper: index above 0, below PapersCount and no greater than the set
        /// count. It marks that set as viewed, then refreshes the index and scroller set lists once
        /// the mini-game assets load.
        /// </summary>
        private void HandleRefreshNewState(int pageViewed)
        {
            if (pageViewed <= 0 || pageViewed >= MediatedView.PapersCount || pageViewed > _albumViewModel.Sets.Count)
            {
                return;
            }
            StickerSetViewModel setViewModel = _albumViewModel.Sets.GetElementAt(pageViewed - 1);
            StickerBookUpdater.MarkSetAsViewedInAlbum(setViewModel.Definition.SetId);
            StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(_albumViewModel.Definition.AlbumId).Then(
                (LuckyStickerMiniGameAssets minigameAssets) =>
            {
                MediatedView.GetIndexPageSetSelectionView().RefreshSets(_albumViewModel, minigameAssets);
                MediatedView.StickerSetSelectionScroller.RefreshSets(_albumViewModel, minigameAssets);
                return Promise.Resolved();
            });
        }

        /// <summary>
        /// A cancelled flip leaves the user on the paper they were already viewing. The lock and
        /// scroller are released, and that paper's banner particles, turned off when the drag
        /// started, are turned back on.
        /// </summary>
        private void HandleOnPageFlipCanceled(int paperIndex)
        {
            LockUnlockBookInteractivity(false);

            // Work around the flip back and forth of the pages
            HandleOnBookStateChange(false, paperIndex);
            MediatedView.StickerSetSelectionScroller.EnableDisableScroller(true);
            HandleBanners(_workAroundPreviousIndex, _workAroundPreviousIndex);
        }

        /// <summary>
        /// Builds a set page only when a paper was added at index 1 or above. If a duplicates or
        /// tutorial page is showing instead, paging is disabled.
        /// </summary>
        private void HandleOnBookStateChange(bool wasPageAdded, int paperIndex)
        {
            // First page is not a sticker set page
            if (paperIndex <= 0 || !wasPageAdded)
            {
                return;
            }

            if (MediatedView.IsOnDuplicatesPage || MediatedView.IsOnTutorialPage)
            {
                MediatedView.EnablePagingInteraction(false);
                return;
            }
            SetupStickerSetPage(paperIndex);
        }

        /// <summary>
        /// Builds the set page on a paper and locks interaction. The flip handlers or OnGetReward
        /// release the lock. The forward arrow is hidden on the last set: with 5 sets, paper 5
        /// gives setIndex 4, and 4 &lt; 4 is false.
        /// </summary>
        private void SetupStickerSetPage(int paperIndex)
        {
            StickerSetDriver setDriver = MediatedView.GetStickerSetDriverForPaper(paperIndex);
            StickerSetNavigationView navigationView = MediatedView.GetStickerSetNavigationForPaper(paperIndex);
            StickerSetHeaderView headerView = MediatedView.GetStickerSetHeaderForPaper(paperIndex);

            if ((setDriver == null) || (navigationView == null) || (headerView == null))
            {
                return;
            }
            LockUnlockBookInteractivity(true);
            MediatedView.StickerSetSelectionScroller.EnableDisableScroller(false);

            int setIndex = paperIndex - 1;
            int actualSetSize = _albumViewModel.Sets.Count;
            StickerSetViewModel setModel = _albumViewModel.Sets.GetElementAt(setIndex);

            if (setModel == null)
            {
                return;
            }

            headerView.Initialize(setModel, _albumViewModel, StickerBookAssetProvider);

            // Every set page draws its sticker items from the one shared pool, and a tap is routed
            // to HandleStickerSelected.
            setDriver.Initialize(delegate (string stickerId, Vector3 position) { HandleStickerSelected(stickerId, position); }, _stickerInSetPool);

            setDriver.BuildSet(setModel, _albumViewModel, StickerBookAssetProvider);

            navigationView.ShowHideButtons(setIndex >= 0, (setIndex >= 0 && setIndex < actualSetSize - 1));
        }

        /// <summary>
        /// Selection changes matter only while the duplicates page is showing and the book is
        /// unlocked.
        /// </summary>
        private void HandleAlbumDuplicatesUpdated(string stickerId, int deltaSelection)
        {
            if (!MediatedView.IsOnDuplicatesPage || _interactionLocked)
            {
                return;
            }

            UpdateTradeButtonState();
        }

        /// <summary>
        /// Only owned stickers open a preview. The pagination text is one-based, so the first
        /// sticker of a 12-sticker set shows 1/12. All four asset loads start at once.
        /// </summary>
        private void HandleStickerSelected(string stickerId, Vector3 position)
        {
            if (_interactionLocked)
            {
                return;
            }
            StickerViewModel stickerModel = StickerBookModel.Map.GetStickerById(stickerId);
            if (stickerModel == null || !stickerModel.HasSticker)
            {
                return;
            }

            StickerSetViewModel setModel = StickerBookModel.Map.GetSetOfASticker(stickerModel);
            StickerAlbumViewModel albumModel = StickerBookModel.Map.GetAlbumOfASticker(stickerModel);

            string pagination = string.Format(COUNTER_FORMAT, stickerModel.Index + 1, setModel.Stickers.Count);

            StickerParallaxAssets stickerParallax = null;
            StickerStyle stickerStyle = null;
            StickerAlbumStickerAssets albumAssets = null;
            LuckyStickerMiniGameAssets miniGameAssets = null;
            IPromise stylePromise = StickerBookAssetProvider.GetAlbumStyleAssets(albumModel.Definition.AlbumId)
                .Then((StickerAlbumStyleAssets bundle) =>
                {
                    stickerStyle = bundle.Styles.GetProperStyle(stickerModel);
                    return Promise.Resolved();
                });

            IPromise prefabPromise = StickerBookAssetProvider.GetStickerParallax(stickerModel.Definition.StickerId)
                .Then((StickerParallaxAssets bundle) =>
                {
                    stickerParallax = bundle;
                    return Promise.Resolved();
                });

            IPromise relicAssetsPromise = StickerBookAssetProvider.GetAlbumStickerAssets(albumModel.Definition.AlbumId)
                .Then((StickerAlbumStickerAssets bundle) =>
                {
                    albumAssets = bundle;
                    return Promise.Resolved();
                });

            IPromise miniGameAssetsPromise = StickerBookAssetProvider.GetLuckyStickerMiniGameAssets(albumModel.Definition.AlbumId)
                .Then((LuckyStickerMiniGameAssets bundle) =>
                {
                    miniGameAssets = bundle;
                    return Promise.Resolved();
                });

            // A lucky sticker with a pending mini-game opens in the scratch controller, which
            // needs all four bundles. Any other sticker opens in the parallax view and needs only
            // the prefab and style.
            if (stickerModel.IsLuckySticker && stickerModel.HasLuckyStickerMiniGame)
            {
                Promise.All(prefabPromise, stylePromise, relicAssetsPromise, miniGameAssetsPromise).Then(() =>
                {
                    MediatedView.StickerScratchController.CreateSticker(position, stickerParallax, stickerStyle, pagination, stickerModel, albumAssets, miniGameAssets);
                    _eventCounters.StickersZoomin++;
                    // Any previous preview sound stops immediately before the new token is stored.
                    StopAmbient(false);
                    _stickerPreviewAudioToken = SFXManager.Play("StickerBookStickerPreview");
                }).Catch((Exception exception) =>
                {
                    Debug.LogError("Failed to get Sticker Asset bundle: " + exception);
                });
            }
            else
            {
                Promise.All(prefabPromise, stylePromise).Then(() =>
                {
                    MediatedView.StickerParallaxController.CreateSticker(position, stickerParallax, stickerStyle, pagination, stickerModel, delegate
                    {
                        // Callback given to the parallax controller; when invoked it fades out the
                        // preview sound.
                        StopAmbient();
                    });
                    _eventCounters.StickersZoomin++;
                    StopAmbient(false);
                    _stickerPreviewAudioToken = SFXManager.Play("StickerBookStickerPreview");
                }).Catch((Exception exception) =>
                {
                    Debug.LogError("Failed to get Sticker Asset bundle: " + exception);
                });
            }

            // Badges update right away and do not wait for the asset loads.
            UpdateBadges(stickerModel);

            StickerSetViewModel setViewModel = StickerBookModel.Map.GetSetOfASticker(stickerId);
            MediatedView.StickerSetSelectionScroller.RefreshBadge(setViewModel);
        }

        /// <summary>
        /// Fades the preview sound out over 0.75 seconds and then stops it, or stops it at once.
        /// The token is dropped either way, so later calls do nothing.
        /// </summary>
        private void StopAmbient(bool fadeout = true)
        {
            if (_stickerPreviewAudioToken != null)
            {
                if (!_stickerPreviewAudioToken.IsAlreadyStopped)
                {
                    if (fadeout)
                    {
                        _stickerPreviewAudioToken.VolumeControl.FadeOut(0.75f, _stickerPreviewAudioToken.Stop);
                    }
                    else
                    {
                        _stickerPreviewAudioToken.Stop();
                    }
                }

                _stickerPreviewAudioToken = null;
            }
        }

        /// <summary>
        /// Only new stickers need a badge update, applied through the driver of the paper currently
        /// shown.
        /// </summary>
        private void UpdateBadges(StickerViewModel stickerModel)
        {
            if (!stickerModel.IsNew)
            {
                return;
            }
            MediatedView.GetStickerSetDriverForPaper(MediatedView.CurrentPaperIndex).UpdateSticker(stickerModel);
        }

        private void HandleAlbumSetSelected(string setId)
        {
            if (_interactionLocked)
            {
                return;
            }

            // Set indexes are zero-based, but paper 0 is the index page. Set 0 therefore lives on
            // paper 1.
            int setPaperIndex = StickerBookModel.Map.GetSetById(setId).Index;

            // Since the album does not occupy a slot in this array, we have to work around
            // this slip in information.
            setPaperIndex++;

            HandleBookPaperSelection(setPaperIndex);
            // The scroller opens here only if hidden and outside FTUE.
            if (!MediatedView.StickerSetSelectionScroller.IsVisible && !StickerBookService.IsFTUE)
            {
                ShowScroller(setPaperIndex);
            }
        }

        /// <summary>
        /// Zero or negative counts mean enough papers already exist.
        /// </summary>
        private void HandleMissingPages(int missingPages)
        {
            if (missingPages < 1)
            {
                return;
            }

            MediatedView.AddPapers(missingPages);
        }

        /// <summary>
        /// On the same paper, only its particles are turned on. Otherwise the new paper's particles
        /// go on and the old ones go off, using the album header for paper 0. Moving from 2 to 0
        /// turns the index header on and paper 2's header off.
        /// </summary>
        private void HandleBanners(int newIndex, int previousIndex)
        {
            IBannerParticles previousBanner = MediatedView.GetStickerSetHeaderForPaper(previousIndex);
            IBannerParticles nextBanner = MediatedView.GetStickerSetHeaderForPaper(newIndex);
            IBannerParticles indexBanner = MediatedView.GetIndexPageHeaderView();

            if (newIndex == previousIndex)
            {
                ToggleBannerParticles(newIndex == 0 ? indexBanner : nextBanner);
                return;
            }

            if (newIndex == 0)
            {
                ToggleBannerParticles(indexBanner, previousBanner);
            }
            else if (previousIndex == 0)
            {
                ToggleBannerParticles(nextBanner, indexBanner);
            }
            else
            {
                ToggleBannerParticles(nextBanner, previousBanner);
            }
        }

        /// <summary>
        /// Either side may be null and is then skipped.
        /// </summary>
        private void ToggleBannerParticles(IBannerParticles turnOn = null, IBannerParticles turnOff = null)
        {
            if (turnOn != null)
            {
                turnOn.ToggleBannerParticles(true);
            }

            if (turnOff != null)
            {
                turnOff.ToggleBannerParticles(false);
            }
        }

        /// <summary>
        /// When a drag starts, particles on the current page are turned off. HandleBanners turns
        /// them back on after the flip completes or is cancelled.
        /// </summary>
        private void HandleStartDrag()
        {
            StickerSetHeaderView previousSet = MediatedView.GetStickerSetHeaderForPaper(MediatedView.CurrentPaperIndex);
            StickerAlbumHeaderView albumHeaderView = MediatedView.GetIndexPageHeaderView();

            if (MediatedView.CurrentPaperIndex == 0)
            {
                StickerAlbumHeaderView prevAlbum = albumHeaderView;
                ToggleBannerParticles(turnOff: prevAlbum);
                return;
            }

            StickerSetHeaderView prevSet = previousSet;
            ToggleBannerParticles(turnOff: prevSet);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// The bottom area holds the banner, the set scroller or the trade button. The index page
        /// gets the banner (if loaded), the duplicates page gets the trade button, and the tutorial
        /// page gets none. Set pages get the scroller, except in FTUE.
        /// </summary>
        private void HandleBottomPanels(int nextPaperIndex)
        {
            if (nextPaperIndex == 0)
            {
                MediatedView.StickerSetSelectionScroller.HideScroller(false).Then(() =>
                {
                    _scrollShowing = false;
                    if (_bannerSetup)
                    {
                        MediatedView.BannerController.Show();
                    }
                });

                if (MediatedView.TradeButtonView.IsVisible)
                {
                    MediatedView.TradeButtonView.Hide();
                }
                return;
            }

            if (MediatedView.IsOnDuplicatesPage)
            {
                if (MediatedView.StickerSetSelectionScroller.IsVisible)
                {
                    MediatedView.StickerSetSelectionScroller.HideScroller(false).Then(() =>
                    {
                        _scrollShowing = false;
                    });
                }
                else if (MediatedView.BannerController.IsVisible)
                {
                    MediatedView.BannerController.Hide(false);
                }

                var doEnableTrade = !StickerBookDuplicatesModel.GetCurrentConversionResult().IsInvalidResult && !StickerBookService.IsTradingLocked;
                MediatedView.TradeButtonView.Show(doEnableTrade);
                return;
            }

            if (MediatedView.IsOnTutorialPage)
            {
                if (MediatedView.StickerSetSelectionScroller.IsVisible)
                {
                    MediatedView.StickerSetSelectionScroller.HideScroller(false).Then(() =>
                    {
                        _scrollShowing = false;
                    });
                }
                else if (MediatedView.BannerController.IsVisible)
                {
                    MediatedView.BannerController.Hide(false);
                }
                else if (MediatedView.TradeButtonView.IsVisible)
                {
                    MediatedView.TradeButtonView.Hide();
                }
                return;
            }

            // FTUE case where we do not want to show the selection bar on the set yet.
            if (StickerBookService.IsFTUE)
            {
                return;
            }

            if (!MediatedView.StickerSetSelectionScroller.IsVisible)
            {
                ShowScroller(nextPaperIndex);
                return;
            }

            // When the scroller is already visible it just moves its selection to the new paper.
            MediatedView.StickerSetSelectionScroller.SelectSet(nextPaperIndex);
        }

        /// <summary>
        /// Hides the trade button, then hides any banner before showing the scroller. The show
        /// waits for the banner to finish hiding and is skipped if the album closed meanwhile.
        /// </summary>
        private void ShowScroller(int setIndex)
        {
            if (_scrollShowing)
            {
                return;
            }
            _scrollShowing = true;

            if (MediatedView.TradeButtonView.IsVisible)
            {
                MediatedView.TradeButtonView.Hide();
            }

            if (_bannerSetup)
            {
                MediatedView.BannerController.Hide(false).Then(() =>
                {
                    if (_bookIsOpen)
                    {
                        MediatedView.StickerSetSelectionScroller.ShowScroller(setIndex);
                    }
                });
                return;
            }
            MediatedView.StickerSetSelectionScroller.ShowScroller(setIndex);
        }

        #endregion

        #region FTUE

        /// <summary>
        /// Phase 1 highlights the index set object and enables paging. Phase 2 highlights the
        /// tutorial object and makes it pulse. Phase 3 clears the highlight, shows trade and help,
        /// marks FTUE complete and registers back. The delegates read _phase1GameObject and
        /// FTUEAction when they run, not when they are queued.
        /// </summary>
        private void SetupFTUEPhases()
        {
            _phase2GameObject = MediatedView.GetTutorialObject();
            _ftuePhases.Enqueue(delegate
            {
                HighlightBackgroundSignal.Dispatch(new SortingOrderContext(_phase1GameObject, true, true, 0, 1F, FTUEAction));
                LockUnlockBookInteractivity(false);
                MediatedView.EnablePagingInteraction(true);
                MediatedView.ShowHideTopButtons(new AlbumButtonState(), new AlbumButtonState(), new AlbumButtonState());
            });

            _ftuePhases.Enqueue(delegate
            {
                MediatedView.ShowHideTopButtons(new AlbumButtonState(), new AlbumButtonState(), new AlbumButtonState(true));
                MediatedView.ShowHideCommonButtons(showHideTrade: false, showHideHelp: IsHelpAvailableForThisAlbum, shouldAnimate: false);
                HighlightBackgroundSignal.Dispatch(new SortingOrderContext(_phase2GameObject, true, true, 0, 1F, () =>
                {
                    MediatedView.SetTutorialPulse(true);
                }));

                LockUnlockBookInteractivity(false);
                MediatedView.EnablePagingInteraction(true);
            });

            _ftuePhases.Enqueue(delegate
            {
                MediatedView.SetTutorialPulse(false);
                HighlightBackgroundSignal.Dispatch(null);
                MediatedView.ShowHideTopButtons(new AlbumButtonState(), new AlbumButtonState(true), new AlbumButtonState());
                MediatedView.ShowHideCommonButtons(showHideTrade: IsTradeAvailableForThisAlbum, showHideHelp: IsHelpAvailableForThisAlbum, shouldAnimate: true);
                StickerBookUpdater.CompletedFTUE();
                if (!_backRegistered)
                {
                    BackManager.RegisterBack(MediatedView, () => OnBackButtonClicked());
                    _backRegistered = true;
                }
            });
        }

        /// <summary>
        /// InvokeFTUEPhase is called after the album opens, from the index page's callback, and
        /// from HandleShowTutorial. Phases are never re-queued.
        /// </summary>
        private void InvokeFTUEPhase()
        {
            if (_ftuePhases.IsNullOrEmpty())
            {
                return;
            }
            _ftuePhases.Dequeue().SafeInvoke();
        }
        #endregion
    }
}
