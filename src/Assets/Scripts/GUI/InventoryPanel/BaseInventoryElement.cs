/*
 * Base for inventory items that tracks whether an item is selected and whether it is available,
 * and leaves the visuals to subclasses. An item can be selected only while it is available.
 * SelectionChanged fires only when the selected flag actually changes. Initialize redraws both
 * states before calling the subclass hook.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel
{
    public abstract class BaseInventoryElement : MonoBehaviour, IInventoryElement
    {
        public event Action<IInventoryElement, bool> SelectionChanged;

        public bool IsSelected { get; private set; }

        public bool IsAvailable
        {
            get { return _isAvailable; }
        }

        private bool _isAvailable;

        public void Initialize()
        {
            ShowSelection();
            ShowAvailablity();
            OnInitialize();
        }

        protected virtual void OnInitialize() { }

        public void ApplyAvailabilityState(bool isAvailable)
        {
            // Skips the redraw when the value is unchanged; making an item unavailable does not
            // unselect it.
            if (_isAvailable == isAvailable)
            {
                return;
            }
            _isAvailable = isAvailable;
            ShowAvailablity();
        }

        public void Select()
        {
            // Unavailable items ignore Select, but Unselect always applies.
            if (!IsAvailable)
            {
                return;
            }
            ApplySelectionState(true);
        }

        public void Unselect()
        {
            ApplySelectionState(false);
        }

        protected void ApplySelectionState(bool isSelected)
        {
            if (IsSelected == isSelected)
            {
                return;
            }
            
            IsSelected = isSelected;
            ShowSelection();
            // Raised after ShowSelection, so listeners see the visuals already updated.
            SelectionChanged.SafeInvoke(this, IsSelected);
        }

        protected abstract void ShowSelection();
        protected abstract void ShowAvailablity();
    }
}
