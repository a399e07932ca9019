/*
 * Drives a district panel in which a scrolling content controller shows the district entries and a
 * row of district signs mirrors which district is selected. The three-argument Initialize fills
 * the signs from the delegate's district data and picks a starting district. It then hands that
 * district to the content controller, subscribes to the controller's signals, and sizes the
 * backgrounds to the controller's district size. Selection flows both ways: clicking a sign asks
 * the content controller to select that district, and the controller's selecting signal moves the
 * highlight between signs. The controller's focus change is re-dispatched as OnDistrictSelected.
 * Open and Close only forward requests through signals, while Show and Hide activate, tween or
 * deactivate the object.
 */
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Commands;
using BoardKings.Path.Data;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.MissionPanel
{
    public class MissionPanelView : View, IUIPanel, IScreenUIAdjustable
    {
        private static readonly int CallToActionHash = Animator.StringToHash("CallToAction");

        [SerializeField] private MissionDistrictsScrollContentController _contentController;
        [SerializeField] private RectTransform _districtSignsHolder;
        [SerializeField] private DistrictSignController[] _districtSigns;
        [SerializeField] private PanelSimpleShowHideTweener _panelStateTweener;
        [SerializeField] private Sprite _townhallDistrictIcon;
        [SerializeField] private Sprite _policeDistrictIcon;
        [SerializeField] private Sprite _piggyDistrictIcon;
        [SerializeField] private Sprite _trainDistrictIcon;
        [SerializeField] private Mayor.MissionPanelMayorController _mayorController;
        /// <summary>
        /// Extra height added below the scaled district content when the background and content
        /// holder are resized.
        /// </summary>
        [SerializeField] private float _bottomBarOffset;
        [SerializeField] private RectTransform _progressionButton;
        /// <summary>
        /// Only its anchored position is read; the position is copied onto the progression button
        /// when the screen scaler is below 1.
        /// </summary>
        [SerializeField] private RectTransform _progressionButtonScalerAnchor;

        [SerializeField] private RectTransform _topBarBackground;
        [SerializeField] private RectTransform _mainContentBarBackground;
        [SerializeField] private RectTransform _contentHolder;
        /// <summary>
        /// Shown or hidden with the progression map state, and played only when the map is unlocked
        /// for the first time.
        /// </summary>
        [SerializeField] private UnityEngine.Animation _progressionMapButtonAnimator;

        public readonly Signal OnPressedProgressBar = new Signal();
        /// <summary>
        /// Carries the bool that Open unboxes from its context argument.
        /// </summary>
        public readonly Signal<bool> OnOpenRequestedSignal = new Signal<bool>();
        public readonly Signal<MissionPanelCloseContext> OnCloseRequestedSignal = new Signal<MissionPanelCloseContext>();
        public readonly Signal<DistrictType> OnDistrictSelected = new Signal<DistrictType>();
        private IMissionPanelDelegate _missionPanelDelegate;
        /// <summary>
        /// Vector2.zero marks the designed size as not yet captured, so the first resize records it
        /// and later resizes start from the same width instead of a previous result.
        /// </summary>
        private Vector2 _originalBackgroundSize = Vector2.zero;
        /// <summary>
        /// Remembered so that the next selection can deselect the old sign; it stays
        /// DistrictType.Empty when no district has unfinished missions.
        /// </summary>
        private DistrictType _selectedDistrict;

        /// <summary>
        /// Intentionally empty; the real setup is the three-argument overload, which needs the
        /// district list and the delegate.
        /// </summary>
        public void Initialize(object context)
        {
        }

        public void Open(object context)
        {
            // Unboxes the context directly, so any context that is not a boxed bool throws instead
            // of opening.
            OnOpenRequestedSignal.Dispatch((bool) context);
        }

        public void Close(object context)
        {
            // A null context means no close request is dispatched at all.
            if (context == null)
            {
                return;
            }

            // The as-cast means a non-null context of another type is dispatched as null.
            OnCloseRequestedSignal.Dispatch(context as MissionPanelCloseContext);
        }

        /// <summary>
        /// The steps run in order: the starting district is chosen before the content controller is
        /// initialized with it, and the holders are resized only after the controller exists,
        /// because DistrictScreenSize is read from it.
        /// </summary>
        public void Initialize(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate,
                               ICanvasScreenManager canvasScreenManager)
        {
            _missionPanelDelegate = missionPanelDelegate;
            _selectedDistrict = InitializeDistricts(districtTypes, missionPanelDelegate);
            _contentController.Initialize(districtTypes, missionPanelDelegate, _selectedDistrict);
            _contentController.AdjustUIToScreenSize(canvasScreenManager);
            _contentController.FocusedItemChanged.AddListener(OnFocusedItemChanged);
            _contentController.SelectingDistrictSignal.AddListener(OnDistrictSelecting);
            // Passes true for immediate, so the starting highlight is applied through the sign's
            // immediate path.
            SelectDistrictSign(_selectedDistrict, true);
            AdjustContentHoldersByContent(_contentController.DistrictScreenSize, canvasScreenManager);
            _mayorController.Initialize(missionPanelDelegate);
        }

        /// <summary>
        /// The state both toggles the map button and is passed on to the mayor controller;
        /// unlockedFirstTime only adds playing the button animation.
        /// </summary>
        public void SetProgressionMapState(bool state, bool unlockedFirstTime)
        {
            _mayorController.SetProgressionMapState(state);
            _progressionMapButtonAnimator.gameObject.SafeSetActive(state);
            if (unlockedFirstTime)
            {
                _progressionMapButtonAnimator.Play();
            }
        }

        /// <summary>
        /// The object is activated first so that the tweener can animate it. An immediate show
        /// resolves with false at once without calling the tweener, so the panel keeps whatever
        /// tween position it last had.
        /// </summary>
        public IPromise<bool> Show(bool immediate)
        {
            gameObject.SafeSetActive(true);
            if (immediate)
            {
                return Promise<bool>.Resolved(false);
            }

            return AnimatedShowHidePanel(true);
        }

        /// <summary>
        /// An immediate hide snaps and deactivates right away and resolves with false. An animated
        /// hide deactivates only after the tween promise resolves.
        /// </summary>
        public IPromise<bool> Hide(bool immediate)
        {
            if (immediate)
            {
                HidePanel();
                return Promise<bool>.Resolved(false);
            }

            return AnimatedShowHidePanel(false).Then((interrupted) =>
            {
                // A true result from the tween leaves the object active and unsnapped.
                if (interrupted)
                {
                    return;
                }

                HidePanel();
            });
        }

        /// <summary>
        /// Refreshes the scroll entries and then the done/total counts on the signs.
        /// </summary>
        public void RefreshDistricts()
        {
            _contentController.Refresh();
            RefreshSigns();
        }

        public void ShowHideMayor(bool show)
        {
            _mayorController.gameObject.SafeSetActive(show);
        }

        public void SetMayorSprite(Sprite mayorSprite)
        {
            _mayorController.SetMayorSprite(mayorSprite);
        }

        public void RefreshMayorQuest()
        {
            _mayorController.Refresh();
        }

        public void PressedProgressMap()
        {
            OnPressedProgressBar.Dispatch();
        }

        public void FocusOnDistrict(DistrictType selectedDistrictType)
        {
            _contentController.SelectDistrict(selectedDistrictType, true);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            // For example, a GoldenAspectRatio of 1.25 gives a scaler of 0.8. The signs holder and
            // the mayor then shrink uniformly to 0.8, and the top bar only vertically.
            var screenScaler = 1f / canvasScreenManager.GoldenAspectRatio;
            var newScale = new Vector3(screenScaler, screenScaler, 1f);
            _districtSignsHolder.localScale = newScale;
            _mayorController.transform.localScale = newScale;
            _topBarBackground.transform.localScale = new Vector3(1f, screenScaler, 1f);

            // Only a shrinking scaler moves and scales the progression button. A ratio of 0.8
            // gives 1.25, which leaves the button unchanged.
            if (screenScaler < 1)
            {
                _progressionButton.anchoredPosition = _progressionButtonScalerAnchor.anchoredPosition;
                _progressionButton.localScale = newScale;
            }
        }

        /// <summary>
        /// Keeps the captured background width and sets the height to the scaled district height
        /// plus _bottomBarOffset. For example, a district height of 1000, a ratio of 1.25 and an
        /// offset of 100 give 1000 × 0.8 + 100 = 900. The same size is then applied to the content
        /// holder before the controller refits its content.
        /// </summary>
        private void AdjustContentHoldersByContent(Vector2 districtScreenSize,
                                                   ICanvasScreenManager canvasScreenManager)
        {
            var screenScaler = 1f / canvasScreenManager.GoldenAspectRatio;
            if (_originalBackgroundSize == Vector2.zero)
            {
                _originalBackgroundSize = _mainContentBarBackground.sizeDelta;
            }

            var newContentSize = new Vector2(_originalBackgroundSize.x,
                districtScreenSize.y * screenScaler + _bottomBarOffset);
            _mainContentBarBackground.sizeDelta = newContentSize;


            _contentHolder.sizeDelta = newContentSize;
            _contentController.AdjustContentToScroller();
        }

        /// <summary>
        /// Deselects the previous sign before animating the new one, then records the new district
        /// so the following change can undo it.
        /// </summary>
        private void OnDistrictSelecting(DistrictType selectedDistrictType)
        {
            DeselectDistrictSign(_selectedDistrict);
            SelectDistrictSign(selectedDistrictType, false);
            _selectedDistrict = selectedDistrictType;
        }

        /// <summary>
        /// Forwards the content controller's focus change to listeners of OnDistrictSelected.
        /// </summary>
        private void OnFocusedItemChanged(DistrictType selectedDistrictType)
        {
            OnDistrictSelected.Dispatch(selectedDistrictType);
        }

        /// <summary>
        /// Pairs signs and district types by index. Signs beyond the list length and districts
        /// whose data is null are left untouched, and extra district types beyond the sign count
        /// are ignored. The result is the first district whose DoneMissions is known and below
        /// TotalMissions. For example, TownHall at 5/5 and Police at 2/5 give Police. If no
        /// district qualifies, DistrictType.Empty is returned.
        /// </summary>
        private DistrictType InitializeDistricts(DistrictType[] districtTypes,
                                                 IMissionPanelDelegate missionPanelDelegate)
        {
            var selectedDistrict = DistrictType.Empty;

            for (var i = 0; i < _districtSigns.Length; i++)
            {
                if (districtTypes.Length <= i)
                {
                    continue;
                }

                var districtType = districtTypes[i];
                var districtData = missionPanelDelegate.GetDistrictData(districtType);
                if (districtData == null)
                {
                    continue;
                }

                var districtSignController = _districtSigns[i];
                districtSignController.SetupIcon(GetDistrictSignIcon(districtType));
                districtSignController.SetupDistrictInfo(districtType, districtData);
                // These handlers are removed again in OnDestroy.
                districtSignController.SignClickedEvent += OnSignClicked;

                if (selectedDistrict == DistrictType.Empty &&
                    districtData.DoneMissions != null && districtData.DoneMissions < districtData.TotalMissions)
                {
                    selectedDistrict = districtType;
                }
            }

            return selectedDistrict;
        }

        /// <summary>
        /// Does nothing until the three-argument Initialize has stored the delegate. Signs still
        /// typed Empty and districts with no data are skipped.
        /// </summary>
        private void RefreshSigns()
        {
            if (_missionPanelDelegate == null)
            {
                return;
            }
            
            for (var i = 0; i < _districtSigns.Length; i++)
            {
                var districtSign = _districtSigns[i];
                var districtType = districtSign.DistrictType;
                if (districtType == DistrictType.Empty)
                {
                    continue;
                }
            

                var districtData = _missionPanelDelegate.GetDistrictData(districtType);
                if (districtData == null)
                {
                    continue;
                }

                // An unknown done count is shown as 0 done out of TotalMissions.
                var doneMissions = districtData.DoneMissions ?? 0;

                districtSign.SetDoneMissions(doneMissions, districtData.TotalMissions);
            }
        }

        private void DeselectDistrictSign(DistrictType selectedDistrict)
        {
            var districtSign = GetDistrictSign(selectedDistrict);
            if (districtSign == null)
            {
                return;
            }

            districtSign.Deselect();
        }

        private void SelectDistrictSign(DistrictType selectedDistrict, bool immediate)
        {
            var districtSign = GetDistrictSign(selectedDistrict);
            if (districtSign == null)
            {
                return;
            }

            districtSign.Select(immediate);
        }

        /// <summary>
        /// Linear search that returns the first sign of that type, or null, which makes the select
        /// and deselect helpers no-ops.
        /// </summary>
        private DistrictSignController GetDistrictSign(DistrictType selectedDistrictType)
        {
            for (var i = 0; i < _districtSigns.Length; i++)
            {
                var districtSignController = _districtSigns[i];
                if (districtSignController.DistrictType == selectedDistrictType)
                {
                    return districtSignController;
                }
            }

            return null;
        }

        private void OnSignClicked(DistrictType districtType)
        {
            _contentController.SelectDistrict(districtType, false);
        }

        /// <summary>
        /// Any type other than these four gets a null icon.
        /// </summary>
        private Sprite GetDistrictSignIcon(DistrictType districtType)
        {
            switch (districtType)
            {
                case DistrictType.TownHall:
                    return _townhallDistrictIcon;
                case DistrictType.Police:
                    return _policeDistrictIcon;
                case DistrictType.Piggy:
                    return _piggyDistrictIcon;
                case DistrictType.Train:
                    return _trainDistrictIcon;
            }

            return null;
        }

        /// <summary>
        /// Shared by immediate hides and by animated hides that were not interrupted: it snaps the
        /// tweener, passing true, and then deactivates the object.
        /// </summary>
        private void HidePanel()
        {
            SnapToShowHidePosition(true);
            gameObject.SafeSetActive(false);
        }

        private IPromise<bool> AnimatedShowHidePanel(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
            
        }


        /// <summary>
        /// Unhooks the content controller's listeners and every sign's click handler before the
        /// base view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            _contentController.RemoveListeners();
            for (var i = 0; i < _districtSigns.Length; i++)
            {
                _districtSigns[i].SignClickedEvent -= OnSignClicked;
            }

            base.OnDestroy();
        }
    }
}
