/*
 * A stack on a tile: content registers and receives a token, optionally at the bottom, and changes
 * to the member count are announced by an event.
 */
using System;
using UnityEngine;

namespace BoardKings.Path
{
	public interface ITileStack
	{
		event Action<int> StackCountChanged;

		void RegisterToStack( ITileStackContent content, out ITileStackToken targetPivot, bool putAtBottom = false );

		void UnregisterAllImmediate();

		int RegisteredStackMembersCount { get; }

		Vector3 StackBaseWorldPosition { get; }
	}
}
