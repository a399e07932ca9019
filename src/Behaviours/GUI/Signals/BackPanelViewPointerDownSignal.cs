/*
 * Argument-less strange signal type that adds no members of its own.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Signals
{
	public class BackPanelViewPointerDownSignal : Signal
	{

	}
}
