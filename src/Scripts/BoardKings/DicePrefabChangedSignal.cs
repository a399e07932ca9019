/*
 * Declares a strange signal that passes a Unity GameObject to listeners.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Dice.Signals
{
    public class DicePrefabChangedSignal : Signal <GameObject>
    {
    }
}
