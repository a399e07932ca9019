/*
 * Drives the header of the duplicate-trading screen. It forwards star totals to the conversion
 * table and selection bar drivers, writes the selected/maximum counters, controls the select-all
 * toggle and plays the conversion effect. Initialize must run before UpdateWithSelectedStars or
 * Blast, since it stores the delayed dispatcher and sets up both drivers. Blast works in two
 * phases: the promise it returns resolves after the conversion clip's length, while the resource
 * blast effect fires only when ReadyToBlast is called. The select-all choice leaves the view
 * through the OnSelectedAllOrNone event.
 */
using System;
using Assets.Scripts.GUI.StickerBook;
using BoardKings.Economy;
using BoardKings.GUI.Economy;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using StickerSystem.Data;
using StickerSystem.Services;
using UnityEngine;
using UnityEngine.UI;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.StickerBook.Duplicates
{
    public class StickerDuplicatesView : View
    {
        private const string COUNTER_FORMAT = "{0}/{1}";
        private const string BLAST_ANIMATION_NAME = "ConversionBlast";
        [SerializeField] private GameObject _stickerInDuplicatesPrefab;
        [SerializeField] private StickerDuplicatesScrollContentController _stickerDuplicatesScrollContentController;
        [SerializeField] private StickerStarsConversionTableDriver _conversionTableDriver;
        [SerializeField] private StickerStarsConversionSelectionBarDriver _selectionBarDriver;
        [SerializeField] private DuplicatesLockScreen _duplicatesLockScreen;

        [SerializeField] private Text _selectionCounter;
        [SerializeField] private Text _cardsCounter;
        [SerializeField] private GameObject _selectAllIcon;
        [SerializeField] private Button _selectAllButton;
        [SerializeField] private CanvasGroup _selectAllCanvasGroup;
        [SerializeField] private RawImage _bannerPattern;

        [Header("Trade FX")]
        [SerializeField] private UnityEngine.Animation _conversionAnimation;
        [SerializeField] private ResourceBlastDriver _resourceBlastDriver;
        [SerializeField] private ResourceTypeRichAmountView _conversionResourceView;
        /// <summary>
        /// Pending blast of the latest Blast call; ReadyToBlast resolves it, and it is cleared once
        /// its effect has fired.
        /// </summary>
        private Promise _blastPromise;
        private IDelayedDispatcher _delayedDispatcher;
        /// <summary>
        /// Token of the dispatch that resolves Blast's returned promise; it is non-null only while
        /// that wait is pending.
        /// </summary>
        private string _blastToken;

        public GameObject StickerInDuplicatesPrefab { get { return _stickerInDuplicatesPrefab; } }
        public StickerDuplicatesScrollContentController StickerDuplicatesScrollContentController { get { return _stickerDuplicatesScrollContentController; } }
        public DuplicatesLockScreen DuplicatesLockScreen { get { return _duplicatesLockScreen; } }
        public event Action<bool> OnSelectedAllOrNone;

        public void Initialize(IDelayedDispatcher delayedDispatcher, StickerStarsConversionTable data, IStickerBookDuplicatesSelection selection, bool isTradeLocked) {
            _delayedDispatcher = delayedDispatcher;
            _conversionTableDriver.Initialize(data);
            _selectionBarDriver.Initialize(data, selection.TotalSelectedStars);
            // A zero delta sets the bar and counter with zero duration and plays no star
            // animation.
            UpdateWithSelectedStars(0, selection, isTradeLocked);
        }

        public void SetBundleAssets(IStickerBookAssetProvider assetProvider, string albumId) {
            // The banner texture is set only when the asset promise resolves, not during this
            // call.
            assetProvider.GetAlbumBookAssets(albumId).Then(bannerBundle => {
                _bannerPattern.texture = bannerBundle.BannerPattern;
            });
        }

        /// <summary>
        /// Returns whether the highlighted conversion tier appeared or moved, as reported by the
        /// table driver.
        /// </summary>
        public bool UpdateWithSelectedStars(int deltaStars, IStickerBookDuplicatesSelection selection, bool isTradeLocked) {
            var totalStars = selection.TotalSelectedStars;
            var changedTable = _conversionTableDriver.UpdateWithSelectedStars(totalStars);
            _selectionBarDriver.UpdateWithSelectedStars(deltaStars, totalStars);
            UpdateSelectionState(selection, isTradeLocked);
            return changedTable;
        }

        public void HandleSelectAllToggle() {
            // Treats the icon as the current state: if everything shows as selected, the event
            // asks for none, otherwise for all.
            var shouldActivateSelectAll = !_selectAllIcon.activeSelf;
            OnSelectedAllOrNone.SafeInvoke(shouldActivateSelectAll);
        }

        public IPromise Blast(BKResource resource, ResourceBlastType resourceBlastType) {
            // A newer Blast cancels the previous call's pending dispatch and drops its blast
            // promise, so ReadyToBlast fires only the latest resource.
            if (_blastToken != null) {
                _delayedDispatcher.Cancel(_blastToken, false);
                _blastToken = null;
                _blastPromise = null;
            }
            _conversionResourceView.Draw(resource, false, null, true);
            var promise = new Promise();
            _blastPromise = new Promise();
            _blastPromise.Then(() => {
                _resourceBlastDriver.Blast(resource.MainResourcePart().Type, resourceBlastType);
                _blastPromise = null;
            });
            // The returned promise resolves after exactly the clip's length, so callers wait for
            // the conversion animation to end.
            var delay = _conversionAnimation.GetClip(BLAST_ANIMATION_NAME).length;
            _conversionAnimation.PlayQueued(BLAST_ANIMATION_NAME, QueueMode.PlayNow);
            _blastToken = _delayedDispatcher.Dispatch(() => {
                promise.Resolve();
                _blastToken = null;
            }, delay);
            return promise;
        }

        public void ReadyToBlast() {
            // Does nothing if no Blast is pending or if its effect has already fired.
            if (_blastPromise != null) {
                _blastPromise.Resolve();
            }
        }

        private void UpdateSelectionState(IStickerBookDuplicatesSelection selection, bool isTradeLocked) {
            // Select-all is usable only when there are tradable stars and no trade lock; a
            // disabled button is drawn at half alpha.
            _selectAllButton.interactable = selection.MaxTradableStars > 0 && !isTradeLocked;
            _selectAllCanvasGroup.alpha = _selectAllButton.interactable ? 1.0f : 0.5f;
            // Both counters read selected over maximum, e.g. "3/10".
            _selectionCounter.text = string.Format(COUNTER_FORMAT, selection.TotalSelectedStars, selection.MaxTradableStars);
            _cardsCounter.text = string.Format(COUNTER_FORMAT, selection.TotalSelectedCards, selection.MaxTradableCards);
            // With nothing tradable and no lock, 0 equals 0, so the icon shows while the button
            // stays disabled.
            _selectAllIcon.SafeSetActive(selection.TotalSelectedStars == selection.MaxTradableStars && !isTradeLocked);
        }
    }
}
