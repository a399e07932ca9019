/*
 * Handle that ITileStack.RegisterToStack returns. It links the content, stack and pivot, carries
 * count, position and release events, and offers a Release call.
 */
using System;
using UnityEngine;

namespace BoardKings.Path
{
	public interface ITileStackToken
	{
		event Action<int> StackPivotCountChanged;

		event Action<Vector3> PivotPositionChanged;

		event Action<ITileStackToken> TokenReleased;

		ITileStackContent Content { get; }

		ITileStack Stack { get; }

		ITileStackPivot Pivot { get; }

		void Release();
	}
}
