/*
 * Builds one box per theme under a root transform and connects those boxes, the scroll snapper and
 * the logo display. A box click asks the snapper to snap. The snapper's change, activate and
 * deactivate signals come back here to update the open index, swap the logo and open or close
 * boxes. Two indices are kept: the open (centred) box and the used (selected) box, and the snapper
 * path never opens or closes the used box. Initialize must run before Show, Hide or asset
 * population, since it creates the boxes and wires the listeners.
 */
using System;
using System.Collections.Generic;
using BoardKings.Audio.SFX;
using BoardKings.Inventory.Signals;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Inventory
{
    public class InventoryScrollContentController : MonoBehaviour
    {
        [SerializeField] private InventoryScrollSnapper _scrollSnapper;
        [SerializeField] private InventoryThemeLogoController _themeLogoController;
        [SerializeField] private GameObject _genericBox;
        [SerializeField] private Transform _boxesRoot;

        /// <summary>
        /// List position equals each box's ThemeIndex, because CreateThemeBoxControllers
        /// initializes the box made at position i with index i; every lookup by theme index relies
        /// on this.
        /// </summary>
        private List<InventoryThemeBoxController> _themeBoxesControllers;
        public readonly Signal<int> ActiveBoxChanged = new Signal<int>();
        public readonly Signal<int> RequestThemeChange = new Signal<int>();

        /// <summary>
        /// Theme index of the box the snapper has centred, updated on each snap that changes the
        /// target.
        /// </summary>
        private int _currentOpenBoxIndex;
        /// <summary>
        /// Theme index of the box in the Used state; OpenBox and CloseBox leave this box untouched.
        /// </summary>
        private int _currentUsedBoxIndex;

        /// <summary>
        /// When false, snapping leaves the logo as it is; Show sets it.
        /// </summary>
        private bool _logoEnabled = true;

        public Transform SnappingCenter => _scrollSnapper.SnappingCenter;
        /// <summary>
        /// Callback given to Initialize that sets a box's state from outside data; Show applies it
        /// to every box.
        /// </summary>
        private Action<InventoryThemeBoxController> _applyBoxStateToController;
        private ISFXManager _sfxManager;
        public void Initialize(int themeCount, Action<InventoryThemeBoxController> applyBoxStateToController, ISFXManager SFXManager)
        {
            _applyBoxStateToController = applyBoxStateToController;
            _themeBoxesControllers = CreateThemeBoxControllers(themeCount);
            _sfxManager = SFXManager;
            // The snapper holds this same list to find item positions and the box closest to the
            // centre.
            _scrollSnapper.Initialize(_themeBoxesControllers);
            AddListeners();
        }

        //! We check if the box is currently open/used, and if so we ChangeThemeLogo and ForceBoxUsed
        public void PopulateBoxAssetsToController(int themeIndex, InventoryThemeBoxAssets boxData)
        {
            // An out-of-range index logs an error and returns null, so assets for an unknown theme
            // are dropped.
            var boxController = GetThemeBoxController(themeIndex);
            if (boxController == null)
            {
                return;
            }
            
            boxController.PopulateBox(boxData);
            // The box shows a loading indicator until its assets arrive. If it is the centred box,
            // the logo is refreshed and the open animation plays now that the model exists;
            // OpenBox still skips it when it is also the used box.
            if (themeIndex == _currentOpenBoxIndex)
            {
                ChangeThemeLogo(themeIndex);
                OpenBox(themeIndex);
            }
            
            // The used box jumps straight to the end of its used animation instead of playing it.
            if (themeIndex == _currentUsedBoxIndex)
            {
                ForceBoxUsed(themeIndex);
            }
        }
        public void Show(int currentActiveIndex, bool showLogo, bool isInterctable)
        {
            // Both indices start at currentActiveIndex, so the centred box is also the used one.
            _currentOpenBoxIndex = currentActiveIndex;
            _currentUsedBoxIndex = currentActiveIndex;
            // isInterctable toggles the ScrollRect component, so a list that is not interactable
            // cannot be dragged.
            _scrollSnapper.SetScrollActiveState(isInterctable);
            _scrollSnapper.ApplyContentPositionToIndex(_currentOpenBoxIndex);
            // The callback sets each box's state first; ForceBoxUsed then jumps the used box's
            // animator to the end of its used animation.
            ApplyBoxStateToAll();
            ForceBoxUsed(_currentUsedBoxIndex);
            _logoEnabled = showLogo;
            if(_logoEnabled)
            {
                ChangeThemeLogo(_currentUsedBoxIndex);
            }
        }

        public void Hide()
        {
            // Every box is first forced to the end of its close animation, then CleanUp stops any
            // resize loop a use animation started, and the logo display is emptied last.
            _themeBoxesControllers.ForEach((controller) => { ForceBoxClose(controller.ThemeIndex); });
            _themeBoxesControllers.ForEach((controller) => { CleanUpBox(controller.ThemeIndex); });
            ClearThemeLogo();
        }

        private void AddListeners()
        {
            foreach (var controller in _themeBoxesControllers)
            {
                controller.BoxClicked.AddListener(OnBoxClickInitiated);
                controller.UseThemeClicked.AddListener(OnUseThemeClicked);
                // BoxResize fires each frame while a use animation runs, so the box is re-centred
                // as its size changes.
                controller.BoxResize.AddListener(ForceBoxToCenter);
            }

            _scrollSnapper.ItemChanged.AddListener(OnBoxSnapped);
            // The snapper asks for deactivation of the old index before the snap animation starts
            // and activation of the new one after it starts.
            _scrollSnapper.RequestBoxActivate.AddListener(OpenBox);
            _scrollSnapper.RequestBoxDeActivate.AddListener(CloseBox);
        }

        public void RemoveListeners()
        {
            foreach (var controller in _themeBoxesControllers)
            {
                controller.BoxClicked.RemoveListener(OnBoxClickInitiated);
                controller.UseThemeClicked.RemoveListener(OnUseThemeClicked);
                controller.BoxResize.RemoveListener(ForceBoxToCenter);
            }

            _scrollSnapper.ItemChanged.RemoveListener(OnBoxSnapped);
            _scrollSnapper.RequestBoxActivate.RemoveListener(OpenBox);
            _scrollSnapper.RequestBoxDeActivate.RemoveListener(CloseBox);
        }

        private void ApplyBoxStateToAll()
        {
            _themeBoxesControllers.ForEach(ApplyBoxState);
        }

        private void ApplyBoxState(InventoryThemeBoxController controller)
        {
            _applyBoxStateToController.SafeInvoke(controller);
        }

        /// <summary>
        /// Reached through the snapper's ItemChanged, which fires only when the target differs from
        /// the current index.
        /// </summary>
        private void OnBoxSnapped(int themeIndex)
        {
            _currentOpenBoxIndex = themeIndex;
            if (_logoEnabled)
            {
                ChangeThemeLogo(themeIndex);
            }

            ActiveBoxChanged.Dispatch(themeIndex);
        }

        private void OnBoxClickInitiated(int themeIndex)
        {
            _sfxManager.Play("GeneralClick", false);
            // The snapper deactivates the old box and dispatches ItemChanged, animates, then
            // requests activation; OpenBox then plays unless the target is the used box.
            _scrollSnapper.SnapToItemIndex(themeIndex);
        }

        private void OnUseThemeClicked(int themeIndex)
        {
            // The used index changes before SwitchSelectedBox, so the CloseBox call inside no
            // longer matches it and does close the old box. Example: used is 2 and use is clicked
            // on 4; box 2 becomes Unlocked and plays close, box 4 becomes Used and plays use, then
            // RequestThemeChange carries 4.
            var oldSelected = _currentUsedBoxIndex;
            _currentUsedBoxIndex = themeIndex;
            SwitchSelectedBox(oldSelected, _currentUsedBoxIndex);
            RequestThemeChange.Dispatch(themeIndex);
        }

        private void ChangeThemeLogo(int themeIndex)
        {
            // A missing box, or assets without a logo, clears every logo rather than leaving the
            // previous theme's logo up.
            var logo = TryGetThemeLogo(themeIndex);
            if (logo == null)
            {
                _themeLogoController.ClearAllLogos();
                return;
            }

            _themeLogoController.ApplyThemeLogo(logo);
        }

        private Sprite TryGetThemeLogo(int themeIndex)
        {
            var themeLogo = GetThemeBoxController(themeIndex);
            if (themeLogo == null)
            {
                return null;
            }

            if (themeLogo.GetBoxAssets() == null)
            {
                return null;
            }

            return themeLogo.GetBoxAssets().Logo;
        }

        private void ClearThemeLogo()
        {
            _themeLogoController.ClearAllLogos();
        }

        private void OpenBox(int themeIndex)
        {
            // The used box keeps its used pose when the snapper activates it.
            if (_currentUsedBoxIndex == themeIndex)
            {
                return;
            }

            GetThemeBoxController(themeIndex).OpenBox();
        }

        private void UseBox(int themeIndex)
        {
            GetThemeBoxController(themeIndex).UseBox();
        }

        private void ForceBoxToCenter(int themeIndex)
        {
            _scrollSnapper.ForceItemToCenter(themeIndex);
        }

        private void ForceBoxUsed(int themeIndex)
        {
            GetThemeBoxController(themeIndex).ForceUsedState();
        }

        private void CloseBox(int themeIndex)
        {
            // Same guard as OpenBox: scrolling away from the used box does not close it.
            if (_currentUsedBoxIndex == themeIndex)
            {
                return;
            }

            GetThemeBoxController(themeIndex).CloseBox();
        }

        private void ForceBoxClose(int themeIndex)
        {
            GetThemeBoxController(themeIndex).ForceClosedState();
        }

        private void CleanUpBox(int themeIndex)
        {
            GetThemeBoxController(themeIndex).CleanUp();
        }

        private void SwitchSelectedBox(int oldSelected, int newSelected)
        {
            // Each BoxActiveState assignment rebuilds that box's indicators at once, before the
            // animations start.
            GetThemeBoxController(oldSelected).BoxActiveState = InventoryBoxStateType.Unlocked;
            GetThemeBoxController(newSelected).BoxActiveState = InventoryBoxStateType.Used;
            CloseBox(oldSelected);
            UseBox(newSelected);
        }

        private InventoryThemeBoxController GetThemeBoxController(int themeIndex)
        {
            // Valid range is 0 to Count - 1; anything else logs an error and yields null.
            if (themeIndex >= 0 && _themeBoxesControllers.Count > themeIndex)
            {
                return _themeBoxesControllers[themeIndex];
            }

            JellyLogger.Log("Out of bounds when trying to retrieve theme box controller index " + themeIndex, LogLevelType.Error);
            return null;
        }

        public void HideThemeBox(int themeIndex)
        {
            // Invisible hides only the box model; the state change has already turned off its
            // indicators.
            GetThemeBoxController(themeIndex).BoxActiveState = InventoryBoxStateType.Invisible;
        }
        
        private List<InventoryThemeBoxController> CreateThemeBoxControllers(int boxesCount)
        {
            List<InventoryThemeBoxController> result = new List<InventoryThemeBoxController>();
            for (int i = 0; i < boxesCount; i++)
            {
                // Each box is a fresh copy of the generic prefab, parented without keeping world
                // position, then reset to unit scale at the local origin.
                var boxHolder = Instantiate(_genericBox);
                boxHolder.transform.SetParent(_boxesRoot, false);
                var controller = boxHolder.GetComponent<InventoryThemeBoxController>();
                if (controller != null)
                {
                    controller.Initialize(i);
                }

                var boxrt = boxHolder.GetComponent<RectTransform>();
                if(boxrt != null)
                {
                    boxrt.localScale = Vector3.one;
                    boxrt.localPosition = Vector3.zero;
                }
                // The entry is added even when the prefab has no box component, which keeps list
                // positions aligned with theme indices.
                result.Add(controller);
            }

            return result;
        }

        public void OpenNewTheme(int themeIndex)
        {
            // Unlocked comes first, so the box shows the unselected frame without the lock, then
            // the animator jumps into the new-theme state.
            GetThemeBoxController(themeIndex).BoxActiveState = InventoryBoxStateType.Unlocked;
            GetThemeBoxController(themeIndex).PlayOpenNewThemeAnimation();
        }
    }
}
