/*
 * Mini-map inventory element that shows an owned/required counter until it unlocks.
 * ApplyLoadingTheme stores the counts and the unlocked flag, then refreshes the display. The
 * element counts as unlocked if the caller says so or if owned items reach the required amount.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.InventoryPanel
{
    public class InventoryMiniMapView : InventoryModelAvailabilityElement
    {
        private const string LOADING_FORMAT = "{0}/{1}";

        [SerializeField] private Transform _loadingNode;
        [SerializeField] private Text _loadingText;

        private int _ownedItems;
        private int _amountRequiredToUnlock;
        private bool _isUnlocked;

        public void ApplyLoadingTheme(int ownedItems, int amountRequiredToUnlock, bool isUnlocked)
        {
            _isUnlocked = isUnlocked;
            _ownedItems = ownedItems;
            _amountRequiredToUnlock = amountRequiredToUnlock;

            if (!_isUnlocked)
            {
                // Example: 3 owned and 5 required leaves the element locked, while 5 of 5 unlocks
                // it even when isUnlocked was false.
                _isUnlocked = _ownedItems >= _amountRequiredToUnlock;
            }

            UpdateLoading();
        }

        private void UpdateLoading()
        {
            ApplyAvailabilityState(_isUnlocked);
            // Example: 3 owned and 5 required shows "3/5".
            _loadingText.text = string.Format(LOADING_FORMAT, _ownedItems, _amountRequiredToUnlock);
            // IsAvailable is read after ApplyAvailabilityState(_isUnlocked) has run, and the
            // counter node stays visible only while the element is unavailable.
            _loadingNode.gameObject.SetActive(!IsAvailable);
        }
    }
}
