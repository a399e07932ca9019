/*
 * Builds and coordinates the landmark cards in a snapping scroll list. Initialize creates one
 * LandmarkScrollItemController per model from the generic item template, hands the cards to the
 * scroll snapper, positions the list at the first card and subscribes to card and snapper signals.
 * The snapper's activate and deactivate requests focus or unfocus the card at that index, its
 * item-changed signal is dispatched again as FocusedItemChanged, and a landmark click snaps to
 * that card. Mode and button calls are broadcast to every card, and each card decides how to
 * react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using MideRel.Logs;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Landmarks.UI
{
    public class LandmarksScrollContentController : BaseScrollContentController
    {
        public readonly Signal<int> FocusedItemChanged = new Signal<int>();

        private List<LandmarkScrollItemController> _landmarkScrollItemControllers;
        private Action<LandmarkListItemModel> _onLandmarkButtonClicked;



        #region Public Methods

        /// <summary>
        /// Order matters: the cards must exist before the snapper gets them, and listeners are
        /// attached only after the initial positioning at index 0.
        /// </summary>
        public void Initialize(Action<LandmarkListItemModel> onLandmarkButtonClicked, List<LandmarkListItemModel> landmarksModelList)
        {
            _onLandmarkButtonClicked = onLandmarkButtonClicked;
            _landmarkScrollItemControllers = CreateItemControllers(landmarksModelList);
            // The snapper takes ISnappingListItem, so the list is cast element by element into a
            // new list.
            _scrollSnapper.Initialize(_landmarkScrollItemControllers.Cast<ISnappingListItem>().ToList());
            _scrollSnapper.ApplyContentPositionToIndex(0);
            AddListeners();
        }

        public void RemoveListeners()
        {
            foreach (var themeBoxController in _landmarkScrollItemControllers)
            {
                themeBoxController.LandmarkClicked.RemoveListener(OnLandmarkClickInitiated);
            }
            _scrollSnapper.ItemChanged.RemoveListener(OnLandmarkSnapped);
            _scrollSnapper.RequestItemActivate.RemoveListener(FocusLandmark);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(UnfocusLandmark);
        }

        /// <summary>
        /// Unsubscribes first, then destroys each card's game object; the controller list itself is
        /// kept.
        /// </summary>
        public void CleanUp()
        {
            RemoveListeners();
            foreach (var controller in _landmarkScrollItemControllers)
            {
                controller.SafeDestroyGameObject();
            }
        }

        /// <summary>
        /// True puts every card in displace mode; false makes every card leave place/displace mode,
        /// which is the same call SetPlaceMode(false) makes.
        /// </summary>
        public void SetDisplaceMode(bool enable)
        {
            foreach (var landmarkScrollItemController in _landmarkScrollItemControllers)
            {
                if (enable)
                {
                    landmarkScrollItemController.EnterDisplaceMode();
                }
                else
                {
                    landmarkScrollItemController.ExitPlaceDisplaceMode();
                }
            }
        }

        public void SetPlaceMode(bool enable)
        {
            foreach (var landmarkScrollItemController in _landmarkScrollItemControllers)
            {
                if (enable)
                {
                    landmarkScrollItemController.EnterPlaceMode();
                }
                else
                {
                    landmarkScrollItemController.ExitPlaceDisplaceMode();
                }
            }
        }

        public void SetButtonsForFocusedItem(bool enable)
        {
            foreach (var landmarkScrollItemController in _landmarkScrollItemControllers)
            {
                landmarkScrollItemController.SetButtonsForFocusedItem(enable);
            }
        }

        /// <summary>
        /// Keeps activeIndex when that card is in Revert state; otherwise snaps to the first Revert
        /// card, or to 0 if there is none. If card 3 is active and in Buy state and card 5 is the
        /// first Revert, it snaps to 5; an out-of-range index gives null and goes to the search.
        /// </summary>
        public void FocusOnClosestRevert(int activeIndex)
        {
            var focusedItem = _landmarkScrollItemControllers.ElementAtOrDefault(activeIndex);
            //if current active landmark is not a revert move to the first revert
            if (focusedItem == null || focusedItem.GetLandmarkButtonType() != LandmarkCardButtonType.Revert)
            {
                var firstRevertIndex = _landmarkScrollItemControllers.FirstOrDefault(landmark => landmark.GetLandmarkButtonType() == LandmarkCardButtonType.Revert);
                SnapToIndex(firstRevertIndex != null ? firstRevertIndex.ItemIndex : 0, false);
                return;
            }
            SnapToIndex(activeIndex, false);
        }

        #endregion Public Methods



        #region Private Methods

        /// <summary>
        /// The index counts every model, so each card's ItemIndex equals its list position; a null
        /// entry is added when the instance has no LandmarkScrollItemController.
        /// </summary>
        private List<LandmarkScrollItemController> CreateItemControllers(List<LandmarkListItemModel> landmarksModelList)
        {
            var list = new List<LandmarkScrollItemController>();
            var itemIndex = 0;
            foreach (var itemModel in landmarksModelList)
            {
                var itemInstance = UnityEngine.Object.Instantiate(_genericItem);
                // Passing false keeps the template's local values under the root; scale and
                // position are then reset anyway.
                itemInstance.transform.SetParent(_itemRoot, false);
                var themeBoxController = itemInstance.GetComponent<LandmarkScrollItemController>();
                if (themeBoxController != null)
                {
                    themeBoxController.Initialize(itemIndex, itemModel, _onLandmarkButtonClicked);
                }
                var itemRectTransform = itemInstance.GetComponent<RectTransform>();
                if (itemRectTransform != null)
                {
                    itemRectTransform.localScale = Vector3.one;
                    itemRectTransform.localPosition = Vector3.zero;
                }
                list.Add(themeBoxController);
                itemIndex++;
            }
            return list;
        }

        private void AddListeners()
        {
            foreach (var themeBoxController in _landmarkScrollItemControllers)
            {
                themeBoxController.LandmarkClicked.AddListener(OnLandmarkClickInitiated);
            }
            _scrollSnapper.ItemChanged.AddListener(OnLandmarkSnapped);
            _scrollSnapper.RequestItemActivate.AddListener(FocusLandmark);
            _scrollSnapper.RequestItemDeActivate.AddListener(UnfocusLandmark);
        }

        private void OnLandmarkClickInitiated(int itemIndex)
        {
            // Clicks snap only while the snapper reports that scrolling is active.
            if (_scrollSnapper.IsScrollActive)
            {
                _scrollSnapper.SnapToItemIndex(itemIndex, false);
            }
        }

        private void UnfocusLandmark(int itemIndex)
        {
            GetLandmarkItemController(itemIndex).UnfocusLandmark();
        }

        private void FocusLandmark(int itemIndex)
        {
            GetLandmarkItemController(itemIndex).FocusLandmark();
        }

        private LandmarkScrollItemController GetLandmarkItemController(int itemIndex)
        {
            // Indexes outside the list log an error and return null.
            if (itemIndex >= 0 && _landmarkScrollItemControllers.Count > itemIndex)
            {
                return _landmarkScrollItemControllers[itemIndex];
            }
            JellyLogger.Log("Out of bounds when trying to retrieve theme box controller index " + itemIndex, LogLevelType.Error);
            return null;
        }

        private void OnLandmarkSnapped(int itemIndex)
        {
            FocusedItemChanged.Dispatch(itemIndex);
        }

        #endregion Private Methods
    }

}
