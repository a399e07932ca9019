/*
 * Shows one page of duplicate stickers inside a snapping list, pulling view models from the page
 * delegate and filling a content holder with sticker views taken from a shared FastPool.
 * Initialize must run first, since it supplies the index, pool and delegate that every other
 * method uses. SetSelected loads the page after a short delay, and OnDeactivated returns every
 * view to the pool. The Refresh overloads either reload the whole page or update one sticker's
 * counters in place. _usedStickerPrefabs holds the views currently on the page, which is what lets
 * a reload reuse them instead of instantiating again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.Counter;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook.Duplicates {
    public class StickerDuplicatesScrollItemController : MonoBehaviour, ISnappingListItem {
        /// <summary>
        /// Delay before a selected page loads, so a page that is passed over while scrolling and
        /// deactivated within this time never loads.
        /// </summary>
        private const float COOLDOWN_AFTER_SELECTION = 0.05f;
        private const float ITEM_SHOW_DURATION = 0.15f;
        /// <summary>
        /// Columns per row; here it only staggers the show animation by column.
        /// </summary>
        private const int MAX_ITEMS_IN_ROW = 4;

        [SerializeField] private RectTransform _contentHolder;
        [SerializeField] private GameObject _loadingAnimation;

        private readonly WaitForSeconds _coolDownWait = new WaitForSeconds(COOLDOWN_AFTER_SELECTION);
        private FastPool _stickerPool;
        private bool _isSelected;
        private IStickerDuplicatesPageDelegate _stickerDuplicatesPageDelegate;
        /// <summary>
        /// Views now on the page, in display order; null after OnDeactivated, which makes the next
        /// load take every view fresh from the pool.
        /// </summary>
        private StickerView[] _usedStickerPrefabs;

        public RectTransform RectTransform {
            get { return transform as RectTransform; }
        }

        public int ItemIndex { get; private set; }

        /// <summary>
        /// Shows the loading animation until the first load hides it.
        /// </summary>
        public void Initialize(int index, FastPool stickerPool, IStickerDuplicatesPageDelegate stickerDuplicatesPageDelegate) {
            ItemIndex = index;
            _stickerDuplicatesPageDelegate = stickerDuplicatesPageDelegate;
            _stickerPool = stickerPool;
            _loadingAnimation.gameObject.SafeSetActive(true);
        }

        /// <summary>
        /// An empty id reloads the whole page without the show animation; any other id only updates
        /// the matching visible sticker from the model the delegate returns for it.
        /// </summary>
        public void Refresh(string stickerId) {
            if (stickerId.IsNullOrEmpty()) {
                Refresh(false);
                return;
            }
            SetStickerSelectionState(_stickerDuplicatesPageDelegate.GetDuplicatesStickerForPage(ItemIndex, stickerId));
        }

        public void Refresh(bool reAnimate = true) {
            LoadStickers(reAnimate);
        }

        /// <summary>
        /// The load runs in a coroutine after COOLDOWN_AFTER_SELECTION and is skipped if
        /// OnDeactivated clears _isSelected in the meantime.
        /// </summary>
        public void SetSelected() {
            _isSelected = true;
            StartCoroutine(WaitToLoadStickers());
        }

        private void SetStickerSelectionState(StickerViewModel stickerViewModel) {
            if (stickerViewModel == null) return;
            var stickers = _contentHolder.GetComponentsInChildren<StickerView>();
            if (stickers == null) return;
            // Finds the view by sticker id; if the sticker isn't on this page, nothing changes.
            var changedSticker = stickers.FirstOrDefault(sticker => sticker.StickerId == stickerViewModel.Definition.StickerId);
            if (changedSticker == null) return;
            changedSticker.UpdateAvailableAmountText(stickerViewModel.TradableCount);
            changedSticker.DarkenStarsState(stickerViewModel.AmountSelected > 0);
            var clickCounter = changedSticker.gameObject.GetComponent<ClickCounterView>();
            if (clickCounter != null) {
                // The counter shows selected stickers times the rarity's ToLevel value, e.g. 2
                // selected at level 3 gives 6.
                var count = stickerViewModel.AmountSelected * stickerViewModel.Definition.Rarity.ToLevel();
                clickCounter.UpdateSelectedAmount(count);
            }
        }

        private IEnumerator WaitToLoadStickers() {
            yield return _coolDownWait;
            if (!_isSelected) yield break;
            LoadStickers(true);
        }

        private void LoadStickers(bool reAnimate = false) {
            _loadingAnimation.gameObject.SafeSetActive(false);
            var stickerViewModels = _stickerDuplicatesPageDelegate.GetDuplicatesStickersForPage(ItemIndex);
            // Load extra dummies to fill the last row
            while (stickerViewModels.Count % 8 != 0) {
                stickerViewModels.Add(null);
            }
            var wasLoaded = !_usedStickerPrefabs.IsNullOrEmpty();
            // Starts at the new count so the loop after the main one can return any views past it
            // to the pool.
            var stickerPrefabIndex = stickerViewModels.Count;
            StickerView[] prefabs = new StickerView[stickerViewModels.Count];
            for (var i = 0; i < stickerViewModels.Count; i++) {
                // Staggers the pop-in by column: 0, 0.1, 0.2 and 0.3 seconds for columns 0 to 3.
                var timeDelay = 0.1f * (i % MAX_ITEMS_IN_ROW);
                var stickerViewModel = stickerViewModels[i];
                StickerView stickerPrefab;
                // Start to reuse the fast-pool prefabs that were deleted
                if (wasLoaded && _usedStickerPrefabs.Length > i) {
                    stickerPrefab = _usedStickerPrefabs[i];
                } else {
                    // Any slot beyond the previous page's view count takes a new view from the
                    // pool, parented to the content holder.
                    stickerPrefab = _stickerPool.FastInstantiate<StickerView>(_contentHolder);
                }
                if (stickerViewModel != null) {
                    var assetsProvider = _stickerDuplicatesPageDelegate.AssetProvider;
                    var albumId = _stickerDuplicatesPageDelegate.StickerBookModel.Map.GetAlbumOfASticker(stickerViewModel).Definition.AlbumId;
                    // Runs the view's own teardown before Initialize, on both reused and freshly
                    // pooled views.
                    stickerPrefab.OnFastDestroy();
                    stickerPrefab.Initialize(stickerViewModel, i + 1, assetsProvider.GetAlbumStickerAssets(albumId),
                        assetsProvider.GetLuckyStickerMiniGameAssets(albumId));
                    stickerPrefab.SetImage(assetsProvider.GetStickerFlat(stickerViewModel.Definition.StickerId));
                    var availableAmount = stickerViewModel.TradableCount;
                    stickerPrefab.UpdateAvailableAmountText(availableAmount);
                    stickerPrefab.DarkenStarsState(stickerViewModel.AmountSelected > 0);
                    var clickCounter = stickerPrefab.GetComponent<ClickCounterView>();
                    if (clickCounter != null) {
                        var count = stickerViewModel.AmountSelected * stickerViewModel.Definition.Rarity.ToLevel();
                        // The callback captures this iteration's model, so each view reports its
                        // own sticker id to the delegate.
                        clickCounter.Initialize(count, (allSelected) => {
                            _stickerDuplicatesPageDelegate.HandleStickerDuplicateSelected(stickerViewModel.Definition.StickerId, allSelected);
                        });
                    }
                } else {
                    // Placeholder slots get a zero counter with no callback and the parameterless
                    // Initialize.
                    var clickCounter = stickerPrefab.GetComponent<ClickCounterView>();
                    if (clickCounter != null) {
                        clickCounter.Initialize(0, null);
                    }
                    stickerPrefab.Initialize();
                }
                prefabs[i] = stickerPrefab;
                if (reAnimate) {
                    // From() tweens the scale up from 0 to its current value, using the column
                    // delay computed above.
                    stickerPrefab.transform.DOScale(0, ITEM_SHOW_DURATION).From().SetEase(Ease.OutBack).SetDelay(timeDelay);
                }
            }
            // When the new page is shorter, views past its length go back to the pool; e.g. 16 old
            // views and 8 new slots release views 8 to 15.
            if (wasLoaded && stickerPrefabIndex < _usedStickerPrefabs.Length) {
                for (; stickerPrefabIndex < _usedStickerPrefabs.Length; stickerPrefabIndex++) {
                    var stickerPrefab = _usedStickerPrefabs[stickerPrefabIndex];
                    _stickerPool.FastDestroy(stickerPrefab);
                }
            }
            _usedStickerPrefabs = prefabs;
        }

        /// <summary>
        /// Clearing _isSelected makes any pending WaitToLoadStickers skip its load, and the page
        /// shows only the loading animation until it loads again.
        /// </summary>
        public void OnDeactivated() {
            _isSelected = false;
            DisposeOfAllStickers();
        }

        private void DisposeOfAllStickers() {
            _loadingAnimation.gameObject.SafeSetActive(true);
            if (_usedStickerPrefabs.IsNullOrEmpty()) return;
            foreach (var stickerPrefab in _usedStickerPrefabs) {
                _stickerPool.FastDestroy(stickerPrefab);
            }
            _usedStickerPrefabs = null;
        }

        /// <summary>
        /// Explicit ISnappingListItem member that exposes the component's own transform.
        /// </summary>
        Transform ISnappingListItem.transform {
            get { return transform; }
        }
    }
}
