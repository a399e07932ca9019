/*
 * Builds and drives a horizontal snapping list made of an index item at position 0 followed by one
 * item per sticker set. Initialize must run before the other members. It destroys earlier items,
 * creates and lays out new ones, hands them to the base class's _scrollSnapper, snaps to 0 and
 * attaches listeners. Descriptions and badges are then refreshed when minigame assets arrive.
 * Clicks request a snap. When the snapper activates an item, it is focused and, if scrolling is
 * enabled and the item is not current, selection is scheduled after a short delay that a drag
 * cancels. A fired selection raises ItemSelected and disables scrolling until SelectItem confirms
 * that same index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;
using BoardKings.Stickerbook.Minigames;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.GUI;
using DG.Tweening;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
    public class StickerSetScrollerContentController : BaseScrollContentController
    {
        private const string COUNTER_FORMAT = "{0}/{1}";
        /// <summary>
        /// Short delay between a snap and the selection dispatch, so a drag that starts meanwhile
        /// cancels the selection.
        /// </summary>
        private const float PRESS_DISPATCH_DELAY = 0.01f;

        [SerializeField]
        private Vector2 _itemSize;

        [SerializeField]
        private RectTransform _contentHolder;

        private readonly Vector3 VECTOR_ONE = Vector3.one;
        private IDelayedDispatcher _delayedDispatcher;
        private IStickerBookAssetProvider _assetProvider;
        private List<StickerSetScrollerItemController> _stickerSetsItems;

        /// <summary>
        /// Index of the confirmed item; -1 means none is confirmed.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Token of the scheduled selection dispatch, or null when none is pending.
        /// </summary>
        private string _dispatchToken;
        private bool _isEnabled;
        /// <summary>
        /// Index that SelectSet dispatched and that is awaiting confirmation through SelectItem. It
        /// is reset to -1 on every SelectItem call.
        /// </summary>
        private int _pendingIndex;


        /// <summary>
        /// Carries list indices, where 0 is the index item and sets occupy 1 to Count.
        /// </summary>
        public readonly Signal<int> ItemSelected = new Signal<int>();
        public event Action DragStarted;

        public void Initialize(List<StickerSetViewModel> stickerSets, IDelayedDispatcher delayedDispatcher,
            IStickerBookAssetProvider assetProvider, string albumId)
        {
            _delayedDispatcher = delayedDispatcher;
            _assetProvider = assetProvider;
            // Runs first so a repeated Initialize destroys the old items and detaches their
            // handlers before new ones are attached.
            CleanUp();

            _stickerSetsItems = CreateItemControllers(stickerSets);

            _scrollSnapper.Initialize(_stickerSetsItems.Cast<ISnappingListItem>().ToList());
            // Starts on the index item.
            SnapToIndex(0, true);
            AddListeners();

            // Badges are first applied here, once the minigame assets resolve; descriptions are
            // rewritten as well.
            assetProvider.GetLuckyStickerMiniGameAssets(albumId)
                .Then(minigameAssets =>
                {
                    RefreshSets(stickerSets, minigameAssets);
                });
        }

        public void CleanUp()
        {
            // Reset even when no items exist yet, so the next SelectItem always snaps.
            _currentIndex = -1;
            if (_stickerSetsItems == null)
            {
                return;
            }

            RemoveListeners();
            for (var i = 0; i < _stickerSetsItems.Count; i++)
            {
                _stickerSetsItems[i].SafeDestroyGameObject();
            }

            _stickerSetsItems.Clear();
        }

        public void Deselect()
        {
            _currentIndex = -1;
        }

        /// <summary>
        /// Confirms an outside selection. Example: a snap to 3 schedules SelectSet(3), which sets
        /// pending to 3 and disables scrolling. SelectItem(3) then re-enables scrolling, clears
        /// pending, makes 3 current and snaps.
        /// </summary>
        public void SelectItem(int index, bool immediate = false)
        {
            if (index == _pendingIndex)
            {
                EnableDisableScroller(true);
            }

            _pendingIndex = -1;
            // Selecting the current item again does not snap a second time.
            if (index == _currentIndex)
            {
                return;
            }

            _currentIndex = index;
            SnapToIndex(index, immediate);
        }

        public void RefreshSets(List<StickerSetViewModel> sets, LuckyStickerMiniGameAssets minigameAssets)
        {
            foreach (var set in sets)
            {
                RefreshSetDescription(set, minigameAssets);
            }
        }

        /// <summary>
        /// Updates the counter text. Sets with the lucky minigame get the minigame badge; other
        /// sets show the new badge only when HasNew is true. An unknown set id is ignored.
        /// </summary>
        public void RefreshSetDescription(StickerSetViewModel viewModel, LuckyStickerMiniGameAssets minigameAssets)
        {
            var item = GetSetItemControllerById(viewModel.Definition.SetId);
            if (item == null) return;

            item.UpdateDescription(GetSetDescription(viewModel));
            if (viewModel.HasLuckyMiniGame)
            {
                item.SetMiniGameBadge(minigameAssets.LuckyStickerBadge);
            }
            else
            {
                item.SetNewBadge(viewModel.HasNew);
            }
        }

        /// <summary>
        /// A minigame badge is left untouched; only the new badge is toggled.
        /// </summary>
        public void RefreshSetBadge(StickerSetViewModel viewModel)
        {
            var item = GetSetItemControllerById(viewModel.Definition.SetId);
            if (item == null) return;

            if (!viewModel.HasLuckyMiniGame)
            {
                item.SetNewBadge(viewModel.HasNew);
            }
        }

        /// <summary>
        /// _isEnabled gates both click snapping and snap-triggered selection.
        /// </summary>
        public void EnableDisableScroller(bool isEnabled)
        {
            _isEnabled = isEnabled;
            _scrollSnapper.SetScrollActiveState(isEnabled);
        }

        private List<StickerSetScrollerItemController> CreateItemControllers(List<StickerSetViewModel> stickerSets)
        {
            var itemControllers = new List<StickerSetScrollerItemController>();

            // Starting one width to the left places the first item at x = 0. With a width of 200
            // and three sets, the items sit at 0, 200, 400 and 600, and the content holder's
            // sizeDelta becomes (600, 0).
            var currentPosition = new Vector2(-_itemSize.x, 0);

            var indexItemController = CreateItemController();
            indexItemController.InitializeIndexItem(0);
            currentPosition = PlaceItemInsideScroller(currentPosition, indexItemController);
            itemControllers.Add(indexItemController);

            // List index i maps to set i - 1, because slot 0 holds the index item.
            for (var i = 1; i < stickerSets.Count + 1; i++)
            {
                var setViewModel = stickerSets[i - 1];

                var itemController = CreateItemController();

                itemController.InitializeSetItem(setViewModel.Definition.SetId, i, GetSetDescription(setViewModel));
                // Icons load asynchronously, so an item appears without its icon until the bundle
                // resolves.
                _assetProvider.GetAlbumSetSpecific(setViewModel.Definition.SetId)
                    .Then((StickerSetBundle setBundle) => { itemController.SetIcon(setBundle.SetLogo); });

                currentPosition = PlaceItemInsideScroller(currentPosition, itemController);
                itemControllers.Add(itemController);
            }

            _contentHolder.sizeDelta = currentPosition;
            return itemControllers;
        }

        private StickerSetScrollerItemController CreateItemController()
        {
            // _genericItem and _itemRoot come from the base class. The false argument keeps the
            // prefab's local layout values under the new parent.
            var itemObject = Instantiate(_genericItem);
            itemObject.transform.SetParent(_itemRoot, false);

            var itemController = itemObject.GetComponent<StickerSetScrollerItemController>();
            return itemController;
        }

        /// <summary>
        /// Places the item one width after the previous position and returns its new position.
        /// Without a RectTransform, the position passed in is returned unchanged.
        /// </summary>
        private Vector2 PlaceItemInsideScroller(Vector2 previousPosition,
            StickerSetScrollerItemController indexItemController)
        {
            var rectTransform = indexItemController.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.localScale = VECTOR_ONE;
                rectTransform.localPosition = VECTOR_ONE;
                rectTransform.anchoredPosition = new Vector2(previousPosition.x + _itemSize.x, 0);
                previousPosition = rectTransform.anchoredPosition;
            }

            return previousPosition;
        }

        /// <summary>
        /// A null view model gives an empty string.
        /// </summary>
        private string GetSetDescription(StickerSetViewModel viewModel)
        {
            if (viewModel == null)
            {
                return string.Empty;
            }

            // For example, 3 owned out of 8 stickers gives "3/8".
            var collectedStickers = viewModel.Stickers.Count(sticker => sticker.HasSticker);
            return string.Format(COUNTER_FORMAT, collectedStickers, viewModel.Stickers.Count);
        }

        private void AddListeners()
        {
            for (var i = 0; i < _stickerSetsItems.Count; i++)
            {
                _stickerSetsItems[i].SetItemClicked += OnSetItemClicked;
            }

            // A drag both notifies listeners and cancels any scheduled selection.
            _scrollSnapper.OnDragStarted.AddListener(ScrollDragStarted);
            _scrollSnapper.OnDragStarted.AddListener(CancelDelayedSelection);
            _scrollSnapper.RequestItemActivate.AddListener(OnSetItemSnapped);
            _scrollSnapper.RequestItemDeActivate.AddListener(UnfocusSetItem);
        }

        private void RemoveListeners()
        {
            for (var i = 0; i < _stickerSetsItems.Count; i++)
            {
                _stickerSetsItems[i].SetItemClicked -= OnSetItemClicked;
            }

            _scrollSnapper.OnDragStarted.RemoveListener(ScrollDragStarted);
            _scrollSnapper.OnDragStarted.RemoveListener(CancelDelayedSelection);
            _scrollSnapper.RequestItemActivate.RemoveListener(OnSetItemSnapped);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(UnfocusSetItem);
        }

        private void ScrollDragStarted()
        {
            DragStarted.SafeInvoke();
        }

        /// <summary>
        /// Clicks are ignored while disabled. Otherwise they only snap, and selection follows from
        /// the snapper's activation request.
        /// </summary>
        private void OnSetItemClicked(int index)
        {
            if (!_isEnabled)
            {
                return;
            }

            SnapToIndex(index);
        }

        /// <summary>
        /// Focus is applied even while disabled or already current. Any earlier pending selection
        /// is cancelled before a new one is scheduled.
        /// </summary>
        private void OnSetItemSnapped(int itemIndex)
        {
            FocusSetItem(itemIndex);
            CancelDelayedSelection();
            if (_currentIndex == itemIndex || !_isEnabled)
            {
                return;
            }

            _pendingIndex = itemIndex;
            _dispatchToken = _delayedDispatcher.Dispatch(() => { SelectSet(itemIndex); }, PRESS_DISPATCH_DELAY);
        }

        private void CancelDelayedSelection()
        {
            if (_dispatchToken == null) return;

            _delayedDispatcher.Cancel(_dispatchToken);
            _dispatchToken = null;
        }

        /// <summary>
        /// The token is cleared because this dispatch has already fired, so a later cancel has
        /// nothing to target.
        /// </summary>
        private void SelectSet(int itemIndex)
        {
            _dispatchToken = null;
            ItemSelected.Dispatch(itemIndex);
            EnableDisableScroller(false);
        }

        private void FocusSetItem(int itemIndex)
        {
            var item = GetSetItemController(itemIndex);
            if (item != null) item.FocusItem();
        }

        private void UnfocusSetItem(int itemIndex)
        {
            var item = GetSetItemController(itemIndex);
            if (item != null) item.UnfocusItem();
        }

        /// <summary>
        /// Out-of-range indices, including -1, return null.
        /// </summary>
        private StickerSetScrollerItemController GetSetItemController(int itemIndex)
        {
            if (itemIndex >= 0 && _stickerSetsItems.Count > itemIndex)
            {
                return _stickerSetsItems[itemIndex];
            }

            return null;
        }

        /// <summary>
        /// The index item has no SetId, so it never matches a non-null id.
        /// </summary>
        private StickerSetScrollerItemController GetSetItemControllerById(string setId)
        {
            for (var i = 0; i < _stickerSetsItems.Count; i++)
            {
                var item = _stickerSetsItems[i];
                if (item.SetId == setId)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
