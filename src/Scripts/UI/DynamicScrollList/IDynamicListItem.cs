using UnityEngine;

namespace MideRel.UI.DynamicScrollList
{
	/// <summary>
	/// An item shown by a BaseDynamicScrollList.
	/// </summary>
	public interface IDynamicListItem
	{
		RectTransform RectTransform { get; }

		void OnListItemClick();
	}
}
