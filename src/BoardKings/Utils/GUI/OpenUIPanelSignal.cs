/*
 * Signal with a panel type and context; a matching LazyUILoader opens that panel.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public class OpenUIPanelSignal : Signal<UIPanelType,object>
	{}
}
