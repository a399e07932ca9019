/*
 * A snapping list item with its index and Unity transform.
 */
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public interface ISnappingListItem
	{
		int ItemIndex { get; }
		Transform transform { get; }
	}
}
