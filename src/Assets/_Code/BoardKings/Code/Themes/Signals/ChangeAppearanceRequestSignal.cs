/*
 * Strange signal that dispatches a ChangeAppearanceRequestData payload to its listeners.
 */
using BoardKings.Board;
using BoardKings.Dice;
using BoardKings.Player;
using BoardKings.Utils.GUI;
using UnityEngine;
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ChangeAppearanceRequestSignal : Signal<ChangeAppearanceRequestData>
    {
    }
}
