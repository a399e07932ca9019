/*
 * A layout element exposing its cached RectTransform and its preferred width.
 */
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public interface IAdvancedLayoutElement
	{
		RectTransform CachedTransform { get; }
		float PreferredWidth { get; }
	}
}
