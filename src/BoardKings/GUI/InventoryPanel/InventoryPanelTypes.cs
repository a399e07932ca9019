/*
 * An inventory element contract with selection and availability, plus the places the inventory can
 * be opened from.
 */
using System;

namespace BoardKings.GUI.InventoryPanel
{
    public interface IInventoryElement
    {
        /// <summary>
        /// Raised with the element and its new selected state.
        /// </summary>
        event Action<IInventoryElement, bool> SelectionChanged;
        bool IsSelected { get; }
        bool IsAvailable { get; }
        void Initialize();
        void ApplyAvailabilityState(bool isAvailable);
        void Select();
        void Unselect();
    }

    public enum OpenInventorySourceType
    {
        Board,
        Menu,
        CompleteSet,
        ThemeSelect,
        BottomPanel,
        ShopClose,
        Promotion,
    }
}
