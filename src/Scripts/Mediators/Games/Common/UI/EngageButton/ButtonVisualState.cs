/*
 * Serializable preset pairing a visual type with a fill color; Enabled defaults to false.
 */
using UnityEngine;
using System;

namespace BoardKings.EngageButton {
    [Serializable]
    public class ButtonVisualState<TEnum> where TEnum : struct, IConvertible, IComparable, IFormattable {
        public bool Enabled = false;
        public TEnum VisualType;
        public Color FillColor;
    }
}
