/*
 * A pivot with current and target positions, its GameObject, and a position-change event.
 */
using System;
using UnityEngine;

namespace BoardKings.Path
{
	public interface ITileStackPivot
	{
		event Action<Vector3> PositionChanged;

		Vector3 CurrentPosition { get; set; }

		Vector3 TargetPosition { get; set; }

		GameObject GameObject { get; }
	}
}
