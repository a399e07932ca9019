/*
 * Parameterless StrangeIoC signal announcing that the board's graphics changed.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Building.Signals
{
public class BoardGraphicChangedSignal : Signal
{}
}
