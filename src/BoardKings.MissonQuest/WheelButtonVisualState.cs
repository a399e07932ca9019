/*
 * Extends the generic button visual state with an icon tint color for wheel buttons.
 */
using System;
using BoardKings.EngageButton;
using UnityEngine;

namespace BoardKings.MissonQuest
{
    public class WheelButtonVisualState<TEnum> : ButtonVisualState<TEnum> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        public Color IconTintColor;
    }
}
