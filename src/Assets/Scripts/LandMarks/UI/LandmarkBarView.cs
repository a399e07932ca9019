/*
 * Drives the landmark bar panel: it sends open, close and button presses out through signals, and
 * shows the focused landmark on one of two detail screens. The scroll content controller reports
 * focus changes, which set ActiveItemIndex. A real change fills the hidden screen with the new
 * item, has the content mover slide it in, and then swaps the active and inactive screen fields.
 * InitializeList must run before the index is set, because the setter and PopulateScreenData read
 * the item list. Place, displace and highlighted modes fire animator triggers and DOTween
 * sequences on the description labels, and ShakeCapacityLabel pulses the capacity display.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.Landmarks.Data;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.GUI;
using Utils.GUI;
using UnityEngine.EventSystems;
using LandmarkButtonAction = System.Action<BoardKings.Landmarks.UI.LandmarkListItemModel>;
using UnityEngine.UI;


namespace BoardKings.Landmarks.UI
{
    public class LandmarkBarView : View, IUIPanel, IScreenUIAdjustable
    {
        private const string LANDMARK_CAP_TEXT = "{0}/{1}";
        private const float DESCRIPTION_FADE_DURATION = 0.25f;

        public readonly Signal<LandmarkBarTriggerData> OnOpenRequestedSignal = new Signal<LandmarkBarTriggerData>();
        public readonly Signal<bool> OnCloseRequestedSignal = new Signal<bool>();
        public readonly Signal OnCloseClickedSignal = new Signal();
        public readonly Signal OnRevertClickedSignal = new Signal();
        public readonly Signal OnHelpClickedSignal = new Signal();
        public readonly Signal<int> FocuseItemChanged = new Signal<int>();

        [SerializeField]
        private PanelSimpleShowHideTweener _panelStateTweener;

        [SerializeField]
        private float _itemSpacing = 10;

        [SerializeField]
        private float _itemWidth;

        [SerializeField]
        private float _minConcurrentItems = 4;

        [SerializeField]
        private LandmarkScreenController _dataScreenOne;

        [SerializeField]
        private LandmarkScreenController _dataScreenTwo;

        [SerializeField]
        private LandmarksScrollContentController _contentController;

        [SerializeField]
        private ScrollContentMover _contentMover;

        [SerializeField]
        private RectTransform _landmarkCapacityContainerRect;

        [SerializeField]
        private Image _revertButtonImage;

        [SerializeField]
        private EventTrigger _revertButton;

        [SerializeField]
        private Material _disableMaterial;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Text _chooseLocationLabel;

        [SerializeField]
        private CanvasGroup _displaceWarningContainer;

        [SerializeField]
        private Text _landmarkCapacityLabel;

        [SerializeField]
        private Text _landmarkCapacityDesctriptionLabel;

        [SerializeField]
        private Image _landmarkCapacityGreenIcon;

        [SerializeField]
        private Image _landmarkCapacityRedIcon;

        [SerializeField]
        private Color _landmarkCapacityDefaultColor;

        [SerializeField]
        private Color _landmarkCapacityReachedColor;

        /// <summary>
        /// Set by InitializeList. ActiveItemIndex and PopulateScreenData index into it, so it must
        /// be assigned before either runs.
        /// </summary>
        private List<LandmarkListItemModel> _landmarkListItems;
        /// <summary>
        /// Captured in Initialize. DisableEnableRevertButton puts it back when the button should be
        /// colored.
        /// </summary>
        private Material _defaultButtonMaterial;
        /// <summary>
        /// Null until the first index is set. The setter treats null as a first assignment and only
        /// redraws the active screen instead of transitioning. CloseBar resets it to 0, not to
        /// null, so later opens skip OpenBar's first-open branch.
        /// </summary>
        private int? _activeLandmarkIndex;
        /// <summary>
        /// Kept so that a new sequence can kill the running one first (see ResetDescriptionTween
        /// and ResetCapacityTween).
        /// </summary>
        private Sequence _descriptionTweenSequence;
        private Sequence _capacityTweenSequence;

        /// <summary>
        /// The Open trigger is fired when leaving either place mode or displace mode.
        /// </summary>
        private static readonly int RevertDisplacePlaceModeHash = Animator.StringToHash("Open");
        private static readonly int DisplaceModeHash = Animator.StringToHash("CloseDisplace");
        private static readonly int PlaceModeHash = Animator.StringToHash("ClosePlace");
        private const float CAPACITY_PULSE_INTERVAL_DURATION = 0.25f;
        private const float CAPACITY_PULSE_SCALE = 1.1f;

        /// <summary>
        /// The two detail screens trade roles on each transition. The active one is visible, and
        /// the inactive one is filled next and slid in. The inactive field starts at the enum's
        /// default value.
        /// </summary>
        private ScrollContentScreenType _currentActiveScreen = ScrollContentScreenType.ScreenTwo;
        private ScrollContentScreenType _currentInActiveScreen;

        /// <summary>
        /// Runs after injection, so the material read here is the one already assigned to the
        /// revert image.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _defaultButtonMaterial = _revertButtonImage.material;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed only while enabled, so scroll focus changes during the disabled state do
            // not move the index.
            _contentController.FocusedItemChanged.AddListener(OnActiveBoxChanged);
            _contentController.SetScrollIntractability(true);
        }

        protected override void OnDisable()
        {
            _contentController.FocusedItemChanged.RemoveListener(OnActiveBoxChanged);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            _contentController.RemoveListeners();
            base.OnDestroy();
        }

        private void OnActiveBoxChanged(int selectedBoxIndex)
        {
            ActiveItemIndex = selectedBoxIndex;
        }

        public void Initialize(object context) { }

        public void Open(object context)
        {
            // A context that is not LandmarkBarTriggerData is dispatched as null.
            OnOpenRequestedSignal.Dispatch(context as LandmarkBarTriggerData);
        }

        public void Close(object context)
        {
            // A null context counts as true. Any other context must be a boxed bool, or the cast
            // throws.
            OnCloseRequestedSignal.Dispatch(context == null || (bool)context);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _dataScreenOne.AdjustUIToScreenSize(canvasScreenManager);
            _dataScreenTwo.AdjustUIToScreenSize(canvasScreenManager);
        }

        /// <summary>
        /// Must run before ActiveItemIndex is set. The mover starts on the screen that is currently
        /// active.
        /// </summary>
        public void InitializeList(List<LandmarkListItemModel> landmarkListItems, LandmarkButtonAction onLandmarkButtonClicked)
        {
            _landmarkListItems = landmarkListItems;

            _contentController.Initialize(onLandmarkButtonClicked, _landmarkListItems);
            _contentMover.Initialize(_currentActiveScreen);
        }

        public void SnapToShowHide(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }

        #region UI Callbacks

        public void PressedClose()
        {
            OnCloseClickedSignal.Dispatch();
        }

        /// <summary>
        /// The cleanup snaps the tweener to its shown position, clears the list content and resets
        /// the index to 0 before deactivating the object. On the animated path, Finally runs the
        /// cleanup once the hide promise settles, whether it resolves or rejects.
        /// </summary>
        public IPromise CloseBar(bool immediate)
        {
            Action closeAction = () =>
            {
                SnapToShowHide(true);
                _contentController.CleanUp();
                _activeLandmarkIndex = 0;
                gameObject.SafeSetActive(false);
            };

            if (immediate)
            {
                closeAction.SafeInvoke();
                return Promise.Resolved();
            }
            
            return AnimateShowHideBar(false).Finally(closeAction);
        }

        public void OpenBar(bool immediate)
        {
            // Only the first open finds null. Setting 0 then takes the setter's redraw path
            // instead of a transition.
            if (_activeLandmarkIndex == null)
            {
                ActiveItemIndex = 0;
            }
            
            RefreshInfo();

            // The immediate path only activates the object. The animated path does not call
            // SafeSetActive here.
            if (immediate)
            {
                gameObject.SafeSetActive(true);
                return;
            }
            
            _panelStateTweener.AnimateShowHidePanel(true);
        }

        /// <summary>
        ///     Trigger the animation on this panel to show or hide.
        /// </summary>
        /// <param name="show">If true play the animation that reveals this panel, else play the animation that hides the panel.</param>
        /// <returns>A promise that resolves when the animation is complete.</returns>
        public IPromise<bool> AnimateShowHideBar(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        /// <summary>
        /// The signal goes out first. The content controller is then asked to focus the closest
        /// revert item, counted from the current index.
        /// </summary>
        public void PressedRevert()
        {
            OnRevertClickedSignal.Dispatch();
            _contentController.FocusOnClosestRevert(ActiveItemIndex);
        }

        public void PressedHelp()
        {
            OnHelpClickedSignal.Dispatch();
        }

        public void SetInteractable(bool enabled)
        {
            _contentController.SetScrollIntractability(enabled);
        }

        /// <summary>
        /// Enables or Disables Revert button
        /// </summary>
        /// <param name="shouldEnableButton">To enable or disable a button</param>
        /// <param name="shouldColorButton">To color(True) or disable(False) a button on false setup disabling material is being used</param>
        public void DisableEnableRevertButton(bool shouldEnableButton, bool shouldColorButton)
        {
            // Material and input are set independently, so the button can look active while
            // ignoring input, or the reverse.
            Material mat = shouldColorButton ? _defaultButtonMaterial : _disableMaterial;
            _revertButtonImage.material = mat;
            _revertButton.enabled = shouldEnableButton;
        }

        #endregion

        public void UpdateLandmarkCap(int landmarksInUse, int landmarkCap)
        {
            // Example: 3 in use with a cap of 5 shows 3/5.
            _landmarkCapacityLabel.text = string.Format(LANDMARK_CAP_TEXT, landmarksInUse, landmarkCap);
        }

        public void ScrollToIndex(int index)
        {
            _contentController.SnapToIndex(index, false);
        }

        public void ForceItemToCenter(int index)
        {
            _contentController.ForceItemToCenter(index);
        }

        #region PDL Data Setup

        public int ActiveItemIndex
        {
            // Reads 0 while no index has been set.
            get { return _activeLandmarkIndex ?? 0; }
            set
            {
                int? initialIndex = _activeLandmarkIndex;
                _activeLandmarkIndex = Mathf.Clamp(value, 0, _landmarkListItems.Count);

                // A transition happens only when an earlier index exists, the value changed and
                // the mover is not already sliding; in every other case the active screen is
                // redrawn in place. Example: going from 2 to 3 gives 2 - 3 = -1 < 0, so
                // moveToRight is true; going from 3 to 2 gives false.
                bool populateNewData = initialIndex.HasValue && _activeLandmarkIndex != initialIndex &&
                                       !_contentMover.IsMoving;
                
                if (populateNewData)
                {
                    // The hidden screen is filled before it slides in, so it arrives with content.
                    PopulateScreenData(_currentInActiveScreen);
                    PerformScreenTransition(_currentActiveScreen, _currentInActiveScreen, 
                        initialIndex.HasValue && (initialIndex - _activeLandmarkIndex < 0));
                }
                else
                {
                    RefreshInfo();
                }
            }
        }

        public void PopulateScreenData(ScrollContentScreenType screen)
        {
            // The screen shows its loading view while its labels are written, then shows content
            // again. It reads the item at the current index, which must already be set.
            LandmarkScreenController targetScreen = screen == ScrollContentScreenType.ScreenOne
                ? _dataScreenOne
                : _dataScreenTwo;
            targetScreen.EnableScreen(false);
            targetScreen.PopulateScreen(_landmarkListItems[_activeLandmarkIndex.Value]);
            targetScreen.EnableScreen(true);
        }

        public void RefreshInfo()
        {
            PopulateScreenData(_currentActiveScreen);
        }

        public void SetPlaceMode(bool enable)
        {
            // Enabling resets the description labels to the choose-location state and fires the
            // place trigger. Disabling fires the shared Open trigger.
            int modeHash = enable ? PlaceModeHash : RevertDisplacePlaceModeHash;

            if (enable)
            {
                InitPlaceDiscriptionLabels();
            }
            
            _animator.SetTrigger(modeHash);
            _contentController.SetPlaceMode(enable);
        }

        public void SetDisplaceMode(bool enable)
        {
            int modeHash = enable ? DisplaceModeHash : RevertDisplacePlaceModeHash;
            _animator.SetTrigger(modeHash);

            _contentController.SetDisplaceMode(enable);
        }

        public void ShakeCapacityLabel()
        {
            // Restores the default scale, colors and icon alphas and kills any earlier pulse, so
            // repeated calls restart the pulse rather than stack.
            ResetCapacityTween();

            _capacityTweenSequence = DOTween.Sequence();

            // In one 0.25 s interval the container scales to 1.1, both labels take the reached
            // color, the green icon fades out and the red icon fades in. Six yoyo loops play this
            // forward and back three times, 1.5 s in all, and end at the start values. The red
            // icon is then deactivated.
            _capacityTweenSequence
                .Append(_landmarkCapacityContainerRect.DOScale(CAPACITY_PULSE_SCALE, CAPACITY_PULSE_INTERVAL_DURATION))
                .Insert(0, _landmarkCapacityLabel.DOColor(_landmarkCapacityReachedColor, CAPACITY_PULSE_INTERVAL_DURATION))
                .Insert(0, _landmarkCapacityDesctriptionLabel.DOColor(_landmarkCapacityReachedColor, CAPACITY_PULSE_INTERVAL_DURATION))
                .Insert(0, _landmarkCapacityGreenIcon.DOFade(0, CAPACITY_PULSE_INTERVAL_DURATION))
                .Insert(0, _landmarkCapacityRedIcon.DOFade(1, CAPACITY_PULSE_INTERVAL_DURATION))
                .SetLoops(6, LoopType.Yoyo)
                .OnComplete(() =>
                {
                   _landmarkCapacityRedIcon.gameObject.SafeSetActive(false);
                });
        }

        public void SetBuildingHighlightedMode(bool enable)
        {
            // Object activation switches at once here, and the tween that follows fades the two
            // texts.
            _contentController.SetButtonsForFocusedItem(enable);
            _chooseLocationLabel.gameObject.SafeSetActive(!enable);
            _displaceWarningContainer.gameObject.SafeSetActive(enable);

            if (enable)
            {
                TweenBuidingHighlighted();
            }
            else
            {
                RevertTweenBuidingHighlighted();
            }
        }

        #endregion

        private void TweenBuidingHighlighted()
        {
            // The label fades out over 0.25 s, the callback swaps which object is active, and the
            // warning fades in over 0.25 s, 0.5 s in total.
            ResetDescriptionTween();

            _descriptionTweenSequence = DOTween.Sequence();
            _descriptionTweenSequence
                .Append(_chooseLocationLabel.DOFade(0, DESCRIPTION_FADE_DURATION))
                .AppendCallback(() =>
                {
                    _chooseLocationLabel.gameObject.SafeSetActive(false);
                    _displaceWarningContainer.gameObject.SafeSetActive(true);
                })
                .Append(_displaceWarningContainer.DOFade(1, DESCRIPTION_FADE_DURATION));
        }

        private void RevertTweenBuidingHighlighted()
        {
            // Mirrors TweenBuidingHighlighted: the warning fades out, the objects swap, and the
            // label fades back in.
            ResetDescriptionTween();

            _descriptionTweenSequence = DOTween.Sequence();

            _descriptionTweenSequence
                .Append(_displaceWarningContainer.DOFade(0, DESCRIPTION_FADE_DURATION))
                .AppendCallback(() =>
                {
                    _displaceWarningContainer.gameObject.SafeSetActive(false);
                    _chooseLocationLabel.gameObject.SafeSetActive(true);
                })
                .Append(_chooseLocationLabel.DOFade(1, DESCRIPTION_FADE_DURATION));
        }

        private void ResetDescriptionTween()
        {
            // Does nothing when no sequence is stored.
            if (_descriptionTweenSequence == null)
            {
                return;
            }

            _descriptionTweenSequence.Kill();
            _descriptionTweenSequence = null;
        }

        private void ResetCapacityTween()
        {
            // The visual state is reset even when no sequence is stored, so every call returns the
            // capacity display to its default look.
            _landmarkCapacityContainerRect.localScale = Vector3.one;
            _landmarkCapacityDesctriptionLabel.color = _landmarkCapacityDefaultColor;
            _landmarkCapacityLabel.color = _landmarkCapacityDefaultColor;
            _landmarkCapacityRedIcon.gameObject.SafeSetActive(true);
            _landmarkCapacityRedIcon.color = new Color(1, 1, 1, 0);
            _landmarkCapacityGreenIcon.color = Color.white;

            if (_capacityTweenSequence == null)
            {
                return;
            }

            _capacityTweenSequence.Kill();
            _capacityTweenSequence = null;
        }

        public void DisableWarningContainer()
        {
            _displaceWarningContainer.gameObject.SafeSetActive(false);
        }

        private void PerformScreenTransition(ScrollContentScreenType currentScreen, ScrollContentScreenType targetScreen, bool moveToRight)
        {
            // After the mover starts the slide, the two screen fields swap, so the screen just
            // filled becomes the active one.
            _contentMover.SwitchContent(currentScreen, targetScreen, moveToRight);
            ScrollContentScreenType tempTarget = _currentInActiveScreen;
            _currentInActiveScreen = _currentActiveScreen;
            _currentActiveScreen = tempTarget;
        }

        private void InitPlaceDiscriptionLabels()
        {
            // Stops tweens that target the label and container. The label is then shown at full
            // alpha and the warning hidden at alpha 0, the starting state that
            // TweenBuidingHighlighted fades from.
            _chooseLocationLabel.DOKill();
            _displaceWarningContainer.DOKill();

            _chooseLocationLabel.gameObject.SafeSetActive(true);
            _displaceWarningContainer.gameObject.SafeSetActive(false);

            _chooseLocationLabel.color = new Color(_chooseLocationLabel.color.r, _chooseLocationLabel.color.g, _chooseLocationLabel.color.b, 1);
            _displaceWarningContainer.alpha = 0;
        }
    }
}
