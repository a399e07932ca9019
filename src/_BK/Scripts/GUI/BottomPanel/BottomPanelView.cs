/*
 * Drives the bottom bar's visuals: it shows and hides the bar through a tweener, marks which of
 * the inventory, landmarks and mission buttons is selected, and reports presses as a
 * BottomPanelViewType on OnButtonPressedSignal. A selected button stops taking input, shows its
 * background and enlarges its icon to 1.2, while the others return to scale 1.
 * _disableNonInventoryButtons is set while the gatcha shows and keeps the landmarks and mission
 * buttons non-interactable across later SetUpView calls. Show and Hide return the tweener's
 * promise, whose bool the mediator reads as interrupted.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using BoardKings.Utils.Animation;
using BoardKings.Utils;
using RSG;
using Utils.GUI;

namespace BoardKings.GUI.BottomPanel
{
    public class BottomPanelView : View, IScreenUIAdjustable
    {

        [SerializeField]
        private PanelSimpleShowHideTweener _panelStateTweener;

        [SerializeField]
        private Button _inventoryButton;

        [SerializeField]
        private GameObject _inventoryButtonBackground;

        [SerializeField]
        private GameObject _inventoryIcon;

        [SerializeField]
        private Image _inventoryAvatarIcon;

        [SerializeField] Button _landmarksButton;

        [SerializeField]
        private GameObject _landmarksButtonBackground;

        [SerializeField]
        private GameObject _landmarksIcon;

        [SerializeField]
        private GameObject _landmarksDisabledIcon;

        [SerializeField]
        private GameObject _landmarksDisabledOverlay;

        [SerializeField]
        private Text _landmarksText;

        [SerializeField]
        private Color _landmarksTextEnableColor;

        [SerializeField]
        private Color _landmarksTextDisabledColor;

        [SerializeField]
        private Button _missionButton;

        [SerializeField]
        private GameObject _missionButtonBackground;

        [SerializeField]
        private GameObject _missionIcon;

        [SerializeField]
        private GameObject _missionDisabledOverlay;

        [SerializeField]
        private GameObject _panelBackground;

        [SerializeField]
        private GameObject[] _scaleables;

        private const float SELECTED_ICON_SCALE = 1.2f;
        private const float DEFAULT_ICON_SCALE = 1f;


        public readonly Signal<BottomPanelViewType> OnButtonPressedSignal = new Signal<BottomPanelViewType>();

        /// <summary>
        /// True while non-inventory buttons are disabled; read by Show and whenever the mission or
        /// landmarks interactability is recomputed.
        /// </summary>
        private bool _disableNonInventoryButtons;

        public IPromise<bool> Show(BottomPanelViewType viewType, bool landmarksDisabled, bool withBackground = true)
        {
            gameObject.SafeSetActive(true);
            _panelBackground.SafeSetActive(withBackground);
            // Runs first so that SetLandmarksButtonDisabled, when applied, overrides the landmarks
            // state set here.
            SetUpView(viewType);

            // Skipped while non-inventory buttons are disabled, since
            // DisableEnableNonInventoryButtons already shows the landmarks overlay.
            if (landmarksDisabled && !_disableNonInventoryButtons)
                SetLandmarksButtonDisabled();

            return AnimatedShowHidePanel(true);
        }

        public IPromise<bool> Hide()
        {
            _panelBackground.SafeSetActive(false);

            return AnimatedShowHidePanel(false).Then((interrupted) =>
            {
                // On an interrupted hide the bar stays active and is not snapped.
                if (interrupted) return;

                _panelBackground.SafeSetActive(false);
                // Resets the tweener to its shown position before the object is deactivated.
                SnapToShowHidePosition(true);
                gameObject.SafeSetActive(false);
            });
        }

        public void SetBackground(bool enabled)
        {
            _panelBackground.SafeSetActive(enabled);
        }

        public void SetInventoryIcon(Sprite flatAvatar)
        {
            _inventoryAvatarIcon.sprite = flatAvatar;
        }

        public void SetUpView(BottomPanelViewType viewType)
        {
            // Each case selects one button and deselects the other two; None and any other value
            // leave all three unchanged.
            switch (viewType)
            {
                case BottomPanelViewType.Inventory:
                    SetInventoryButtonActive(false);
                    SetLandmarksButtonActive(true);
                    SetMissionButtonActive(true);
                    break;

                case BottomPanelViewType.Landmarks:
                    SetInventoryButtonActive(true);
                    SetLandmarksButtonActive(false);
                    SetMissionButtonActive(true);
                    break;
                case BottomPanelViewType.Missions:
                    SetInventoryButtonActive(true);
                    SetLandmarksButtonActive(true);
                    SetMissionButtonActive(false);
                    break;
            }
        }

        public void OnLandmarksButtonPressed()
        {
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Landmarks);
        }

        public void OnInventoryButtonPressed()
        {
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Inventory);
        }

        public void OnMissionButtonPressed()
        {
            OnButtonPressedSignal.Dispatch(BottomPanelViewType.Missions);
        }

        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            if (_scaleables == null || _scaleables.Length == 0)
                return;

            // Example: a GoldenAspectRatio of 1.25 gives a scale of 0.8 on x and y, while z stays
            // 1.
            var invertedGoldenAspectRatio = 1f / canvasScreenManager.GoldenAspectRatio;
            var adjustmentVector = new Vector3(invertedGoldenAspectRatio, invertedGoldenAspectRatio, 1f);

            for (var i = 0; i < _scaleables.Length; i++)
            {
                _scaleables[i].transform.localScale = adjustmentVector;
            }
        }

        public void DisableEnableNonInventoryButtons(bool enabled)
        {
            // Stored so later SetUpView calls keep the mission and landmarks buttons off; the
            // inventory button is not affected.
            _disableNonInventoryButtons = !enabled;
            _missionButton.interactable = enabled;
            _landmarksButton.interactable = enabled;

            _missionDisabledOverlay.gameObject.SafeSetActive(!enabled);
            _landmarksDisabledOverlay.gameObject.SafeSetActive(!enabled);
        }

        private void SetInventoryButtonActive(bool enabled)
        {
            // enabled means not selected. A selected button shows its background, stops taking
            // input and gets the larger icon.
            _inventoryButtonBackground.SafeSetActive(!enabled);
            _inventoryButton.interactable = enabled;
            _inventoryIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        private void SetMissionButtonActive(bool enabled)
        {
            _missionButtonBackground.SafeSetActive(!enabled);
            _missionButton.interactable = enabled && !_disableNonInventoryButtons;
            _missionIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        private Vector3 GetIconScaleForState(bool enabled)
        {
            // Selected icons (enabled false) use 1.2 on all axes and unselected ones use 1.
            return new Vector3(enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE, enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE, enabled ? DEFAULT_ICON_SCALE : SELECTED_ICON_SCALE);
        }

        private void SetLandmarksButtonActive(bool enabled)
        {
            _landmarksButtonBackground.SafeSetActive(!enabled);
            _landmarksButton.interactable = enabled && !_disableNonInventoryButtons;

            // Also undoes SetLandmarksButtonDisabled's icon swap and text colour.
            _landmarksIcon.SafeSetActive(true);
            _landmarksDisabledIcon.SafeSetActive(false);
            _landmarksText.color = _landmarksTextEnableColor;

            _landmarksIcon.transform.localScale = GetIconScaleForState(enabled);
        }

        private void SetLandmarksButtonDisabled()
        {
            // Leaves the icon scale as SetUpView set it; only the background, interactability,
            // icon choice and text colour change.
            _landmarksButtonBackground.SafeSetActive(false);
            _landmarksButton.interactable = false;

            _landmarksIcon.SafeSetActive(false);
            _landmarksDisabledIcon.SafeSetActive(true);
            _landmarksText.color = _landmarksTextDisabledColor;
        }

        private IPromise<bool> AnimatedShowHidePanel(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }
    }
}
