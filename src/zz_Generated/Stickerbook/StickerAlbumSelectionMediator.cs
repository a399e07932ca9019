/*
 * Mediates the album selection screen. On init it resolves an optional album id into a forced
 * carousel index and builds the buttons. On open it resets and shows the carousel, starts asset
 * loading and a looping ambient sound, and then does one of two things. Normally it registers a
 * back handler. During the first-time flow it instead shows only the first active album, with
 * scrolling off and a delayed highlight. Picking an album and closing both hide the view and stop
 * the ambient. Only a close unloads sticker bundles and reports the selection as closed.
 */
using BoardKings.Audio;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Back;
using BoardKings.GUI;
using BoardKings.GUI.StickerBook.AnalyticsHelpers;
using BoardKings.Stickerbook.Signals;
using BoardKings.StickerSystem.Services;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.StickerSystem
{
    public class StickerAlbumSelectionMediator : BaseMediator<StickerAlbumSelectionView>
    {
        [Inject]
        public IBackManager BackManager { get; set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        [Inject]
        public IStickerBookAssetProvider StickerBookAssetProvider { get; private set; }

        [Inject]
        public IStickerBookModel StickerBookModel { get; set; }

        [Inject]
        public IStickerBookService StickerBookService { get; private set; }

        [Inject]
        public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }

        [Inject]
        public StickerAlbumSelectionClosedSignal StickerAlbumSelectionClosed { get; private set; }

        [Inject]
        public HighlightBackgroundSignal HighlightBackgroundSignal { get; private set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        private IAudioPlaybackToken _albumSelectionBackgroundSound;
        /// <summary>
        /// Index of the album to centre on when opening, or -1 to use the view's last active album;
        /// set by OnInitRequested.
        /// </summary>
        private int _forcedIndex = -1;
        /// <summary>
        /// Held per mediator so the first-time highlight it schedules can be cancelled by its
        /// token.
        /// </summary>
        private DelayedDispatcher _delayedDispatcher = new DelayedDispatcher();

        public override void OnRegister()
        {
            base.OnRegister();

            // Every listener added here is removed again in OnRemove.
            MediatedView.OnOpenSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseSignal.AddListener(OnCloseRequested);
            MediatedView.OnInitSignal.AddListener(OnInitRequested);
            MediatedView.OnAlbumSelected += HandleAlbumSelected;
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            MediatedView.OnOpenSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseSignal.RemoveListener(OnCloseRequested);
            MediatedView.OnInitSignal.RemoveListener(OnInitRequested);
            MediatedView.OnAlbumSelected -= HandleAlbumSelected;

            base.OnRemove();
        }

        /// <summary>
        /// Hides the view and opens the album panel without dispatching the selection-closed signal
        /// or unloading bundles, unlike OnCloseRequested.
        /// </summary>
        private void HandleAlbumSelected(StickerBookOpenAlbumContext openAlbumContext)
        {
            DeactivateView();

            OpenUIPanelSignal.Dispatch(UIPanelType.StickerAlbumUI, openAlbumContext);

            StopAmbient();
        }

        private void OnOpenRequested(string albumId)
        {
            MediatedView.SetEnabledScrolling(true);
            MediatedView.ShowAllAlbums();
            MediatedView.ResetButtons();
            // Records the forced index as the view's last active one before activation, so the
            // carousel position and the press handling agree on which album is current.
            if (_forcedIndex >= 0)
            {
                MediatedView.OnSnapperAtNewItem(_forcedIndex);
            }
            MediatedView.SetActiveState(true, _forcedIndex);
            MediatedView.SetAssets(StickerBookAssetProvider);
            UIPanelOpenedSignal.Dispatch(UIPanelType.StickerInventoryUI);

            // The exit button is hidden during the first-time flow, where no back handler is
            // registered either.
            MediatedView.SetEnabledExitButton(!StickerBookService.IsFTUE);

            // The looping ambient started here is faded out by StopAmbient when the screen is
            // left.
            _albumSelectionBackgroundSound = SFXManager.Play("StickerBookAlbumSelectionAmbient", true);
            _albumSelectionBackgroundSound.VolumeControl.FadeIn(1f, 1f);

            if (StickerBookService.IsFTUE)
            {
                // With no active album the first-time flow ends here, leaving scrolling on and no
                // highlight scheduled.
                StickerAlbumButtonView album = MediatedView.ShowOnlyFirstActiveAlbum();
                if (album == null)
                {
                    return;
                }

                MediatedView.SetEnabledScrolling(false);

                // After a two-second delay, the highlight signal is sent for the album's object,
                // with a callback that turns on its pulse effect.
                string albumPulseToken = _delayedDispatcher.Dispatch(() =>
                {
                    HighlightBackgroundSignal.Dispatch(new SortingOrderContext(album.gameObject, true, true, 0, 0.7f, () =>
                    {
                        album.SetPulseEffectEnabled(true);
                    }));
                }, 2f);

                // The first press clears the highlight and cancels the delayed highlight if it has
                // not fired yet. AddOnce keeps this from running on later presses; Pressed itself
                // turns the pulse off.
                album.OnPressedSignal.AddOnce(() =>
                {
                    HighlightBackgroundSignal.Dispatch(null);
                    _delayedDispatcher.Cancel(albumPulseToken);
                });

            }
            else
            {
                // The back action closes without the immediate flag. DeactivateView unregisters it
                // on both close and album selection.
                BackManager.RegisterBack(this, () =>
                {
                    OnCloseRequested(false);
                }, true);
            }
        }

        public void OnCloseRequested(bool immediate)
        {
            DeactivateView();

            StickerAlbumSelectionClosed.Dispatch(immediate);
            UIPanelClosedSignal.Dispatch(UIPanelType.StickerInventoryUI);

            StickerBookAssetProvider.UnloadStickerBundles();

            StopAmbient();
        }

        private void DeactivateView()
        {
            BackManager.UnregisterBack(this);
            MediatedView.SetActiveState(false);
        }

        /// <summary>
        /// Calling this again does nothing, because the token is cleared. A sound that is already
        /// stopped is just dropped; otherwise it fades out and Stop is passed as the callback for
        /// when the fade ends.
        /// </summary>
        private void StopAmbient()
        {
            if (_albumSelectionBackgroundSound != null)
            {
                if (!_albumSelectionBackgroundSound.IsAlreadyStopped)
                {
                    _albumSelectionBackgroundSound.VolumeControl.FadeOut(1, _albumSelectionBackgroundSound.Stop);
                }

                _albumSelectionBackgroundSound = null;
            }
        }

        /// <summary>
        /// An empty id, or one not found among the visible albums, gives -1, so opening falls back
        /// to the last active album. For example, the id of the third visible album gives 2.
        /// </summary>
        public void OnInitRequested(string albumId)
        {
            var albums = StickerBookModel.Map.VisibleAlbums;

            int forcedIndex = -1;
            if (!albumId.IsNullOrEmpty())
            {
                forcedIndex = albums.FindIndex(album => album.Definition.AlbumId == albumId);
            }

            _forcedIndex = forcedIndex;

            var newAlbums = StickerBookModel.Map.VisibleAlbums;

            // The view builds its buttons only on the first call, so later inits only change
            // _forcedIndex.
            MediatedView.Initialize(newAlbums, _forcedIndex);
        }
    }
}
