/*
 * Switches interactivity on or off for every Selectable under a root object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Preferences
{
	public static class UIUtils
	{
		public static void SetIsChildrenInteractive(GameObject root, bool isInteractive)
		{
			// Passing true also collects inactive children, so hidden controls are switched as
			// well.
			foreach (Selectable selectable in root.GetComponentsInChildren<Selectable>(true))
			{
				selectable.interactable = isInteractive;
			}
		}
	}
}
