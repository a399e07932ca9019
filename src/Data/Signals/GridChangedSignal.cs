/*
 * Signal carrying a GridData payload.
 */
using strange.extensions.signal.impl;

using UnityEngine;

namespace BoardKings.Grid.Signals
{
	public class GridChangedSignal: Signal<GridData>
	{
	}
}
