/*
 * Builds and runs the horizontal pager of district screens in the mission panel. Initialize
 * creates one screen per district type side by side, hands them to the inherited scroll snapper,
 * snaps to the requested district and then subscribes to the snapper's events. Snapper callbacks
 * keep the selected index and current district in step and pass changes on as district signals.
 * SelectDistrict and Refresh let outside code move to a screen or refresh it, RemoveListeners
 * undoes the subscriptions, and AdjustUIToScreenSize rescales the screens.
 */
using BoardKings.Path.Data;
using BoardKings.Utils.GUI;
using System.Linq;
using MideRel.Extensions;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.MissionPanel
{
    public class MissionDistrictsScrollContentController : BaseScrollContentController, IScreenUIAdjustable
    {
        /// <summary>
        /// Dispatched with the newly focused district, both on the starting snap and after each
        /// snap the snapper reports.
        /// </summary>
        public readonly Signal<DistrictType> FocusedItemChanged = new Signal<DistrictType>();

        [SerializeField]
        private RectTransform _contentHolder;

        // Backend
        private DistrictScreenScrollItemController[] _districtScrollItemControllers;
        /// <summary>
        /// The index and _currentDistrictType are updated together when a snap is reported; Refresh
        /// goes by the index.
        /// </summary>
        private int _selectedIndex;

        private DistrictType _currentDistrictType;
        /// <summary>
        /// Dispatched with the district whose screen the snapper asks to activate.
        /// </summary>
        public readonly Signal<DistrictType> SelectingDistrictSignal = new Signal<DistrictType>();

        /// <summary>
        /// This is the size of the last laid-out screen, which also serves as the step between
        /// neighbouring screens.
        /// </summary>
        private Vector2 _districtScreenSize;
        public Vector2 DistrictScreenSize => _districtScreenSize;


        public void Initialize(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate, DistrictType selectedDistrict)
        {
            // Calls after the screens exist are ignored, as are null or empty district lists, so
            // screens are never built twice.
            if (_districtScrollItemControllers != null || districtTypes.IsNullOrEmpty())
            {
                return;
            }

            _districtScrollItemControllers = InitializeDistrictScreens(districtTypes, missionPanelDelegate);
            _scrollSnapper.Initialize(_districtScrollItemControllers.Cast<ISnappingListItem>().ToList());
            SnapToStartingDistrict(selectedDistrict);

            AddListeners();
        }

        public void SelectDistrict(DistrictType districtType, bool immediate)
        {
            // Asking for the current district does nothing, and a district with no screen is
            // ignored.
            if (_currentDistrictType == districtType)
            {
                return;
            }

            DistrictScreenScrollItemController districtController = GetDistrictScreenController(districtType);
            if (districtController == null)
            {
                return;
            }

            // _currentDistrictType is not changed here; OnDistrictScreenSnapped updates it when
            // the snapper reports the item.
            _scrollSnapper.SnapToItemIndex(districtController.ItemIndex, immediate);
        }

        public void Refresh()
        {
            DistrictScreenScrollItemController districtController = GetDistrictScreenController(_selectedIndex);
            if (districtController == null)
            {
                return;
            }

            districtController.Refresh();
        }

        #region Init Methods

        /// <summary>
        /// Each screen is placed at the previous x plus the previous screen's width, e.g. with
        /// 800-wide screens at 0, 800 and 1600. The content holder's size is then set to the last
        /// anchored position, (1600, 0) in that case.
        /// </summary>
        private DistrictScreenScrollItemController[] InitializeDistrictScreens(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate)
        {
            var screenControllers = new DistrictScreenScrollItemController[districtTypes.Length];
            _districtScreenSize = Vector2.zero;
            Vector2 lastAnchoredPosition = Vector2.zero;

            for (int i = 0; i < districtTypes.Length; i++)
            {
                //Instantiate
                GameObject districtScreen = Instantiate(_genericItem);
                districtScreen.transform.SetParent(_itemRoot, false);

                //Set Data
                DistrictScreenScrollItemController controller = districtScreen.GetComponent<DistrictScreenScrollItemController>();
                if (controller != null)
                {
                    controller.Initialize(i, districtTypes[i], missionPanelDelegate);
                }

                //Adjust RectTransforms
                RectTransform screenRect = districtScreen.transform as RectTransform;
                if (screenRect != null)
                {
                    // Scale and local position are reset before the anchored position is set, so
                    // the prefab's own values do not carry over.
                    screenRect.localScale = Vector3.one;
                    screenRect.localPosition = Vector3.zero;
                    screenRect.anchoredPosition = new Vector2(lastAnchoredPosition.x + _districtScreenSize.x, 0);
                    _districtScreenSize = screenRect.sizeDelta;
                    lastAnchoredPosition = screenRect.anchoredPosition;
                }

                screenControllers[i] = controller;
            }

            _contentHolder.sizeDelta = lastAnchoredPosition;

            return screenControllers;
        }

        private void SnapToStartingDistrict(DistrictType selectedDistrict)
        {
            int itemIndex = 0;
            // Falls back to the first screen when the selected district has no screen.
            DistrictScreenScrollItemController controller = GetDistrictScreenController(selectedDistrict) ?? GetDistrictScreenController(0);
            if (controller != null)
            {
                _currentDistrictType = controller.DistrictType;
                itemIndex = controller.ItemIndex;
                _selectedIndex = itemIndex;
                // Listeners are only added after this, so the starting screen is refreshed and
                // announced here rather than in OnDistrictScreenSnapped.
                controller.Refresh();
                FocusedItemChanged.Dispatch(_currentDistrictType);
            }

            // When no screen was found, the content is positioned at index 0.
            _scrollSnapper.ApplyContentPositionToIndex(itemIndex);
        }

        private void AddListeners()
        {
            _scrollSnapper.ItemChanged.AddListener(OnDistrictScreenSnapped);
            _scrollSnapper.RequestItemDeActivate.AddListener(OnDistrictDeactivated);
            _scrollSnapper.RequestItemActivate.AddListener(SelectingDistrict);
        }

        #endregion
        #region Scroll Snapper Callback

        private void OnDistrictScreenSnapped(int itemIndex)
        {
            // The index is stored even when no screen exists for it; a later Refresh on that index
            // then does nothing.
            _selectedIndex = itemIndex;
            DistrictScreenScrollItemController districtController = GetDistrictScreenController(itemIndex);
            if (districtController == null)
            {
                return;
            }

            _currentDistrictType = districtController.DistrictType;
            districtController.SetSelected();

            FocusedItemChanged.Dispatch(districtController.DistrictType);
        }

        private void OnDistrictDeactivated(int itemIndex)
        {
            DistrictScreenScrollItemController districtController = GetDistrictScreenController(itemIndex);
            if (districtController == null)
            {
                return;
            }

            districtController.OnDeactivated();
        }

        private void SelectingDistrict(int itemIndex)
        {
            DistrictScreenScrollItemController districtController = GetDistrictScreenController(itemIndex);
            if (districtController == null)
            {
                return;
            }

            SelectingDistrictSignal.Dispatch(districtController.DistrictType);
        }

        #endregion

        #region Interface Implementation

        public void RemoveListeners()
        {
            _scrollSnapper.ItemChanged.RemoveListener(OnDistrictScreenSnapped);
            _scrollSnapper.RequestItemDeActivate.RemoveListener(OnDistrictDeactivated);
            _scrollSnapper.RequestItemActivate.RemoveListener(SelectingDistrict);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // Screens are shrunk by the inverse of the golden aspect ratio, e.g. a ratio of 1.25
            // gives a scale of 0.8, and z stays 1; this needs Initialize to have created the
            // screens.
            float scale = 1.0f / canvasScreenManager.GoldenAspectRatio;
            Vector3 scaleVector = new Vector3(scale, scale, 1);
            
            for (int i = 0; i < _districtScrollItemControllers.Length; i++)
            {
                _districtScrollItemControllers[i].transform.localScale = scaleVector;
            }
        }

        public void AdjustContentToScroller()
        {
            // Keeps the content width and matches its height to the scroller's rect height.
            _contentHolder.sizeDelta = new Vector2(_contentHolder.sizeDelta.x, (_scrollSnapper.transform as RectTransform).rect.height);
        }

        #endregion

        #region ScreenControllers

        private DistrictScreenScrollItemController GetDistrictScreenController(int itemIndex)
        {
            // Out-of-range indices, negatives included, return null instead of throwing.
            if (itemIndex >= 0 && _districtScrollItemControllers.Length > itemIndex)
            {
                return _districtScrollItemControllers[itemIndex];
            }

            return null;
        }

        private DistrictScreenScrollItemController GetDistrictScreenController(DistrictType districtType)
        {
            // This is a linear search, so if a type repeats, the first screen with it wins.
            for (int i = 0; i < _districtScrollItemControllers.Length; i++)
            {
                if (_districtScrollItemControllers[i].DistrictType == districtType)
                {
                    return _districtScrollItemControllers[i];
                }
            }

            return null;
        }

        #endregion
    }
}
