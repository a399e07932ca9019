/*
 * Builds and animates the theme boxes for the selection popup and turns player clicks into signals
 * for its mediator. Boxes are created from loaded assets under one root and shown one after
 * another. Only one box is open at a time, and that box is the one closed and flown to the
 * inventory along animation curves. A public interaction flag gates every click handler. Hiding or
 * refreshing destroys all boxes and forgets the open one.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Gatcha;
using BoardKings.GUI.OverlayPopup;
using BoardKings.Inventory;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.JellyTween.Base.Easing;
using MideRel.JellyTween;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.SelectTheme
{
    public class SelectThemePanelView : BaseOverlayPopupView
    {
        [SerializeField] private OpenThemeVendingBox _openThemeVendingBoxPrefab;
        /// <summary>
        /// Tweener that produces the 0 to 1 progress value driving the flight to the inventory.
        /// </summary>
        [SerializeField] private ValueToTween _toInventoryTweener;
        [SerializeField] private Transform _boxesRoot;
        /// <summary>
        /// Maps raw tween progress to the fraction of the straight path covered. The Y offset curve
        /// is evaluated on that fraction, while the scale curve uses raw progress.
        /// </summary>
        [SerializeField] private AnimationCurve _transportToInventory;
        [SerializeField] private Animator _refreshAnimator;
        [SerializeField] private float _transportToInventoryAnimationTime;
        [SerializeField] private AnimationCurve _transportToInventoryYOffsetCurve;
        [SerializeField] private AnimationCurve _transportToInventoryScaleCurve;
        /// <summary>
        /// Added to the inventory position supplied by the mediator to get the final flight target.
        /// </summary>
        [SerializeField] private Vector3 _inventoryTargetOffset;
        [SerializeField] private GameObject _refreshObject;
        [SerializeField] private Text _refreshGemsPrice;

        /// <summary>
        /// Boxes in the order they were loaded; the show sequence follows this order.
        /// </summary>
        private readonly List<OpenThemeVendingBox> _themeBoxes = new List<OpenThemeVendingBox>();
        /// <summary>
        /// The currently open box. It is null until a box is opened or after clearing, and autoplay
        /// sets it to the first box.
        /// </summary>
        private OpenThemeVendingBox _onlyOpenThemeBox;
        private BasicAnimationState _cachedRefreshAnimationBehavior;

        public readonly Signal<byte> ThemeSelectedSignal = new Signal<byte>();
        public readonly Signal RefreshClickedSignal = new Signal();

        /// <summary>
        /// Pause before and after the single box opens during autoplay.
        /// </summary>
        [SerializeField] private float _waitBeforeOpen = 1f;
        [SerializeField] private float _waitAfterOpen = 1f;

        /// <summary>
        /// Animator parameter and state hashes, computed once rather than on every trigger.
        /// </summary>
        private static readonly int AnimationStateShowRefreshTrigger = Animator.StringToHash("Show");
        private static readonly int AnimationStateHideRefreshTrigger = Animator.StringToHash("Hide");
        private static readonly int AnimationStateHideRefreshState = Animator.StringToHash("HideRefresh");

        /// <summary>
        /// Set by the mediator; the click handlers for refresh, box opening and theme selection do
        /// nothing while it is false.
        /// </summary>
        public bool InteractionEnabled { get; set; }

        /// <summary>
        /// Looks up the refresh animator's state behaviour on first use and caches it. If none
        /// exists, the lookup repeats on each access and returns null.
        /// </summary>
        private BasicAnimationState RefreshAnimationBehavior =>
            _cachedRefreshAnimationBehavior = _cachedRefreshAnimationBehavior == null
                ? _refreshAnimator.GetBehaviour<BasicAnimationState>()
                : _cachedRefreshAnimationBehavior;

        /// <summary>
        /// Each entry gets a new box from the prefab, with its own clones of the box and mini board
        /// assets. Listeners are attached here and removed in ClearThemeBoxes. The panel's layer is
        /// applied to every child, and new boxes are appended after any already present.
        /// </summary>
        public void LoadBoxes(Dictionary<byte, InventoryThemeBoxAssets> themeSelectionMapping)
        {
            foreach (var mappingEntry in themeSelectionMapping)
            {
                var themeAssets = mappingEntry.Value;
                var themeBoxInstance = Instantiate(_openThemeVendingBoxPrefab);

                themeBoxInstance.ThemeId = mappingEntry.Key;
                themeBoxInstance.LoadBox(Instantiate(themeAssets.Box));
                themeBoxInstance.LoadItemIntoBox(Instantiate(themeAssets.MiniBoard));
                themeBoxInstance.OnBoxClick.AddListener(SwitchToBox);
                themeBoxInstance.OnSelectThemeClick.AddListener(SelectThemeClicked);

                GameObjectUtils.ApplyLayerToAllChildren(themeBoxInstance.gameObject, gameObject.layer);

                themeBoxInstance.transform.SetParent(_boxesRoot, false);

                _themeBoxes.Add(themeBoxInstance);
            }
        }

        public IPromise PlayMultipleBoxSequence()
        {
            return ShowBoxesInSequence();
        }

        /// <summary>
        /// Autoplay shows the boxes, waits, opens the first box, waits again, then dispatches its
        /// theme directly. This skips the interaction flag that the mediator has turned off.
        /// </summary>
        public void PlaySingularBoxSequence(IDelayedDispatcher delayedDispatcher)
        {
            if (_themeBoxes.IsNullOrEmpty())
            {
               JellyLogger.Log("Theme boxes list is empty while trying to play select theme!", LogLevelType.Error); 
            }
            
            // With an empty list, the error above is logged and the open box stays null.
            _onlyOpenThemeBox = _themeBoxes.GetFirstOrDefault();

            Promise.Sequence(ShowBoxesInSequence,
                () => delayedDispatcher.DelayedPromise(_waitBeforeOpen),
                () => _onlyOpenThemeBox.OpenSequence(false),
                () => delayedDispatcher.DelayedPromise(_waitAfterOpen),
                () =>
                {
                    ApplySelectedTheme(_onlyOpenThemeBox.ThemeId);
                    return Promise.Resolved();
                });
        }

        /// <summary>
        /// All boxes shrink in parallel, and only once every hide finishes are they destroyed.
        /// </summary>
        public IPromise ScaleDownAndClearThemeBoxes()
        {
            return ScaleDownAllBoxes().Then(ClearThemeBoxes);
        }

        /// <summary>
        /// Boxes other than the open one start hiding without being awaited. The open box closes,
        /// then flies. Example: target (0, -3, 0) with offset (0, 0.5, 0) flies to (0, -2.5, 0).
        /// </summary>
        public IPromise CloseAndTransportChosenBoxToInventory(Vector3 targetPosition)
        {
            // hide the rest of the boxes
            foreach (var themeBox in _themeBoxes)
            {
                if (themeBox != _onlyOpenThemeBox)
                {
                    themeBox.HideSequence();
                }
            }

            return Promise.Sequence(
                _onlyOpenThemeBox.CloseSequence,
                () => TransportBoxToInventory(targetPosition + _inventoryTargetOffset));
        }

        /// <summary>
        /// The refresh button starts hidden and appears only through ShowRefresh; the box root is
        /// activated before the base popup plays.
        /// </summary>
        public override void Play()
        {
            GameObjectUtils.SafeSetActive(_refreshObject, false);
            GameObjectUtils.SafeSetActive(_boxesRoot.gameObject, true);
            
            base.Play();
        }

        /// <summary>
        /// Hiding destroys every box, so a later presentation must load boxes again.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            ClearThemeBoxes();
            GameObjectUtils.SafeSetActive(_boxesRoot.gameObject, false);
            GameObjectUtils.SafeSetActive(_refreshObject, false);
        }

        /// <summary>
        /// Toggles only the root object, keeping the boxes and open box intact for when the shop
        /// closes.
        /// </summary>
        public void ForceSetActiveState(bool enable)
        {
            GameObjectUtils.SafeSetActive(RootObject, enable); 
        }

        public void ShowRefresh()
        {
            GameObjectUtils.SafeSetActive(_refreshObject, true);
            _refreshAnimator.SetTrigger(AnimationStateShowRefreshTrigger);
        }

        /// <summary>
        /// Does nothing if the button is already inactive. Otherwise it triggers the hide animation
        /// and deactivates the button when the hide state exits, or at once if the animator has no
        /// state behaviour.
        /// </summary>
        public void HideRefresh()
        {
            if (!_refreshObject.activeSelf)
            {
                return;
            }
            
            _refreshAnimator.SetTrigger(AnimationStateHideRefreshTrigger);

            if (RefreshAnimationBehavior == null)
            {
                JellyLogger.Log("Refresh animator does not have a basic animation state !",
                    LogLevelType.Error);

                GameObjectUtils.SafeSetActive(_refreshObject, false);
                
                return;
            }

            RefreshAnimationBehavior.GetExitPromise(AnimationStateHideRefreshState)
                .Then(() => { GameObjectUtils.SafeSetActive(_refreshObject, false); });
        }

        /// <summary>
        /// Ignored while interaction is disabled; otherwise the mediator decides whether a refresh
        /// is affordable.
        /// </summary>
        public void RefreshClicked()
        {
            if (!InteractionEnabled)
            {
                return;
            }

            RefreshClickedSignal.Dispatch();
        }
        
        /// <summary>
        /// Chains each box's show so it starts only after the previous one resolves. The box
        /// variable is declared inside the loop so each closure keeps its own box. Example: boxes
        /// A, B, C show in that order, and the result resolves after C. An empty list logs and
        /// resolves immediately.
        /// </summary>
        private IPromise ShowBoxesInSequence()
        {
            if (_themeBoxes.IsNullOrEmpty())
            {
                JellyLogger.Log("Theme boxes list is empty while trying to play select theme!", LogLevelType.Error);
                
                return Promise.Resolved();
            }
            
            IPromise showBoxPromise = null;
            
            for (var i = 0; i < _themeBoxes.Count; i++)
            {
                var currentBox = _themeBoxes[i];

                if (showBoxPromise != null)
                {
                    showBoxPromise = showBoxPromise.Then(() => currentBox.ShowSequence());
                }
                else
                {
                    showBoxPromise = currentBox.ShowSequence();
                }
            }

            return showBoxPromise;
        }

        /// <summary>
        /// Hides every box at once and resolves when all hides have finished.
        /// </summary>
        private IPromise ScaleDownAllBoxes()
        {
            return Promise.All(_themeBoxes.Select(themebox => themebox.HideSequence()));
        }

        private void SelectThemeClicked(byte themeId)
        {
            if (!InteractionEnabled)
            {
                return;
            }
            
            ApplySelectedTheme(themeId);
        }

        /// <summary>
        /// Shared by the click path and the autoplay path so both report a pick the same way.
        /// </summary>
        private void ApplySelectedTheme(byte themeId)
        {
            ThemeSelectedSignal.Dispatch(themeId);
        }

        /// <summary>
        /// Runs the tween from 0 to 1 linearly, starting from the box's position and scale captured
        /// up front. Each step lerps toward the target by the path curve, lifts the box by the
        /// offset curve and scales it by the scale curve. Example: progress 0.5 with a path value
        /// of 0.7 puts the box 70% of the way plus that height. The promise resolves when the tween
        /// completes.
        /// </summary>
        private IPromise TransportBoxToInventory(Vector3 targetPosition)
        {
            var tweenPromise = new Promise();
            
            _toInventoryTweener.PlayOnStart = true;
            _toInventoryTweener.Play(0f, 1f, _transportToInventoryAnimationTime, EaseType.linear);

            var startPosition = _onlyOpenThemeBox.transform.position;
            var startScale = _onlyOpenThemeBox.transform.localScale;

            _toInventoryTweener.OnValueChanged = currentValue =>
            {
                // Unity's equality treats a destroyed object as null, so steps after the box is
                // cleared are skipped.
                var isValid = _onlyOpenThemeBox != null;

                if (!isValid)
                {
                    return;
                }

                var currentScaleValue = _transportToInventoryScaleCurve.Evaluate(currentValue);
                var curveValue = _transportToInventory.Evaluate(currentValue);
                var heightOffset = _transportToInventoryYOffsetCurve.Evaluate(curveValue);

                _onlyOpenThemeBox.transform.position =
                    Vector3.Lerp(startPosition, targetPosition, curveValue) + new Vector3(0, heightOffset, 0);
                _onlyOpenThemeBox.transform.localScale = startScale * currentScaleValue;
            };

            _toInventoryTweener.OnTweenComplete = () => { tweenPromise.Resolve(); };

            return tweenPromise;
        }

        /// <summary>
        /// Opening a box closes the previously open one. Clicks on an unknown id or on the box that
        /// is already open are ignored.
        /// </summary>
        private void SwitchToBox(byte themeIndex)
        {
            if (!InteractionEnabled)
            {
                return;
            }
            
            var matchingBox = _themeBoxes.FirstOrDefault(box => box.ThemeId == themeIndex);

            if (matchingBox == null)
            {
                return;
            }

            if (matchingBox == _onlyOpenThemeBox)
            {
                return;
            }

            if (_onlyOpenThemeBox != null)
            {
                _onlyOpenThemeBox.CloseSequence();
            }
            
            _onlyOpenThemeBox = matchingBox;
            _onlyOpenThemeBox.OpenSequence(true);
        }

        public void SetRefreshGemsPrice(int gemsPrice)
        {
            // The gem price is shown with comma grouping.
            _refreshGemsPrice.text = StringFormattingUtils.GetCommaCurrency(gemsPrice);
        }

        /// <summary>
        /// Listeners are removed before each box is destroyed, then the list and the open box are
        /// reset so later transports and switches start empty.
        /// </summary>
        private void ClearThemeBoxes()
        {
            foreach (var themeBox in _themeBoxes)
            {
                themeBox.OnBoxClick.RemoveListener(SwitchToBox);
                themeBox.OnSelectThemeClick.RemoveListener(SelectThemeClicked);
                
                Destroy(themeBox.gameObject);
            }

            _themeBoxes.Clear();
            _onlyOpenThemeBox = null;
        }
    }
}
