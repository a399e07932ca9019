/*
 * Inventory panel view that slides in and out, shows one theme at a time on two alternating avatar
 * screens, and forwards clicks to a delegate. Initialize wires the scroll content controller's
 * active-box and theme-change events, and the delegate must be bound before screens are populated
 * or clicks are handled. Changing ActiveBoxIndex fills the inactive screen and slides it in
 * through the content mover, then swaps which screen counts as active. Screen contents are built
 * from per-element delegate queries once the delegate's theme-ready promise resolves. Show and
 * Hide return promises that resolve when the slide tween finishes.
 */
using System;
using BoardKings.Audio.SFX;
using BoardKings.GameCamera;
using BoardKings.Inventory;
using BoardKings.Inventory.Data;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using MideRel.JellyTween.Base;
using MideRel.JellyTween.Base.Easing;
using MideRel.Logs;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel
{
    public class SimpleInventoryPanelView : View
    {
        private const string COMPLETE_SET_FIRST_ROW_TRIGGER = "First Row";
        private const string COMPLETE_SET_SECOND_ROW_TRIGGER = "Second Row";

        [SerializeField] private RectTransform _rootInventoryRect;
        [SerializeField] private InventoryScreenController _inventoryScreenOne;
        [SerializeField] private InventoryScreenController _inventoryScreenTwo;
        [SerializeField] private InventoryScrollContentController _contentController;
        [SerializeField] private InventoryContentMover _contentMover;

        [SerializeField] private RectTransform _inventoryHolder;
        [SerializeField] private RectTransform _shownPosition;
        [SerializeField] private RectTransform _hiddenPosition;
        [SerializeField] private MideRel.JellyTween.ValueToTween _inventoryTweener;

        [SerializeField] private AnimationCurve _showHideCurve;
        [SerializeField] private float _showHideAnimationTime = 0.35f;

        [SerializeField] private Animator _completeSetFirstScreenAnimator;
        [SerializeField] private Animator _completeSetSecondScreenAnimator;

        // Bunnies to next theme
        [SerializeField] private GameObject _bunniesToNextThemeContainer;
        [SerializeField] private Text _bunniesToNextThemeText;
        [SerializeField] private RectTransform _inventoryHeightWithBunniesToUnlock;
        [SerializeField] private RectTransform _inventoryHeightWithoutBunniesToUnlock;

        public ISimpleInventoryPanelViewDelegate Delegate { get; set; }

        /// <summary>
        /// Animator state hashes for the two reveal states, used to wait for each complete-set
        /// animation to exit.
        /// </summary>
        private readonly int COMPLETE_SET_FIRST_ROW_REVEAL_STATE_HASH = Animator.StringToHash("CompleteSet_RevealDice_A");
        private readonly int COMPLETE_SET_SECOND_ROW_REVEAL_STATE_HASH = Animator.StringToHash("CompleteSet_RevealDice_B");
        /// <summary>
        /// Starts on ScreenTwo; the inactive screen starts at InventoryScreenType's default value,
        /// and PerformScreenTransition swaps the two.
        /// </summary>
        private InventoryScreenType _currentActiveScreen = InventoryScreenType.ScreenTwo;
        private InventoryScreenType _currentInActiveScreen;

        /// <summary>
        /// Null means no theme box has been chosen since the last Hide, and the getter reports 0 in
        /// that case.
        /// </summary>
        private int? _activeBoxIndex;
        private int _themeCount;

        public Transform ThemeSnappingCenter
        {
            get
            {
                return _contentController.SnappingCenter;
            }
        }

        public RectTransform InventoryRect
        {
            get
            {
                return _inventoryHolder;
            }
        }

        public bool InteractionDisabled { get; set; }

        public int ActiveBoxIndex
        {
            get
            {
                return _activeBoxIndex ?? 0;
            }
            set
            {
                var previousActiveBoxIndex = _activeBoxIndex;

                // The clamp range includes _themeCount itself. Example: with 5 themes, setting 7
                // stores 5, and setting -1 stores 0.
                _activeBoxIndex = Mathf.Clamp(value, 0, _themeCount);

                // A slide happens only when an earlier index existed, the index really changed and
                // no slide is already running. In every other case, including the first set after
                // Hide, the active screen is just refreshed in place.
                if (previousActiveBoxIndex.HasValue && _activeBoxIndex != previousActiveBoxIndex && !_contentMover.IsMoving)
                {
                    // The incoming screen is filled before the slide so it is populated as it
                    // moves in, although its contents appear only once the theme-ready promise
                    // resolves.
                    PopulateAvatarsToScreen(_currentInActiveScreen);

                    // Example: going from box 2 to box 3 gives -1, so the new screen comes in
                    // moving right; going from 3 to 2 gives 1, so it moves left.
                    var indexDiff = previousActiveBoxIndex - _activeBoxIndex;
                    var moveToRight = indexDiff < 0;

                    PerformScreenTransition(_currentActiveScreen, _currentInActiveScreen, moveToRight);
                }
                else
                {
                    RefreshAvatars();
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void BindViewToDelegate(ISimpleInventoryPanelViewDelegate viewDelegate)
        {
            Delegate = viewDelegate;
        }

        public void Initialize(int themeCount, ISFXManager SFXManager)
        {
            _themeCount = themeCount;
            // Both complete-set animators stay disabled except while
            // ShowInventoryCompleteSetAnimation is running.
            _completeSetFirstScreenAnimator.enabled = false;
            _completeSetSecondScreenAnimator.enabled = false;
            _contentController.ActiveBoxChanged.AddListener(selectedIndex =>
                {
                    // Scroll selections made while interaction is disabled are ignored and do not
                    // change the active box.
                    if (InteractionDisabled)
                    {
                        return;
                    }

                    ActiveBoxIndex = selectedIndex;
                });
            _contentController.RequestThemeChange.AddListener(OnThemeChange);
            // ApplyStateToThemeBox is handed to the controller as its box-state callback, so the
            // delegate must be bound before the controller invokes it.
            _contentController.Initialize(themeCount, ApplyStateToThemeBox, SFXManager);
            _contentMover.Initialize(_currentActiveScreen);
        }

        public void PopulateBoxAssetsToController(int themeIndex, InventoryThemeBoxAssets boxData)
        {
            _contentController.PopulateBoxAssetsToController(themeIndex, boxData);
        }

        public void HideThemeBox(int themeIndex)
        {
            _contentController.HideThemeBox(themeIndex);
        }

        public IPromise Show(bool showLogo, bool isInterctable)
        {
            GameObjectUtils.SafeSetActive(gameObject, true);
            // The active index is 0 when nothing was selected since the last Hide.
            _contentController.Show(ActiveBoxIndex, showLogo, isInterctable);
            return AnimatedShowHideInventory(true);
        }

        public IPromise Hide()
        {
            // Finally runs whether the tween promise resolves or rejects, so the panel is always
            // deactivated and reset.
            return AnimatedShowHideInventory(false)
                .Finally(() =>
                    {
                        _contentController.Hide();
                        // Clearing the index makes the next ActiveBoxIndex assignment refresh in
                        // place instead of sliding.
                        _activeBoxIndex = null;
                        GameObjectUtils.SafeSetActive(gameObject, false);

                        // The rect is parked at the shown position while inactive; the next Show
                        // moves it back to the hidden position before tweening.
                        SnapToShowHidePosition(true);
                    });
        }

        private IPromise AnimatedShowHideInventory(bool show)
        {
            var tweenPromise = new Promise();
            // Showing runs from the hidden anchor to the shown anchor, and hiding runs the
            // reverse.
            var startPosition = show ? _hiddenPosition.anchoredPosition : _shownPosition.anchoredPosition;
            var endPosition = show ? _shownPosition.anchoredPosition : _hiddenPosition.anchoredPosition;
            // The start position is applied at once so the panel does not appear at a stale
            // position before the first tween update.
            InventoryRect.anchoredPosition = startPosition;

            _inventoryTweener.PlayOnStart = true;
            // The tween drives a plain 0-to-1 value, and _showHideCurve shapes it. Example: if the
            // curve returns 0.5 at some moment, the rect sits halfway between the two anchors.
            _inventoryTweener.Play(0f, 1f, _showHideAnimationTime, EaseType.linear, 0f, false);
            _inventoryTweener.OnValueChanged = currentValue =>
                {
                    var animPosition = _showHideCurve.Evaluate(currentValue);
                    InventoryRect.anchoredPosition = Vector2.Lerp(startPosition, endPosition, animPosition);
                };
            // The returned promise resolves only from this completion callback.
            _inventoryTweener.OnTweenComplete = () => tweenPromise.Resolve();

            return tweenPromise;
        }

        private void SnapToShowHidePosition(bool show)
        {
            var endPosition = show ? _shownPosition.anchoredPosition : _hiddenPosition.anchoredPosition;
            InventoryRect.anchoredPosition = endPosition;
        }

        public void OpenNewTheme(int themeIndex)
        {
            _contentController.OpenNewTheme(themeIndex);
        }

        private void OnThemeChange(int themeIndex)
        {
            // Theme-change requests are dropped while no delegate is bound, such as after
            // DeInitialize.
            if (Delegate == null)
            {
                return;
            }

            Delegate.OnUseThemeClick(themeIndex);
        }

        public IPromise ShowInventoryCompleteSetAnimation(bool topRow)
        {
            Animator completeSetAnimator = null;

            // The animator on the currently active screen is chosen, because that screen is the
            // one the player is looking at.
            if (_currentActiveScreen == InventoryScreenType.ScreenOne)
            {
                completeSetAnimator = _completeSetFirstScreenAnimator;
            }
            else
            {
                completeSetAnimator = _completeSetSecondScreenAnimator;
            }

            completeSetAnimator.enabled = true;

            // The exit promise comes from the BasicAnimationState behaviour on that animator, and
            // it is keyed by the reveal state for the chosen row.
            var completeSetAnimationState = completeSetAnimator.GetBehaviour<BasicAnimationState>();
            IPromise transitionPromise = null;

            if (topRow)
            {
                completeSetAnimator.SetTrigger(COMPLETE_SET_FIRST_ROW_TRIGGER);
                transitionPromise = completeSetAnimationState.GetExitPromise(COMPLETE_SET_FIRST_ROW_REVEAL_STATE_HASH);
            }
            else
            {
                completeSetAnimator.SetTrigger(COMPLETE_SET_SECOND_ROW_TRIGGER);
                transitionPromise = completeSetAnimationState.GetExitPromise(COMPLETE_SET_SECOND_ROW_REVEAL_STATE_HASH);
            }


            // After the reveal state exits, the animator is disabled again and the active screen
            // is rebuilt to show the new state.
            return transitionPromise.Then(() =>
                {
                    completeSetAnimator.enabled = false;
                    RefreshAvatars();
                });
        }

        public void RefreshAvatars()
        {
            PopulateAvatarsToScreen(_currentActiveScreen);
        }

        public void PopulateAvatarsToScreen(InventoryScreenType screen)
        {
            var screenToPopulate = screen == InventoryScreenType.ScreenOne ? _inventoryScreenOne : _inventoryScreenTwo;
            // The screen is disabled right away and re-enabled only once data for the theme is
            // ready, so stale contents are never shown.
            screenToPopulate.EnableScreen(false);

            // The delegate must be bound, because it is called without a null check.
            Delegate.GetThemeReadyPromise(ActiveBoxIndex)
                .Then(() =>
                    {
                        // The data is generated when the promise resolves, so it reflects
                        // ActiveBoxIndex at that time rather than when the call was made.
                        var inventoryScreenData = GenerateScreenData();

                        screenToPopulate.PopulateScreen(inventoryScreenData);
                        screenToPopulate.EnableScreen(true);
                    });
        }

        private InventoryScreenData GenerateScreenData()
        {
            // Screen one's avatar and dice counts size the data for either screen, so both screens
            // must hold the same number of each.
            var screenData = new InventoryScreenData(_inventoryScreenOne.AvatarsCount, _inventoryScreenOne.DiceCount);

            foreach (var elementDataSet in screenData.CommonElementsData)
            {
                var elementType = elementDataSet.Key;
                var elementData = elementDataSet.Value;

                for (var i = 0; i < elementData.FlatImage.Length; i++)
                {
                    // Each element of every type is filled by querying the delegate with its type,
                    // the active theme and its slot index.
                    elementData.FlatImage[i] = Delegate.GetElementSprite(elementType, ActiveBoxIndex, i);
                    elementData.IsAvailable[i] = Delegate.IsAvailable(elementType, ActiveBoxIndex, i);
                    elementData.IsNew[i] = Delegate.IsNew(elementType, ActiveBoxIndex, i);
                    elementData.IsSelected[i] = Delegate.IsSelected(elementType, ActiveBoxIndex, i);

                    // Duplicate counts and tints exist only for avatars, so other element types
                    // stop after the four common fields.
                    if (elementType != InventoryElementType.Avatar)
                    {
                        continue;
                    }

                    screenData.AvatarsDuplicateCount[i] = Delegate.GetAvatarDuplicateCount(ActiveBoxIndex, i);

                    // A tint sprite is fetched only for a selected avatar that the delegate
                    // reports as tinted; every other avatar gets null.
                    var shouldShowTinted = elementData.IsSelected[i] && Delegate.IsTinted(ActiveBoxIndex, i);
                    screenData.AvatarsTint[i] = shouldShowTinted ? Delegate.GetAvatarTintSprite(ActiveBoxIndex, i) : null;
                }
            }

            return screenData;
        }

        private void PerformScreenTransition(InventoryScreenType currentScreen, InventoryScreenType targetScreen, bool moveToRight)
        {
            // The mover animates the content first, and then the roles are swapped so the screen
            // that just slid in becomes the active one.
            _contentMover.SwitchContent(currentScreen, targetScreen, moveToRight);
            // Switch screens
            var tempInactiveScreen = _currentInActiveScreen;
            _currentInActiveScreen = _currentActiveScreen;
            _currentActiveScreen = tempInactiveScreen;
        }

        public void OnAvatarClick(int index)
        {
            // Clicks are ignored with no delegate or while interaction is disabled; the dice
            // handler below follows the same rule.
            if (Delegate == null || InteractionDisabled)
            {
                return;
            }

            Delegate.OnInventoryElementClick(InventoryElementType.Avatar, ActiveBoxIndex, index);
        }

        public void DeInitialize()
        {
            // Once the delegate is null, clicks and theme-change requests are ignored, while calls
            // that populate screens or box states would fail.
            Delegate = null;
            _contentController.RemoveListeners();
        }

        private void ApplyStateToThemeBox(InventoryThemeBoxController boxController)
        {
            var boxState = Delegate.GetThemeBoxState(boxController.ThemeIndex);
            boxController.BoxActiveState = boxState;
        }

        public void OnDiceClick(int index)
        {
            if (Delegate == null || InteractionDisabled)
            {
                return;
            }

            Delegate.OnInventoryElementClick(InventoryElementType.Dice, ActiveBoxIndex, index);
        }

        public void SetNextThemeToUnlockState(int? score)
        {
            var showBunnies = score.HasValue;
            var inventoryHeightRect = showBunnies ? _inventoryHeightWithBunniesToUnlock : _inventoryHeightWithoutBunniesToUnlock;

            // Only the vertical position is taken from the chosen reference rect; the horizontal
            // position is kept.
            _rootInventoryRect.anchoredPosition = new Vector2(_rootInventoryRect.anchoredPosition.x, inventoryHeightRect.anchoredPosition.y);
            GameObjectUtils.SafeSetActive(_bunniesToNextThemeContainer, showBunnies);

            if (showBunnies)
            {
                // The counter text is updated only when a score is given, and a null score just
                // hides its container.
                _bunniesToNextThemeText.text = StringFormattingUtils.GetCommaCurrency(score.Value);
            }
        }

        public Vector3 GetInventoryAvatarWorldPosition(IRootCameraController cameraController, int avatarIndex, float distanceFromCamera)
        {
            // The avatar image is taken from the screen that is currently active, and avatarIndex
            // must be within that screen's image list.
            var inventoryImages = _currentActiveScreen == InventoryScreenType.ScreenOne ? _inventoryScreenOne.AvatarImages : _inventoryScreenTwo.AvatarImages;
            var imageRectTransform = inventoryImages[avatarIndex].GetComponent<RectTransform>();

            // A missing RectTransform is logged and gives Vector3.zero instead of a position.
            if (imageRectTransform == null)
            {
                JellyLogger.Log("Avatar index " + avatarIndex + "'s image has no RectTransform!", MideRel.Logs.LogLevelType.Exception);
                return Vector3.zero;
            }

            return cameraController.GetCanvasWorldPosition(imageRectTransform, distanceFromCamera);
        }
    }
}
