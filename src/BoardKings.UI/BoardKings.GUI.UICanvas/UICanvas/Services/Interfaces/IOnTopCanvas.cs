/*
 * Gives read-only access to a single Unity Canvas.
 */
using UnityEngine;

namespace BoardKings.GUI.UICanvas
{
	public interface IOnTopCanvas
	{
        Canvas Canvas { get; }
	}
}
