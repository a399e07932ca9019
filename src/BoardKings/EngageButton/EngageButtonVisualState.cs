/*
 * Describes how the engage button looks: whether it is enabled, which visual kind it shows and its
 * fill colour.
 */
using System;
using UnityEngine;

namespace BoardKings.EngageButton
{
    /// <summary>
    /// Unity serializes the struct, so its fields can be set in the inspector. A default value has
    /// Enabled false, VisualType Undefined and a fill colour of (0,0,0,0).
    /// </summary>
    [Serializable]
    public struct EngageButtonVisualState
    {
        public bool Enabled;
        public EngageButtonVisualType VisualType;
        public Color FillColor;
    }

    public enum EngageButtonVisualType
    {
        /// <summary>
        /// Undefined is value 0, so it is the default for any field of this type that has not been
        /// set.
        /// </summary>
        Undefined,
        OwnBoard,
        MingleBoard,
        VendingMachine,
        Disabled,
        Hidden,
        Roll,
        Idle,
    }
}
