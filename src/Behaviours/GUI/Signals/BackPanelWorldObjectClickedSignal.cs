/*
 * Signal carrying a RaycastHit, the result of a physics raycast.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Signals
{
	public class BackPanelWorldObjectClickedSignal : Signal<RaycastHit>
	{

	}
}
