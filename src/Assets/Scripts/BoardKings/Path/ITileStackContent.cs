/*
 * Stackable content exposes its bottom and top pivot positions.
 */
using UnityEngine;

namespace BoardKings.Path
{
	public interface ITileStackContent
	{
		Vector3 BottomPivot { get; }

		Vector3 TopPivot { get; }
	}
}
